/*
 * Loader for play scenes. After the shared game-scene preloading, it walks every row of the block
 * sheet and preloads ten pooled entities per block prefab. It also preloads five of each block's
 * hit effect and its hit sound, when those sheet rows exist.
 */
using UnityEngine;
using WXlsx;
using Common;

public class GamingSceneLoader : GameSceneLoader
{
    public GamingSceneLoader()
    {
    }

    protected override void LoadOtherAssets()
    {
        // 预加载实体
        base.LoadOtherAssets();
        var blocks = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BlockSheetData>().key2RowDataDict.Values;
        foreach (var blockRowdata in blocks)
        {
            // Runs once per sheet row, so two rows sharing a resPath each request 10 instances.
            WEntry.instance.GetLogic<WEntityPool>().Preload(blockRowdata.resPath, 10);

            // A block with no matching effect or audio row gets none of that preloaded; the loop
            // continues.
            var effectRowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<EffectSheetData>().GetRowData(blockRowdata.hiteffect);
            if (effectRowData != null)
            {
                WEntry.instance.GetLogic<WEffectPool>().Preload(effectRowData.resPath, 5);
            }

            var audioRowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>().GetRowData(blockRowdata.hitaudio);
            if (audioRowData != null)
            {
                WEntry.instance.GetLogic<WAudioPool>().Preload(audioRowData.path);
            }
        }
    }
}
