using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message over the current panel; a tap anywhere closes it.
/// </summary>
public class ErrorTipPanel : CPanel
{
    private Text _text_message;
    private Button _button_background;

    public ErrorTipPanel() : base("errortip_panel")
    {
    }

    public override void DoStart()
    {
        base.DoStart();
        _text_message = GetComponentInNode<Text>("Text_message_errortip");
        _button_background = GetComponentInNode<Button>("BackGround");
        _button_background.onClick.AddListener(OnClose);
    }

    /// <summary>
    /// args[0] is an ErrorTipArgs.
    /// </summary>
    public override void Open(bool direct = false, params object[] args)
    {
        ErrorTipArgs tipArgs = args != null && args.Length > 0 ? args[0] as ErrorTipArgs : null;
        _text_message.text = tipArgs != null ? tipArgs.message : string.Empty;
        base.Open(direct, args);
    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        OnClose();
    }

    private void OnClose()
    {
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType());
    }
}

/// <summary>
/// The message ErrorTipPanel shows.
/// </summary>
public class ErrorTipArgs
{
    public string message;

    public ErrorTipArgs(string message)
    {
        this.message = message;
    }
}
