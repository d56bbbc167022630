/*
 * Builds and drives a vertically scrolling grid of level cells. It keeps cells only for rows near
 * the viewport and recycles the rest. On the first open, InitScrollRect sorts scene rows by
 * levelSort, sizes the content and creates the first rows; later opens only refresh the cells
 * already shown. While scrolling, OnScrollRectValueChange turns the content offset into a row
 * index, and OnItemListChange hides rows that left the window, parks their cells in tempItemList
 * and rebinds pooled cells to rows that entered it. _dictToShowingItem, tempItemList and lastIndex
 * are the shared state, and Close rewinds the grid to the top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 无限冒险
/// </summary>
public class ChallengePanel : CPanel
{
    // ================Sub component, Start========================//
    private Text _text_challenge_title;
    private Text _text_starCount;
    private Button _button_back;
    private bool _isInitFinished;
    // ================Sub component, End========================//
    //================SubComponent2 Start========================//
    // 滚动的区域
    private ScrollRect _scrollRect;
    // 真实滚动区域Content
    private RectTransform _content;
    // 隐藏的滚动区域Content
    private RectTransform _hideContent;
    // 可视区域
    private RectTransform _viewRect;
    // 滚动内容的总个数
    public int _itemAllRowCount;
    // 上下隐藏的行数
    public int _hideRowCount = 3;
    // 每行显示多少个
    public int _columnMax = 3;
    // 每个Item之间的间距
    public RectOffset _itemPadding = new RectOffset(10, 10, 10, 10);
    // 可视区域显示的行数
    private int _showRowCount;
    // 当前显示的Item的Component
    private Dictionary<int, List<ItemStageComponent>> _dictToShowingItem = new Dictionary<int, List<ItemStageComponent>>();
    /// <summary>
    /// Hidden cells taken off rows that scrolled out of the window; OnItemListChange reuses them
    /// from index 0 and creates a new cell only when this list is empty.
    /// </summary>
    private List<ItemStageComponent> tempItemList = new List<ItemStageComponent>();
    /// <summary>
    /// Scene rows with a positive levelSort, in ascending levelSort order; grid row i shows the
    /// entries from (i-1)*_columnMax up to i*_columnMax-1.
    /// </summary>
    private List<SceneRowData> _sceneRowDataList = new List<SceneRowData>();
    // 每个Item的大小
    private Vector2 _itemSize;
    //================SubComponent2 End========================//

    private int lastIndex = 0;
    public ChallengePanel() : base("challenge_panel")
    {
    }

    public override void DoStart()
    {
        base.DoStart();
        _text_challenge_title = this.GetComponentInNode<Text>("Text_challenge_title");
        _button_back = this.GetComponentInNode<Button>("Button_back");
        _text_starCount = this.GetComponentInNode<Text>("Text_coins");

        _scrollRect = this.GetComponentInNode<ScrollRect>("ScrollView");
        _content = this.GetComponentInNode<RectTransform>("Content");
        _hideContent = this.GetComponentInNode<RectTransform>("_hideContent");
        _viewRect = this.GetComponentInNode<RectTransform>("Viewport");

        _button_back.onClick.AddListener(OnClose);
    }

    public override void UpdateLanguage(SystemLanguage currentLanguage)
    {
        base.UpdateLanguage(currentLanguage);
        _text_challenge_title.text = WTools.GetLanguageText(109001, currentLanguage);
    }

    public override void Open(bool direct = false, params object[] args)
    {
        // The grid is built on the first open only; later opens keep the same rows and cells and
        // refresh each shown cell, because finished and unlocked levels are read again from
        // DataRecord.
        if (!_isInitFinished)
        {
            _isInitFinished = true;
            InitScrollRect();
        }
        else
        {
            foreach (List<ItemStageComponent> item in _dictToShowingItem.Values)
            {
                for (int i = 0, length = item.Count; i < length; i++)
                {
                    if (item[i] != null && !item[i].isDestroyed)
                    {
                        item[i].UpdateItemState();
                    }
                }
            }
        }
        _text_starCount.text = DataRecord.Coins.ToString();
        base.Open(direct, args);
    }

    public override void Close(bool direct = false)
    {
        // Inertia is stopped first so leftover velocity cannot move the content after the reset.
        // OnItemListChange(1) lays the rows out around the top row before the content returns to
        // offset zero, so the next open starts at the first rows.
        _scrollRect.velocity = Vector2.zero;
        OnItemListChange(1);
        _content.anchoredPosition = Vector2.zero;
        base.Close(direct);
    }

    public override void DoDestroy()
    {
        // The scroll listener is removed first, so no OnItemListChange call can reach the lists
        // while they are destroyed and cleared.
        _scrollRect.onValueChanged.RemoveAllListeners();
        _scrollRect.velocity = Vector2.zero;
        _content.anchoredPosition = Vector2.zero;
        // 先清理_dictToShowingItem
        foreach (List<ItemStageComponent> item in _dictToShowingItem.Values)
        {
            for (int i = 0, length = item.Count; i < length; i++)
            {
                if (item[i] != null && !item[i].isDestroyed)
                {
                    item[i].DoDestroy();
                }
            }
        }
        _dictToShowingItem.Clear();
        // 再清理缓存池List<ItemStageComponent> tempItemList
        for (int i = 0, length = tempItemList.Count; i < length; i++)
        {
            if (tempItemList[i] != null && !tempItemList[i].isDestroyed)
            {
                tempItemList[i].DoDestroy();
            }
        }
        tempItemList.Clear();
        _sceneRowDataList.Clear();
        base.DoDestroy();
    }

    private void OnClose()
    {
        WEntry.instance.GetManager<GameUIManager>().ClosePanel<ChallengePanel>();
        WEntry.instance.GetManager<GameUIManager>().OpenPanel<HomePanel>();
    }

    /// <summary>
    /// Computes the row count and row height, sizes the content, and creates cells for the rows
    /// that fit in the viewport plus the hidden margin. It registers the scroll handler only when
    /// there are more rows than that.
    /// </summary>
    private void InitScrollRect()
    {
        SceneSheetData sceneSheetData =
            WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<SceneSheetData>()
;
        // The array is indexed by levelSort, one slot past the number of sheet rows, so levels
        // numbered 1 to the row count fit. Rows with levelSort 0 or below are skipped.
        SceneRowData[] sceneRowDatas = new SceneRowData[sceneSheetData.key2RowDataDict.Values.Count + 1];
        foreach (var item in sceneSheetData.key2RowDataDict.Values)
        {
            if (item != null && item.levelSort > 0)
            {
                // A later row with the same levelSort overwrites the earlier one, so at most one
                // row per levelSort reaches the list.
                sceneRowDatas[item.levelSort] = item;
            }
        }

        for (int i = 0; i < sceneRowDatas.Length; i++)
        {
            if (sceneRowDatas[i] != null)
            {
                _sceneRowDataList.Add(sceneRowDatas[i]);
            }
        }
        Debug.LogWarning("_sceneRowDataList = " + _sceneRowDataList.Count);
        // 计算显示的数量
        _itemAllRowCount = Mathf.CeilToInt((float)_sceneRowDataList.Count / _columnMax);
        // Each slot is the fixed 190 by 190 cell plus padding on both sides, which is 210 by 210
        // with the default padding of 10.
        _itemSize = new Vector2(190, 190);
        _itemSize.x += _itemPadding.left + _itemPadding.right;
        _itemSize.y += _itemPadding.top + _itemPadding.bottom;
        // Visible rows come from the absolute value of the viewport rect's y divided by the row
        // height and rounded up; 840 gives ceil(840 / 210) = 4.
        _showRowCount = Mathf.CeilToInt(Mathf.Abs(_viewRect.rect.y) / _itemSize.y);
        //计算滚动列表的高度
        _content.sizeDelta = new Vector2(_content.sizeDelta.x, _itemSize.y * _itemAllRowCount);
        // 在可视区域上下各多显示_hideRowCount行
        int showNum = _itemAllRowCount > _showRowCount + _hideRowCount * 2 ? _showRowCount + _hideRowCount * 2 : _itemAllRowCount;
        // With 17 rows, 4 visible and 3 hidden rows per side, showNum is min(17, 4 + 6) = 10, so
        // rows 1 to 10 get cells now. Row keys start at 1 to match the -i * row height placement.
        for (int i = 1; i <= showNum; i++)
        {
            if (i <= 0 || i > _itemAllRowCount)
            {
                return;
            }
            if (!_dictToShowingItem.ContainsKey(i))
            {
                List<ItemStageComponent> list = new List<ItemStageComponent>();
                for (int j = 0; j < _columnMax; j++)
                {
                    // The last row may be partial; columns with no scene entry get no cell, so a
                    // row's list can be shorter than _columnMax.
                    if (_sceneRowDataList.Count > (i - 1) * _columnMax + j)
                    {
                        ItemStageComponent item = new ItemStageComponent(_sceneRowDataList[(i - 1) * _columnMax + j], _content);
                        // x centres the columns on zero: with 3 columns and 210-wide slots, j = 0,
                        // 1 and 2 land at -210, 0 and 210. y puts row i at -i * 210, so row 1 sits
                        // one slot below the content top.
                        item.rectTf.anchoredPosition = new Vector2((j - (_columnMax - 1) / 2f) * _itemSize.x, -i * _itemSize.y);
                        list.Add(item);
                    }
                }
                _dictToShowingItem.Add(i, list);
            }
            else
            {
                Debug.LogError(i + "已经存在！");
            }
        }
        // When every row already has a cell, nothing needs recycling, so no scroll handler is
        // added and these cells stay for the panel's life.
        if (_itemAllRowCount > _showRowCount + _hideRowCount * 2)
        {
            _scrollRect.onValueChanged.AddListener(OnScrollRectValueChange);
        }
        else
        {
            Debug.Log("_itemAllRowCount 的总数量少于预计数量，不启用无限循环");
        }
        lastIndex = 0;
    }

    private void OnScrollRectValueChange(Vector2 vect)
    {
        // Offsets above the top or past the bottom, as during elastic overscroll, are ignored; the
        // accepted range is 0 up to the content height minus the viewport height.
        if (_content.anchoredPosition.y < 0 || _content.anchoredPosition.y > _content.sizeDelta.y - _viewRect.sizeDelta.y)
        {
            Debug.Log("超出范围了，不变化！");
            return;
        }
        // The top row index is the offset divided by the row height, rounded up: an offset of 500
        // with 210-high rows gives ceil(2.38) = 3.
        int currentRowIndex = Mathf.CeilToInt(_content.anchoredPosition.y / _itemSize.y);
        OnItemListChange(currentRowIndex);
    }

    /// <summary>
    /// Keeps cells only for rows from index - _hideRowCount to index + _hideRowCount +
    /// _showRowCount - 1, and comparing against lastIndex picks which end to release. For index 5
    /// with 3 hidden and 4 visible rows the window is 2 to 11. Moving down releases rows below 2
    /// and fills rows 2 to 10; moving up releases rows above 11 and fills rows 11 down to 3.
    /// </summary>
    private void OnItemListChange(int index)
    {
        // A repeated row index does nothing, which filters the many scroll events that fall within
        // one row.
        if (lastIndex == index)
        {
            return;
        }
        Debug.Log("index =" + index);
        int rangeLeft = index - _hideRowCount;
        int rangeRight = index + _hideRowCount + _showRowCount - 1;

        if (lastIndex < index)
        {
            // Scrolling down: lower-numbered rows give their hidden cells back to the pool before
            // the new rows need them, so reuse comes first and new cells are made only when the
            // pool runs dry.
            for (int i = 0; i < rangeLeft; i++)
            {
                if (_dictToShowingItem.ContainsKey(i))
                {
                    List<ItemStageComponent> tempCompoments;
                    _dictToShowingItem.TryGetValue(i, out tempCompoments);
                    _dictToShowingItem.Remove(i);
                    for (int j = 0; j < tempCompoments.Count; j++)
                    {
                        tempCompoments[j].HideItem();
                        tempItemList.Add(tempCompoments[j]);
                    }
                }
            }
            for (int i = rangeLeft; i < rangeRight; i++)
            {
                // Rows outside the content are skipped, so lastIndex is still set below.
                if (i <= 0 || i > _itemAllRowCount)
                {
                    continue;
                }
                if (!_dictToShowingItem.ContainsKey(i))
                {
                    List<ItemStageComponent> rowItems = new List<ItemStageComponent>();
                    // 加载新的Item项,将新项存入_dictToShowingItem
                    for (int j = 0; j < _columnMax; j++)
                    {
                        if (_sceneRowDataList.Count > (i - 1) * _columnMax + j)
                        {
                            if (tempItemList.Count == 0)
                            {
                                Debug.Log("实例化的Item不够用了！！");
                                tempItemList.Add(new ItemStageComponent(_sceneRowDataList[(i - 1) * _columnMax + j], _content));
                            }

                            // The pooled cell is rebound to the new scene row, which also
                            // reactivates it through UpdateItemState, then moved to its slot and
                            // removed from the pool.
                            ItemStageComponent itemCompoment = tempItemList[0];

                            itemCompoment.UpdateItemSceneRowData(_sceneRowDataList[(i - 1) * _columnMax + j]);
                            itemCompoment.rectTf.anchoredPosition = new Vector2((j - (_columnMax - 1) / 2f) * _itemSize.x, -i * _itemSize.y);

                            rowItems.Add(itemCompoment);
                            tempItemList.RemoveAt(0);
                        }
                    }
                    _dictToShowingItem.Add(i, rowItems);
                }
            }
        }
        else
        {
            for (int i = _itemAllRowCount; i > rangeRight; i--)
            {
                if (_dictToShowingItem.ContainsKey(i))
                {
                    List<ItemStageComponent> tempCompoments;
                    _dictToShowingItem.TryGetValue(i, out tempCompoments);
                    _dictToShowingItem.Remove(i);
                    for (int j = 0; j < tempCompoments.Count; j++)
                    {
                        tempCompoments[j].HideItem();
                        tempItemList.Add(tempCompoments[j]);
                    }
                }
            }
            // Filling runs from the bottom of the range upward, skipping rows outside the content.
            for (int i = rangeRight; i > rangeLeft; i--)
            {
                if (i <= 0 || i > _itemAllRowCount)
                {
                    continue;
                }
                if (!_dictToShowingItem.ContainsKey(i))
                {
                    List<ItemStageComponent> rowItems = new List<ItemStageComponent>();
                    // 加载新的Item项,将新项存入_dictToShowingItem
                    for (int j = 0; j < _columnMax; j++)
                    {
                        if (_sceneRowDataList.Count > (i - 1) * _columnMax + j)
                        {
                            if (tempItemList.Count == 0)
                            {
                                Debug.Log("实例化的Item不够用了！！");
                                tempItemList.Add(new ItemStageComponent(_sceneRowDataList[(i - 1) * _columnMax + j], _content));
                            }
                            ItemStageComponent itemCompoment = tempItemList[0];
                            itemCompoment.UpdateItemSceneRowData(_sceneRowDataList[(i - 1) * _columnMax + j]);
                            itemCompoment.rectTf.anchoredPosition = new Vector2((j - (_columnMax - 1) / 2f) * _itemSize.x, -i * _itemSize.y);

                            rowItems.Add(itemCompoment);
                            tempItemList.RemoveAt(0);
                        }
                    }
                    _dictToShowingItem.Add(i, rowItems);
                }
            }
        }
        // Stored even when no row changed, so the next call compares against this index.
        lastIndex = index;
    }
}
