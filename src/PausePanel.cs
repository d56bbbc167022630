using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pause window over the game: resume, restart the run, or go home. The game stands still
/// (timeScale 0) while it is open; a speed change asked for meanwhile is kept for the resume.
/// </summary>
public class PausePanel : CPanel
{
    private Text _text_title;
    private Button _button_resume;
    private Button _button_restart;
    private Button _button_home;
    private bool _isPaused;
    private float _timeScale = 1f;

    public PausePanel() : base("pause_panel")
    {
    }

    public override void DoStart()
    {
        base.DoStart();
        _text_title = GetComponentInNode<Text>("Text_title_pause");
        _button_resume = GetComponentInNode<Button>("Button_resume_pause");
        _button_restart = GetComponentInNode<Button>("Button_restart_pause");
        _button_home = GetComponentInNode<Button>("Button_home_pause");
        _button_resume.onClick.AddListener(OnResume);
        _button_restart.onClick.AddListener(OnRestart);
        _button_home.onClick.AddListener(OnHome);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _text_title.text = WTools.GetLanguageText(103001, currentLanguage);
        _button_resume.GetComponentInChildren<Text>().text = WTools.GetLanguageText(103002, currentLanguage);
        _button_restart.GetComponentInChildren<Text>().text = WTools.GetLanguageText(103003, currentLanguage);
        _button_home.GetComponentInChildren<Text>().text = WTools.GetLanguageText(103004, currentLanguage);
    }

    /// <summary>
    /// Time stops once the panel is fully open, so its own opening is not frozen.
    /// </summary>
    protected override void Opened()
    {
        base.Opened();
        _timeScale = Time.timeScale;
        Time.timeScale = 0f;
        _isPaused = true;
    }

    public override void Close(bool direct = false)
    {
        if (_isPaused)
        {
            _isPaused = false;
            Time.timeScale = _timeScale;
        }
        base.Close(direct);
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        // The game's speed-up timer runs on unscaled time and may set a new speed while paused.
        if (_isPaused && Time.timeScale != 0f)
        {
            _timeScale = Time.timeScale;
            Time.timeScale = 0f;
        }
    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        OnResume();
    }

    private void OnResume()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType());
    }

    /// <summary>
    /// Starts the run afresh (the endless save is wiped) once this panel has closed.
    /// </summary>
    private void OnRestart()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        GamingScene scene = WEntry.instance.GetManager<WSceneManager>().currentScene as GamingScene;
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            scene.RestartGame(true);
        });
    }

    private void OnHome()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        GamingScene scene = WEntry.instance.GetManager<WSceneManager>().currentScene as GamingScene;
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            // The menus run at normal speed whatever the game's speed-up was.
            Time.timeScale = 1f;
            scene.BackToHome();
        });
    }
}
