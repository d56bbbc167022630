/*
 * Runs endless classic mode, in which the score doubles as the row counter. A new row gets index
 * _score and sits at local y (_score - 1) blocks, while the block parent sits _score blocks lower.
 * With that offset the newest row always lands one cell below the top. RestoreBlocksFromData
 * rebuilds up to ten saved rows from DataRecord. CreateNewLineBlocks rolls a new row from the
 * chance row returned by LevelControllChange, records it in _row2BlockDict, plays a sound and
 * schedules MoveSelfDown after 0.3 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using XFramework;
/// <summary>
/// 经典模式控制器
/// </summary>
public class ClassicScene : BaseEndlessScene
{
    /// <summary>
    /// bg图frame名前缀
    /// </summary>
    protected override string level_ument { get { return "level_"; } }
    /// <summary>
    /// 游戏开始时上报umeng统计的事件key
    /// </summary>
    protected override string eventGameStart { get { return MyDefine.Game_start_classic; } }

    public override bool Enter(WSceneLoader loader)
    {
        if (base.Enter(loader))
        {
            return true;
        }
        return false;
    }

 

    /// <summary>
    /// 从存档中恢复方块数据
    /// </summary>
    protected override int RestoreBlocksFromData()
    {
        // The saved score is read first because it sets both the parent offset and the newest row
        // index.
        _score = DataRecord.AutoGetCurrenScore(gameSceneKey);

        // Example with view height 10, block height 1 and score 5: parent y = 4.5 - 5 = -0.5, and
        // row 5 at local y 4 lands at 3.5, one cell below the top cell at 4.5.
        _blocksParentTf.transform.position = new Vector3(-gamingCamera.view_Rect.width / 2F + _blockSize.x / 2, gamingCamera.view_Rect.height / 2F - _blockSize.y / 2, 0) + new Vector3(0, -_score * _blockSize.y, 0);

        //循环查找每一行
        int[] items;
        // Reads at most ten rows, newest first; save slot i holds row _score - i, and the loop
        // stops below row 1, e.g. score 3 reads slots 0, 1, 2 for rows 3, 2, 1.
        for (int i = 0; i < 10; i++)
        {
            List<BaseBlock> linelist = new List<BaseBlock>();
            int line = _score - i;
            if (line < 1)
            {
                break;
            }

            //循环横列里的方块
            for (int j = 0; j < _horizontallMaxNum; j++)
            {
                // items[0] is the entity type and items[1] the HP: HP above 0 makes a block, 0
                // makes a prop, and a negative value leaves the cell empty.
                items = DataRecord.AutoGetBlock(gameSceneKey, i, j);
                if (items[1] > 0)
                {
                    BaseBlock block = BounceFactory.CreateBaseBlockByType(items[0], items[1], line, j, this);
                    // A null from the factory leaves the cell empty.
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
                        // Props go only to _allEntityList, not to the row list.
                        _allEntityList.Add(prop);
                    }
                }
            }

            // Dictionary.Add throws on a duplicate key, so _row2BlockDict must not already hold
            // these rows.
            _row2BlockDict.Add(line, linelist);
        }
        return _score;
    }

    /// <summary>
    /// 产生新的一行方块
    /// </summary>
    protected override int CreateNewLineBlocks()
    {
        // This method clears the flag and never sets it back.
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
                // Rerolls until the star column differs from the ball column; when
                // addballpropIndex is -1, the first roll always stands.
                do
                {
                    addheartpropIndex = Random.Range(0, _horizontallMaxNum);
                } while (addballpropIndex == addheartpropIndex);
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
                // then a block if p < _blockp.
                if (i == addballpropIndex)
                {
                    _prop = BounceFactory.CreateBasePropByType((int)EntityType.AddBallItem, _score, i, this);
                }
                else if (i == addheartpropIndex)
                {
                    _prop = BounceFactory.CreateBasePropByType((int)EntityType.AddStarItem, _score, i, this);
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
                    _block.transform.SetParent(_blocksParentTf.transform);
                    _block.transform.localPosition = new Vector3(i * _blockSize.x, (_score - 1) * _blockSize.y, 0);
                    currentrowblocks.Add(_block);
                    // nomoveindex records occupied columns so the fallback below can find a free
                    // one.
                    nomoveindex.Add(i);
                    _allEntityList.Add(_block);
                }

                if (_prop != null)
                {
                    _prop.transform.SetParent(_blocksParentTf.transform);
                    _prop.transform.localPosition = new Vector3(i * _blockSize.x, (_score - 1) * _blockSize.y, 0);
                    nomoveindex.Add(i);
                    _allEntityList.Add(_prop);
                }
            }
        }

        // Ensures at least one block per row: when none was rolled and a column is free, a square
        // with HP equal to the score goes in a random free column; this also covers a null chance
        // row.
        if (number == 0 && nomoveindex.Count < _horizontallMaxNum)
        {
            //产生在nomoveindex不存在的随机数
            int randomvalue = 0;
            do
            {
                randomvalue = Random.Range(0, _horizontallMaxNum);
            } while (nomoveindex.Contains(randomvalue));
            // Arguments are (hp, row, column, scene), so HP and row both equal the score.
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

        // Drops the row that is _verticalMaxNum rows older, e.g. score 12 with 9 rows removes key
        // 3.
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
        // MoveSelfDown runs 0.3 seconds later through the callback manager, after the row has been
        // registered.
        WEntry.instance.GetManager<WCallBackManager>().AddCallBack(0.3f, MoveSelfDown);

        return _score;
    }
}
