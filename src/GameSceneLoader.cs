/*
 * Base loader for game scenes. After the base asset loading, it fills the component pool with
 * fixed counts of five UI component prefabs. It also puts the button sound into the audio pool
 * when the audio sheet has its row.
 */
using UnityEngine;
using Common;
using WXlsx;


public class GameSceneLoader : WSceneLoader
{
    public GameSceneLoader()
    {
    }

    protected override void LoadOtherAssets()
    {
        base.LoadOtherAssets();
        // Paths come from GameUIManager's short-path lookup, so each name must exist as a UI
        // component asset.
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("block_info_component", UIAssetType.Component), 10);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("item_shop_component", UIAssetType.Component), 20);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("item_icon_component", UIAssetType.Component), 20);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("item_gift_component", UIAssetType.Component), 2);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<GameUIManager>().GetUIAssetShortPath("item_challenge_component", UIAssetType.Component), 30);

        // Reads sheet data, so the audio sheet must already be loaded, as LaunchLoader does at
        // startup. A missing row just skips the sound preload.
        var row = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>().GetRowData(MyDefine.BUTTON_AUDIO);
        if (row != null)
        {
            WEntry.instance.GetLogic<WAudioPool>().Preload(row.path);
        }
    }
}
