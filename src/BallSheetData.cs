using System;
using UnityEngine;

/// <summary>
/// Row type for the ball sheet: one shop ball per row, with its model, size, speed and price.
/// </summary>
[Serializable]
public class BallRowData : WRowData
{
    public string resPath;
    public float standSize;
    public float speed;
    public int shootsound;
    public int buysound;
    public int price;
    /// <summary>
    /// 2 is a vip gift candidate, 1 a plain gift candidate, 0 never a gift.
    /// </summary>
    public int rewardType;
}

public class BallSheetData : WSheetData<BallRowData>
{

}
