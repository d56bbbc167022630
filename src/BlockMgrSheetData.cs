/*
 * Declares a serializable row of integer block settings, and the sheet type that stores such rows
 * and looks them up by key.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockMgrRowData : WRowData
{
    public int lineAudio;
    public int minBlockPerc;
    public int maxBlockPerc;
    public int incresePerc;
    public int doubleNumPerc;
    public int squareBlockPerc;
    public int triangleBlockPerc;
    public int starBlockPerc;
    public int starNumAward;
}

public class BlockMgrSheetData : WSheetData<BlockMgrRowData>
{

}
