using UnityEngine;

/// <summary>
/// A game object made of two parts: an empty root from WGameObjectPool, made in the constructor,
/// and a model from the entity pool loaded under it by LoadGameObject. DoDestroy gives both back.
/// </summary>
public abstract class WEntity : WLogic
{
    private readonly WEntityPool _pool;
    private GameObject _root;
    private Transform _transform;
    private GameObject _loadGameobject;
    private string _loadPath;
    private Collider2D _collider2D;
    private readonly WEntityMachine _machine;

    public WEntity(WEntityPool pool)
    {
        _pool = pool != null ? pool : WEntry.instance.GetLogic<WEntityPool>();
        _root = WEntry.instance.GetLogic<WGameObjectPool>().Spawn(string.Empty);
        _root.name = GetType().Name;
        _transform = _root.transform;
        _machine = CreateMachine();
    }

    /// <summary>
    /// The root's transform.
    /// </summary>
    public Transform transform
    {
        get { return _transform; }
    }

    /// <summary>
    /// The model, null until LoadGameObject.
    /// </summary>
    public GameObject loadGameobject
    {
        get { return _loadGameobject; }
    }

    /// <summary>
    /// The collider on the model's root.
    /// </summary>
    public Collider2D collider2D
    {
        get { return _collider2D; }
    }

    /// <summary>
    /// Replaces the model with an instance of the asset, placed at the root, then InitGameObject.
    /// </summary>
    protected void LoadGameObject(string assetPath)
    {
        ReleaseGameObject();
        _loadGameobject = _pool.Spawn(assetPath);
        if (_loadGameobject == null)
        {
            Debug.LogError("实体模型加载失败: " + assetPath);
            return;
        }
        _loadPath = assetPath;
        _loadGameobject.transform.SetParent(_transform, false);
        _loadGameobject.transform.localPosition = Vector3.zero;
        _collider2D = _loadGameobject.GetComponent<Collider2D>();
        InitGameObject();
    }

    /// <summary>
    /// The model has just been loaded; collider2D is set.
    /// </summary>
    protected virtual void InitGameObject()
    {
    }

    /// <summary>
    /// The model is about to go back to its pool.
    /// </summary>
    protected virtual void CleanGameObject()
    {
    }

    protected virtual WEntityMachine CreateMachine()
    {
        return new WEntityMachine(this);
    }

    private void ReleaseGameObject()
    {
        if (_loadGameobject == null)
        {
            return;
        }
        CleanGameObject();
        _pool.Recycle(_loadPath, _loadGameobject);
        _loadGameobject = null;
        _collider2D = null;
        _loadPath = null;
    }

    public override void DoClean()
    {
        base.DoClean();
        ReleaseGameObject();
        if (_root != null)
        {
            WEntry.instance.GetLogic<WGameObjectPool>().Recycle(string.Empty, _root);
            _root = null;
        }
    }
}

/// <summary>
/// The state machine of one entity.
/// </summary>
public class WEntityMachine
{
    public WEntityMachine(WEntity entity)
    {
    }
}
