using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gift dialog: shows the gift (coins as "+N", or the ball's sprite), a title, a text and one
/// styled button that closes the panel and then runs the given action.
/// </summary>
public class Celebration_panel : CPanel
{
    private Text _text_title;
    private Text _text_content;
    private GameObject _coin_object;
    private Image _ball_image;
    private Button _button_action;
    private Button _button_close;
    private Image _button_icon;
    private Action _onButton;

    public Celebration_panel() : base("celebration_panel")
    {
    }

    public override void DoStart()
    {
        base.DoStart();
        _text_title = GetComponentInNode<Text>("Text_title_celebration");
        _text_content = GetComponentInNode<Text>("Text_content_celebration");
        _coin_object = GetComponentInNode<RectTransform>("Image_coin_celebration").gameObject;
        _ball_image = GetComponentInNode<Image>("Image_ball_celebration");
        _button_action = GetComponentInNode<Button>("Button_action_celebration");
        _button_icon = GetComponentInNode<Image>("Image_icon_celebration");
        _button_close = GetComponentInNode<Button>("Button_close_celebration");
        _button_action.onClick.AddListener(OnButton);
        _button_close.onClick.AddListener(OnClose);
    }

    /// <summary>
    /// args[0] is a CelebrationArgs.
    /// </summary>
    public override void Open(bool direct = false, params object[] args)
    {
        CelebrationArgs celebrationArgs = args != null && args.Length > 0 ? args[0] as CelebrationArgs : null;
        if (celebrationArgs != null)
        {
            _text_title.text = celebrationArgs.title;
            _text_content.text = celebrationArgs.content;
            _onButton = celebrationArgs.onButton;
            ShowGift(celebrationArgs.giftType, celebrationArgs.number);
            ButtonStyle style = celebrationArgs.buttonStyle;
            if (style != null)
            {
                _button_action.GetComponentInChildren<Text>().text = style.text;
                _button_action.GetComponent<Image>().color = style.color;
                _button_icon.sprite = style.icon;
                _button_icon.gameObject.SetActive(style.icon != null);
            }
        }
        base.Open(direct, args);
    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        OnClose();
    }

    /// <summary>
    /// For Ball, number is a ball sheet key; for Coin, the amount.
    /// </summary>
    private void ShowGift(GiftType type, int number)
    {
        _coin_object.SetActive(type == GiftType.Coin);
        _ball_image.gameObject.SetActive(type == GiftType.Ball);
        if (type == GiftType.Coin)
        {
            _coin_object.GetComponentInChildren<Text>().text = "+" + number;
            return;
        }
        BallRowData rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>().GetRowData(number);
        if (rowData != null)
        {
            // The ball atlas names sprites after the model path, as ItemShopComponent does.
            string pic_name = rowData.resPath.Replace(MyDefine.StartPathName, string.Empty).Replace(MyDefine.EndPathName, string.Empty);
            _ball_image.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Ball_Atlas, pic_name);
        }
    }

    private void OnButton()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        Action action = _onButton;
        _onButton = null;
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            if (action != null)
            {
                action();
            }
        });
    }

    private void OnClose()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        _onButton = null;
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType());
    }
}

/// <summary>
/// What Celebration_panel shows: the gift (a ball key or a coin amount), its texts, the button's
/// action and look.
/// </summary>
public class CelebrationArgs
{
    public GiftType giftType;
    public int number;
    public string title;
    public string content;
    public Action onButton;
    public ButtonStyle buttonStyle;

    public CelebrationArgs(GiftType giftType, int number, string title, string content, Action onButton, ButtonStyle buttonStyle)
    {
        this.giftType = giftType;
        this.number = number;
        this.title = title;
        this.content = content;
        this.onButton = onButton;
        this.buttonStyle = buttonStyle;
    }
}

/// <summary>
/// Text, colour and icon of a dialog button.
/// </summary>
public class ButtonStyle
{
    public string text;
    public Color color;
    public Sprite icon;

    public ButtonStyle(string text, Color color, Sprite icon)
    {
        this.text = text;
        this.color = color;
        this.icon = icon;
    }
}
