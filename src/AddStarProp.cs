/*
 * Pickup that adds one coin to the scene for any entry outside the fail-check layer, plus its hit
 * sound when the audio sheet has that row. It destroys itself on every entry and shows no hit
 * effect.
 */
using Common;
using UnityEngine;
using WXlsx;

public class AddStarProp:BaseProp
{
    public AddStarProp(int row, int column, GamingScene scene) : base(10003, row, column, (int)EntityType.AddStarItem, scene)
    {
    }

    protected override void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.gameObject.layer != MyDefine.LayerFailCheck)
        {
            ownerScene.OnAddNewCoins(1);
            var rowdata = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>().GetRowData(_rowData.hitaudio);
            if (rowdata != null)
            {
                WEntry.instance.GetManager<WAudioManager>().Play(rowdata.key);
            }
        }
        DoDestroy();
    }
}
