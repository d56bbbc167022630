using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bundle manifest of each resource project (bundle_resources/bundle_resources) and the bundle
/// names it lists.
/// </summary>
public class WMainfestPool : WPool
{
    public Dictionary<EResourcesProject, AssetBundleManifest> project2manifest = new Dictionary<EResourcesProject, AssetBundleManifest>();
    public Dictionary<AssetBundleManifest, string[]> manifest2allbundlenames = new Dictionary<AssetBundleManifest, string[]>();

    /// <summary>
    /// Loads the manifest of every project between EResourcesProject.Min and Max.
    /// </summary>
    public void PreLoadAllManifest()
    {
        for (EResourcesProject project = EResourcesProject.Min + 1; project < EResourcesProject.Max; project++)
        {
            string prefix = WTools.GetAssetPathPrefix(project);
            AssetBundleManifest manifest = LoadAsset(prefix + "/" + prefix) as AssetBundleManifest;
            if (manifest != null)
            {
                project2manifest[project] = manifest;
                manifest2allbundlenames[manifest] = manifest.GetAllAssetBundles();
            }
        }
    }

    protected override Object LoadFromBundle(AssetBundle bundle, string assetName)
    {
        return bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
    }

    public override void DoClean()
    {
        base.DoClean();
        project2manifest.Clear();
        manifest2allbundlenames.Clear();
    }
}
