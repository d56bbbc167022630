/*
 * Builds and runs a fixed-layout stage. Start finds the stage's layout row by the scene row's
 * levelKey. RestartGame then creates blocks and props from that row, places the block parent at
 * the view's bottom-left cell, and passes the ball count and start X to _ballMgr.
 * _blocksEntityList holds only the blocks, and IsLevelSuccess checks just that list, so
 * SaveGameData opens the success panel instead of saving once every block is destroyed.
 * FailedCheck offers a single revive while _isCanRevive is true; ReviveGame clears the flag and
 * the next RestartGame sets it again. Start has to run before RestartGame, because RestartGame
 * reads _levelDesignRowData.
 */
using System.Collections.Generic;
using UnityEngine;
using XFramework;

/// <summary>
/// 基础关卡场景控制器
/// </summary>
public abstract class BaseStageScene : GamingScene
{
    /// <summary>
    /// 是否可以复活
    /// </summary>
    protected bool _isCanRevive;

    /// <summary>
    /// 关卡配置表数据
    /// </summary>
    protected LevelDesignRowData _levelDesignRowData;

    /// <summary>
    /// 本关所有方块对象列表
    /// </summary>
    protected List<BaseBlock> _blocksEntityList = new List<BaseBlock>();

    /// <summary>
    /// 是否可以复活
    /// </summary>
    public bool isCanRevive { get { return _isCanRevive; } }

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
        // 这里执行时机必须在关卡数据加载完成之后！
        LevelDesignSheetData sheetData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<LevelDesignSheetData>(string.Empty);
        // TryGetValue leaves _levelDesignRowData null when the key is missing instead of throwing.
        sheetData.key2RowDataDict.TryGetValue(sceneLoader.sceneRowData.levelKey, out _levelDesignRowData);

    }

    public override void RestartGame(bool isNewGame = false)
    {
        // The isNewGame argument is not forwarded; the base always receives false.
        base.RestartGame(false);
        // 统计本次生涯启动时长关卡的次数
        DataRecord.PlayChallengeTrack++;

        _isCanRevive = true;

        // Puts the parent so that local (0,0) is the centre of the bottom-left cell, e.g. view
        // width 7 and block width 1 give x = -3.5 + 0.5 = -3; y is the bottom edge plus half a
        // block height.
        _blocksParentTf.position = new Vector3(-gamingCamera.view_Rect.width / 2f + _blockSize.x / 2, -(gamingCamera.view_Rect.height / 2f - _blockSize.y / 2), _blocksParentTf.position.z);
        MagicSDKUtil.MagicOnEvent(MyDefine.Game_start_challenge, gameSceneKey.ToString());
        MagicSDKUtil.MagicStartLevel(MyDefine.UmengStage + sceneLoader.sceneRowData.levelSort.ToString());
        MagicSDKUtil.ShowChallengeInterstitial();

        // 从关卡配置表数据生成
        for (int i = 0, count = _levelDesignRowData.DesignData.Count; i < count; i++)
        {
            // Each DesignData entry reads as [type, HP percent, column, row]; HP is that percent
            // of blockBaseNumber floored, e.g. list[1] = 150 with blockBaseNumber 20 gives
            // floor(1.5 * 20) = 30.
            int ModelType = _levelDesignRowData.DesignData[i].list[0];
            int _blockHP = Mathf.FloorToInt(_levelDesignRowData.DesignData[i].list[1] / 100f * sceneLoader.sceneRowData.blockBaseNumber);
            int _x = _levelDesignRowData.DesignData[i].list[2];
            int _y = _levelDesignRowData.DesignData[i].list[3];
            switch (ModelType)
            {
                case (int)EntityType.Square:
                    // Block constructors take the row before the column: (hp, y, x, scene), while
                    // localPosition uses x for the column.
                    BaseBlock block = new SquareBlock(_blockHP, _y, _x, this);
                    block.transform.SetParent(_blocksParentTf.transform);
                    block.transform.localPosition = new Vector3(_x * _blockSize.x, _y * _blockSize.y, 0);
                    _allEntityList.Add(block);
                    _blocksEntityList.Add(block);
                    break;
                case (int)EntityType.TriangleBL:
                    block = new TriangleBL(_blockHP, _y, _x, this);
                    block.transform.SetParent(_blocksParentTf.transform);
                    block.transform.localPosition = new Vector3(_x * _blockSize.x, _y * _blockSize.y, 0);
                    _allEntityList.Add(block);
                    _blocksEntityList.Add(block);
                    break;
                case (int)EntityType.TriangleBR:
                    block = new TriangleBR(_blockHP, _y, _x, this);
                    block.transform.SetParent(_blocksParentTf.transform);
                    block.transform.localPosition = new Vector3(_x * _blockSize.x, _y * _blockSize.y, 0);
                    _allEntityList.Add(block);
                    _blocksEntityList.Add(block);
                    break;
                case (int)EntityType.TriangleTL:
                    block = new TriangleTL(_blockHP, _y, _x, this);
                    block.transform.SetParent(_blocksParentTf.transform);
                    block.transform.localPosition = new Vector3(_x * _blockSize.x, _y * _blockSize.y, 0);
                    _allEntityList.Add(block);
                    _blocksEntityList.Add(block);
                    break;
                case (int)EntityType.TriangleTR:
                    block = new TriangleTR(_blockHP, _y, _x, this);
                    block.transform.SetParent(_blocksParentTf.transform);
                    block.transform.localPosition = new Vector3(_x * _blockSize.x, _y * _blockSize.y, 0);
                    _allEntityList.Add(block);
                    _blocksEntityList.Add(block);
                    break;

                // Props take no HP and are not added to _blocksEntityList.
                case (int)EntityType.AddBallItem:
                    AddBallProp _prop = new AddBallProp(_y, _x, this);
                    _prop.transform.SetParent(_blocksParentTf.transform);
                    _prop.transform.localPosition = new Vector3(_x * _blockSize.x, _y * _blockSize.y, 0);
                    _allEntityList.Add(_prop);
                    break;
                case (int)EntityType.AddStarItem:
                    AddStarProp _starProp = new AddStarProp(_y, _x, this);
                    _starProp.transform.SetParent(_blocksParentTf.transform);
                    _starProp.transform.localPosition = new Vector3(_x * _blockSize.x, _y * _blockSize.y, 0);
                    _allEntityList.Add(_starProp);
                    break;

                // Unknown types are only logged and skipped; the rest of the layout still builds.
                default:
                    Debug.Log("<color=red>blockModel = " + ModelType + "无法生成！</color>");
                    break;
            }
        }
        // The ball start X is the layout's BallsPositionX shifted by the same left offset used for
        // the block parent, so both share one origin.
        _ballMgr.RestartGameFromLevel(sceneLoader.sceneRowData.ballsCount, gameSceneKey, _levelDesignRowData.BallsPositionX + (-gamingCamera.view_Rect.width / 2f + _blockSize.x / 2));
        _ballMgr.prepareNextLine();

        // Set only after every entity and the ball manager are prepared.
        _isReady = true;
    }

    protected override void SaveGameData(bool saveOnly = false)
    {
        // The win check runs on every save; on success the scene data is cleared and the success
        // panel opened, and the base save is skipped entirely.
        if (IsLevelSuccess())
        {
            Debug.Log("<color=green>恭喜你，完成了此关卡！</color>");
            MagicSDKUtil.MagicFinishLevel(MyDefine.UmengStage + sceneLoader.sceneRowData.levelSort.ToString());
            // 清除场景离开前的数据，防止保存影响完成界面闪烁问题
            ClearBlocksData();
            _ballMgr.ClearParams();

            WEntry.instance.GetManager<GameUIManager>().ClosePanel<GamePanel>(false);
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<ChallengeSuccessPanel>();

            DataRecord.AddFinishedLevel(gameSceneKey);
            return;
        }
        base.SaveGameData(saveOnly);
    }

    protected override void CreateNextLine(params object[] args)
    {
        // The ball manager is prepared again after the base has built the next line.
        base.CreateNextLine(args);
        _ballMgr.prepareNextLine();
    }

    // 检测游戏结束
    protected override void FailedCheck()
    {
        base.FailedCheck();
        // Only the first failure per run gets the revive panel; later ones end the game.
        if (_isCanRevive)
        {
            Debug.Log("挑战模式复活弹窗");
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
        // The base clear runs first; once this list is empty, IsLevelSuccess returns true.
        _blocksEntityList.Clear();
    }

    public override void ReviveGame()
    {
        base.ReviveGame();
        // Cleared after the base revive, so a second failure in the same run goes to OverGame.
        _isCanRevive = false;
    }

    public override void OverGame()
    {
        base.OverGame();

        _ballMgr.ClearParams();
        ClearBlocksData();
        MagicSDKUtil.MagicFailLevel(MyDefine.UmengStage + sceneLoader.sceneRowData.levelSort.ToString());
        WEntry.instance.GetManager<GameUIManager>().GetPanel<GamePanel>().OnGameOver();
    }

    /// <summary>
    /// 回到主场景页
    /// </summary>
    public override void BackToHome()
    {
        // Ball and block state are cleared before the panel closes; loading to the main scene
        // starts only in the close callback, and ChallengePanel opens in the loading state's
        // completion callback.
        _ballMgr.ClearParams();
        ClearBlocksData();
        WEntry.instance.GetManager<GameUIManager>().ClosePanel<GamePanel>(false, (panel) =>
        {
            LoadingStateArgs arg = new LoadingStateArgs(WEntry.instance.GetLogic<MainSceneLoader>(), new object[] { WEntry.instance.GetLogic<MainScene>(), MyDefine.EMPTY_SCENE_ID }, typeof(GamingState), null, (b) =>
            {
                WEntry.instance.GetManager<GameUIManager>().OpenPanel<ChallengePanel>();
            });
            WEntry.instance.gameMachine.Enter<WLoadingState>(arg);
        });
    }

    /// <summary>
    /// 判断是否完成关卡
    /// </summary>
    /// <returns></returns>
    protected bool IsLevelSuccess()
    {
        // An empty list returns true, e.g. a layout made only of props.
        foreach (var block in _blocksEntityList)
        {
            if (!block.isDestroyed)
            {
                return false;
            }
        }
        return true;
    }
}
