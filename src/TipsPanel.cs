using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A title, a text and one centred button or two side by side; a button closes the panel and
/// then runs its action, if any.
/// </summary>
public class TipsPanel : CPanel
{
    private Text _text_title;
    private Text _text_content;
    private Button _button_center;
    private Button _button_left;
    private Button _button_right;
    private Vector2 _center_size;
    private Action[] _actions;

    public TipsPanel() : base("tips_panel")
    {
    }

    public override void DoStart()
    {
        base.DoStart();
        _text_title = GetComponentInNode<Text>("Text_title_tips");
        _text_content = GetComponentInNode<Text>("Text_content_tips");
        _button_center = GetComponentInNode<Button>("Button_center_tips");
        _button_left = GetComponentInNode<Button>("Button_left_tips");
        _button_right = GetComponentInNode<Button>("Button_right_tips");
        _center_size = _button_center.GetComponent<RectTransform>().sizeDelta;
        _button_center.onClick.AddListener(() => OnButton(0));
        _button_left.onClick.AddListener(() => OnButton(0));
        _button_right.onClick.AddListener(() => OnButton(1));
    }

    /// <summary>
    /// args[0] is a TipsPanelArgs.
    /// </summary>
    public override void Open(bool direct = false, params object[] args)
    {
        TipsPanelArgs tipsArgs = args != null && args.Length > 0 ? args[0] as TipsPanelArgs : null;
        if (tipsArgs != null)
        {
            _text_title.text = tipsArgs.title;
            _text_content.text = tipsArgs.content;
            _actions = tipsArgs.buttonActions;
            string[] texts = tipsArgs.buttonTexts ?? new string[0];
            bool single = texts.Length < 2;
            _button_center.gameObject.SetActive(single);
            _button_left.gameObject.SetActive(!single);
            _button_right.gameObject.SetActive(!single);
            if (single)
            {
                _button_center.GetComponentInChildren<Text>().text = texts.Length > 0 ? texts[0] : string.Empty;
                _button_center.GetComponent<RectTransform>().sizeDelta = tipsArgs.cen_btn_size != Vector2.zero ? tipsArgs.cen_btn_size : _center_size;
            }
            else
            {
                _button_left.GetComponentInChildren<Text>().text = texts[0];
                _button_right.GetComponentInChildren<Text>().text = texts[1];
            }
        }
        base.Open(direct, args);
    }

    /// <summary>
    /// Back closes the panel without running any action.
    /// </summary>
    protected override void OnPressBack()
    {
        base.OnPressBack();
        _actions = null;
        OnButton(0);
    }

    private void OnButton(int index)
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        Action action = _actions != null && index < _actions.Length ? _actions[index] : null;
        _actions = null;
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            if (action != null)
            {
                action();
            }
        });
    }
}

/// <summary>
/// Texts and button actions for TipsPanel: one entry gives a centred button (cen_btn_size, when
/// set, is its size), two give two buttons; a null action only closes.
/// </summary>
public class TipsPanelArgs
{
    public string title;
    public string content;
    public string[] buttonTexts;
    public Action[] buttonActions;
    public Vector2 cen_btn_size = Vector2.zero;

    public TipsPanelArgs(string title, string content, string[] buttonTexts, Action[] buttonActions)
    {
        this.title = title;
        this.content = content;
        this.buttonTexts = buttonTexts;
        this.buttonActions = buttonActions;
    }
}
