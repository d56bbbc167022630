using UnityEngine;

/// <summary>
/// A UI piece made from a pooled component prefab: the constructor takes an instance from
/// WComponentPool at once and puts it under the parent; DoDestroy gives it back. The framework
/// ticks it until it is destroyed.
/// </summary>
public abstract class WPoolUIComponent : WLogic
{
    private readonly string _assetPath;
    private GameObject _gameObject;
    private RectTransform _rectTf;

    public WPoolUIComponent(string componentName, Transform parent)
    {
        WUIManager uiManager = WEntry.instance.GetManager<WUIManager>();
        _assetPath = uiManager.GetUIAssetShortPath(componentName, UIAssetType.Component);
        _gameObject = WEntry.instance.GetLogic<WComponentPool>().Spawn(_assetPath);
        if (_gameObject != null)
        {
            _gameObject.transform.SetParent(parent, false);
            _rectTf = _gameObject.GetComponent<RectTransform>();
        }
        else
        {
            Debug.LogError("组件加载失败: " + componentName);
        }
        uiManager.AddComponent(this);
    }

    /// <summary>
    /// The instance's root.
    /// </summary>
    public GameObject gameObject
    {
        get { return _gameObject; }
    }

    public RectTransform rectTf
    {
        get { return _rectTf; }
    }

    /// <summary>
    /// The first node of that name in the instance, the root included, inactive ones too; null
    /// when there is none or it lacks a T.
    /// </summary>
    public T GetComponentInNode<T>(string nodeName) where T : Component
    {
        return WTools.GetComponentInNode<T>(_gameObject, nodeName);
    }

    public override void DoClean()
    {
        base.DoClean();
        WEntry.instance.GetManager<WUIManager>().RemoveComponent(this);
        if (_gameObject != null)
        {
            WEntry.instance.GetLogic<WComponentPool>().Recycle(_assetPath, _gameObject);
            _gameObject = null;
        }
    }
}
