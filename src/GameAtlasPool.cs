/*
 * Atlas pool that indexes each loaded UGUI atlas by its EAtlasType, so UI code can fetch sprites
 * by atlas type and sprite name. Preloads go through the base pool, using the UI manager's atlas
 * short path built from the type's name. When a prefab comes back, its WAtlas component is
 * registered under the enum value parsed from the asset's name. GetAtlas and GetSprite find only
 * atlases whose load has completed and return null otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using WXlsx;

public class GameAtlasPool : WAtlasPool
{
    /// <summary>
    /// Filled only by OnAssetLoadBack and never emptied in this class.
    /// </summary>
    private Dictionary<EAtlasType, WAtlas> _etype2Atlas = new Dictionary<EAtlasType, WAtlas>();

    protected override void OnAssetLoadBack(string assetPath, UnityEngine.Object asset)
    {
        base.OnAssetLoadBack(assetPath, asset);

        // Loaded assets that aren't GameObjects are left to the base pool and not indexed.
        if (asset is GameObject)
        {
            WAtlas component = (asset as GameObject).GetComponent<WAtlas>();
            if (component != null)
            {
                // Enum.Parse is case-sensitive and throws when the asset name is not an EAtlasType
                // member, so atlas prefab names must match the enum exactly.
                var atype = (EAtlasType)Enum.Parse(typeof(EAtlasType), asset.name);
                // A second atlas with the same type name keeps the first registration and only
                // logs a warning.
                if (!_etype2Atlas.ContainsKey(atype))
                {
                    _etype2Atlas.Add(atype, component);
                }
                else
                {
                    Debug.LogWarning("重名的UGUI图集?" + asset.name);
                }
            }
            else
            {
                Debug.LogError("图集 " + assetPath + " 加载完成，但是没有图集UGUIAtlas组件!");
            }
        }
    }

    public void PreloadUGUIAtlas(EAtlasType aType)
    {
        Preload(WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(aType.ToString(), UIAssetType.Atlas));
    }

    /// <summary>
    /// 预先加载所有图集
    /// </summary>
    public void PreloadAllAtlast()
    {
        // Requests one atlas per EAtlasType value, so each enum member needs an atlas asset under
        // the matching name.
        foreach (EAtlasType atype in Enum.GetValues(typeof(EAtlasType)))
        {
            Preload(WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(atype.ToString(), UIAssetType.Atlas));
        }
    }

    public WAtlas GetAtlas(EAtlasType atlasType)
    {
        WAtlas atlas = null;
        if (!_etype2Atlas.TryGetValue(atlasType, out atlas))
        {
            Debug.LogWarning("未加载或不存在图集:" + atlasType.ToString());
        }
        return atlas;
    }

    /// <summary>
    /// Returns null when the atlas isn't loaded; a missing sprite name is left to
    /// WAtlas.GetSpriteByName.
    /// </summary>
    public Sprite GetSprite(EAtlasType atlasType, string spriteName)
    {
        var atlas = GetAtlas(atlasType);
        if (atlas != null)
        {
            return atlas.GetSpriteByName(spriteName);
        }
        return null;
    }
}
