using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of the asset pools. An asset path is the bundle's path under the streaming assets folder
/// (e.g. bundle_resources/assets/wpanels/home_panel.prefab.bundle); the bundle's asset is named
/// after the file without its suffixes. Assets are loaded once, when first asked for.
/// </summary>
public abstract class WPool : WLogic
{
    protected Dictionary<string, Object> _path2Asset = new Dictionary<string, Object>();

    public virtual void Preload(string assetPath, int count = 1)
    {
        LoadAsset(assetPath);
    }

    /// <summary>
    /// The asset, loaded now if it is not loaded yet; null when the bundle is missing.
    /// </summary>
    public virtual Object GetObjectNoSync(string assetPath)
    {
        return LoadAsset(assetPath);
    }

    protected Object LoadAsset(string assetPath)
    {
        Object asset;
        if (_path2Asset.TryGetValue(assetPath, out asset) && asset != null)
        {
            return asset;
        }
        AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, assetPath));
        if (bundle == null)
        {
            Debug.LogError("资源包不存在: " + assetPath);
            return null;
        }
        asset = LoadFromBundle(bundle, GetAssetName(assetPath));
        bundle.Unload(false);
        if (asset == null)
        {
            Debug.LogError("资源包中没有资源: " + assetPath);
            return null;
        }
        _path2Asset[assetPath] = asset;
        OnAssetLoadBack(assetPath, asset);
        return asset;
    }

    /// <summary>
    /// Takes the pool's kind of asset out of the bundle.
    /// </summary>
    protected abstract Object LoadFromBundle(AssetBundle bundle, string assetName);

    /// <summary>
    /// Called once an asset has loaded, with its path.
    /// </summary>
    protected virtual void OnAssetLoadBack(string assetPath, Object asset)
    {
    }

    /// <summary>
    /// "a/b/home_panel.prefab.bundle" gives "home_panel".
    /// </summary>
    protected static string GetAssetName(string assetPath)
    {
        string name = Path.GetFileName(assetPath);
        if (name.EndsWith(WDefine.BUNDLE_SUFFIX))
        {
            name = name.Substring(0, name.Length - WDefine.BUNDLE_SUFFIX.Length);
        }
        int dot = name.IndexOf('.');
        return dot >= 0 ? name.Substring(0, dot) : name;
    }

    /// <summary>
    /// Forgets the loaded assets; they load again when next asked for.
    /// </summary>
    public override void DoClean()
    {
        base.DoClean();
        _path2Asset.Clear();
    }
}

/// <summary>
/// A pool of prefab instances per asset path: idle instances wait inactive under the pool's own
/// object, Spawn hands one out (or makes one) named as the prefab, Recycle takes it back.
/// </summary>
public abstract class WPrefabPool : WPool
{
    private readonly Dictionary<string, Stack<GameObject>> _path2Idle = new Dictionary<string, Stack<GameObject>>();
    private GameObject _root;

    /// <summary>
    /// Loads the prefab and makes idle instances until there are count of them.
    /// </summary>
    public override void Preload(string assetPath, int count = 1)
    {
        if (!PrepareAsset(assetPath))
        {
            return;
        }
        Stack<GameObject> idle = GetIdle(assetPath);
        while (idle.Count < count)
        {
            GameObject instance = CreateInstance(assetPath);
            if (instance == null)
            {
                return;
            }
            Hide(instance);
            idle.Push(instance);
        }
    }

    /// <summary>
    /// An active instance with no parent, or null when the prefab cannot be loaded.
    /// </summary>
    public GameObject Spawn(string assetPath)
    {
        Stack<GameObject> idle = GetIdle(assetPath);
        GameObject instance = null;
        while (instance == null && idle.Count > 0)
        {
            instance = idle.Pop();
        }
        if (instance == null)
        {
            if (!PrepareAsset(assetPath))
            {
                return null;
            }
            instance = CreateInstance(assetPath);
            if (instance == null)
            {
                return null;
            }
        }
        instance.transform.SetParent(null, false);
        instance.SetActive(true);
        return instance;
    }

    /// <summary>
    /// Takes an instance back; after the pool was cleaned of its asset it is destroyed instead.
    /// </summary>
    public virtual void Recycle(string assetPath, GameObject instance)
    {
        if (instance == null)
        {
            return;
        }
        if (!IsLoaded(assetPath))
        {
            Object.Destroy(instance);
            return;
        }
        Hide(instance);
        GetIdle(assetPath).Push(instance);
    }

    protected virtual bool PrepareAsset(string assetPath)
    {
        return LoadAsset(assetPath) != null;
    }

    protected virtual bool IsLoaded(string assetPath)
    {
        return _path2Asset.ContainsKey(assetPath);
    }

    protected virtual GameObject CreateInstance(string assetPath)
    {
        GameObject prefab = LoadAsset(assetPath) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        GameObject instance = Object.Instantiate(prefab);
        instance.name = prefab.name;
        return instance;
    }

    protected override Object LoadFromBundle(AssetBundle bundle, string assetName)
    {
        return bundle.LoadAsset<GameObject>(assetName);
    }

    private Stack<GameObject> GetIdle(string assetPath)
    {
        Stack<GameObject> idle;
        if (!_path2Idle.TryGetValue(assetPath, out idle))
        {
            idle = new Stack<GameObject>();
            _path2Idle.Add(assetPath, idle);
        }
        return idle;
    }

    private void Hide(GameObject instance)
    {
        if (_root == null)
        {
            _root = new GameObject(GetType().Name);
            _root.SetActive(false);
        }
        instance.SetActive(false);
        instance.transform.SetParent(_root.transform, false);
    }

    /// <summary>
    /// Destroys the idle instances and forgets the prefabs; instances still out are destroyed
    /// when they come back.
    /// </summary>
    public override void DoClean()
    {
        foreach (Stack<GameObject> idle in _path2Idle.Values)
        {
            foreach (GameObject instance in idle)
            {
                if (instance != null)
                {
                    Object.Destroy(instance);
                }
            }
        }
        _path2Idle.Clear();
        base.DoClean();
    }
}
