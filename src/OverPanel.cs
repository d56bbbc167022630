/*
 * Shows the end-of-game result. Open matches the sound and music buttons to the audio manager's
 * volumes, may show an item icon supplied by MagicSDKUtil, and fills the score, title and replay
 * label for the current GamingScene's game type before the panel opens. Opened then runs the
 * one-time prop and stage unlock checks and, only when neither shows its tip, may open RatePanel.
 * The buttons replay through GamePanel, return home by reloading the main scene, toggle sound or
 * music between 0 and 1, or open RatePanel; the back key acts as home.
 */
using UnityEngine;
using UnityEngine.UI;
using XFramework;

public class OverPanel : CPanel
{
    /// <summary>
    /// 是否是新纪录，反着判断
    /// </summary>
    private GameObject _newRecord_obj;
    /// <summary>
    /// 是否挑战失败
    /// </summary>
    private GameObject _gameOver_obj;
    /// <summary>
    /// 新纪录的分数
    /// </summary>
    private Text _text_recordScore;
    /// <summary>
    /// 默认分数
    /// </summary>
    private Text _text_normalScore;

    /// <summary>
    /// 标题
    /// </summary>
    private Text _text_title;
    /// <summary>
    /// 取消过关记录提示
    /// </summary>
    private Text _text_checkPointTip;
    /// <summary>
    /// 默认最高分
    /// </summary>
    private Text _text_bestScore;
    private Text _text_best;//best 的文本
    private Image _image_sound_btn;
    private Image _image_music_btn;
    private Image _image_replay_btn;
    private Image _image_home_btn;
    private Image _image_rate_btn;
    private Sprite _sound_on;
    private Sprite _sound_off;
    private Sprite _music_on;
    private Sprite _music_off;
    /// <summary>
    /// 位置
    /// </summary>
    private RectTransform _icon_position;
    /// <summary>
    /// Created lazily in Open, hidden in Close and destroyed in DoDestroy, so one instance is
    /// reused across openings until it is destroyed.
    /// </summary>
    private ItemIconComponent _itemIcon;

    /// <summary>
    /// 当前游戏场景
    /// </summary>
    private GamingScene _currentGamingScene;

    public OverPanel() : base("over_panel")
    {
        
    }

