/*
 * Runs an endless block round on top of GamingScene. It restarts from one of three sources: a
 * continued save, a stored checkpoint, or a fresh board. It creates each new line and reports
 * level finish and start to the SDK. It saves balls and blocks, and records a checkpoint when no
 * tracked block is left alive. On failure it offers a revive or ends the game. Subclasses supply
 * the level-name prefix, the start event name and the two block builders whose return value
 * becomes _score, which doubles as the row count.
 */
using System.Collections.Generic;
using UnityEngine;
using XFramework;

public abstract class BaseEndlessScene : GamingScene
{
    /// <summary>
    /// Prefix joined with a score to form the level names passed to MagicSDKUtil, e.g. prefix + 5
    /// for score 5.
    /// </summary>
    protected abstract string level_ument { get; }
    protected abstract string eventGameStart { get; }

    /// <summary>
    /// Rebuilds blocks from saved data and returns the saved score, which RestartGame also uses as
    /// the row offset.
    /// </summary>
    protected abstract int RestoreBlocksFromData();
    /// <summary>
    /// Builds one new row of blocks and returns the new score, which CreateNextLine stores in
    /// _score.
    /// </summary>
    protected abstract int CreateNewLineBlocks();

    /// <summary>
    /// Config rows whose applyScene matches this scene, filled on the first LevelControllChange
    /// call while the list is empty.
    /// </summary>
    private List<EndlessblockChanceRowData> _blockRowDatas = new List<EndlessblockChanceRowData>();

    public override bool Enter(WSceneLoader loader)
    {
        if (base.Enter(loader))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void SaveGameData(bool saveOnly = false)
    {
        // Balls and blocks are written before the early return, so a save-only call still persists
        // the board.
        _ballMgr.SaveGameData(gameSceneKey);
        SavaBlocksData();

        // With saveOnly the base is skipped, so no CreateNextLine is scheduled; ReviveGame relies
        // on this to save without spawning a row.
        if (saveOnly) { return; }
        base.SaveGameData();
    }

    protected override void CreateNextLine(params object[] args)
    {
        // The base notifies entities first, so they update against the old board before the new
        // row exists.
        base.CreateNextLine(args);
        //创建一行新的方块
        _score = CreateNewLineBlocks();
        //schedule 开始与结束
        MagicSDKUtil.MagicFinishLevel(level_ument + (_score - 1));
        // If CreateNewLineBlocks returns 5, level prefix4 is reported finished and prefix5
        // started.
        MagicSDKUtil.MagicStartLevel(level_ument + _score);
        _ballMgr.prepareNextLine();
        
        OnChangeScore(_score);
    }

    protected override void FailedCheck()
    {
        // The base disables touch before either branch runs.
        base.FailedCheck();

        // A revive is offered only while the stored revive count is above zero and a video is
        // available; otherwise the round ends at once.
        if (DataRecord.AutoGetReviveTime(gameSceneKey) > 0
            && MagicSDKUtil.MagicHasVideo()
            )
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<RevivePanel>();
        }
        else
        {
            OverGame();
        }
    }

    protected override void ClearBlocksData()
    {
        base.ClearBlocksData();
        // The base only destroys entities and stops board motion, so the row lookup is emptied
        // here to keep it from pointing at destroyed blocks.
        _row2BlockDict.Clear();
    }

    public override void RestartGame(bool isNewGame = false)
    {
        base.RestartGame(isNewGame);

        // A non-new restart picks the first source that applies: continued save, then checkpoint
        // above 1, then a fresh board. It ends with the same ball restart and first row.
        if (!isNewGame)
        {
            //读取存档继续游玩
            int score = 0;//记录分数、记录行数，同位置
            int ballnum = 1;
            bool isNewStart = true;
            if (DataRecord.AutoGetIsContinue(gameSceneKey))
            {
                isNewStart = false;
                score = RestoreBlocksFromData();//记录分数、记录行数，同位置
                ballnum = DataRecord.AutoGetBallCount(gameSceneKey);
                MagicSDKUtil.MagicOnEvent(eventGameStart, MyDefine.Save_start);
            }
            else if (DataRecord.AutoGetCheckPoint(gameSceneKey) > 1)
            {
                isNewStart = false;
                //回到游戏点
                score = DataRecord.AutoGetCheckPoint(gameSceneKey);
                // Writing -1 also makes the checkpoint branch fail its greater-than-1 test on the
                // next restart, unless a new checkpoint is saved.
                DataRecord.AutoSaveCheckPoint(gameSceneKey, -1);//清空檢查點（一刀流模式獨立檢查點，表示在這個模式有過存檔檢查點記錄，不是清空檢查點數據）

                // Resuming at checkpoint 12 gives 12 balls, and RestoreBlocksFromScore shifts the
                // block parent 12 rows down.
                ballnum = score;//直接改变场景分数，降下对应行数的方块
                RestoreBlocksFromScore(score);
                MagicSDKUtil.MagicOnEvent(eventGameStart, MyDefine.Checkpoint_start);
            }
            else
            {
                isNewStart = true;
                //无法读取存档点，重新生成地图
                DataRecord.ClearAllSaveData(gameSceneKey);
                DataRecord.AutoSaveReviveTime(gameSceneKey, 1);//标记此回合可以复活
                RestoreBlocksFromScore(score);
            }
            // Only the fresh branch leaves isNewStart true, so only it reports a new start and
            // shows an interstitial.
            if (isNewStart)
            {
                MagicSDKUtil.MagicOnEvent(eventGameStart, MyDefine.New_start);
                MagicSDKUtil.ShowInterstitial(0);
            }

            // On a fresh start ballnum stays 1.
            _ballMgr.RestartGameFromCheck(ballnum, gameSceneKey, true);
        }
        else if (isNewGame)
        {
            //无法读取存档点，重新生成地图
            DataRecord.ClearAllSaveData(gameSceneKey);
            DataRecord.AutoSaveReviveTime(gameSceneKey, 1);//标记此回合可以复活
            MagicSDKUtil.MagicOnEvent(eventGameStart, MyDefine.New_start);
            MagicSDKUtil.ShowInterstitial(0);
            RestoreBlocksFromScore(0);
            _ballMgr.RestartGame();
        }

        // Every path ends here, so the first row is built right away and sets _score.
        CreateNextLine();
    }

