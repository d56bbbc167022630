/*
 * Runs the home screen. DoStart looks up child nodes, sprites and click handlers once, and
 * UpdateLanguage fills in the localized captions. Each Open re-reads audio volumes and unlock
 * records to pick the toggle sprites, decide which mode buttons appear and stack them. The mode
 * buttons close this panel and then, inside the close callback, either enter a loading state that
 * ends by opening GamePanel or open ChallengePanel. The rate button is rewired on each Open and
 * after a share to one of three roles, and a promotion icon is created lazily and shown or hidden
 * with the panel.
 */
using XFramework;
using XUGL;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Panel bound to the "home_panel" prefab. Every field is filled in DoStart, so Open,
/// UpdateLanguage and the click handlers rely on DoStart having run first.
/// </summary>
public class HomePanel : CPanel
{
    Button _button_play;
    Button _button_prop;
    Button _button_stage;
    Button _button_shop;
    Button _button_rate;
    Button _button_music;
    Button _button_sound;
    Image _image_music;
    Image _image_sound;
    Image _image_rate;
    Image _image_play;
    Image _image_prop;
    Image _image_stage;
    /// <summary>
    /// Fetched once in DoStart and swapped onto _image_music and _image_sound by Open, OnMusic and
    /// OnSound.
    /// </summary>
    Sprite _sound_on;
    Sprite _sound_off;
    Sprite _music_on;
    Sprite _music_off;

    RectTransform _icon_position;
    ItemIconComponent _itemIcon;

    /// <summary>
    /// Badge on the rate button. It is visible only in the unclaimed-gift state chosen by
    /// RateButtonChange.
    /// </summary>
    GameObject _freeGift_redpoint_img;
    GameObject _newEvent_img;
    /// <summary>
    /// Effect objects shown on the stage and prop buttons while that mode is available but its play
    /// count is still zero.
    /// </summary>
    GameObject _stage_effect;
    GameObject _prop_effect;
    RectTransform _stage_rect;
    RectTransform _play_rect;
    RectTransform _prop_rect;
    RectTransform _buttonlist_rect;
    RectTransform _logo_rect;
    /// <summary>
    /// Written by OnFacebook and read later by ShareFaceBook. A positive value is a ball key to
    /// unlock; a negative value is minus a coin amount.
    /// </summary>
    int _faceboolGiftKey;

    public HomePanel() : base("home_panel") { }

