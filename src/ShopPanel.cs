using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ball shop: one ItemShopComponent per ball sheet row in a grid under Content, one selection mark
/// on the current ball, the coin count, and a rewarded video for coins once every 30 minutes.
/// </summary>
public class ShopPanel : CPanel
{
    private const int ColumnMax = 4;
    private const float CellSize = 170f;

    private Text _text_title;
    private Text _text_coins;
    private Button _button_close;
    private Button _button_video;
    private RectTransform _content;
    private RectTransform _selected_mark;
    private List<ItemShopComponent> _itemList = new List<ItemShopComponent>();
    private int _shownCoins = -1;

    public ShopPanel() : base("shop_panel")
    {
    }

    public override void DoStart()
    {
        base.DoStart();
        _text_title = GetComponentInNode<Text>("Text_title_shop");
        _text_coins = GetComponentInNode<Text>("Text_coins_shop");
        _button_close = GetComponentInNode<Button>("Button_close_shop");
        _button_video = GetComponentInNode<Button>("Button_video_shop");
        _content = GetComponentInNode<RectTransform>("Content");
        // Bound before any item exists: items select themselves while they are built.
        _selected_mark = GetComponentInNode<RectTransform>("Image_selected");
        _selected_mark.gameObject.SetActive(false);
        _button_close.onClick.AddListener(OnClose);
        _button_video.onClick.AddListener(OnVideo);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _text_title.text = WTools.GetLanguageText(102001, currentLanguage);
        _button_video.GetComponentInChildren<Text>().text = string.Format(WTools.GetLanguageText(102002, currentLanguage), DataRecord.WATCH_AD_COIN);
    }

    /// <summary>
    /// Builds the items on the first open; later opens refresh them (balls may have been won
    /// meanwhile).
    /// </summary>
    public override void Open(bool direct = false, params object[] args)
    {
        if (_itemList.Count == 0)
        {
            InitItems();
        }
        else
        {
            for (int i = 0, length = _itemList.Count; i < length; i++)
            {
                _itemList[i].UpdateItemState();
            }
        }
        UpdateCoins();
        base.Open(direct, args);
    }

    /// <summary>
    /// Purchases change the coins inside the items, so the count is followed here.
    /// </summary>
    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_text_coins != null && _shownCoins != DataRecord.Coins)
        {
            UpdateCoins();
        }
    }

    /// <summary>
    /// The items go back to their pool with the panel's instance.
    /// </summary>
    public override void DoClean()
    {
        // The mark goes back to the panel before the cells return to their pool.
        if (_selected_mark != null)
        {
            _selected_mark.SetParent(myRectTf, false);
            _selected_mark.gameObject.SetActive(false);
        }
        for (int i = 0, length = _itemList.Count; i < length; i++)
        {
            if (!_itemList[i].isDestroyed)
            {
                _itemList[i].DoDestroy();
            }
        }
        _itemList.Clear();
        base.DoClean();
    }

    /// <summary>
    /// Moves the selection mark onto the given item cell.
    /// </summary>
    public void SelectedItem(RectTransform cellRectTf)
    {
        _selected_mark.SetParent(cellRectTf, false);
        _selected_mark.anchoredPosition = Vector2.zero;
        _selected_mark.gameObject.SetActive(true);
    }

    protected override void OnPressBack()
    {
        base.OnPressBack();
        OnClose();
    }

    /// <summary>
    /// One cell per ball in key order, ColumnMax to a row from the top left of Content.
    /// </summary>
    private void InitItems()
    {
        List<BallRowData> rows = new List<BallRowData>(WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>().key2RowDataDict.Values);
        rows.Sort((a, b) => a.key.CompareTo(b.key));
        for (int i = 0, length = rows.Count; i < length; i++)
        {
            ItemShopComponent item = new ItemShopComponent(_content, rows[i]);
            item.rectTf.anchoredPosition = new Vector2((i % ColumnMax - (ColumnMax - 1) / 2f) * CellSize, -(i / ColumnMax + 0.5f) * CellSize);
            _itemList.Add(item);
        }
        _content.sizeDelta = new Vector2(_content.sizeDelta.x, Mathf.CeilToInt((float)rows.Count / ColumnMax) * CellSize);
    }

    private void UpdateCoins()
    {
        _shownCoins = DataRecord.Coins;
        _text_coins.text = _shownCoins.ToString();
    }

    private void OnClose()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        WEntry.instance.GetManager<GameUIManager>().ClosePanel(GetType());
    }

    /// <summary>
    /// The video gives WATCH_AD_COIN coins once the 30 minutes since the last one have passed;
    /// before that a tip tells how long to wait.
    /// </summary>
    private void OnVideo()
    {
        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.BUTTON_AUDIO);
        TimeSpan wait = DataRecord.WatchADTimeUTC - DateTime.UtcNow;
        if (wait > TimeSpan.Zero)
        {
            string message = string.Format(WTools.GetLanguageText(108001, ClientConfig.LANGUAGE), Mathf.CeilToInt((float)wait.TotalMinutes));
            WEntry.instance.GetManager<GameUIManager>().OpenPanel<ErrorTipPanel>(false, null, new ErrorTipArgs(message));
            return;
        }
        MagicSDKUtil.ShowRewardVideo((watched) =>
        {
            if (!watched)
            {
                return;
            }
            DataRecord.WatchADTimeUTC = DateTime.UtcNow;
            DataRecord.Coins += DataRecord.WATCH_AD_COIN;
            MagicSDKUtil.MagicOnEvent(MyDefine.Shop_Video);
            new ItemGiftComponent(myRectTf, new ItemGiftArgs(GiftType.Coin, DataRecord.WATCH_AD_COIN, WTools.GetLanguageText(110001, ClientConfig.LANGUAGE), WTools.GetLanguageText(110002, ClientConfig.LANGUAGE)));
            UpdateCoins();
        });
    }
}
