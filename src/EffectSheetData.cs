/*
 * Declares an effect row with a resource path and three float timings, and its sheet.
 */
using System;
using UnityEngine;

[Serializable]
public class EffectRowData : WRowData
{
    public string resPath;
    public float delayTime;
    public float lastTime;
    public float originTime;
}

public class EffectSheetData : WSheetData<EffectRowData>
{

}
