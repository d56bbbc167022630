using System;

/// <summary>
/// Base of every sheet row; rows are looked up by their key.
/// </summary>
[Serializable]
public class WRowData
{
    public int key;
}
