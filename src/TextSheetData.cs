/*
 * Declares a text row with Chinese and English strings, and its sheet.
 */
using System;
using UnityEngine;

[Serializable]
public class TextRowData : WRowData
{
    public string chinese;
    public string english;
}

public class TextSheetData : WSheetData<TextRowData>
{
    
}
