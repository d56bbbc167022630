/*
 * Declares a level row, made of a level number, a design type, a target list, a ball x position
 * and nested integer lists, and its sheet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelDesignRowData : WRowData
{
    public int Level;
    public int DesignType;
    public List<int> DesignTarget;
    public int BallsPositionX;
    public List<BaseIntList> DesignData;
}

public class LevelDesignSheetData : WSheetData<LevelDesignRowData>
{

}
