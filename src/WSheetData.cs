/*
 * Base for table assets. A ScriptableObject keeps a serialized list of rows, builds a key-to-row
 * dictionary on the first lookup, and offers parse helpers that turn cell values into numbers,
 * vectors, colors and lists. A subclass only fixes the row type. Lookups go through GetRowData,
 * which reads the lazily built dictionary. The Base*List wrappers exist because Unity cannot
 * serialize List<List<T>> directly. The parse helpers catch conversion errors and fall back to
 * zero, white or empty values instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class BaseStringList
{
    public List<string> list;
}

[Serializable]
public class BaseIntList
{
    public List<int> list;
}

[Serializable]
public class BaseFloatList
{
    public List<float> list;
}

[Serializable]
public class BaseByteList
{
    public List<byte> list;
}

/// <summary>
/// Two-level lists: an outer list of wrapped inner lists, built by the ListList parsers below.
/// </summary>
[Serializable]
public class BaseStringListList
{
    public List<BaseStringList> list;
}

[Serializable]
public class BaseIntListList
{
    public List<BaseIntList> list;
}

[Serializable]
public class BaseFloatListList
{
    public List<BaseFloatList> list;
}

/// <summary>
/// T must derive from WRowData, whose key field indexes each row, and must have a parameterless
/// constructor.
/// </summary>
public abstract class WSheetData<T>
    : ScriptableObject where T : WRowData, new()
{
    /// <summary>
    /// Cache filled from _rows on demand. An empty cache means it has not been built yet. Being
    /// readonly, the same instance is kept and only cleared by CopyDataFromOther.
    /// </summary>
    private readonly Dictionary<int, T> _key2RowDataDict = new Dictionary<int, T>();

    /// <summary>
    /// 以键值便为索引的数据容器
    /// </summary>
    public Dictionary<int, T> key2RowDataDict
    {
        get
        {
            // Rebuilds only while the cache is empty. Rows added to _rows after the first build
            // are not seen until the cache is cleared. If _rows is empty, the loop simply reruns
            // on each access.
            if (_key2RowDataDict.Count == 0)
            {
                for (int i = 0, len = _rows.Count; i < len; i++)
                {
                    // On a duplicate key the first row wins, and each later row with that key is
                    // logged as an error and skipped. For example, keys 5, 7, 5 give two entries,
                    // with 5 mapped to the first row.
                    if (_key2RowDataDict.ContainsKey(_rows[i].key))
                    {
                        Debug.LogError(GetType() + ",数据表包含重复ID项目,ID " + _rows[i].key);
                        continue;
                    }

                    _key2RowDataDict.Add(_rows[i].key, _rows[i]);
                }
            }
            return _key2RowDataDict;
        }
    }

    /// <summary>
    /// 从另一个sheetdata拷贝数据
    /// </summary>
    /// <param name="holder"></param>
    public void CopyDataFromOther(WSheetData<T> holder)
    {
        // Clearing first makes the next key2RowDataDict access rebuild from the new rows.
        _key2RowDataDict.Clear();
        // Assigns the other sheet's list reference, so both sheets then share one list and edits
        // to it show in each.
        _rows = holder.rows;
    }

    /// <summary>
    /// 数据容器
    /// </summary>
    [SerializeField]
    private List<T> _rows = new List<T>();
    /// <summary>
    /// Returns the live list. Changing it does not refresh a key cache that is already built.
    /// </summary>
    public List<T> rows
    {
        get { return _rows; }
    }

    /// <summary>
    /// 封装的GetData方法
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    public T GetRowData(uint key)
    {
        T result;
        // In an unchecked context the cast wraps keys above int.MaxValue to negatives, so
        // 4294967295 looks up -1.
        key2RowDataDict.TryGetValue((int)key, out result);
        // A miss returns null, the default of T. Callers must check for it.
        if (result == null && key != 0)
        {
            //由于存在user表中数据为0的现象,所以此处不输出warning
            Debug.LogWarning("can't fing id:" + key + " in staticdata:" + GetType());
        }
        return result;
    }

    /// <summary>
    /// 封装的GetData方法
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    public T GetRowData(int key)
    {
        T result;
        // The same lookup as the uint overload, without the cast.
        key2RowDataDict.TryGetValue(key, out result);
        if (result == null && key != 0)
        {
            //由于存在user表中数据为0的现象,所以此处不输出warning
            Debug.LogWarning("can't fing id:" + key + " in staticdata:" + GetType());
        }
        return result;
    }

    /// <summary>
    /// 解析byte
    /// </summary>
    /// <param name="s"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public virtual byte GetByte(object s, string separator1 = null, string separator2 = null)
    {
        try
        {
            // Convert.ToByte throws on non-numeric text or on values outside 0 to 255. The error
            // is caught and gives 0, so "300" yields 0.
            return Convert.ToByte(s);
        }
        catch
        {
        }
        return 0;
    }

    /// <summary>
    /// 解析float
    /// </summary>
    /// <param name="s"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public virtual float GetFloat(object s, string separator1 = null, string separator2 = null)
    {
        try
        {
            // Unparseable input yields 0f. Sheet numbers use a dot, whatever the device's culture.
            return Convert.ToSingle(s, CultureInfo.InvariantCulture);
        }
        catch
        {
        }
        // A bad cell and a real zero both come back as 0 and cannot be told apart.
        return 0;
    }

    /// <summary>
    /// 解析toInt32
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public virtual Int32 GetInt32(object s, string separator1 = null, string separator2 = null)
    {
        try
        {
            // For a string this parses whole numbers only, so "2.5" gives 0. A boxed double 2.5
            // rounds to even and gives 2.
            return Convert.ToInt32(s);
        }
        catch
        {
        }
        return 0;
    }

    /// <summary>
    /// 解析string
    /// </summary>
    /// <param name="s"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public virtual String GetString(object s, string separator1 = null, string separator2 = null)
    {
        try
        {
            // Convert.ToString returns an empty string for a null object.
            return Convert.ToString(s);
        }
        catch
        {
        }
        return String.Empty;
    }

    /// <summary>
    /// 解析bool
    /// </summary>
    /// <param name="s"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public virtual bool GetBoolean(object s, string separator1 = null, string separator2 = null)
    {
        try
        {
            string b = Convert.ToString(s);
            // Any text other than empty or exactly "0" counts as true, so "false" and "00" both
            // give true.
            return !string.IsNullOrEmpty(b) && !b.Equals("0");
        }
        catch
        {
        }
        return false;
    }

    /// <summary>
    /// 解析Vector2 "0.0:0.0"
    /// </summary>
    /// <param name="s"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public virtual Vector2 GetVector2(object arg, string separator1 = null, string separator2 = null)
    {

        string value = Convert.ToString(arg);
        // null, empty and "0" all give Vector2.zero before any split.
        if (string.IsNullOrEmpty(value) || value.Equals("0"))
        {
            return Vector2.zero;
        }
        // Each character of separator1 is a separate split point. separator1 must not be null,
        // because ToCharArray on null throws outside any try.
        string[] valueStrArray = value.Split(separator1.ToCharArray());
        // Anything other than exactly two parts gives zero. "1:2:3" and "1:2:" yield (0,0), while
        // "1.5:2" yields (1.5,2).
        if (valueStrArray.Length != 2)
        {
            return Vector2.zero;
        }
        float x = GetFloat(valueStrArray[0]);
        float y = GetFloat(valueStrArray[1]);
        return new Vector2(x, y);
    }

    /// <summary>
    /// 解析Vector3  "1:2:3"
    /// </summary>
    /// <param name="s"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public virtual Vector3 GetVector3(object arg, string separator1 = null, string separator2 = null)
    {
        string value = Convert.ToString(arg);
        if (string.IsNullOrEmpty(value) || value.Equals("0"))
        {
            return Vector3.zero;
        }
        string[] valueStrArray = value.Split(separator1.ToCharArray());
        // Needs exactly three parts, so "1:2" gives Vector3.zero.
        if (valueStrArray.Length != 3)
        {
            return Vector3.zero;
        }
        float x = GetFloat(valueStrArray[0]);
        float y = GetFloat(valueStrArray[1]);
        float z = GetFloat(valueStrArray[2]);
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// 解析Color "1:2:3"
    /// </summary>
    /// <param name="s"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public virtual Color GetColor(object arg, string separator1 = null, string separator2 = null)
    {
        // Starts from white, so alpha stays 1 and any rejected input also gives white.
        Color result = Color.white;
        string value = Convert.ToString(arg);
        if (string.IsNullOrEmpty(value) || value.Equals("0"))
        {
            return Color.white;
        }
        string[] valueStrArray = value.Split(separator1.ToCharArray());
        if (valueStrArray.Length != 3)
        {
            return result;
        }
        // Channels arrive on a 0 to 255 scale and become Unity's 0 to 1. "255:128:0" gives (1,
        // about 0.502, 0). Values above 255 are not clamped.
        result.r = GetFloat(valueStrArray[0]) / 255;
        result.g = GetFloat(valueStrArray[1]) / 255;
        result.b = GetFloat(valueStrArray[2]) / 255;
        return result;
    }

    /// <summary>
    /// 解析byte队列
    /// </summary>
    /// <param name="s"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public virtual List<byte> GetByteList(object arg, string separator1 = null, string separator2 = null)
    {
        List<byte> resultList = new List<byte>();
        string value = Convert.ToString(arg);
        // Empty parts from doubled or trailing separators are skipped, so "1,,2," gives [1, 2]. A
        // part that does not parse still adds 0.
        string[] valueStrArray = value.Split(separator1.ToCharArray());
        for (int i = 0, len = valueStrArray.Length; i < len; i++)
        {
            if (string.IsNullOrEmpty(valueStrArray[i]))
            {
                continue;
            }
            resultList.Add(GetByte(valueStrArray[i]));
        }

        return resultList;
    }

    /// <summary>
    /// 解析Int32队列
    /// </summary>
    /// <param name="s"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public virtual List<Int32> GetIntList(object arg, string separator1 = null, string separator2 = null)
    {
        List<Int32> resultList = new List<Int32>();
        string value = Convert.ToString(arg);
        // An empty cell gives an empty list, since splitting "" yields one empty part, which is
        // skipped.
        string[] valueStrArray = value.Split(separator1.ToCharArray());
        for (int i = 0, len = valueStrArray.Length; i < len; i++)
        {
            if (string.IsNullOrEmpty(valueStrArray[i]))
            {
                continue;
            }
            resultList.Add(GetInt32(valueStrArray[i]));
        }

        return resultList;
    }

    /// <summary>
    /// 解析float队列
    /// </summary>
    /// <param name="s"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public virtual List<float> GetFloatList(object arg, string separator1 = null, string separator2 = null)
    {
        List<float> resultList = new List<float>();
        string value = Convert.ToString(arg);
        // Each part goes through GetFloat, so a dot is the decimal mark and a bad part becomes 0f
        // instead of being dropped.
        string[] valueStrArray = value.Split(separator1.ToCharArray());
        for (int i = 0, len = valueStrArray.Length; i < len; i++)
        {
            if (string.IsNullOrEmpty(valueStrArray[i]))
            {
                continue;
            }
            resultList.Add(GetFloat(valueStrArray[i]));
        }

        return resultList;
    }

    /// <summary>
    /// 解析string队列
    /// </summary>
    /// <param name="s"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public virtual List<string> GetStringList(object arg, string separator1 = null, string separator2 = null)
    {
        List<string> resultList = new List<string>();
        string value = Convert.ToString(arg);
        // Unlike the numeric lists, this keeps empty parts. "a,,b" gives three items, and an empty
        // cell gives one empty string.
        string[] valueStrArray = value.Split(separator1.ToCharArray());
        for (int i = 0, len = valueStrArray.Length; i < len; i++)
        {
            resultList.Add(valueStrArray[i]);
        }

        return resultList;
    }

    /// <summary>
    /// Unlike the other parsers this method is not virtual, so a subclass cannot override it.
    /// </summary>
    public List<BaseByteList> GetByteListList(object arg, string separator1 = null, string separator2 = null)
    {
        List<BaseByteList> resultList = new List<BaseByteList>();
        string value = Convert.ToString(arg);
        // Splits rows on separator1, then each row on separator2, and both must be non-null. With
        // ';' and ',', "1,2;3" gives [[1,2],[3]].
        string[] valueStrArray1 = value.Split(separator1.ToCharArray());

        for (int i = 0; i < valueStrArray1.Length; i++)
        {
            string[] valueStrArray2 = valueStrArray1[i].Split(separator2.ToCharArray());

            BaseByteList value2 = new BaseByteList();
            value2.list = new List<byte>();

            for (var j = 0; j < valueStrArray2.Length; ++j)
            {
                if (string.IsNullOrEmpty(valueStrArray2[j]))
                {
                    continue;
                }
                value2.list.Add(GetByte(valueStrArray2[j]));
            }
            resultList.Add(value2);
        }
        return resultList;
    }

    /// <summary>
    /// Outer parts are never skipped, so "1,2;;3" gives [[1,2],[],[3]]. The result type matches
    /// LevelDesignRowData.DesignData.
    /// </summary>
    public virtual List<BaseIntList> GetIntListList(object arg, string separator1 = null, string separator2 = null)
    {
        List<BaseIntList> resultList = new List<BaseIntList>();
        string value = Convert.ToString(arg);
        string[] valueStrArray1 = value.Split(separator1.ToCharArray());

        // An empty cell still makes one outer entry, holding an empty inner list.
        for (int i = 0; i < valueStrArray1.Length; i++)
        {
            string[] valueStrArray2 = valueStrArray1[i].Split(separator2.ToCharArray());

            BaseIntList value2 = new BaseIntList();
            value2.list = new List<Int32>();

            for (var j = 0; j < valueStrArray2.Length; ++j)
            {
                if (string.IsNullOrEmpty(valueStrArray2[j]))
                {
                    continue;
                }
                value2.list.Add(GetInt32(valueStrArray2[j]));
            }

            resultList.Add(value2);
        }

        return resultList;
    }

    /// <summary>
    /// Empty inner parts are dropped here, unlike in GetStringList, which keeps them.
    /// </summary>
    public virtual List<BaseStringList> GetStringListList(object arg, string separator1 = null, string separator2 = null)
    {
        List<BaseStringList> resultList = new List<BaseStringList>();
        string value = Convert.ToString(arg);
        string[] valueStrArray1 = value.Split(separator1.ToCharArray());

        for (int i = 0; i < valueStrArray1.Length; i++)
        {
            string[] valueStrArray2 = valueStrArray1[i].Split(separator2.ToCharArray());

            BaseStringList value2 = new BaseStringList();
            value2.list = new List<string>();

            for (var j = 0; j < valueStrArray2.Length; ++j)
            {
                if (string.IsNullOrEmpty(valueStrArray2[j]))
                {
                    continue;
                }
                value2.list.Add(GetString(valueStrArray2[j]));
            }

            resultList.Add(value2);
        }

        return resultList;
    }

    /// <summary>
    /// The same two-level split, with GetFloat applied to each part. An empty cell gives one empty
    /// inner list, not an empty outer list.
    /// </summary>
    public virtual List<BaseFloatList> GetFloatListList(object arg, string separator1 = null, string separator2 = null)
    {
        List<BaseFloatList> resultList = new List<BaseFloatList>();
        string value = Convert.ToString(arg);
        string[] valueStrArray1 = value.Split(separator1.ToCharArray());

        for (int i = 0; i < valueStrArray1.Length; i++)
        {
            string[] valueStrArray2 = valueStrArray1[i].Split(separator2.ToCharArray());

            BaseFloatList value2 = new BaseFloatList();
            value2.list = new List<float>();

            for (var j = 0; j < valueStrArray2.Length; ++j)
            {
                if (string.IsNullOrEmpty(valueStrArray2[j]))
                {
                    continue;
                }
                value2.list.Add(GetFloat(valueStrArray2[j]));
            }

            resultList.Add(value2);
        }

        return resultList;
    }
}
