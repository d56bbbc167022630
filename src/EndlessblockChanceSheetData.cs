/*
 * Declares a row of float chance settings with an applyScene integer and a line list, and its
 * sheet. The chance fields are floats here, where BlockMgrRowData uses ints, and the row adds two
 * tran fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EndlessblockChanceRowData : WRowData
{
    public int applyScene;
    public List<int> line;
    public float minBlockPerc;
    public float maxBlockPerc;
    public float incresePerc;
    public float doubleNumPerc;
    public float squareBlockPerc;
    public float tranUpBlockP;
    public float tranDownBlockP;
    public float starBlockPerc;
}

public class EndlessblockChanceSheetData : WSheetData<EndlessblockChanceRowData>
{

}
