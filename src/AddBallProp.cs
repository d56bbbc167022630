/*
 * Pickup that spawns a new ball where the entering collider is, unless that collider is on the
 * fail-check layer, and plays its hit sound. Every entry then spawns the hit effect at the prop's
 * own position and destroys the prop.
 */
using Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WXlsx;

public class AddBallProp:BaseProp
{

    public AddBallProp(int row, int column, GamingScene scene) : base(10002, row, column, (int)EntityType.AddBallItem, scene)
    {
    }

    protected override void OnTriggerEnter2D(Collider2D obj)
    {
        // Only the ball spawn and the sound are skipped for fail-check colliders. The effect and
        // the destroy below still run.
        if (obj.gameObject.layer != MyDefine.LayerFailCheck)
        {
            ownerScene.GetEntityManager<BallMgr>().AddNewBall(obj.gameObject.transform.position);
            var rowdata = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>().GetRowData(_rowData.hitaudio);
            // A hit-audio key with no row in the audio sheet plays nothing.
            if (rowdata != null)
            {
                WEntry.instance.GetManager<WAudioManager>().Play(rowdata.key);
            }
        }
        WEffect effect = new WEffect(rowData.hiteffect);
        effect.transform.position = this.transform.position;
        ownerScene.AddEffect(effect);
        DoDestroy();
    }
}