    public override void DoStart()
    {
        base.DoStart();
        _sound_on = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.SOUND_ON);
        _sound_off = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.SOUND_OFF);
        _music_on = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.MUSIC_ON);
        _music_off = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, MyDefine.MUSIC_OFF);

        _stage_rect = GetComponentInNode<RectTransform>("Stage");
        _play_rect = GetComponentInNode<RectTransform>("Play");
        _prop_rect = GetComponentInNode<RectTransform>("Prop");
        _buttonlist_rect = GetComponentInNode<RectTransform>("Buttonlist");
        _logo_rect = GetComponentInNode<RectTransform>("Image_Logo_home");


        _button_play = GetComponentInNode<Button>("Button_play_home");
        _button_stage = GetComponentInNode<Button>("Button_stage_home");
        _button_prop = GetComponentInNode<Button>("Button_prop_home");
        _button_shop = GetComponentInNode<Button>("Button_shop_home");
        _button_rate = GetComponentInNode<Button>("Button_rate_home");
        _button_music = GetComponentInNode<Button>("Button_music_home");
        _button_sound = GetComponentInNode<Button>("Button_sound_home");
        // The Image components are taken from the buttons themselves, so sprites can be swapped
        // later without another lookup.
        _image_play = _button_play.GetComponent<Image>();
        _image_stage = _button_stage.GetComponent<Image>();
        _image_prop = _button_prop.GetComponent<Image>();
        _image_rate = _button_rate.GetComponent<Image>();
        _image_music = _button_music.GetComponent<Image>();
        _image_sound = _button_sound.GetComponent<Image>();
        _stage_effect = GetComponentInNode<RectTransform>("stage_effect").gameObject;
        _prop_effect = GetComponentInNode<RectTransform>("prop_effect").gameObject;
        _icon_position = GetComponentInNode<RectTransform>("IconPosition");
        _freeGift_redpoint_img = GetComponentInNode<Image>("Image_redpoint").gameObject;
        // The badge text is fixed at "1"; only its visibility changes afterwards.
        _freeGift_redpoint_img.GetComponentInChildren<Text>().text = "1";
        _newEvent_img = GetComponentInNode<Image>("Image_newEvent").gameObject;
        _newEvent_img.SetActive(false);

        _button_play.onClick.AddListener(OnPlayClassic);
        _button_stage.onClick.AddListener(OnPlayStage);
        _button_prop.onClick.AddListener(OnPlayProp);
        _button_shop.onClick.AddListener(OnShop);
        // This OnRate listener lasts only until the first Open, because RateButtonChange clears
        // every rate-button listener before adding its own.
        _button_rate.onClick.AddListener(OnRate);
        _button_music.onClick.AddListener(OnMusic);
        _button_sound.onClick.AddListener(OnSound);
    }

    /// <summary>
    /// Each caption is looked up by text id for the given language. The event label is found with
    /// includeInactive set to true because _newEvent_img starts hidden.
    /// </summary>
    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _newEvent_img.GetComponentInChildren<Text>(true).text = WTools.GetLanguageText(100003, currentLanguage);
        _button_play.GetComponentInChildren<Text>().text = WTools.GetLanguageText(100001, currentLanguage);
        _button_stage.GetComponentInChildren<Text>().text = WTools.GetLanguageText(100002, currentLanguage);
        _button_prop.GetComponentInChildren<Text>().text = WTools.GetLanguageText(100004, currentLanguage);

    }

    public override void Open(bool direct = false, params object[] args)
    {
        // The toggle sprites are re-derived from the live volumes on every Open, with any value
        // above zero counting as on, so they stay correct if volumes changed while the panel was
        // closed.
        if (WEntry.instance.GetManager<WAudioManager>().music_volume > 0.0f)
        {
            _image_music.sprite = _music_on;
        }
        else
        {
            _image_music.sprite = _music_off;
        }

        if (WEntry.instance.GetManager<WAudioManager>().effect_volume > 0.0f)
        {
            _image_sound.sprite = _sound_on;
        }
        else
        {
            _image_sound.sprite = _sound_off;
        }

        if (DataSingleton.Instance.IsNeed2ShowIcon())
        {
            // The icon is built once and reused until it reports isDestroyed. It lives under
            // _icon_position and is parented for gift popups to the panel root node named
            // prefabName.
            if (_itemIcon == null || _itemIcon.isDestroyed)
                _itemIcon = new ItemIconComponent(GetComponentInNode<RectTransform>(prefabName), _icon_position, IconType.homeIcon);
            DataRecord.ShowIconTrack++;
            _itemIcon.ShowOtherGameIcon(MagicSDKUtil.Info2HomeIcon());
        }

        // The list order is play, then prop, then stage, and SetButtonLayout places them top to
        // bottom in that order.
        List<RectTransform> rectTfs = new List<RectTransform>();

        rectTfs.Add(_play_rect);
        // A mode appears if it has ever been played or is flagged unlocked. Its effect plays only
        // while the play count is zero; for example, IsUnlockProp 1 with PlayPropTrack 0 shows the
        // prop button with its effect.
        if (DataRecord.PlayPropTrack > 0 || DataRecord.IsUnlockProp == 1)
        {
            _prop_rect.gameObject.SetActive(true);
            if (DataRecord.PlayPropTrack == 0)
            {
                _prop_effect.SetActive(true);
            }
            else
            {
                _prop_effect.SetActive(false);
            }
            rectTfs.Add(_prop_rect);
        }
        else
        {
            _prop_rect.gameObject.SetActive(false);
        }
        if (DataRecord.PlayChallengeTrack > 0 || DataRecord.IsUnlockStage == 1)
        {
            _stage_rect.gameObject.SetActive(true);
            if (DataRecord.PlayChallengeTrack == 0)
            {
                _stage_effect.SetActive(true);
            }
            else
            {
                _stage_effect.SetActive(false);
            }
            rectTfs.Add(_stage_rect);
        }
        else
        {
            _stage_rect.gameObject.SetActive(false);
        }
        SetButtonLayout(rectTfs);



        // RateButtonChange runs before base.Open so the rate button already has its final sprite
        // and listener when the panel appears.
        RateButtonChange();
        base.Open(direct, args);

    }
    /// <summary>
    /// Centres one to three buttons 140 units apart and moves the logo and button row to match. For
    /// example, [play, stage] gives play y=70, stage y=-70, logo y=250 and row y=-250. Open always
    /// passes between one and three entries; any other count changes nothing.
    /// </summary>
    public void SetButtonLayout(List<RectTransform> rectTfs)
    {
        if (rectTfs.Count == 1)
        {
            rectTfs[0].anchoredPosition = Vector2.zero;
            _logo_rect.anchoredPosition = new Vector2(0, 250f);
            _buttonlist_rect.anchoredPosition = new Vector2(0, -250f);
        }
        else if (rectTfs.Count == 2)
        {
            rectTfs[0].anchoredPosition = new Vector2(0, 70f);
            rectTfs[1].anchoredPosition = new Vector2(0, -70f);
            _logo_rect.anchoredPosition = new Vector2(0, 250f);
            _buttonlist_rect.anchoredPosition = new Vector2(0, -250f);
        }
        else if (rectTfs.Count == 3)
        {
            rectTfs[0].anchoredPosition = new Vector2(0, 140f);
            rectTfs[1].anchoredPosition = new Vector2(0, 0f);
            rectTfs[2].anchoredPosition = new Vector2(0, -140f);
            _logo_rect.anchoredPosition = new Vector2(0, 320f);
            _buttonlist_rect.anchoredPosition = new Vector2(0, -320f);
        }
    }
    public override void Close(bool direct = false)
    {
        // Guarded because the icon exists only after an Open in which IsNeed2ShowIcon was true.
        if (_itemIcon != null && !_itemIcon.isDestroyed)
            _itemIcon.HideIcon();
        base.Close(direct);
    }
    protected override void OnPressBack()
    {
        base.OnPressBack();
        // The exit prompt is requested after the base back handling has run.
        MagicSDK.MagicSingleton<MagicSdk>.Instance.ShowExit();
    }

    /// <summary>
    /// The loading state is entered only inside the close callback, after this panel has closed.
    /// Its arguments carry ClassicSceneLoader, the scene plus 10001, the target GamingState, and a
    /// completion callback that opens GamePanel.
    /// </summary>
    void OnPlayClassic()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(this.GetType(), false, (panel) =>
       {
           LoadingStateArgs loadArgs = new LoadingStateArgs(WEntry.instance.GetLogic<ClassicSceneLoader>(), new object[] { WEntry.instance.GetLogic<ClassicScene>(), 10001 }, typeof(GamingState), null, (result) =>
            {
                WEntry.instance.GetManager<GameUIManager>().OpenPanel<GamePanel>(false, null);
            });
           WEntry.instance.gameMachine.Enter<WLoadingState>(loadArgs);
           HideIcon();
       });
    }
    /// <summary>
    /// Same flow as OnPlayClassic, but it uses PropSceneLoader, PropScene and 20001.
    /// </summary>
    void OnPlayProp()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(this.GetType(), false, (panel) =>
        {
            LoadingStateArgs loadArgs = new LoadingStateArgs(WEntry.instance.GetLogic<PropSceneLoader>(), new object[] { WEntry.instance.GetLogic<PropScene>(), 20001 }, typeof(GamingState), null, (result) =>
           {
               WEntry.instance.GetManager<GameUIManager>().OpenPanel<GamePanel>(false, null);
           });
            WEntry.instance.gameMachine.Enter<WLoadingState>(loadArgs);
            HideIcon();
        });
    }


    /// <summary>
    /// Unlike the other two modes, no scene loads here; ChallengePanel opens once this panel has
    /// closed.
    /// </summary>
    void OnPlayStage()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(this.GetType(), false, (panel) =>
       {
           WEntry.instance.GetManager<GameUIManager>().OpenPanel<ChallengePanel>(false, null);
       });
    }


    /// <summary>
    /// The shop opens on top without closing this panel, so the icon is hidden by hand.
    /// </summary>
    void OnShop()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().OpenPanel<ShopPanel>(false, null);
        HideIcon();
    }




    void OnRate()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);

        WEntry.instance.GetManager<GameUIManager>().OpenPanel<RatePanel>();
        HideIcon();
    }

    /// <summary>
    /// Toggles between exactly 0 and 1. A volume of 0.4 counts as on and goes to 0, and turning
    /// sound back on sets 1, not 0.4.
    /// </summary>
    void OnSound()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        if (WEntry.instance.GetManager<WAudioManager>().effect_volume > 0.0f)
        {
            _image_sound.sprite = _sound_off;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 0.0f;
        }
        else
        {
            _image_sound.sprite = _sound_on;
            WEntry.instance.GetManager<WAudioManager>().effect_volume = 1.0f;
        }

    }

    /// <summary>
    /// Same on/off rule as OnSound, applied to music_volume and the music sprites.
    /// </summary>
    void OnMusic()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        if (WEntry.instance.GetManager<WAudioManager>().music_volume > 0.0f)
        {
            _image_music.sprite = _music_off;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 0.0f;
        }
        else
        {
            _image_music.sprite = _music_on;
            WEntry.instance.GetManager<WAudioManager>().music_volume = 1.0f;
        }

    }
    /// <summary>
    /// Picks the reward with CheckGiftKey and keeps it in _faceboolGiftKey for ShareFaceBook. It
    /// then opens Celebration_panel as a ball gift for a positive key or a coin gift of the
    /// absolute value otherwise, with ShareFaceBook as the button action.
    /// </summary>
    void OnFacebook()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        _faceboolGiftKey = CheckGiftKey();
        ButtonStyle btnStyle = new ButtonStyle(WTools.GetLanguageText(111003, ClientConfig.LANGUAGE), new Color(45f / 255f, 168f / 255f, 1, 1), WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "img_facebook"));
        if (_faceboolGiftKey > 0)
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<Celebration_panel>(false, null, new CelebrationArgs(GiftType.Ball, _faceboolGiftKey, WTools.GetLanguageText(111001, ClientConfig.LANGUAGE), WTools.GetLanguageText(111002, ClientConfig.LANGUAGE), ShareFaceBook, btnStyle));
        else
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<Celebration_panel>(false, null, new CelebrationArgs(GiftType.Coin, Mathf.Abs(_faceboolGiftKey), WTools.GetLanguageText(111001, ClientConfig.LANGUAGE), WTools.GetLanguageText(111002, ClientConfig.LANGUAGE), ShareFaceBook, btnStyle));
    }

    /// <summary>
    /// The reward is granted only here, when the share action runs. Setting IsClickFacebook makes
    /// the following RateButtonChange leave the gift state, unless the event state takes priority.
    /// </summary>
    void ShareFaceBook()
    {
        DataRecord.IsClickFacebook = true;
        MagicSDKUtil.MagicOnEvent(MyDefine.Facebook_btn);

        if (_faceboolGiftKey > 0)
        {
            DataRecord.UnLockedBall(_faceboolGiftKey);
            new ItemGiftComponent(myRectTf, new ItemGiftArgs(GiftType.Ball, _faceboolGiftKey, WTools.GetLanguageText(110001, ClientConfig.LANGUAGE), WTools.GetLanguageText(110002, ClientConfig.LANGUAGE)));
        }
        else
        {
            DataRecord.Coins += Mathf.Abs(_faceboolGiftKey);
            new ItemGiftComponent(myRectTf, new ItemGiftArgs(GiftType.Coin, Mathf.Abs(_faceboolGiftKey), WTools.GetLanguageText(110001, ClientConfig.LANGUAGE), WTools.GetLanguageText(110002, ClientConfig.LANGUAGE)));
        }
        RateButtonChange();
        Application.OpenURL("http://webappcallup.example/transfer.html?fbUrl=fb://page/0000000000000000&normalUrl=https://short.example/placeholder");
    }

    void RateButtonChange()
    {
        // Clearing first keeps repeated calls, one per Open plus one per share, from stacking
        // listeners.
        _button_rate.onClick.RemoveAllListeners();
        // The event state wins whenever an event is active and has a URL. Otherwise the gift state
        // holds until IsClickFacebook is set, and after that the button falls back to rating.
        if (DataSingleton.Instance.IsShowEvent() && !string.IsNullOrEmpty(DataSingleton.Instance.GetOpenEventURL()))
        {
            _newEvent_img.SetActive(true);
            _freeGift_redpoint_img.SetActive(false);
            _button_rate.GetComponent<Image>().sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "btn_facebook");
            // The URL is read again at click time, so a URL changed after wiring is still
            // honoured.
            _button_rate.onClick.AddListener(() => {
                Debug.Log("FaceBook_Event : "+DataSingleton.Instance.GetOpenEventURL());
                Application.OpenURL(DataSingleton.Instance.GetOpenEventURL());
            });
        }
        else if (!DataRecord.IsClickFacebook)
        {
            _newEvent_img.SetActive(false);
            _freeGift_redpoint_img.SetActive(true);
            _image_rate.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "btn_gift");
            _button_rate.onClick.AddListener(OnFacebook);

        }
        else
        {
            _newEvent_img.SetActive(false);
            _freeGift_redpoint_img.SetActive(false);
            _image_rate.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Game_Atlas, "btn_star_medium");
            _button_rate.onClick.AddListener(OnRate);
        }
    }

    public void ShowIcon()
    {
        // Both methods do nothing until an icon has been created and while it is destroyed.
        if (_itemIcon != null && !_itemIcon.isDestroyed)
            _itemIcon.ShowIcon();
    }

    public void HideIcon()
    {
        if (_itemIcon != null && !_itemIcon.isDestroyed)
            _itemIcon.HideIcon();
    }

    /// <summary>
    /// Returns a locked ball key, or a negative coin amount when nothing is left to unlock.
    /// Reward-type-2 balls are tried first, then type-1 balls, each in sheet order. For example,
    /// type-2 keys [3, 5] with 3 unlocked return 5. If every ball is unlocked and the first type-2
    /// ball costs 200, the result is -200.
    /// </summary>
    private int CheckGiftKey()
    {
        int result = 0;
        int key;

        List<int> vipBallList = new List<int>();
        List<int> plenList = new List<int>();
        var BallSheetData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>();
        foreach (BallRowData rowData in BallSheetData.key2RowDataDict.Values)
        {
            switch (rowData.rewardType)
            {
                case 0:
                    break;
                case 1:
                    plenList.Add(rowData.key);
                    break;
                case 2:
                    vipBallList.Add(rowData.key);
                    break;
                default:
                    break;
            }
        }
        // Starting at true also covers empty lists, which fall straight through to the coin
        // fallback.
        bool allUnlocked = true;

        for (int i = 0, cnt = vipBallList.Count; i < cnt; i++)
        {
            key = vipBallList[i];
            if (!DataRecord.IsUnLockBall(key))
            {
                result = key;
                allUnlocked = false;
                break;
            }
        }
        // Type-1 balls are consulted only when every type-2 ball is already unlocked.
        if (allUnlocked)
        {
            for (int i = 0, cnt = plenList.Count; i < cnt; i++)
            {
                key = plenList[i];
                if (!DataRecord.IsUnLockBall(key))
                {
                    result = key;
                    allUnlocked = false;
                    break;
                }
            }
        }

        if (allUnlocked)
        {
            // With no type-2 balls in the sheet, the coin reward is a flat 30, returned as -30.
            if (vipBallList.Count > 0)
            {
                result = -WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>().GetRowData(vipBallList[0]).price;
            }
            else
            {
                result = -30;
            }
        }

        return result;
    }
}