    public override void ReviveGame()
    {
        base.ReviveGame();

        // With the count at 0, the next FailedCheck goes straight to OverGame.
        DataRecord.AutoSaveReviveTime(gameSceneKey, 0);//标记此回合不可复活
        ChangeBlocksForRevive();
        _ballMgr.prepareNextLine();
        // Saves the revived board without scheduling a new row.
        SaveGameData(true);
    }

    /// <summary>
    /// game over
    /// </summary>
    public override void OverGame()
    {
        // Reports failure at the current score, then tears down balls, blocks and this scene's
        // save before GamePanel is told.
        MagicSDKUtil.MagicFailLevel(level_ument + _score);
        DataRecord.PlayTimeTrack++;
        _ballMgr.ClearParams();
        ClearBlocksData();
        DataRecord.ClearSaveData(gameSceneKey);

        WEntry.instance.GetManager<GameUIManager>().GetPanel<GamePanel>().OnGameOver();
    }

    public override void BackToHome()
    {
        _ballMgr.ClearParams();
        ClearBlocksData();
        base.BackToHome();
    }

    /// <summary>
    /// Sets the score and places the board as if that many rows had already fallen. It marks the
    /// scene not ready until a later move or revive sets _isReady again.
    /// </summary>
    protected virtual void RestoreBlocksFromScore(int beginScore)
    {
        _score = beginScore;
        _isReady = false;
        //将方块下降对应的方块格
        _blocksParentTf.transform.position = new Vector3(-_gamingCamera.view_Rect.width / 2 + _blockSize.x / 2, _gamingCamera.view_Rect.height / 2 - _blockSize.y / 2, 0) + new Vector3(0, -(_blockSize.y * _score), 0);
    }

    protected virtual bool SavaBlocksData()
    {
        // Old block records are removed first, so destroyed blocks leave no stale entries.
        DataRecord.ClearAllSavedBlockData(gameSceneKey);//记录分数、记录行数，同位置
        DataRecord.AutoSaveCurrentScore(gameSceneKey, _score);
        for (int i = 0, count = _allEntityList.Count; i < count; i++)
        {
            if (!_allEntityList[i].isDestroyed)
            {
                // Each live entity writes its own record, tagged with the current score.
                _allEntityList[i].SaveData(gameSceneKey, _score);
            }
        }
        
        bool isCheckPoint = IsCheckPoint();
        // The score greater than 1 test matches the greater than 1 test RestartGame uses to resume
        // from a checkpoint.
        if (isCheckPoint && _score>1)
        {
            DataRecord.AutoSaveCheckPoint(gameSceneKey, _score);
            OnCheckPoint(_score);
            UnityEngine.Debug.Log("CheckPoint = "+_score);
        }

        return true;
    }

    protected virtual bool ChangeBlocksForRevive()
    {
        // i from 2 to 4 selects three rows counted back from the score. With _score 20 and
        // _verticalMaxNum 10, these are rows 12, 13 and 14.
        for (int i = 2; i <= 4; i++)
        {
            int line = _score - (_verticalMaxNum - i);
            if (_row2BlockDict.ContainsKey(line))
            {
                //获取这个对应行的每一个块
                List<BaseBlock> blocks;
                _row2BlockDict.TryGetValue(line, out blocks);
                foreach (var block in blocks)
                {
                    if (!block.isDestroyed)
                    {
                        // A number of 0 is set on every live block in those rows; missing rows are
                        // skipped.
                        block.number = 0;
                    }
                }
            }
        }
        // Marks the board ready without waiting for a board move.
        _isReady = true;
        return true;
    }
    
    /// <summary>
    /// 判断是不是到达检查点
    /// </summary>
    /// <returns>是不是教案检查点</returns>
    protected virtual bool IsCheckPoint()
    {
        // Returns false at the first live block; an empty lookup also counts as a checkpoint.
        foreach (var kv in _row2BlockDict)
        {
            foreach (var block in kv.Value)
            {
                if (!block.isDestroyed) { return false; }
            }
        }

        return true;
    }

    #region 配置表获取
    protected EndlessblockChanceRowData LevelControllChange(int number)
    {
        // The sheet is scanned only while the cache is empty, so a scene with no matching rows
        // rescans it on every call.
        if (_blockRowDatas.Count == 0)
        {
            EndlessblockChanceSheetData sheetdata = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<EndlessblockChanceSheetData>();
            foreach (int key in sheetdata.key2RowDataDict.Keys)
            {
                EndlessblockChanceRowData rowdata = sheetdata.GetRowData(key);
                if (rowdata.applyScene == gameSceneKey)
                {
                    _blockRowDatas.Add(rowdata);
                }
            }
        }

        for (int i = 0, count = _blockRowDatas.Count; i < count; i++)
        {
            // Ranges are inclusive and the first match wins. With rows 1-10 and 11-30, number 15
            // returns the second row.
            if (number >= _blockRowDatas[i].line[0] && number <= _blockRowDatas[i].line[1])
            {
                return _blockRowDatas[i];
            }
        }

        UnityEngine.Debug.LogError("不存在第" + number + "行的难度配置表");
        // Returns null when no range covers the number, so callers receive null.
        return null;
    }
    #endregion
}
