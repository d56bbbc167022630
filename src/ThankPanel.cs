/*
 * Thanks the player after rating with a localized message and one close button; the back key
 * closes it the same way, playing the button sound first.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 感谢评价窗口
/// </summary>
public class ThankPanel : CPanel
{
    private Text _text_thank;
    private Text _text_content;
    private Button _button_close;

    private const float AnimTime = 1.5f;

    public ThankPanel() : base("thank_panel")
    {

    }

    public override void DoStart()
    {
        base.DoStart();
        this._text_thank = this.GetComponentInNode<Text>("Text_Thank");
        this._text_content = this.GetComponentInNode<Text>("Text_ThankSup");
        this._button_close = this.GetComponentInNode<Button>("Button_close_thank");
        _button_close.onClick.AddListener(OnClose);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        this._text_thank.text = WTools.GetLanguageText(107001, currentLanguage);
        this._text_content.text = WTools.GetLanguageText(107002, currentLanguage);
        // The label goes to the first Text found under the close button.
        this._button_close.GetComponentInChildren<Text>().text = WTools.GetLanguageText(107003, currentLanguage);
    }
    
    public override void Open(bool direct = false, params object[] args)
    {
        base.Open(direct, args);
    }

    private void OnClose()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType());
    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        // Back follows the button path, so the sound plays and GameUIManager closes this panel by
        // its type.
        OnClose();
    }

}
