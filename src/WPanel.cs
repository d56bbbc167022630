using UnityEngine;

/// <summary>
/// A UI panel shown from its prefab under the UI canvas. WUIManager loads it on first open (then
/// DoStart once and UpdateLanguage), and drives Open → Opened and Close → Closed; the panel is
/// ticked while it is open.
/// </summary>
public abstract class WPanel : WLogic
{
    private readonly string _prefabName;
    private readonly int _depth;
    private readonly bool _destroyOnClosed;
    private GameObject _gameobject;

    /// <summary>
    /// depth: the sibling index under the canvas when opened, int.MinValue for on top of the open
    /// panels. destroyOnClosed: give the instance back to the pool when closed, so the next open
    /// loads and starts it again.
    /// </summary>
    public WPanel(string prefabName, int depth, bool destroyOnClosed)
    {
        _prefabName = prefabName;
        _depth = depth;
        _destroyOnClosed = destroyOnClosed;
    }

    public string prefabName
    {
        get { return _prefabName; }
    }

    /// <summary>
    /// The panel's instance, null until it is first opened.
    /// </summary>
    public GameObject gameobject
    {
        get { return _gameobject; }
    }

    private string assetPath
    {
        get { return WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(_prefabName, UIAssetType.Panel); }
    }

    /// <summary>
    /// The first node of that name in the panel, the root included, inactive ones too; null when
    /// there is none or it lacks a T.
    /// </summary>
    public T GetComponentInNode<T>(string nodeName) where T : Component
    {
        return WTools.GetComponentInNode<T>(_gameobject, nodeName);
    }

    /// <summary>
    /// Loads the prefab into the panel pool ahead of the first open.
    /// </summary>
    public void PreLoad()
    {
        WEntry.instance.GetLogic<WPanelPool>().Preload(assetPath, 1);
    }

    /// <summary>
    /// Binds the nodes; runs once per instance, before anything else.
    /// </summary>
    public virtual void DoStart()
    {
    }

    public virtual void UpdateLanguage(SystemLanguage currentLanguage)
    {
    }

    public virtual void Open(bool direct = false, params object[] args)
    {
    }

    /// <summary>
    /// Called when opening has finished, after Open has returned.
    /// </summary>
    protected virtual void Opened()
    {
    }

    public virtual void Close(bool direct = false)
    {
    }

    /// <summary>
    /// Called when closing has finished; the panel is already off the panel stack.
    /// </summary>
    protected virtual void Closed()
    {
    }

    /// <summary>
    /// Takes an instance from the panel pool under the parent, then DoStart and UpdateLanguage
    /// while it is active (as the nodes' own lookups need).
    /// </summary>
    internal bool Load(Transform parent)
    {
        if (_gameobject != null)
        {
            return true;
        }
        _gameobject = WEntry.instance.GetLogic<WPanelPool>().Spawn(assetPath);
        if (_gameobject == null)
        {
            Debug.LogError("面板加载失败: " + _prefabName);
            return false;
        }
        _gameobject.transform.SetParent(parent, false);
        DoStart();
        UpdateLanguage(ClientConfig.LANGUAGE);
        return true;
    }

    /// <summary>
    /// Shows the instance in front of the open panels (or at its depth), before Open runs.
    /// </summary>
    internal void BeginOpen()
    {
        _gameobject.SetActive(true);
        _gameobject.transform.SetAsLastSibling();
        if (_depth != int.MinValue)
        {
            _gameobject.transform.SetSiblingIndex(Mathf.Clamp(_depth, 0, _gameobject.transform.parent.childCount - 1));
        }
    }

    internal void FinishOpen()
    {
        Opened();
    }

    internal void FinishClose()
    {
        if (_gameobject != null)
        {
            _gameobject.SetActive(false);
        }
        Closed();
        if (_destroyOnClosed)
        {
            Release();
        }
    }

    public override void DoClean()
    {
        base.DoClean();
        Release();
    }

    private void Release()
    {
        if (_gameobject != null)
        {
            WEntry.instance.GetLogic<WPanelPool>().Recycle(assetPath, _gameobject);
            _gameobject = null;
        }
    }
}
