/*
 * A numbered block that counts down on hits. Each collision plays the row's hit sound, lowers
 * number by one and shows the sprite at 110% size for a few updates. The number setter refreshes
 * the label and tint and, at zero or below, spawns the hit effect and destroys the block. GetColor
 * turns a number into a colour by interpolating between the ranges in the colour sheet, which is
 * read once and shared by all blocks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class BaseBlock : BounceEntity
{
    /// <summary>
    /// Colour per distinct range value, filled on the first GetColor call and shared by every
    /// block; a repeated range keeps its first colour.
    /// </summary>
    private static Dictionary<int, Color> _range2ColorDict = new Dictionary<int, Color>();
    private static List<int> _rangeList = new List<int>();
    private int _number;
    protected int _entityType;
    private BlockRowData _rowData;
    private BlockUIComponent _uiInfo;
    private Collision2DDivertor _collision2DDivertor;
    private Vector2 _normalSize = Vector2.zero;
    private int _scaleCount = -1;
    /// <summary>
    /// key selects the block sheet row, and the object is loaded only if that row exists. The label
    /// component is created afterwards so it can attach to the block's transform.
    /// </summary>
    public BaseBlock(int number, int row, int column, int entityType, GameScene scene, int key)
        : base(row, column, scene)
    {
        _number = number;
        _entityType = entityType;
        _rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BlockSheetData>(string.Empty).GetRowData(key);
        if (_rowData != null)
        {
            LoadGameObject(_rowData.resPath);
        }
        _uiInfo = new BlockUIComponent(this);
    }
    public int number
    {
        get
        {
            return _number;
        }
        // Any change, including the decrement in the collision handler, updates the label and
        // colour right away.
        set
        {
            _number = value;
            _uiInfo.num_text.text = value.ToString();
            if (spriteRenderer != null)
            {
                spriteRenderer.color = GetColor(_number);
            }
            //销毁
            if (_number <= 0)
            {
                // rowDate is read here, before DoDestroy sets it to null.
                WEffect effect = new WEffect(rowDate.hiteffect);
                effect.transform.position = transform.position;
                ownerScene.AddEffect(effect);
                DoDestroy();
            }
        }
    }
    public BlockRowData rowDate
    {
        get { return _rowData; }
    }
    public BlockUIComponent uiInfo
    {
        get
        {
            return _uiInfo;
        }
    }
    /// <summary>
    /// Colours the sprite and records its size for the pulse. It also puts the collider on the
    /// block layer and subscribes to its collisions.
    /// </summary>
    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (spriteRenderer != null)
        {
            spriteRenderer.color = GetColor(_number);
            _normalSize = spriteRenderer.size;
        }
        if (collider2D != null)
        {
            collider2D.gameObject.layer = MyDefine.LayerBlock;
            _collision2DDivertor = collider2D.gameObject.AddComponent<Collision2DDivertor>();
            _collision2DDivertor.onCollisionEnter2D += _collision2DDivertor_onCollisionEnter2D;
        }
    }
    /// <summary>
    /// _scaleCount counts down from 3. While it is positive the sprite is drawn 10% larger; at 0
    /// the size is restored and the counter becomes -1, meaning idle.
    /// </summary>
    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_scaleCount > 0 && spriteRenderer != null)
        {
            _scaleCount--;
            if (_normalSize != Vector2.zero)
            {
                spriteRenderer.size = _normalSize * 1.1f;
            }
            if (_scaleCount == 0)
            {
                spriteRenderer.size = _normalSize;
                _scaleCount = -1;
            }
        }
    }
    private void _collision2DDivertor_onCollisionEnter2D(Collision2D obj)
    {
        AudioRowData audioRowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<AudioSheetData>(string.Empty).GetRowData(_rowData.hitaudio);
        if (audioRowData != null)
        {
            WEntry.instance.GetManager<WAudioManager>().Play(audioRowData.key);
        }
        number--;
        // A hit during a pulse does not restart it.
        if (_scaleCount < 0)
        {
            _scaleCount = 3;
        }
    }
    public override void DoDestroy()
    {
        _rowData = null;
        // The field is written directly, not through the setter, so destruction is not triggered a
        // second time.
        _number = 0;
        _scaleCount = 3;
        _uiInfo.DoDestroy();
        _uiInfo = null;
        if (spriteRenderer != null)
        {
            spriteRenderer.size = _normalSize;
        }
        if (_collision2DDivertor != null)
        {
            // Unsubscribes before removing the divertor, so no later collision reaches this block.
            _collision2DDivertor.onCollisionEnter2D -= _collision2DDivertor_onCollisionEnter2D;
            MonoBehaviour.Destroy(_collision2DDivertor);
            _collision2DDivertor = null;
        }
        base.DoDestroy();
    }
    /// <summary>
    /// Only blocks with a number above zero are saved. The row is stored as currentScore minus row.
    /// </summary>
    public override void SaveData(int key, int currentScore)
    {
        if (number > 0)
        {
            DataRecord.AutoSaveBlock(key, currentScore - row, column, _entityType, number);
        }
    }
    /// <summary>
    /// Suppose the ranges are 10, 50 and 100. For number 130, value = 130 % 100 = 30, which lies
    /// between 10 and 50, so the result is halfway from the colour of 10 to the colour of 50, since
    /// (30 - 10) / (50 - 10) = 0.5.
    /// </summary>
    public static Color GetColor(int number)
    {
        //构建色彩范围列表
        if (_range2ColorDict.Count == 0)
        {
            //构建key:range;value:color
            foreach (var colorRowData in WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<ColorSheetData>(string.Empty).key2RowDataDict.Values)
            {
                if (!_rangeList.Contains(colorRowData.range))
                {
                    _rangeList.Add(colorRowData.range);
                    _range2ColorDict.Add(colorRowData.range, colorRowData.color);
                }
            }
            //排序从小到大
            _rangeList.Sort();
        }

        //计算处于色彩范围的值
        int value = number % _rangeList[_rangeList.Count - 1];

        Color temp_c1;//色彩1
        int temp_i1 = 0;//色彩1对应索引
        Color temp_c2 = _range2ColorDict[_rangeList[0]];//色彩2
        int temp_i2 = 0;//色彩2对应索引
        Color temp_c3 = _range2ColorDict[_rangeList[_rangeList.Count - 1]];//色彩3
        //倒着遍历找到与number对应的色彩范围
        for (int i = _rangeList.Count - 1; i >= 0; i--)
        {
            if (value <= _rangeList[i])
            {
                if (i - 1 >= 0)
                {
                    temp_i1 = _rangeList[i - 1];
                    temp_c2 = _range2ColorDict[temp_i1];
                }
                else
                {
                    // If value is at or below the smallest range, both bounds are that range. The
                    // colours are then equal, so the lerp and its zero divisor are skipped.
                    temp_i1 = _rangeList[i];
                    temp_c2 = _range2ColorDict[temp_i1];
                }

            }
            if (value <= _rangeList[i])
            {
                temp_i2 = _rangeList[i];
                temp_c3 = _range2ColorDict[temp_i2];
            }
        }
        temp_c1 = temp_c2;

        //相等的情况不用变化插值
        if (temp_c2 != temp_c3)
        {
            temp_c1 = Color.Lerp(temp_c2, temp_c3, (float)(value - temp_i1) / (temp_i2 - temp_i1));

        }
        // Alpha is forced to fully opaque whatever the sheet colours hold.
        temp_c1.a = 1.0f;
        return temp_c1;
    }
}
