/*
 * Asks the player to rate the game, with buttons to rate, send an email or close, and localizes
 * its title, content and button labels in UpdateLanguage. Rating sets DataRecord.IsRate and calls
 * the SDK before the panel closes. The follow-up steps run in the close callback, so ThankPanel
 * opens and the email is sent only after this panel has closed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 评价窗口
/// </summary>
public class RatePanel : CPanel
{

    private Text _text_title;
    private Text _text_content;

    private Button _button_rate;
    private Button _button_email;
    private Button _button_close;


    private const float AnimTime = 1.5f;

    public RatePanel() : base("rate_panel")
    {

    }

    public override void DoStart()
    {
        base.DoStart();
        this._text_title = this.GetComponentInNode<Text>("Text_title_rate");
        this._text_content = this.GetComponentInNode<Text>("Text_content_rate");
        this._button_rate = this.GetComponentInNode<Button>("Button_rate_rate");
        this._button_email = this.GetComponentInNode<Button>("Button_email_rate");
        this._button_close = this.GetComponentInNode<Button>("Button_close_rate");
        _button_rate.onClick.AddListener(OnRate);
        _button_email.onClick.AddListener(OnSendEmal);
        _button_close.onClick.AddListener(OnClose);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _text_title.text = WTools.GetLanguageText(101001, currentLanguage);
        _text_content.text = WTools.GetLanguageText(101002, currentLanguage);

        _button_rate.GetComponentInChildren<Text>().text = WTools.GetLanguageText(101003, currentLanguage);
        _button_email.GetComponentInChildren<Text>().text = WTools.GetLanguageText(101004, currentLanguage);
        _button_close.GetComponentInChildren<Text>().text = WTools.GetLanguageText(101005, currentLanguage);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);
    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        // The back key takes the same path as the close button, including its click sound.
        OnClose();
    }

    private void OnRate()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        // The rated flag is set as soon as the button is pressed, before the SDK call.
        DataRecord.IsRate = true;
        MagicSDKUtil.RateUs();
        // ThankPanel opens only in the close callback, so the two dialogs never show at the same
        // time.
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<ThankPanel>();
        });
    }

    private void OnSendEmal()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType(), false, (panel) =>
        {
            // The email step also waits for the close to finish.
            SendEmail.SendEmailToUS();
        });
    }

    private void OnClose()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType());
    }
}
