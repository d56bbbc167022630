/*
 * Stage mode limited by a step count. RestartGame loads stepLimit, shows it through OnChangeScore
 * and builds the first line. Each CreateNextLine spends one step, and once no steps remain it
 * prepares the balls and runs FailedCheck instead. A revive adds three steps and builds the next
 * line.
 */
using UnityEngine;
using XFramework;

public class StepStageScene : BaseStageScene
{
    /// <summary>
    /// 剩余步数
    /// </summary>
    protected int _ballstep;

    public override bool Enter(WSceneLoader loader)
    {
        if (base.Enter(loader))
        {
            return true;
        }
        return false;
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void RestartGame(bool isNewGame = false)
    {
        base.RestartGame(isNewGame);

        _ballstep = sceneLoader.sceneRowData.stepLimit;
        OnChangeScore(_ballstep);
        // This call spends the first step, so with stepLimit 2 one more line follows and the third
        // call finds 0 and fails.
        CreateNextLine();
    }

    protected override void CreateNextLine(params object[] args)
    {
        // Checked before decrementing, so the step count never goes below zero here.
        if (_ballstep <= 0)
        {
            Debug.Log("游戏结束，挑战失败！");
            _ballMgr.prepareNextLine();
            FailedCheck();
            return;
        }
        _ballstep--;
        // Set before the base builds the line so the scene reads as ready during it.
        _isReady = true;

        base.CreateNextLine(args);
        Debug.Log("下一步！this.isReady = " + isReady + "   _ballMgr.isReady =" + _ballMgr.isReady);
    }

    public override void ReviveGame()
    {
        base.ReviveGame();

        _ballstep += 3;

        Debug.Log("挑战模式1复活成功！");

        OnChangeScore(_ballstep);
        CreateNextLine();
    }

    protected override void OnShootBall()
    {
        base.OnShootBall();
        // Shows the remaining steps after each shot.
        OnChangeScore(_ballstep);
    }
}
