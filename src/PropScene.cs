/*
 * Runs endless prop mode with the same row scheme as the classic scene, plus one special prop
 * column per row. Each row of the prop chance sheet gets a scheduled score. CreateOneProp moves
 * every schedule past the current score by random gaps. It then picks one of the props due at
 * exactly this score and pushes the others one row later. RestartGame nulls the schedule, so
 * propCreateprobability builds a fresh one on the next row. OverGame increments
 * DataRecord.PlayPropTrack before the base ends the game.
 */
using System.Collections.Generic;
using UnityEngine;
using XFramework;
/// <summary>
/// 道具模式场景控制器
/// </summary>
public class PropScene : BaseEndlessScene
{
    /// <summary>
    /// 随机投放道具的行数
    /// </summary>
    private int[] _propCreatLine;

    /// <summary>
    /// 随机投放道具的配置表
    /// </summary>
    private EndlesspropChanceRowData[] _propRowData;

    /// <summary>
    /// bg图frame名前缀
    /// </summary>
    protected override string level_ument { get { return "prop_"; } }

    /// <summary>
    /// 游戏开始时上报umeng统计的事件key
    /// </summary>
    protected override string eventGameStart { get { return MyDefine.Game_start_prop; } }

    public override bool Enter(WSceneLoader loader)
    {
        if (base.Enter(loader))
        {
            return true;
        }
        return false;
    }

    public override void RestartGame(bool isNewGame = false)
    {
        // Cleared before the base restart so that the schedules are rolled again for the new run.
        _propCreatLine = null;
        _propRowData = null;
        base.RestartGame(isNewGame);
    }

    public override void OverGame()
    {
        // 统计本次生涯启动时长关卡的次数
        DataRecord.PlayPropTrack++;

        base.OverGame();
    }

    /// <summary>
    /// 从存档中恢复方块数据
    /// </summary>
    protected override int RestoreBlocksFromData()
    {
        _score = DataRecord.AutoGetCurrenScore(gameSceneKey);

        _blocksParentTf.transform.position = new Vector3(-gamingCamera.view_Rect.width / 2F + _blockSize.x / 2, gamingCamera.view_Rect.height / 2F - _blockSize.y / 2, 0) + new Vector3(0, -_score * _blockSize.y, 0);

        //循环查找每一行
        int[] items;
        // Same ten-row restore as the classic scene, except that the column count here is fixed at
        // 7 instead of _horizontallMaxNum.
        for (int i = 0; i < 10; i++)
        {
            List<BaseBlock> linelist = new List<BaseBlock>();
            int line = _score - i;
            if (line < 1)
            {
                break;
            }

            //循环横列里的方块
            for (int j = 0; j < 7; j++)
            {
                // items[0] is the type and items[1] the HP; above 0 makes a block, 0 makes a prop,
                // and negative leaves the cell empty.
                items = DataRecord.AutoGetBlock(gameSceneKey, i, j);
                if (items[1] > 0)
                {
                    BaseBlock block = BounceFactory.CreateBaseBlockByType(items[0], items[1], line, j, this);
                    if (block != null)
                    {
                        block.transform.SetParent(_blocksParentTf.transform);
                        block.transform.localPosition = new Vector3(j * _blockSize.x, (line - 1) * _blockSize.y, 0);
                        _allEntityList.Add(block);
                        linelist.Add(block);
                    }
                }
                //等于0则为道具方块
                else if (items[1] == 0)
                {
                    BaseProp prop = BounceFactory.CreateBasePropByType(items[0], line, j, this);
                    if (prop != null)
                    {
                        prop.transform.SetParent(_blocksParentTf.transform);
                        prop.transform.localPosition = new Vector3(j * _blockSize.x, (line - 1) * _blockSize.y, 0);
                        _allEntityList.Add(prop);
                    }
                }
            }

            // Dictionary.Add throws if the row key already exists.
            _row2BlockDict.Add(line, linelist);
        }
        return _score;
    }

