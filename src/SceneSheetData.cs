/*
 * Declares a scene row of counts, limits, a side gap, a block size, grid maxima, a scene path and
 * a music key, and the sheet holding such rows.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneRowData : WRowData
{
    public int levelSort;
    public int gameType;
    public int levelKey;
    public int showLine;
    public int ballsCount;
    public int blockBaseNumber;
    public int stepLimit;
    public int unlockLimit;
    public float sideGap;
    public Vector2 blockSize;
    public int vertictallMaxNum;
    public int horizontallMaxNum;
    public string scenePath;
    public int music;
}

public class SceneSheetData : WSheetData<SceneRowData>
{

}
