/*
 * Shows one ball skin in the shop, either as a locked price tag or as an unlocked ball image, and
 * handles buying and choosing it. The constructor reads the unlock state from DataRecord and marks
 * the cell selected in ShopPanel if its key is the stored current ball. OnSelected buys a locked
 * ball when coins allow, then selects any unlocked ball and saves its key to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemShopComponent : WPoolUIComponent
{
    private Button _select_btn;
    public Image _locked_img;
    public Image _image_ball;
    //金币数量文本框
    private Text _coin_text;

    //item是否锁住和选中的基本状态
    public ShopState itemShopState;

    private BallRowData _ballRowData;
    private ShopPanel _shopPanel;
    private int _key;
    private int _price;

    //所有item类的初始化
    public ItemShopComponent(RectTransform rectTf_parent, BallRowData brd) : base("item_shop_component", rectTf_parent)
    {
        // ShopPanel must already exist when a cell is built, since selection and the purchase
        // popup both go through it.
        _shopPanel = WEntry.instance.GetManager<GameUIManager>().GetPanel<ShopPanel>();
        _ballRowData = brd;
        _key = _ballRowData.key;
        _price = _ballRowData.price;
        InitComponent();
        InitSpriteAndState(_ballRowData);

    }

    /// <summary>
    /// 按钮被选择时处理购买解锁与选中
    /// </summary>
    private void OnSelected()
    {
        if (itemShopState == ShopState.isLocked)
        {
            if (DataRecord.Coins >= _price)
            {
                // Coins are taken only when DataRecord accepts the unlock; if it returns false,
                // the cell stays locked and the balance is unchanged. With 300 coins and a price
                // of 200, the balance drops to 100.
                if (DataRecord.UnLockedBall(_key))
                {
                    //解锁购买成功
                    itemShopState = ShopState.unLocked;
                    DataRecord.Coins -= _price;
                    // The reward popup is parented to the shop panel's rect, so it covers the
                    // whole panel rather than this cell.
                    new ItemGiftComponent(_shopPanel.myRectTf, new ItemGiftArgs(GiftType.Ball, _key, WTools.GetLanguageText(110001, ClientConfig.LANGUAGE), WTools.GetLanguageText(110002, ClientConfig.LANGUAGE)));
                    MagicSDKUtil.MagicOnEvent(MyDefine.Shop_Buy_Theme, _key.ToString());
                    //播放购买的音效
                    if (_ballRowData != null)
                    {
                        WEntry.instance.GetManager<WAudioManager>().Play(_ballRowData.buysound);
                    }
                }
            }
            else
            {
                WEntry.instance.GetManager<WUIManager>().OpenPanel<ErrorTipPanel>(false, null, new ErrorTipArgs(WTools.GetLanguageText(102003, ClientConfig.LANGUAGE)));
                Debug.Log("<color=green> 抱歉，你金币不够！ </color>");
            }
        }
        // Runs on every tap, so the lock and price view follows the state even when the purchase
        // did not happen.
        ChangeItemState();
        if (itemShopState == ShopState.unLocked)
        {
            //设置选中状态
            _shopPanel.SelectedItem(rectTf);
            PlayerPrefs.SetInt(PlayerPrefsKey.PresentBallKey.ToString(), _key);
        }
    }

    public override void DoDestroy()
    {
        base.DoDestroy();
        itemShopState = ShopState.isLocked;
    }

    //进行组件初始化
    private void InitComponent()
    {
        _select_btn = this.GetComponentInNode<Button>("Button_selected");
        _select_btn.onClick.RemoveAllListeners();
        _select_btn.onClick.AddListener(OnSelected);
        _locked_img = this.GetComponentInNode<Image>("Image_Lock");
        _coin_text = this.GetComponentInNode<Text>("Text_coins");
        _image_ball = this.GetComponentInNode<Image>("Image_ball");
    }
    /// <summary>
    /// 初始化图片和状态
    /// </summary>
    private void InitSpriteAndState(BallRowData ballRowDate)
    {
        string pic_name = ballRowDate.resPath.Replace(MyDefine.StartPathName, string.Empty);
        pic_name = pic_name.Replace(MyDefine.EndPathName, string.Empty);

        _image_ball.sprite = WEntry.instance.GetLogic<GameAtlasPool>().GetSprite(EAtlasType.Ball_Atlas, pic_name);

        if (DataRecord.IsUnLockBall(_key))
        {
            itemShopState = ShopState.unLocked;
        }
        else
        {
            itemShopState = ShopState.isLocked;
        }

        ChangeItemState();
        // When no selection is stored, the literal default key is compared instead, so that ball
        // counts as selected.
        if (_key == PlayerPrefs.GetInt(PlayerPrefsKey.PresentBallKey.ToString(), 10001))
        {
            _shopPanel.SelectedItem(rectTf);
        }
    }

    /// <summary>
    /// 根据状态改变组件以及显示隐藏
    /// </summary>
    private void ChangeItemState()
    {
        //当前状态分别对锁住所需金币，背包版开放状态，选中版开放状态做显示
        if (itemShopState == ShopState.isLocked)
        {
            _locked_img.gameObject.SetActive(true);
            // The price text is written only while locked; unlocking hides the lock image but
            // leaves the text as it was.
            _coin_text.text = _price.ToString();
            _image_ball.gameObject.SetActive(false);
        }
        else
        {
            _locked_img.gameObject.SetActive(false);
            _image_ball.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 刷新Item状态
    /// </summary>
    public void UpdateItemState()
    {
        // Re-reads the unlock status and the selected key, so a purchase or selection made
        // elsewhere shows up.
        InitSpriteAndState(_ballRowData);
    }
}