    /// <summary>
    /// 产生新的一行方块
    /// </summary>
    protected override int CreateNewLineBlocks()
    {
        _isReady = false;
        _score++;

        List<int> nomoveindex = new List<int>();
        //产生添加小球道具的索引值（0-6）
        int addballpropIndex = _score == 1 ? -1 : Random.Range(0, _horizontallMaxNum);
        //产生方块的数量
        int number = 0;
        List<BaseBlock> currentrowblocks = new List<BaseBlock>();
        EndlessblockChanceRowData row = LevelControllChange(_score);
        if (row != null)
        {
            //翻倍
            float doublenumber = row.doubleNumPerc;
            //产生普通方块的概率
            float _blockp = row.minBlockPerc + ((_score - row.line[0]) * row.incresePerc);
            //额外产生加命的道具
            int addheartpropIndex = -1;
            //产生额外道具的概率
            bool heartp = Random.Range(0f, 100f) < row.starBlockPerc;
            if (heartp)
            {
                do
                {
                    addheartpropIndex = Random.Range(0, _horizontallMaxNum);
                } while (addballpropIndex == addheartpropIndex);
            }

            //方块道具
            int addblockpropindex = -1;
            //产生道具的第几个索引
            int prop = CreateOneProp(_score);
            // A positive type means a special prop is due; its column is rerolled until it differs
            // from both the ball and star columns, which needs at least three columns when all
            // three are used.
            if (prop > 0)
            {
                do
                {
                    addblockpropindex = Random.Range(0, _horizontallMaxNum);
                } while (addballpropIndex == addblockpropindex || addheartpropIndex == addblockpropindex);
            }

            _blockp = _blockp <= row.maxBlockPerc ? _blockp : row.maxBlockPerc;

            for (int i = 0; i < _horizontallMaxNum; i++)
            {
                //判断概率来决定该索引位置是否产生方块
                float p = Random.Range(0f, 100f);

                //判断概率来决定该索引位置方块的血是否翻倍
                float _doublep = Random.Range(0f, 100f);

                //道具方块
                BaseProp _prop = null;
                //小球数量方块
                BaseBlock _block = null;

                // Each column gets at most one entity, in priority order: ball prop, star prop,
                // special prop, then a block by chance.
                if (i == addballpropIndex)
                {
                    _prop = BounceFactory.CreateBasePropByType((int)EntityType.AddBallItem, _score, i, this);
                }
                else if (i == addheartpropIndex)
                {
                    _prop = BounceFactory.CreateBasePropByType((int)EntityType.AddStarItem, _score, i, this);
                }
                else if (i == addblockpropindex)
                {
                    _prop = BounceFactory.CreateBasePropByType(prop, _score, i, this);
                }
                else if (p < _blockp)
                {
                    number++;
                    int blockvalue = _score;
                    int blockmodel = -1;
                    // A doubled block gets twice the score as HP, e.g. row 8 gives 16.
                    if (_doublep <= doublenumber)
                    {
                        blockvalue = _score * 2;
                    }
                    //判断概率来选择生成什么样的方块
                    float blockp = Random.Range(0f, row.squareBlockPerc + row.tranUpBlockP + row.tranDownBlockP);
                    if (blockp <= row.squareBlockPerc)
                    {
                        blockmodel = (int)EntityType.Square;
                    }
                    else if (blockp <= row.squareBlockPerc + row.tranUpBlockP)
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            blockmodel = (int)EntityType.TriangleBL;
                        }
                        else
                        {
                            blockmodel = (int)EntityType.TriangleBR;
                        }
                    }
                    else if (blockp <= row.squareBlockPerc + row.tranUpBlockP + row.tranDownBlockP)
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            blockmodel = (int)EntityType.TriangleTR;
                        }
                        else
                        {
                            blockmodel = (int)EntityType.TriangleTL;
                        }
                    }
                    _block = BounceFactory.CreateBaseBlockByType(blockmodel, blockvalue, _score, i, this);
                }

                if (_block != null)
                {
                    // Occupied columns are recorded for the fallback below, for blocks and props
                    // alike.
                    nomoveindex.Add(i);
                    _block.transform.SetParent(_blocksParentTf.transform);
                    _block.transform.localPosition = new Vector3(i * _blockSize.x, (_score - 1) * _blockSize.y, 0);
                    _allEntityList.Add(_block);
                    currentrowblocks.Add(_block);
                }

                if (_prop != null)
                {
                    nomoveindex.Add(i);
                    _prop.transform.SetParent(_blocksParentTf.transform);
                    _prop.transform.localPosition = new Vector3(i * _blockSize.x, (_score - 1) * _blockSize.y, 0);
                    _allEntityList.Add(_prop);
                }
            }
        }

        // When no block was rolled and a column is free, a square with HP equal to the score is
        // placed in a random free column; this also covers a null chance row.
        if (number == 0 && nomoveindex.Count < _horizontallMaxNum)
        {
            //产生在nomoveindex不存在的随机数
            int randomvalue = 0;
            do
            {
                randomvalue = Random.Range(0, _horizontallMaxNum);
            } while (nomoveindex.Contains(randomvalue));
            BaseBlock _block = new SquareBlock(_score, _score, randomvalue, this);
            if (_block != null)
            {
                _block.transform.SetParent(_blocksParentTf.transform);
                _block.transform.localPosition = new Vector3(randomvalue * _blockSize.x, (_score - 1) * _blockSize.y, 0);
                currentrowblocks.Add(_block);
                nomoveindex.Add(randomvalue);
                _allEntityList.Add(_block);
            }
        }

        // Drops the row that is _verticalMaxNum rows older, then replaces any stale entry under
        // the new score.
        if (_row2BlockDict.ContainsKey(_score - _verticalMaxNum))
        {
            _row2BlockDict.Remove(_score - _verticalMaxNum);
        }
        //如果_row2BlockDict已经有相同的key了，消除先顺延下移的逻辑，主动删除不必要的key一行
        if (_row2BlockDict.ContainsKey(_score))
        {
            _row2BlockDict.Remove(_score);
        }
        _row2BlockDict.Add(_score, currentrowblocks);

        WEntry.instance.GetManager<WAudioManager>().Play(MyDefine.DELINE_AUDIO);
        // MoveSelfDown runs 0.3 seconds later, after the row is registered.
        WEntry.instance.GetManager<WCallBackManager>().AddCallBack(0.3f, MoveSelfDown);

        return _score;
    }

    /// <summary>
    /// 产生道具方块的概率方法
    /// --------10001炸全行
    /// --------10002爆炸精灵
    /// --------10003爆炸方块
    /// --------10004子弹炮
    /// --------10005废墟方块
    /// --------10006十字炸弹
    /// </summary>
    private void propCreateprobability()
    {
        // Builds the schedule once per run: each sheet row starts at a score in [beginLine[0],
        // beginLine[1]), e.g. beginLine 5 and 10 give 5 to 9, because integer Random.Range
        // excludes the upper bound.
        if (_propCreatLine == null)
        {
            EndlesspropChanceSheetData sheetData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<EndlesspropChanceSheetData>(string.Empty);
            _propCreatLine = new int[sheetData.key2RowDataDict.Count];
            _propRowData = new EndlesspropChanceRowData[sheetData.key2RowDataDict.Count];
            int index = 0;
            // Entries follow the dictionary's value order, and both arrays share each index.
            foreach (EndlesspropChanceRowData rowdata in sheetData.key2RowDataDict.Values)
            {
                _propRowData[index] = rowdata;
                _propCreatLine[index] = Random.Range(rowdata.beginLine[0], rowdata.beginLine[1]);
                index++;
            }
        }
    }

    /// <summary>
    /// 产生方块道具
    /// </summary>
    /// <param name="score"></param>
    /// <returns>
    /// -1 没有
    /// 11 炸全行
    /// 12 子弹炮
    /// 13 爆炸
    /// 14 爆炸精灵
    /// 15 十字爆炸
    /// 16 废墟方块
    /// </returns>
    private int CreateOneProp(int score)
    {
        List<int> _createprop = new List<int>();
        propCreateprobability();
        // Moves every schedule forward by random gasLine gaps until it reaches the current score;
        // a prop is due only when its schedule lands exactly on the score, e.g. schedule 8, gap 3
        // and score 10 give 11, so it is not due.
        for (int i = 0; i < _propCreatLine.Length; i++)
        {
            while (_propCreatLine[i] < score)
            {
                _propCreatLine[i] += Random.Range(_propRowData[i].gasLine[0], _propRowData[i].gasLine[1]);
            }
            if (_propCreatLine[i] == score)
            {
                _createprop.Add(i);
            }
        }

        int propType = -1;
        if (_createprop.Count > 0)
        {
            // One due prop is picked at random; every other due prop moves one row later, so it is
            // due again on the next call, while the picked one gets a fresh gasLine gap.
            int randomvalue = Random.Range(0, _createprop.Count);
            for (int i = 0; i < _createprop.Count; i++)
            {
                if (i != randomvalue)
                {
                    _propCreatLine[_createprop[i]]++;
                }
            }
            _propCreatLine[_createprop[randomvalue]] += Random.Range(_propRowData[_createprop[randomvalue]].gasLine[0], _propRowData[_createprop[randomvalue]].gasLine[1]);
            // The sheet key selects the EntityType; an unlisted key leaves -1, so no special prop
            // is placed even though its schedule has already advanced.
            switch (_propRowData[_createprop[randomvalue]].key)
            {
                case 10001:
                    propType = (int)EntityType.CopyBall;
                    break;
                case 10002:
                    propType = (int)EntityType.RaycastPropC;
                    break;
                case 10003:
                    propType = (int)EntityType.RaycastPropR;
                    break;
                case 10004:
                    propType = (int)EntityType.ScatterBall;
                    break;
                case 10005:
                    propType = (int)EntityType.DeadProp;
                    break;
                case 10006:
                    propType = (int)EntityType.ReboundProp;
                    break;
                default:
                    break;
            }
        }

        // Returns -1 when no prop was due on this score.
        return propType;
    }
}
