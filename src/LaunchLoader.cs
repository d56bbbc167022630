/*
 * Startup loader that runs four weighted batches: manifests, shaders, static sheet data, then
 * atlases, the game object pool and UI panels. The weights 0.1, 0.3, 0.4 and 0.2 add up to 1.0.
 * The shader and sheet batches read the manifests that the first batch loads, and the scene
 * loaders later read the sheets, so this sequence must finish before them.
 */
using UnityEngine;
using System;
using WXlsx;
using WXlsx.Logic;
using Common;

public class LaunchLoader : WMultBatchLoader
{
    public LaunchLoader() : base()
    {

    }

    public override bool Enter(params object[] args)
    {
        // Manifests are added first because both following batches look bundles up through
        // WMainfestPool's manifest tables.
        AddLoader(new WBatchLoader(0.1f, LoadAllMainfest));
        AddLoader(new WBatchLoader(0.3f, LoadAllShader));
        AddLoader(new WBatchLoader(0.4f, LoadAllStaticData));
        AddLoader(new WBatchLoader(0.2f, LoadOthers));

        if (base.Enter(args))
        {
            return true;
        }

        return false;
    }

    void LoadAllMainfest()
    {
        WEntry.instance.GetLogic<WMainfestPool>().PreLoadAllManifest();
    }

    void LoadAllShader()
    {
        // A bundle counts as a shader bundle when its name ends with the shader suffix followed by
        // the bundle suffix.
        string suffix = WDefine.SHADER_SUFFIX + WDefine.BUNDLE_SUFFIX;
        var keys = WTools.ToDynList(WEntry.instance.GetLogic<WMainfestPool>().project2manifest.Keys);
        foreach (var project in keys)
        {
            AssetBundleManifest manifest;
            // Projects whose manifest is missing or null are skipped.
            if (WEntry.instance.GetLogic<WMainfestPool>().project2manifest.TryGetValue(project, out manifest) && manifest != null)
            {
                string[] allnames;
                if (WEntry.instance.GetLogic<WMainfestPool>().manifest2allbundlenames.TryGetValue(manifest, out allnames))
                {
                    for (int k = 0, kmax = allnames.Length; k < kmax; k++)
                    {
                        // The full asset path is the project's path prefix, a slash, then the
                        // bundle name from the manifest.
                        string assetpath = WTools.GetAssetPathPrefix(project) + '/' + allnames[k];
                        if (allnames[k].EndsWith(suffix))
                        {
                            WEntry.instance.GetLogic<WShaderPool>().GetObjectNoSync(assetpath);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads only from the Resources project's manifest; sheet bundles in other projects are not
    /// picked up.
    /// </summary>
    void LoadAllStaticData()
    {
        // Lower-cased because Unity stores AssetBundle names in lower case; the root may appear
        // anywhere in the name.
        string prefix = WDefine.sheet_data_root.ToLower();
        string suffix = ".asset.bundle";

        AssetBundleManifest manifest = WEntry.instance.GetLogic<WMainfestPool>().project2manifest[EResourcesProject.Resources];
        // A null Resources manifest loads no sheet data at all.
        if (manifest != null)
        {
            foreach (var bundleName in WEntry.instance.GetManager<WPoolManager>().GetLogic<WMainfestPool>().manifest2allbundlenames[manifest])
            {
                if (bundleName.Contains(prefix) && bundleName.EndsWith(suffix))
                {
                    WEntry.instance.GetLogic<WSheetDataPool>().GetObjectNoSync(WTools.GetAssetPathPrefix(EResourcesProject.Resources) + '/' + bundleName);
                }
            }
        }
    }

    void LoadOthers()
    {
        // Atlases load here, after the sheets, through the game's own atlas pool.
        WEntry.instance.GetLogic<GameAtlasPool>().PreloadAllAtlast();
        WEntry.instance.GetLogic<WGameObjectPool>().Preload("", 100);
        WEntry.instance.GetManager<GameUIManager>().PreLoadAllPanel();
    }
}
