/*
 * Declares a row holding two integer lists, beginLine and gasLine, and the sheet that stores such
 * rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EndlesspropChanceRowData : WRowData
{
    public List<int> beginLine;
    public List<int> gasLine;
}

public class EndlesspropChanceSheetData : WSheetData<EndlesspropChanceRowData>
{

}
