/*
 * Shows a reward popup that covers its parent and displays either a coin amount or a ball skin, as
 * described by ItemGiftArgs. The constructor fills the texts and the reward view at once. The
 * popup then destroys itself when the OK button or the background is pressed, or when DoUpdate
 * finds the close timer expired.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemGiftComponent : WPoolUIComponent
{

    private Color NormalButtonColor = new Color(93f / 255f, 193f / 255f, 0 / 255f, 1);

    // 画面点击，画面点击和按钮按下操作逻辑一致
    private Button _touch_button;
    // 确定按钮
    private Button _ok_button;
    // 奖励描述
    private Text _description_text;
    // 弹框题目
    private Text _title_text;

    // 奖励的金币显示界面
    private GameObject _coin_object;
    // 奖励的小球显示界面
    private GameObject _balls_object;
    // 结束时间判定器
    private WTimer _closeTimeCounter;

    private ItemGiftArgs _itemGiftArgs;

    public ItemGiftComponent(RectTransform parentRectTf, ItemGiftArgs itemGiftArgs) : base("item_gift_component", parentRectTf)
    {
        // A zero sizeDelta with anchors from (0,0) to (1,1) makes the popup fill its parent rect
        // exactly.
        rectTf.sizeDelta = Vector2.zero;
        rectTf.anchorMin = Vector2.zero;
        rectTf.anchorMax = Vector2.one;
        _itemGiftArgs = itemGiftArgs;
        _coin_object = this.GetComponentInNode<RectTransform>("Image_coin").gameObject;
        _balls_object = this.GetComponentInNode<RectTransform>("Image_balls").gameObject;
        _touch_button = this.GetComponentInNode<Button>("BackGround");
        _ok_button = this.GetComponentInNode<Button>("Button_ok");
        _description_text = this.GetComponentInNode<Text>("Text_description");
        _title_text = this.GetComponentInNode<Text>("Text_title");

        _ok_button.onClick.AddListener(OnButtonOK);
        _touch_button.onClick.AddListener(OnClose);
        _description_text.text = itemGiftArgs.content_text;
        _title_text.text = itemGiftArgs.title_text;
        _ok_button.GetComponentInChildren<Text>().text = WTools.GetLanguageText(110003, ClientConfig.LANGUAGE);

        // Polled in DoUpdate; once it expires the popup destroys itself.
        _closeTimeCounter = new WTimer(3);

        ShowGiftInfo(_itemGiftArgs.giftType, _itemGiftArgs.number);
        Debug.Log("创建ItemGiftComponent");
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_closeTimeCounter != null && _closeTimeCounter.IsExpired())
        {
            // The timer is cleared before DoDestroy, so its expiry is handled only once.
            _closeTimeCounter = null;
            DoDestroy();
        }
    }

    public override void DoDestroy()
    {
        _ok_button.onClick.RemoveAllListeners();
        _touch_button.onClick.RemoveAllListeners();
        _coin_object.SetActive(false);
        _balls_object.SetActive(false);
        base.DoDestroy();
    }

    private void ShowGiftInfo(GiftType type, int number)
    {
        switch (type)
        {
            case GiftType.Coin:
                _coin_object.SetActive(true);
                _balls_object.SetActive(false);
                // The number is shown as a gain; for example, 50 becomes "+50".
                _coin_object.GetComponentInChildren<Text>().text = "+" + number;
                break;
            case GiftType.Ball:
                _coin_object.SetActive(false);
                _balls_object.SetActive(true);
                Image[] _ball_images = _balls_object.GetComponentsInChildren<Image>();
                // For balls, the number is a key into the ball sheet rather than an amount. The
                // skin's resource path, with the start and end path pieces removed, names the
                // sprite in the ball atlas.
                BallRowData rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>().GetRowData(number);
                if (rowData != null)
                {
                    string pic_name = rowData.resPath.Replace(MyDefine.StartPathName, string.Empty);
                    pic_name = pic_name.Replace(MyDefine.EndPathName, string.Empty);
                    Sprite sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Ball_Atlas, pic_name);
                    // Every Image under the balls view, including one on the view's own object,
                    // gets the same sprite.
                    for (int i = 0, length = _ball_images.Length; i < length; i++)
                    {
                        _ball_images[i].sprite = sprite;
                    }
                }
                else
                {
                    // An unknown key leaves the images unchanged and only logs.
                    Debug.LogError("奖励皮肤的key ：" + number + "不存在！");
                }
                break;
        }
    }

    private void OnClose()
    {
        DoDestroy();
    }

    private void OnButtonOK()
    {
        DoDestroy();
    }
}

/// <summary>
/// Plain data carrier for ItemGiftComponent: giftType picks the view, number is a coin amount or a
/// ball key, and the two strings fill the title and description.
/// </summary>
public class ItemGiftArgs
{
    public GiftType giftType;
    public int number;
    public string title_text;
    public string content_text;

    public ItemGiftArgs(GiftType giftType, int number, string title_text, string content_text)
    {
        this.giftType = giftType;
        this.number = number;
        this.title_text = title_text;
        this.content_text = content_text;
    }
}
