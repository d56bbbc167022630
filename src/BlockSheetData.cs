/*
 * Declares a block row with a resource path and three integers, and its sheet.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockRowData : WRowData
{
    public string resPath;
    public int hiteffect;
    public int hitaudio;
    public int deadLine;
}

public class BlockSheetData : WSheetData<BlockRowData>
{

}