    public override void DoStart()
    {
        base.DoStart();
        // The four toggle sprites are fetched once here, and the toggle handlers swap between them
        // later.
        _sound_on = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.SOUND_ON);
        _sound_off = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.SOUND_OFF);
        _music_on = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.MUSIC_ON);
        _music_off = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.MUSIC_OFF);
        _newRecord_obj = GetComponentInNode<RectTransform>("NewRecordScore").gameObject;
        _gameOver_obj = GetComponentInNode<RectTransform>("GameOverScore").gameObject;
        // Both result groups stay hidden until ChangeOverMode turns on the right one.
        _newRecord_obj.SetActive(false);
        _gameOver_obj.SetActive(false);
        _text_normalScore = GetComponentInNode<Text>("Text_normalscore");
        _text_recordScore = GetComponentInNode<Text>("Text_recordscore");
        _text_bestScore = GetComponentInNode<Text>("Text_Best_over");
        _text_best = GetComponentInNode<Text>("Text_BestTitle_over");
        _text_checkPointTip = GetComponentInNode<Text>("CheckPointTip");

        _text_title = GetComponentInNode<Text>("Text_title_over");

        _image_home_btn = GetComponentInNode<Image>("Button_home_over");
        _image_replay_btn = GetComponentInNode<Image>("Button_replay_over");
        _image_sound_btn = GetComponentInNode<Image>("Button_sound_over");
        _image_music_btn = GetComponentInNode<Image>("Button_music_over");
        _image_rate_btn = GetComponentInNode<Image>("Button_rate_over");

        _icon_position = GetComponentInNode<RectTransform>("IconPosition");
        //添加button点击事件
        _image_replay_btn.GetComponent<Button>().onClick.AddListener(OnReplayAction);
        _image_home_btn.GetComponent<Button>().onClick.AddListener(OnHomeAction);
        _image_sound_btn.GetComponent<Button>().onClick.AddListener(OnSoundAction);
       _image_music_btn.GetComponent<Button>().onClick.AddListener(OnMusicAction);
       _image_rate_btn.GetComponent<Button>().onClick.AddListener(OnRateAction);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _text_best.text = WTools.GetLanguageText(104001, currentLanguage) + ": ";
    }

    public override void Open(bool direct = false, params object[] args)
    {
        // Any volume above 0 counts as on; exactly 0 shows the off sprite.
        if (WEntry.instance.GetManager<WAudioManager>().music_volume > 0)
        {
            _image_music_btn.sprite = _music_on;
        }
        else
        {
            _image_music_btn.sprite = _music_off;
        }
        if(WEntry.instance.GetManager<WAudioManager>().effect_volume >0)
        {
            _image_sound_btn.sprite = _sound_on;
        }
        else
        {
            _image_sound_btn.sprite = _sound_off;
        }
        _currentGamingScene = WEntry.instance.GetManager<WSceneManager>().currentScene as GamingScene;
        _text_checkPointTip.text = string.Empty;
        _newRecord_obj.SetActive(false);
        _gameOver_obj.SetActive(false);

        // The icon is rebuilt only when it is missing or destroyed, and each showing adds one to
        // DataRecord.ShowIconTrack.
        if(XSingleton<DataSingleton>.Instance.IsNeed2ShowIcon())
        {
            if (_itemIcon == null || _itemIcon.isDestroyed)
            {
                _itemIcon = new ItemIconComponent(GetComponentInNode<RectTransform>(prefabName), _icon_position, IconType.overIcon);
            }
            DataRecord.ShowIconTrack += 1;
            _itemIcon.ShowOtherGameIcon(MagicSDKUtil.Info2OverIcon());
        }

        // Runs before base.Open, so the panel opens with its texts already filled.
        ChangeOverMode(_currentGamingScene.sceneLoader.sceneRowData.gameType);
        base.Open(direct, args);
    }
    protected override void Opened()
    {
        base.Opened();
        int gameType = _currentGamingScene.sceneLoader.sceneRowData.gameType;
        // The unlock check runs first; a true result means an unlock tip is showing, and the
        // rating board is then skipped for this game over.
        if(!Deal2UnclokMode(gameType))
        {
            if (MagicSDKUtil.NeedToShowRateBoard())
            {
                WEntry.instance.GetManager<GameUIManager>().OpenPanel<RatePanel>();
            }
        }
        

    }

    public override void Close(bool direct = false)
    {
        // Close only hides the icon so that the next Open can reuse it; DoDestroy is what destroys
        // it.
        if (_itemIcon !=null&& !_itemIcon.isDestroyed)
        {
            _itemIcon.HideIcon();
        }
        _currentGamingScene = null;
        base.Close(direct);
    }
    public override void DoDestroy()
    {
        if (_itemIcon != null && !_itemIcon.isDestroyed)
        {
            _itemIcon.DoDestroy();
        }
        base.DoDestroy();
    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        // The back key goes home, the same as the home button.
        OnHomeAction();
    }

    /// <summary>
    /// 重玩
    /// </summary>
    public void OnReplayAction()
    {
        // Replay closes this panel and reopens GamePanel, whose Opened restarts the game in the
        // same scene.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (obj) =>
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<GamePanel>();
        });
    }

    /// <summary>
    /// 回到主页
    /// </summary>
    public void OnHomeAction()
    {
        // The main scene is loaded only after this panel has finished closing, and HomePanel opens
        // once loading completes.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            LoadingStateArgs loadingState = new LoadingStateArgs(WEntry.instance.GetLogic<MainSceneLoader>(),
              new object[] { WEntry.instance.GetLogic<MainScene>(), MyDefine.EMPTY_SCENE_ID },
               typeof(GamingState), null, (loaded) =>
               {
                   WEntry.instance.GetManager<GameUIManager>().OpenPanel<HomePanel>();
               });
            WEntry.instance.gameMachine.Enter<WLoadingState>(loadingState);
        });
       
    }

    /// <summary>
    /// 声音开关
    /// </summary>
    public void OnSoundAction()
    {
        // The click sound plays first, then effect volume flips between 0 and 1, and the sprite is
        // set to match the new state.
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);


        if (WEntry.instance.GetManager<WAudioManager>().effect_volume >0)
        {
            _image_sound_btn.sprite = _sound_off;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 0;
        }
        else
        {
            _image_sound_btn.sprite = _sound_on;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 1;
        }


    }

    /// <summary>
    /// 音乐开关
    /// </summary>
    public void OnMusicAction()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);

        // Same toggle as OnSoundAction, applied to music volume.
        if (WEntry.instance.GetManager<WAudioManager>().music_volume > 0)
        {
            _image_music_btn.sprite = _music_off;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 0;
        }
        else
        {
            _image_music_btn.sprite = _music_on;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 1;
        }


    }

    /// <summary>
    /// 评价
    /// </summary>
    public void OnRateAction()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);

        WEntry.instance.GetManager<GameUIManager>().OpenPanel<RatePanel>();
    }

    /// <summary>
    ///  gameType： 1--经典模式  2--挑战模式  3--生存模式
    /// </summary>
    /// <param name="gameType"></param>
    private void ChangeOverMode(int gameType)
    {
        // Classic and prop games compare the final score with the stored best and show checkpoint
        // information; step and down levels show only a fixed title.
        if (gameType == MyDefine.CLASSIC_TYPE || gameType == MyDefine.PROP_TYPE)//经典、挑战设置
        {
            int score = _currentGamingScene.score;
            int bestScore = DataRecord.GetBestScoreArray(_currentGamingScene.gameSceneKey)[0];//最高一个

            // Strictly greater counts as a new record: 120 against 100 shows the record group,
            // while 100 against 100 shows the normal score and best.
            if (score > bestScore)
            {
                WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.NEWRECORD_AUDIO);
                _newRecord_obj.SetActive(true);
                _text_recordScore.text = score.ToString();
                _text_title.text = WTools.GetLanguageText(106001, ClientConfig.LANGUAGE);
            }
            else
            {
                _gameOver_obj.SetActive(true);
                _text_normalScore.text = score.ToString();
                _text_bestScore.text =  bestScore.ToString();
                _text_title.text = WTools.GetLanguageText(106004, ClientConfig.LANGUAGE);
            }
            int checkPoint = DataRecord.AutoGetCheckPoint(_currentGamingScene.gameSceneKey);

            // With a checkpoint above 1, the tip formats text 106003 with that number and the
            // replay button uses text 106002; otherwise the tip is blank and the button uses text
            // 106005.
            if (checkPoint >1)//本关结束不为第一次
            {
                _text_checkPointTip.text = string.Format(WTools.GetLanguageText(106003, ClientConfig.LANGUAGE), checkPoint);
                _image_replay_btn.GetComponentInChildren<Text>().text = WTools.GetLanguageText(106002, ClientConfig.LANGUAGE);
            }
            else
            {
                _text_checkPointTip.text = string.Empty;
                _image_replay_btn.GetComponentInChildren<Text>().text = WTools.GetLanguageText(106005, ClientConfig.LANGUAGE);
            }

            // The score is added after the comparison, so the new-record test above is made
            // against the records as they stood before this game.
            DataRecord.AddNewScore(_currentGamingScene.gameSceneKey, score);//总分
        }
        else if (gameType == MyDefine.LEVEL_TYPE_STEP || gameType == MyDefine.LEVEL_TYPE_DOWN)//stage、endless设置
        {
            // Step and down levels get title 109008, no checkpoint tip and replay label 106005; no
            // score is recorded for them.
            _text_title.text = WTools.GetLanguageText(109008, ClientConfig.LANGUAGE);
            _text_checkPointTip.text = string.Empty;
            _image_replay_btn.GetComponentInChildren<Text>().text = WTools.GetLanguageText(106005, ClientConfig.LANGUAGE);
        }

    }

    /// <summary>
    /// 解锁模式
    /// </summary>
    /// <param name="gameType"></param>
    private bool Deal2UnclokMode(int gameType)
    {//解锁道具优先级较高
        // The prop unlock is checked before the stage unlock and applies only to the classic type.
        if (gameType == MyDefine.CLASSIC_TYPE)
        {
            int accu = 1;
            // The online setting prop_accu_unlock can override the default of 1 play;
            // System.Convert.ToInt32 throws if the value is not a valid integer.
            string accuParam = MagicSDKUtil.ParseUMengOnlineConfig(MagicSDKUtil.MagicGetOnlineParam("in_game_opts"), "prop_accu_unlock");
            if (!string.IsNullOrEmpty(accuParam))
            {
                accu = System.Convert.ToInt32(accuParam);
            }
          
            string[] texts = new string[] { WTools.GetLanguageText(112004, ClientConfig.LANGUAGE),
                WTools.GetLanguageText(112007, ClientConfig.LANGUAGE),
         WTools.GetLanguageText(112006, ClientConfig.LANGUAGE)};

            // Fires once: IsUnlockProp is set to 1 even when no tip is shown, so later game overs
            // skip this block.
            if (DataRecord.IsUnlockProp == 0 && DataRecord.PlayTimeTrack >= accu)
            {//是否解锁道具,只可能解锁一次

                DataRecord.IsUnlockProp = 1;
                MagicSDKUtil.MagicOnEvent(MyDefine.UnLockProp);
                if (DataRecord.PlayPropTrack <= 0)
                {
                    HideIcon();
                    UnLockTips(texts);
                    // Returning here defers the stage check to a later game over, because
                    // IsUnlockStage has not been touched yet.
                    return true;
                }
                

            }
        }
        // With default settings, PlayTimeTrack 2 and PlayPropTrack 1 in a classic game, the prop
        // unlock is set silently and this block then unlocks the stage; the tip appears only if
        // PlayChallengeTrack is 0 or less.
        if (gameType == MyDefine.CLASSIC_TYPE || gameType == MyDefine.PROP_TYPE)
        {
            int stageUnlockPlays = 2;
            // The online setting challenge_accu_unlock overrides the default of 2 plays, with the
            // same parsing as above.
            string stageUnlockParam = MagicSDKUtil.ParseUMengOnlineConfig(MagicSDKUtil.MagicGetOnlineParam("in_game_opts"), "challenge_accu_unlock");
            if (!string.IsNullOrEmpty(stageUnlockParam))
            {
                stageUnlockPlays = System.Convert.ToInt32(stageUnlockParam);
            }
            string[] texts = new string[] { WTools.GetLanguageText(112004, ClientConfig.LANGUAGE),
                WTools.GetLanguageText(112005, ClientConfig.LANGUAGE),
         WTools.GetLanguageText(112006, ClientConfig.LANGUAGE)};

        

            if (DataRecord.IsUnlockStage == 0 && DataRecord.PlayTimeTrack >= stageUnlockPlays)
            {//是否解锁关卡，只可能解锁一次

                DataRecord.IsUnlockStage = 1;
                MagicSDKUtil.MagicOnEvent(MyDefine.UnLockStage);
                if (DataRecord.PlayChallengeTrack <= 0)
                {
                    HideIcon();
                    UnLockTips(texts);
                    return true;
                }
            }

        }
        // False means no unlock tip is showing, so Opened may open RatePanel.
        return false;

    }
    private void UnLockTips(string[] stringTexts)
    {

        // Element 0 is the title, 1 the message and 2 the label of the single button, which runs
        // onCancle.
        TipsPanelArgs args = new TipsPanelArgs(stringTexts[0], stringTexts[1]
       , new string[] { stringTexts[2] }, new System.Action[] { onCancle });
        args.cen_btn_size=new Vector2(400, 95);
        WEntry.instance.GetManager<GameUIManager>().OpenPanel<TipsPanel>(false, null, args);

    }
    private void onCancle()
    {
        // The tip's only button closes this panel and returns home through the same loading
        // sequence as OnHomeAction.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel<OverPanel>(false, (panel) =>
        {
            LoadingStateArgs loadingState = new LoadingStateArgs(WEntry.instance.GetLogic<MainSceneLoader>(),
              new object[] { WEntry.instance.GetLogic<MainScene>(), MyDefine.EMPTY_SCENE_ID },
               typeof(GamingState), null, (loaded) =>
               {
                   WEntry.instance.GetManager<GameUIManager>().OpenPanel<HomePanel>();
               });
            WEntry.instance.gameMachine.Enter<WLoadingState>(loadingState);
        });
    }

    /// <summary>
    /// icon显示
    /// </summary>
    public void ShowIcon()
    {
        // Does nothing when the icon was never created or has already been destroyed.
        if (_itemIcon != null && !_itemIcon.isDestroyed)
        {
            _itemIcon.ShowIcon();
        }
    }

    /// <summary>
    /// icon隐藏
    /// </summary>
    public void HideIcon()
    {
        if (_itemIcon != null && !_itemIcon.isDestroyed)
        {
            _itemIcon.HideIcon();
        }
    }

}
