/*
 * Drives the in-game HUD. Open sizes the 3D game area to the scene's UI rect, picks the classic or
 * stage score layout from the row's game type, and subscribes six handlers to the current
 * GamingScene. Close removes the same six handlers, so each Open must be paired with a Close.
 * Opened restarts the game and may show the touch guide. While the panel is open, scene events
 * update score, coins, ball count, the checkpoint animation and Time.timeScale, touch down and up
 * toggle the scene's canTouch flag, and OnGameOver swaps this panel for OverPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using XFramework;

/// <summary>
/// 游戏面板
/// </summary>
public class GamePanel: CPanel
{
    /// <summary>
    /// Prefix for the best-score text; UpdateLanguage replaces it with localized text 104001
    /// followed by ": ".
    /// </summary>
    protected string BEST = "BEST: ";//最高记录
    /// <summary>
    /// 动画时间节点
    /// </summary>
    private const float AnimTime = 0.5f;
    /// <summary>
    /// 3D世界
    /// </summary>
    private RectTransform _rectTf_gameworld;
    /// <summary>
    /// 3D世界顶部
    /// </summary>
    private RectTransform _rectTf_topPanel;
    /// <summary>
    /// 3D世界底部
    /// </summary>
    private RectTransform _rectTf_downPanel;
    /// <summary>
    /// 分数
    /// </summary>
    private Text _text_score;
    /// <summary>
    /// 最高分记录
    /// </summary>
    private Text _text_bestScore;
    /// <summary>
    /// 标志图片
    /// </summary>
    private Image _image_stepHeart;
    /// <summary>
    /// 表示多少步过关
    /// </summary>
    private Text _text_ballsStepNumber;
    /// <summary>
    /// 无步限制
    /// </summary>
    private Image _image_noStep;
    /// <summary>
    /// 奖励金币数
    /// </summary>
    private Text _text_ballCount;
    /// <summary>
    /// 金币视图
    /// </summary>
    private Text _text_coins;
    /// <summary>
    /// 帧率渲染视图
    /// </summary>
    private Text _text_frame;
    /// <summary>
    /// 分享：配置表ID
    /// replay模式下分享game配置表ID
    /// </summary>
    private Text _text_config;
    /// <summary>
    /// 暂停按钮
    /// </summary>
    private Button _button_pause;
    /// <summary>
    /// addSpeed按钮
    /// </summary>
    private Button _button_addSpeed;
    /// <summary>
    /// 控制跟踪
    /// </summary>
    private Button _touchArea;

    /// <summary>
    /// 关卡记录动画
    /// </summary>
    private Animation _anim_checkPoint;
    /// <summary>
    /// 引导面板
    /// </summary>
    private GameObject _obj_guidehelp;
    /// <summary>
    /// 经典模式UI
    /// </summary>
    private GameObject _classic_score;
    /// <summary>
    /// 挑战模式UI
    /// </summary>
    private GameObject _stage_score;
    /// <summary>
    /// 加速是否自动
    /// </summary>
    private bool isAutoAddSpeed = false;
    /// <summary>
    /// 当前游戏场景
    /// </summary>
    private GamingScene _currentGamingScene;
    public GamePanel() : base("game_panel")
    {
    }

    public override void DoStart()
    {
        base.DoStart();
        _rectTf_gameworld= GetComponentInNode<RectTransform>("GameWorld");
        // The touch listeners sit on the Button of the GameWorld node, which is the same rect that
        // Open resizes to the game area.
        _touchArea = _rectTf_gameworld.GetComponent<Button>();
        _rectTf_topPanel = GetComponentInNode<RectTransform>("TopBackGround");
        _rectTf_downPanel = GetComponentInNode<RectTransform>("DownBackGround");
        _text_score = GetComponentInNode<Text>("Text_Score");
        _text_bestScore = GetComponentInNode<Text>("Text_bestscore_game");
        _image_stepHeart = GetComponentInNode<Image>("Image_stepHeart");
        _text_ballsStepNumber = GetComponentInNode<Text>("Text_stepNumber");
        _image_noStep = GetComponentInNode<Image>("Image_noStep");
        _classic_score = GetComponentInNode<RectTransform>("classic").gameObject;
        _stage_score = GetComponentInNode<RectTransform>("stage").gameObject;
        _text_coins = GetComponentInNode<Text>("Text_coins_game");
        _text_ballCount = GetComponentInNode<Text>("Text_ballCount");
        _text_frame = GetComponentInNode<Text>("Text_Frame");
        _text_frame.gameObject.SetActive(false);
        _text_frame.color = Color.white;

        _button_pause = GetComponentInNode<Button>("Button_pause");
        _button_addSpeed = GetComponentInNode<Button>("Button_addSpeed_game");

        _anim_checkPoint = GetComponentInNode<Animation>("Image_checkpoint_game");

        _obj_guidehelp = GetComponentInNode<RectTransform>("GuideHelp").gameObject;
        _obj_guidehelp.SetActive(false);
        _text_config = GetComponentInNode<Text>("Text_config_game");
        _text_config.gameObject.SetActive(true);

        _button_pause.onClick.AddListener(OnPause);
        // onUp and onDown are assigned with = rather than added, so they replace any handlers
        // already set there.
        WEventTriggerListener.Get(_touchArea.gameObject).onUp = OnTouchUp;
        WEventTriggerListener.Get(_touchArea.gameObject).onDown = OnTouchDown;
    }
    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        // The label is built from ClientConfig.LANGUAGE; the best text shows the label plus 0
        // until Open writes the stored record.
        BEST =WTools.GetLanguageText(104001, ClientConfig.LANGUAGE)+": ";
        _text_bestScore.text = BEST + 0;
    }
    public override void Open(bool direct = false, params object[] args)
    {
        // The banner shown here is hidden again in Close.
        MagicSDKUtil.ShowBanner();

        // Automatic speed is set on every Open, so OnAddSpeedControll applies the scene's speed
        // directly, and OnAddSpeed and OnNormalSpeed change nothing while it stays true.
        isAutoAddSpeed = true;
        // Precondition: the current scene must be a GamingScene, because the rest of Open and the
        // subscriptions use it without a null check.
        _currentGamingScene = WEntry.instance.GetManager<WSceneManager>().currentScene as GamingScene;

        RectTransform _3DPanel = GetComponentInNode<RectTransform>(prefabName);
        Rect rect = _3DPanel.rect;
        float Height = Screen.height;//使用分辨率的游戏屏高度,后来调整为使用设计的ui高度

        // Converts the scene's UI height from screen pixels to panel units. For example, a panel
        // 1920 tall on a 1080-pixel screen with UI_Rect.y = 810 gives 810 * 1920 / 1080 = 1440.
        _rectTf_gameworld.sizeDelta = new Vector2(rect.width, _currentGamingScene.UI_Rect.y * (rect.height / Screen.height));
        // The top and bottom bands split the leftover height equally; with the numbers above, each
        // gets (1920 - 1440) / 2 = 240.
        _rectTf_topPanel.sizeDelta = new Vector2(_rectTf_gameworld.sizeDelta.x, (rect.height - _rectTf_gameworld.sizeDelta.y) / 2);
        _rectTf_downPanel.sizeDelta = new Vector2(_rectTf_gameworld.sizeDelta.x, (rect.height - _rectTf_gameworld.sizeDelta.y) / 2);


        int gameType = _currentGamingScene.sceneLoader.sceneRowData.gameType;
        switch (gameType)
        {
            case MyDefine.CLASSIC_TYPE:
            case MyDefine.PROP_TYPE:
                //classic和challenge界面相同
                _classic_score.SetActive(true);
                _stage_score.SetActive(false);

                _text_score.text = "0";
                // Entry 0 of the scene key's best-score array is the record shown.
                _text_bestScore.text = BEST + DataRecord.GetBestScoreArray(_currentGamingScene.gameSceneKey)[0].ToString();
                _text_coins.text = DataRecord.Coins.ToString();
                _button_addSpeed.gameObject.SetActive(false);
                break;
            case MyDefine.LEVEL_TYPE_STEP:
            case MyDefine.LEVEL_TYPE_DOWN:
                //stage和endless的相同设置
                _classic_score.SetActive(false);
                _stage_score.SetActive(true);
                //所需步数
                if (gameType == MyDefine.LEVEL_TYPE_STEP)
                {
                    _text_ballsStepNumber.gameObject.SetActive(true);
                    _image_noStep.gameObject.SetActive(false);
                }
                else if (gameType == MyDefine.LEVEL_TYPE_DOWN)
                {
                    _text_ballsStepNumber.gameObject.SetActive(false);
                    _image_noStep.gameObject.SetActive(true);
                }

                // In both layouts the speed button starts hidden; only OnAddSpeedControll shows
                // it, for speeds 2 and 4.
                _text_coins.text= DataRecord.Coins.ToString();
                _button_addSpeed.gameObject.SetActive(false);
                break;
        }
        _obj_guidehelp.SetActive(false);

        // Subscribed before base.Open and before Opened restarts the game, so events raised by the
        // restart already reach these handlers.
        _currentGamingScene.onChangeScore += OnChangeScore;
        _currentGamingScene.onBallCountChange += OnBallPositionChange;
        _currentGamingScene.onAddSpeedControll += OnAddSpeedControll;
        _currentGamingScene.onCheckPoint += OnCheckPoint;
        _currentGamingScene.onChangeCoins += OnChangeCoins;
        _currentGamingScene.onChangeConfig += OnChangeConfig;
        base.Open(direct, args);
    }

    protected override void Opened()
    {
        base.Opened();
        // RestartGame runs after base.Opened, once the panel is fully open and all six handlers
        // are attached.
        _currentGamingScene.RestartGame(false);
        // The guide appears only when the game type is below 3, fewer than two plays are tracked,
        // and the scene is not resuming a saved run; otherwise it is hidden.
        if (_currentGamingScene.sceneLoader.sceneRowData.gameType <3&& DataRecord.PlayTimeTrack < 2 && !DataRecord.AutoGetIsContinue(_currentGamingScene.gameSceneKey))
        {
            _obj_guidehelp.SetActive(true);
        }
        else
        {
            _obj_guidehelp.SetActive(false);
        }
    }

    public override void Close(bool direct = false)
    {
        MagicSDKUtil.MagicHideBanner();

        // Unsubscribing mirrors Open exactly; a skipped Close would leave handlers on the scene,
        // and the next Open would add a second copy of each.
        _currentGamingScene.onChangeScore -= OnChangeScore;
        _currentGamingScene.onBallCountChange -= OnBallPositionChange;
        _currentGamingScene.onAddSpeedControll -= OnAddSpeedControll;
        _currentGamingScene.onCheckPoint -= OnCheckPoint;
        _currentGamingScene.onChangeCoins -= OnChangeCoins;
        _currentGamingScene.onChangeConfig -= OnChangeConfig;

        _button_addSpeed.gameObject.SetActive(false);
        // Resets any 2x or 4x speed left by OnAddSpeedControll so the following screens run at
        // normal speed.
        Time.timeScale = 1;

        _text_ballCount.text = string.Empty;

        if (_obj_guidehelp.activeSelf)
        {
            _obj_guidehelp.SetActive(false);
        }

        // Cleared after unsubscribing; Open fetches the scene again from WSceneManager.
        _currentGamingScene = null;
        base.Close(direct);
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
    }
    protected override void OnPressBack()
    {
        base.OnPressBack();
        // The back key behaves like the pause button and opens PausePanel.
        OnPause();
    }
    /// <summary>
    /// 设置分享的游戏配置表ID
    /// </summary>
    /// <param name="str"></param>
    private void OnChangeConfig(string str)
    {
        _text_config.text = str;
    }

    private void OnChangeScore(int score)
    {
        // Negative scores are ignored; the same value goes to both the step text and the score
        // text, and the active layout decides which one is visible.
        if (score >= 0)
        {
            _text_ballsStepNumber.text = score.ToString();
            _text_score.text = score.ToString();
        }

    }

    private void OnBallPositionChange(float ballCount, Vector2 pos)
    {
        if (_text_ballCount == null)
        {
            return;
        }
        // Zero or fewer balls blank the label; otherwise it reads "X" plus the count, for example
        // "X3" for 3.
        if (ballCount <= 0)
        {
            _text_ballCount.text = string.Empty;
        }
        else
        {
            _text_ballCount.text =  "X"+ballCount;
        }
        Vector2 animPostion;
        // Projects the ball's world position (z = 0) to the screen with the gaming camera, then
        // into the UI canvas's local space with the UI camera; if the conversion fails, the label
        // keeps its old position.
        if ( RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)WEntry.instance.GetManager<GameUIManager>().canvas.transform,
                _currentGamingScene.gamingCamera.camera.WorldToScreenPoint(new Vector3(pos.x, pos.y, 0)),
                WEntry.instance.GetManager<GameUIManager>().camera, out animPostion))
        {

            // The y value is pinned to -25, so the label follows the ball only horizontally.
            animPostion.y = -25;

            _text_ballCount.GetComponent<RectTransform>().anchoredPosition = animPostion;
            Debug.Log(" animPostion  = " + animPostion);
        }
    }

    private void OnAddSpeedControll(int speed)
    {
        // With automatic speed on, the scene's value becomes Time.timeScale before the switch
        // below checks it.
        if (isAutoAddSpeed)
        {
            Time.timeScale = speed;
        }

        // Only 2 and 4 keep the new scale and show the speed button; 1 or any other value forces 1
        // and hides it, so speed 3 ends at scale 1.
        switch (speed)
        {
            case 2:
                if (!_button_addSpeed.gameObject.activeSelf)
                {
                    _button_addSpeed.gameObject.SetActive(true);
                }
                break;
            case 4:
                if (!_button_addSpeed.gameObject.activeSelf)
                {
                    _button_addSpeed.gameObject.SetActive(true);
                }
                break;
            case 1:
            default:
                Time.timeScale = 1;
                _button_addSpeed.gameObject.SetActive(false);
                break;
        }
        Debug.Log("Time.timeScale = " + Time.timeScale);
    }

    private void OnCheckPoint(int score)
    {
        // The animation is not restarted while it is still playing; the score argument is unused
        // here.
        if (!_anim_checkPoint.isPlaying)
        {
            _anim_checkPoint.Play();
        }
    }

    private void OnChangeCoins(int coins)
    {
        _text_coins.text = coins.ToString();
    }

    private void OnPause()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().OpenPanel<PausePanel>();
    }


    private void OnTouchUp(GameObject obj)
    {
        // canTouch is true only between a press and its release on the game area.
        _currentGamingScene.canTouch = false;
    }

    private void OnTouchDown(GameObject obj)
    {
        _currentGamingScene.canTouch = true;
        // The first press also hides the touch guide if Opened showed it.
        if (_obj_guidehelp.activeSelf)
        {
            _obj_guidehelp.SetActive(false);
        }
    }
    private void OnAddSpeed(GameObject obj)
    {
        // Manual speed changes apply only when automatic speed is off.
        if(!isAutoAddSpeed)
        {
            Time.timeScale = 2;
        }
    }
    private void OnNormalSpeed(GameObject obj)
    {
        if (!isAutoAddSpeed)
        {
            Time.timeScale = 1;
        }
     
    }

/// <summary>
/// 经典与挑战模式
/// </summary>
    public void OnGameOver()
    {
        // OverPanel is opened from the close callback, so it appears after Close has unsubscribed
        // the handlers and reset Time.timeScale.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<OverPanel>();
        });
    }

}
