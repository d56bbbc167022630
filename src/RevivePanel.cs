/*
 * A failure dialog that either revives the run through a rewarded video or ends it. DoStart finds
 * the texts and buttons by node name and wires the buttons, and UpdateLanguage fills their labels
 * from language entries. Open records the current scene before the base opens the panel. The
 * revive button, the close button and the back press each play the button sound and close the
 * panel. Only in the close callback does the run go on: a video is shown, or the game is ended on
 * the recorded scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offered when a run fails: a rewarded video revives it, declining ends it.
/// </summary>
public class RevivePanel : CPanel
{
    private Text _text_title;
    private Text _text_content;
    private Button _button_revive;
    private Button _button_close;
    /// <summary>
    /// Set on every Open through an `as` cast, so it holds the GamingScene that was current when
    /// the panel opened, or null for any other scene type.
    /// </summary>
    private GamingScene _currentGamingScene;

    public RevivePanel() : base("revive_panel")
    {
    }

    public override void DoStart()
    {
        base.DoStart();
        _text_title = GetComponentInNode<Text>("Text_title_revive");
        _text_content = GetComponentInNode<Text>("Text_content_revive");
        _button_revive = GetComponentInNode<Button>("Button_revive_revive");
        _button_close = GetComponentInNode<Button>("Button_close_revive");
        // Listeners are added once here, and UpdateLanguage reads the fields assigned above, so
        // DoStart must run first.
        _button_revive.onClick.AddListener(OnRevive);
        _button_close.onClick.AddListener(OnClose);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _text_title.text = WTools.GetLanguageText(105001, currentLanguage);
        _text_content.text = WTools.GetLanguageText(105002, currentLanguage);
        // Each button's label is the first Text found among the button's children.
        _button_revive.GetComponentInChildren<Text>().text = WTools.GetLanguageText(105003, currentLanguage);
        _button_close.GetComponentInChildren<Text>().text = WTools.GetLanguageText(105004, currentLanguage);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        // Recorded before base.Open, so the scene is already known to anything that base.Open
        // triggers.
        _currentGamingScene = WEntry.instance.GetManager<WSceneManager>().currentScene as GamingScene;
        base.Open(direct, args);
    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        // A back press acts like the close button and ends the run.
        OnClose();
    }

    /// <summary>
    /// After the panel has closed the video plays; watched to the end it revives the run,
    /// otherwise the run is over.
    /// </summary>
    private void OnRevive()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        // Copied to a local so the delayed callbacks keep the scene of this opening even if a
        // later Open overwrites the field.
        GamingScene scene = _currentGamingScene;
        // The video is requested only inside the ClosePanel callback, once the panel has closed.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            MagicSDKUtil.ShowRewardVideo((watched) =>
            {
                if (watched)
                {
                    MagicSDKUtil.MagicOnEvent(MyDefine.Revive_Video);
                    // Only a video reported as watched revives the run; every other outcome falls
                    // to OverGame.
                    scene.ReviveGame();
                }
                else
                {
                    scene.OverGame();
                }
            });
        });
    }

    private void OnClose()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        GamingScene scene = _currentGamingScene;
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            scene.OverGame();
        });
    }
}
