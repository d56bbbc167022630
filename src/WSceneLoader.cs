using UnityEngine;
using WXlsx.Logic;

/// <summary>
/// Loads one scene: Enter({ WScene scene, int sceneKey }) reads the scene row by key, then one batch
/// loads the scene's assets through LoadOtherAssets.
/// </summary>
public abstract class WSceneLoader : WMultBatchLoader
{
    private SceneRowData _sceneRowData;

    public SceneRowData sceneRowData
    {
        get { return _sceneRowData; }
    }

    public override bool Enter(params object[] args)
    {
        if (args == null || args.Length < 2 || !(args[1] is int))
        {
            Debug.LogError(GetType() + " 需要参数 { WScene, int sceneKey }");
            return false;
        }
        SceneRowData rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<SceneSheetData>().GetRowData((int)args[1]);
        if (rowData == null)
        {
            return false;
        }
        _sceneRowData = rowData;
        AddLoader(new WBatchLoader(1.0f, LoadOtherAssets));
        return base.Enter(args);
    }

    /// <summary>
    /// Preloads the scene's music; overrides call it first and preload their own assets, which must
    /// be in the pools before the scene is entered.
    /// </summary>
    protected virtual void LoadOtherAssets()
    {
        AudioRowData music = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>().GetRowData(_sceneRowData.music);
        if (music != null)
        {
            WEntry.instance.GetLogic<WAudioPool>().Preload(music.path);
        }
    }
}
