using UnityEngine;

/// <summary>
/// Audio clips by bundle path (assets/waudios).
/// </summary>
public class WAudioPool : WPool
{
    protected override Object LoadFromBundle(AssetBundle bundle, string assetName)
    {
        return bundle.LoadAsset<AudioClip>(assetName);
    }
}

/// <summary>
/// Textures by bundle path (assets/w2dtextures).
/// </summary>
public class WTexturePool : WPool
{
    protected override Object LoadFromBundle(AssetBundle bundle, string assetName)
    {
        return bundle.LoadAsset<Texture2D>(assetName);
    }
}

/// <summary>
/// Shaders by bundle path (assets/wshaders).
/// </summary>
public class WShaderPool : WPool
{
    protected override Object LoadFromBundle(AssetBundle bundle, string assetName)
    {
        return bundle.LoadAsset<Shader>(assetName);
    }
}

/// <summary>
/// Atlas prefabs (assets/watlases); each carries a WAtlas on its root. Subclasses index them in
/// OnAssetLoadBack.
/// </summary>
public abstract class WAtlasPool : WPool
{
    protected override Object LoadFromBundle(AssetBundle bundle, string assetName)
    {
        return bundle.LoadAsset<GameObject>(assetName);
    }
}

/// <summary>
/// Instances of UI component prefabs (assets/wcomponents), used by WPoolUIComponent.
/// </summary>
public class WComponentPool : WPrefabPool
{
}

/// <summary>
/// Instances of panel prefabs (assets/wpanels), used by WPanel.
/// </summary>
public class WPanelPool : WPrefabPool
{
}

/// <summary>
/// Instances of entity models (assets/wmodels), used by WEntity.LoadGameObject.
/// </summary>
public class WEntityPool : WPrefabPool
{
}

/// <summary>
/// Instances of effect prefabs (assets/weffects), used by WEffect.
/// </summary>
public class WEffectPool : WPrefabPool
{
}

/// <summary>
/// Instances of UI effect prefabs (assets/w2deffects).
/// </summary>
public class WUIEffectPool : WPrefabPool
{
}

/// <summary>
/// Empty game objects, the roots of entities and effects; every path gives the same kind of object
/// (the game preloads them under ""). Returned objects are reset.
/// </summary>
public class WGameObjectPool : WPrefabPool
{
    public override void Recycle(string assetPath, GameObject instance)
    {
        if (instance == null)
        {
            return;
        }
        instance.name = "GameObject";
        instance.layer = WDefine.Layer_Default;
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;
        instance.transform.localScale = Vector3.one;
        base.Recycle(assetPath, instance);
    }

    protected override bool PrepareAsset(string assetPath)
    {
        return true;
    }

    protected override bool IsLoaded(string assetPath)
    {
        return true;
    }

    protected override GameObject CreateInstance(string assetPath)
    {
        return new GameObject("GameObject");
    }
}
