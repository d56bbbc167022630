/*
 * Base for playing scenes. Enter builds the world-space canvas, the block parent, a bottom fail
 * trigger and four wall colliders, then Start creates the BallMgr and subscribes to it. Each frame
 * drives the ball manager, the effect and entity lists (pruning destroyed items), and a two-phase
 * slide of the block parent. The round loop runs BallMgr's recycle-all event into SaveGameData,
 * then a 0.5 s callback into CreateNextLine. A block touching the fail trigger calls FailedCheck
 * once until _isFailing is reset. DoClean unsubscribes and destroys everything Enter and Start
 * made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XFramework;

public abstract class GamingScene : GameScene
{
    protected GamingCamera _gamingCamera;
    protected Vector2 _uiRect;
    public bool canTouch;
    protected Canvas _3DCanvas;
    private BoxCollider2D _leftWall;
    private BoxCollider2D _rightWall;
    private BoxCollider2D _upWall;
    private BoxCollider2D _downWall;

    protected BoxCollider2D _failCheckLine;
    /// <summary>
    /// Size of one block cell in world units, read from the scene row data; all board offsets are
    /// multiples of it.
    /// </summary>
    protected Vector2 _blockSize;//方块大小
    protected int _horizontallMaxNum;//水平方向最大方块数
    protected int _verticalMaxNum;//垂直方向最大方块数
    protected Transform _blocksParentTf;
    public BallMgr _ballMgr;

    protected bool _isReady = false;
    /// <summary>
    /// Keys of pending WCallBackManager callbacks. SaveGameData writes slot 0, and RestartGame
    /// removes all five slots.
    /// </summary>
    protected uint[] _callBackKey = new uint[5];

    protected int _score;
    protected bool _isFailing = false;//是否正在準備失敗（因為下落和移動需要時間，不做延遲會導致同時觸發多個失敗判定）

    /// <summary>
    /// Maps a row index to its blocks. HitBlocksByRow, revive and the checkpoint test read it.
    /// </summary>
    protected Dictionary<int, List<BaseBlock>> _row2BlockDict = new Dictionary<int, List<BaseBlock>>();
    /// <summary>
    /// The two flags run the board slide in sequence: first down past the target, then back to it.
    /// </summary>
    protected bool _needToMoveDown = false;
    protected bool _needToMoveCenter = false;
    protected Vector3 _moveCenterPos = Vector3.zero;
    protected Vector3 _moveDownPos = Vector3.zero;

    public GamingCamera gamingCamera { get { return _gamingCamera; } }
    public Vector2 UI_Rect { get { return _uiRect; } }
    public int gameSceneKey { get { return sceneLoader.sceneRowData.key; } }
    /// <summary>
    /// True only when both the ball manager and the board are ready.
    /// </summary>
    public bool isReady { get { return _ballMgr.isReady && _isReady; } }
    public int score { get { return _score; } }

    #region event
    public event Action<int> onChangeScore;
    public event Action<float, Vector2> onBallCountChange;
    public event Action<int> onAddSpeedControll;
    public event Action<int> onCheckPoint;
    public event Action<int> onChangeCoins;
    public event Action<string> onChangeConfig;
    #endregion

    #region 初始化相关
    public override bool Enter(WSceneLoader loader)
    {
        if (base.Enter(loader))
        {
            _gamingCamera = GetCamera<GamingCamera>();
            _gamingCamera.transform.position = Vector3.zero;

            // Camera view size multiplied by pixel2WorldUnit.
            _uiRect = new Vector2(_gamingCamera.view_Rect.width * _gamingCamera.pixel2WorldUnit, _gamingCamera.view_Rect.height * _gamingCamera.pixel2WorldUnit);

            _3DCanvas = new GameObject("3DWorldCanvas").AddComponent<Canvas>();
            _3DCanvas.renderMode = RenderMode.WorldSpace;
            _3DCanvas.worldCamera = _gamingCamera.camera;
            var scaler = _3DCanvas.gameObject.AddComponent<UnityEngine.UI.CanvasScaler>();
            scaler.dynamicPixelsPerUnit = 1;

            //-------盤面管理器初始化-------
            _blockSize = sceneLoader.sceneRowData.blockSize;
            _horizontallMaxNum = gamingCamera.horizontallMaxNum;
            _verticalMaxNum = gamingCamera.verticalMaxNum;

            _blocksParentTf = new GameObject("实实在在的砖块管理器").transform;
            _blocksParentTf.SetParent(_3DCanvas.transform);
            // Puts the parent's origin at the centre of the top-left cell. With width 6 and block
            // 1, x is -2.5.
            _blocksParentTf.position = new Vector3(-_gamingCamera.view_Rect.width / 2 + _blockSize.x / 2, _gamingCamera.view_Rect.height / 2 - _blockSize.y / 2, 0);
            //-------------------

            //--------失败检测物体初始化-------
            _failCheckLine = new GameObject("大兄弟别撞我啊啊啊~").AddComponent<BoxCollider2D>();
            // A kinematic trigger with no gravity stays put and only reports overlaps.
            _failCheckLine.isTrigger = true;
            var rigid = _failCheckLine.gameObject.AddComponent<Rigidbody2D>();
            rigid.gravityScale = 0;
            rigid.bodyType = RigidbodyType2D.Kinematic;
            rigid.collisionDetectionMode = CollisionDetectionMode2D.Continuous; // 持续监测模式提高检测精度，适用于小速度移动物体
            _failCheckLine.gameObject.layer = MyDefine.LayerFailCheck;

            _failCheckLine.size = new Vector2(_gamingCamera.view_Rect.width, 0.2f);
            // Sits 0.15 below the bottom edge of the view, so only objects that pass the edge
            // reach it.
            _failCheckLine.gameObject.transform.position = new Vector2(0, -(_gamingCamera.view_Rect.height/2+0.15f));

            var trigger = _failCheckLine.gameObject.AddComponent<Trigger2DDivertor>();
            trigger.onTriggerEnter2D += _failCheck2DDivertor_onTriggerEnter2D;
            //-------------------

            //--------四面墙-------
            _leftWall = new GameObject("左青龙").AddComponent<BoxCollider2D>();
            // Each wall sits 0.05 outside its view edge and is a little longer than the view.
            _leftWall.size = new Vector2(0.2f, _gamingCamera.view_Rect.height+0.2f);
            _leftWall.transform.localPosition = new Vector3(-(_gamingCamera.view_Rect.width / 2 + 0.05f), 0, 0);
            _leftWall.gameObject.layer = MyDefine.LayerWall;
            _rightWall = new GameObject("右白虎").AddComponent<BoxCollider2D>();
            _rightWall.size = new Vector2(0.2f, _gamingCamera.view_Rect.height + 0.2f);
            _rightWall.transform.localPosition = new Vector3((_gamingCamera.view_Rect.width / 2 + 0.05f), 0, 0);
            _rightWall.gameObject.layer = MyDefine.LayerWall;
            _upWall = new GameObject("上朱雀").AddComponent<BoxCollider2D>();
            _upWall.size = new Vector2(_gamingCamera.view_Rect.width + 0.2f, 0.3f);
            _upWall.transform.localPosition = new Vector3(0, _gamingCamera.view_Rect.height / 2 + 0.05f, 0);
            _upWall.gameObject.layer = MyDefine.LayerWall;
            _downWall = new GameObject("下玄武").AddComponent<BoxCollider2D>();
            _downWall.size = new Vector2(_gamingCamera.view_Rect.width + 0.2f, 0.2f);
            _downWall.transform.localPosition = new Vector3(0, -(_gamingCamera.view_Rect.height / 2 + 0.1f), 0);
            // The bottom wall has its own layer and a collision-exit handler, used to end ball
            // rebounds.
            _downWall.gameObject.layer = MyDefine.LayerDownWall;
            var _downWallCollison = _downWall.gameObject.AddComponent<Collision2DDivertor>();
            _downWallCollison.onCollisionExit2D += _downWall2DDivertor_onCollisionExit2D;

            //-------------------

            Start();
            return true;
        }
        else
        {
            return false;
        }
    }

    #endregion
    public override void DoUpdate()
    {
        base.DoUpdate();

        if (_ballMgr != null && !_ballMgr.isDestroyed)
        {
            _ballMgr.DoUpdate();
        }

        //成员实体循环
        for (int i = 0, count = _allEffectEntity.Count; i < count; i++)
        {
            if (_allEffectEntity[i].isDestroyed)
            {
                _allEffectEntity.RemoveAt(i);
                i--;
                count--;
            }
            else
            {
                _allEffectEntity[i].DoUpdate();
            }
        }

        //成员实体循环
        for (int i = 0, count = _allEntityList.Count; i < count; i++)
        {
            if (_allEntityList[i].isDestroyed)
            {
                _allEntityList.RemoveAt(i);
                i--;
                count--;
            }
            else
            {
                _allEntityList[i].DoUpdate();
            }
        }

        //盤面移動循環
        if (_blocksParentTf != null)
        {
            // First phase: ease toward a point a third of a block below the target. Once within
            // 0.01, snap to it and start the return phase.
            if (_needToMoveDown)
            {
                // A factor of deltaTime * 20 closes about a third of the remaining gap per frame
                // at 60 fps.
                _blocksParentTf.transform.position = Vector3.Lerp(_blocksParentTf.transform.position, _moveDownPos, Time.deltaTime * 20.0f);
                if (Vector3.Distance(_blocksParentTf.transform.position, _moveDownPos) < 0.01f)
                {
                    _blocksParentTf.transform.position = _moveDownPos;
                    _needToMoveDown = false;
                    _needToMoveCenter = true;
                }
            }
            if (_needToMoveCenter)
            {
                _blocksParentTf.transform.position = Vector3.Lerp(_blocksParentTf.transform.position, _moveCenterPos, Time.deltaTime * 15.0f);
                if (Vector3.Distance(_blocksParentTf.transform.position, _moveCenterPos) < 0.01f)
                {
                    _blocksParentTf.transform.position = _moveCenterPos;
                    _needToMoveCenter = false;
                    // Once the board is back at the target, motion state is cleared and the board
                    // is marked ready.
                    ResetBlocksParentTF();
                    _isReady = true;
                }
            }
        }
    }
    public override void DoFixedUpdate()
    {
        base.DoFixedUpdate();
        if (_ballMgr != null && !_ballMgr.isDestroyed)
        {
            _ballMgr.DoFixedUpdate();
        }
    }
    public override void DoLateUpdate()
    {
        base.DoLateUpdate();
        if (_ballMgr != null && !_ballMgr.isDestroyed)
        {
            _ballMgr.DoLateUpdate();
        }
    }

    public override void DoOnGUI()
    {
        base.DoOnGUI();
        if (_ballMgr != null && !_ballMgr.isDestroyed)
        {
            _ballMgr.DoOnGUI();
        }
    }


    public override void DoClean()
    {
        //小球倉庫清除
        if (_ballMgr != null)
        {
            // Handlers are removed before the manager is destroyed, so no callback reaches this
            // scene afterwards.
            _ballMgr.onBallPositionChange -= OnBallPositionChange;
            _ballMgr.onAddSpeed -= OnAddSpeedButtonShow;
            _ballMgr.onRecycleAllBall -= OnRecycleAllBalls;
            _ballMgr.onShootBall -= OnShootBall;
            if (!_ballMgr.isDestroyed)
            {
                _ballMgr.DoDestroy();
            }
            _ballMgr = null;
        }

        //成员实体循环
        for (int i = 0, count = _allEffectEntity.Count; i < count; i++)
        {
            if (!_allEffectEntity[i].isDestroyed)
            {
                _allEffectEntity[i].DoDestroy();
            }
        }
        _allEffectEntity.Clear();
        //成员实体循环
        for (int i = 0, count = _allEntityList.Count; i < count; i++)
        {
            if (!_allEntityList[i].isDestroyed)
            {
                _allEntityList[i].DoDestroy();
            }
        }
        _allEntityList.Clear();

        // The canvas and block parent are also nulled, so DoUpdate's null check skips the board
        // slide.
        if (_3DCanvas != null) { GameObject.DestroyObject(_3DCanvas.gameObject); }
        _3DCanvas = null;
        if (_blocksParentTf != null) { GameObject.DestroyObject(_blocksParentTf.gameObject); }
        _blocksParentTf = null;
        if (_failCheckLine != null) { GameObject.DestroyObject(_failCheckLine.gameObject); }
        if (_leftWall != null) { GameObject.DestroyObject(_leftWall.gameObject); }
        if (_rightWall != null) { GameObject.DestroyObject(_rightWall.gameObject); }
        if (_upWall != null) { GameObject.DestroyObject(_upWall.gameObject); }
        if (_downWall != null) { GameObject.DestroyObject(_downWall.gameObject); }

        base.DoClean();
    }

    public override void DoDestroy()
    {
        // Cleanup runs before the base is destroyed.
        DoClean();
        base.DoDestroy();
    }

    protected virtual void Start()
    {
        _ballMgr = new BallMgr(_3DCanvas.transform, this);
        _ballMgr.onBallPositionChange += OnBallPositionChange;
        _ballMgr.onAddSpeed += OnAddSpeedButtonShow;
        _ballMgr.onRecycleAllBall += OnRecycleAllBalls;
        _ballMgr.onShootBall += OnShootBall;
    }

    #region 对局流程调用方法
    protected virtual void SaveGameData(bool saveOnly = false)
    {
        // Runs CreateNextLine 0.5 s later. The key goes in slot 0 so RestartGame can cancel it; a
        // second call overwrites the earlier key.
        _callBackKey[0] = WEntry.instance.GetManager<WCallBackManager>().AddCallBack(0.5f, CreateNextLine);
    }

    //创建新的一行的方块
    protected virtual void CreateNextLine(params object[] args)
    {
        //每局游戏后统计每日对局时长
        XSingleton<AdjustSdk>.Instance.calculateDayPlayTime();

        //每局模式通知
        for (int i = 0, count = _allEntityList.Count; i < count; i++)
        {
            if (_allEntityList[i] != null)
            {
                // Each non-null entity gets UpdateState once per new row.
                _allEntityList[i].UpdateState();
            }
        }
    }

    //失败判定
    protected virtual void FailedCheck()
    {
        Debug.Log("游戏失败！");
        // Disables touch input for the failed round.
        canTouch = false;
    }

    protected virtual void ClearBlocksData()
    {
        DestroyAllEntitys();
        ResetBlocksParentTF();
    }
    #endregion

    #region 界面调用方法
    public virtual void RestartGame(bool isNewGame = false)
    {
        // Cancels pending callbacks so a CreateNextLine scheduled in the old round cannot fire
        // after the restart.
        for (int i = 0, c = _callBackKey.Length; i < c; i++)
        {
            WEntry.instance.GetManager<WCallBackManager>().RemoveCallBack(_callBackKey[i]);
        }
        //成员实体循环
        for (int i = 0, count = _allEffectEntity.Count; i < count; i++)
        {
            if (_allEffectEntity[i].isDestroyed)
            {
                _allEffectEntity.RemoveAt(i);
                i--;
                count--;
            }
            else
            {
                // Live effects are destroyed and destroyed ones dropped; the list is then emptied
                // anyway.
                _allEffectEntity[i].DoDestroy();
            }
        }
        _allEffectEntity.Clear();

        ClearBlocksData();
        // Re-arms the fail trigger for the new round.
        _isFailing = false;
    }

    public virtual void ReviveGame()
    {
        Debug.Log("游戏复活调用成功！");
        // Re-arms the fail trigger so a later block contact can fail the round again.
        _isFailing = false;
    }

    public virtual void OverGame()
    {

    }

    public virtual void BackToHome()
    {
        // Closes GamePanel first; its completion callback starts loading the main scene.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel<GamePanel>(false, (panel) =>
        {
            MainSceneLoader loader = WEntry.instance.GetLogic<MainSceneLoader>();
            LoadingStateArgs state = new LoadingStateArgs(loader, new object[] { WEntry.instance.GetLogic<MainScene>(), MyDefine.EMPTY_SCENE_ID }, typeof(GamingState), null, (result) =>
            {
                 //直接打开不走 主场景调用的schedule 流程，防止关闭时取消在 调度步骤中打开的UI
                 WEntry.instance.GetManager<GameUIManager>().OpenPanel<HomePanel>();
            });
            WEntry.instance.gameMachine.Enter<WLoadingState>(state);
        });
    }
    #endregion

    #region 子物体类调用方法
    protected virtual void OnBallPositionChange(float ballCount, Vector2 pos)
    {
        if (onBallCountChange != null)
        {
            onBallCountChange(ballCount, pos);
        }
    }

    protected virtual void OnRecycleAllBalls()
    {
        Debug.Log("OnRecycleAllBalls");
        // All balls returning ends a turn, so this starts the save, then the delayed next-row
        // sequence.
        SaveGameData(false);
    }

    protected virtual void OnShootBall()
    {
        Debug.Log("OnShootBall");
    }

    protected void OnAddSpeedButtonShow(int speed)
    {
        if (onAddSpeedControll != null)
        {
            onAddSpeedControll(speed);
        }
    }

    protected void OnCheckPoint(int score)
    {
        if (onCheckPoint != null)
        {
            onCheckPoint(score);
        }
    }
    public void OnAddNewCoins(int addCoin)
    {
        // Adds the coins first, then reports the new total, not the amount added.
        DataRecord.Coins += addCoin;
        if (onChangeCoins != null)
        {
            onChangeCoins(DataRecord.Coins);
        }
    }

    protected void OnChangeScore(int score)
    {
        if (onChangeScore != null)
        {
            onChangeScore(score);
        }
    }
    public void OnChangeConfig(string config)
    {
        if (onChangeConfig != null)
        {
            onChangeConfig(config);
        }
    }
    #endregion

    #region 自然碰撞事件相关
    private void _failCheck2DDivertor_onTriggerEnter2D(Collider2D obj)
    {
        // Balls on either ball layer that reach the line are passed to DownBall.
        if (obj.gameObject.layer == MyDefine.LayerBall || obj.gameObject.layer == MyDefine.LayerBallPre)
        {
            _ballMgr.DownBall(_ballMgr.GetEntityByTransform<Ball>(obj.gameObject.transform));
        }
        // Blocks fail the round only once; _isFailing stays set until RestartGame or ReviveGame
        // clears it, so overlapping contacts do not fail twice.
        if (obj.gameObject.layer == MyDefine.LayerBlock && !_isFailing)
        {
            _isFailing = true;
            FailedCheck();
        }
    }

    private void _downWall2DDivertor_onCollisionExit2D(Collision2D obj)
    {
        // A rebounding ball leaving the bottom wall has its rebound cancelled.
        if (obj.gameObject.layer == MyDefine.LayerBallRebound)
        {
            _ballMgr.GetEntityByTransform<Ball>(obj.gameObject.transform).CanCelRebouding();
        }
    }
    #endregion

    #region 广告调用方法
    protected void ShowInterstitialAD(params object[] args)
    {
        //广告  插屏
        MagicSDKUtil.ShowInterstitial(2);
    }

    public T GetEntityManager<T>() where T : WLogic
    {
        // Only the ball manager can be returned; any other type gives null.
        if (_ballMgr is T)
        {
            return _ballMgr as T;
        }
        return null;
    }

    protected virtual void DestroyAllEntitys()
    {
        for (int i = 0, count = _allEntityList.Count; i < count; i++)
        {
            if (!_allEntityList[i].isDestroyed)
            {
                // Each live entity leaves a drop effect at its position, added to the effect list
                // so DoUpdate keeps updating it after the entity is gone.
                WEffect droped = new WEffect(MyDefine.BLOCK_EFFECT);
                droped.transform.position = _allEntityList[i].transform.position;
                AddEffect(droped);

                _allEntityList[i].DoDestroy();
            }
        }
        _allEntityList.Clear();
    }

    //添加实体特效
    public void AddEffect(WEffect effect)
    {
        // Duplicates are ignored, so an effect is never updated twice in one frame.
        if (!_allEffectEntity.Contains(effect))
        {
            _allEffectEntity.Add(effect);
        }
    }

    //移除实体特效
    public void RemoveEffect(WEffect effect)
    {
        if (_allEffectEntity.Contains(effect))
        {
            _allEffectEntity.Remove(effect);
        }
    }

    public void HitBlocksByRow(int row)
    {
        if (_row2BlockDict.ContainsKey(row))
        {
            // Lowers the number of each live block in the row by one.
            for (int i = 0, count = _row2BlockDict[row].Count; i < count; i++)
            {
                if (_row2BlockDict[row][i] != null && !_row2BlockDict[row][i].isDestroyed)
                {
                    _row2BlockDict[row][i].number--;
                }
            }
        }
        else
        {
            Debug.Log(_row2BlockDict.Keys.ToString());
        }
    }

    public void HitBlocksByColumn(int column)
    {
        // Scans all entities, not the row lookup; only BaseBlock instances in the column are hit.
        for (int i = 0, count = _allEntityList.Count; i < count; i++)
        {
            if (_allEntityList[i].column == column)
            {
                BaseBlock block = _allEntityList[i] as BaseBlock;
                if (block != null && !block.isDestroyed)
                {
                    block.number--;
                }
            }
        }
    }

    protected void MoveSelfDown(params object[] args)
    {
        if (_blocksParentTf!=null)
        {
            // With blockSize.y 0.9 and parent y 3, the target is 2.1 and the overshoot point is
            // 1.8; DoUpdate then eases down and back.
            _moveCenterPos = _blocksParentTf.transform.position + new Vector3(0, -_blockSize.y, 0);
            _moveDownPos = _moveCenterPos+ new Vector3(0, -_blockSize.y/3, 0);
            _needToMoveDown = true;
        }
    }

    protected void ResetBlocksParentTF()
    {
        // Stops any slide in progress. ClearBlocksData calls it, and so does DoUpdate when a slide
        // ends.
        _needToMoveDown = false;
        _needToMoveCenter = false;
        _moveCenterPos = Vector3.zero;
        _moveDownPos = Vector3.zero;
    }

    #endregion

}
