/*
 * Declares a row that pairs an integer range with a Color, and its sheet.
 */
using System;
using UnityEngine;

[Serializable]
public class ColorRowData : WRowData
{
    public int range;
    public Color color;
}

public class ColorSheetData : WSheetData<ColorRowData>
{

}
