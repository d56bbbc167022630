/*
 * Stage mode that calls OnChangeScore(-1) on restart and on every next line, and schedules
 * MoveSelfDown 0.3 seconds after each line. A revive lifts the block parent three rows and readies
 * the scene and balls again.
 */
using XFramework;
using UnityEngine;

public class DownStageScene : BaseStageScene
{
    public override bool Enter(WSceneLoader loader)
    {
        if (base.Enter(loader))
        {
            return true;
        }
        return false;
    }

    public override void RestartGame(bool isNewGame = false)
    {
        base.RestartGame(isNewGame);
        OnChangeScore(-1);
    }

    protected override void SaveGameData(bool saveOnly = false)
    {
        base.SaveGameData(saveOnly);
    }

    protected override void CreateNextLine(params object[] args)
    {
        OnChangeScore(-1);
        base.CreateNextLine(args);
        WEntry.instance.GetManager<WCallBackManager>().AddCallBack(0.3f, MoveSelfDown);
    }

    public override void ReviveGame()
    {
        base.ReviveGame();

        // Raises the blocks by three rows, e.g. with block height 1 the parent's y goes from -2 to
        // 1.
        _blocksParentTf.position = _blocksParentTf.transform.position + new Vector3(0, 3 * _blockSize.y, 0);

        _isReady = true;

        _ballMgr.prepareNextLine();

        Debug.Log("挑战模式2复活成功！");
    }
}
