using System;
using UnityEngine;

/// <summary>
/// Row type for the audio sheet: the clip's bundle path, and whether it loops as music.
/// </summary>
[Serializable]
public class AudioRowData : WRowData
{
    public string path;
    /// <summary>
    /// 1 marks a looping music track, played at the music volume; 0 is a one-shot effect.
    /// </summary>
    public int loop;
}

public class AudioSheetData : WSheetData<AudioRowData>
{

}
