/*
 * Stores arrays of bool, int, float and string, plus Vector3, in single PlayerPrefs string
 * entries, joining element text with a separator on write and splitting on read. Numeric and bool
 * arrays use '|', and string arrays use a newline or a caller-given char. Every setter rejects an
 * empty array by returning false without writing, and turns an exception from the write into
 * false. Getters return an empty array for an absent key, or a filled default array in the
 * overloads that take one; a present but malformed entry makes the Convert call throw.
 */
using UnityEngine;
using System;

/// <summary>
/// PlayerPrefs扩展
/// <para>支持类型: int[],float[],bool[],string[],Vector3</para>
/// </summary>
public static class PlayerPrefsX
{
    /// <summary>
    /// Separator for bool, int and float arrays; their text forms never contain it.
    /// </summary>
    private const char __CutSTR = '|';
    /// <summary>
    /// Default separator for string arrays; an element containing the separator in use comes back
    /// split into more elements.
    /// </summary>
    private const char __StringCutSTR = '\n';

    /// <summary>
    /// 保存Vector3, 仅限XYZ
    /// </summary>
    public static bool SetVector3(string key, Vector3 vector)
    {
        // Saved as "x|y|z", so GetFloatArray can read the same key as a three-element array.
        return SetFloatArray(key, vector.x, vector.y, vector.z);
    }

    /// <summary>
    /// 获取Vector3, 超出数组取空(补Vector3.zero)
    /// </summary>
    public static Vector3 GetVector3(string key)
    {
        var arr = GetFloatArray(key);
        // Also covers an absent key, since GetFloatArray then returns an empty array.
        if (arr.Length < 3)
        {
            return Vector3.zero;
        }
        return new Vector3(arr[0], arr[1], arr[2]);
    }

    /// <summary>
    /// 保存bool数组
    /// </summary>
    public static bool SetBoolArray(string key, params bool[] boolArray)
    {
        if (boolArray.Length == 0)
        {
            return false;
        }

        var boolStr = new System.Text.StringBuilder();
        // Every element but the last gets a trailing separator and the last is appended alone, so
        // {true,false} becomes "True|False".
        for (int i = 0; i < boolArray.Length - 1; i++)
        {
            boolStr.Append(boolArray[i]).Append(__CutSTR);
        }
        boolStr.Append(boolArray[boolArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, boolStr.ToString());
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    public static bool[] GetBoolArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            var boolStr = PlayerPrefs.GetString(key).Split(__CutSTR);
            var boolArray = new bool[boolStr.Length];
            for (int i = 0; i < boolArray.Length; i++)
            {
                // Convert.ToBoolean accepts "True" and "False" in any case, matching what
                // bool.ToString wrote.
                boolArray[i] = Convert.ToBoolean(boolStr[i]);
            }
            return boolArray;
        }
        return new bool[0];
    }

    /// <summary>
    /// Defaults apply only when the key is absent; a stored array of any length is returned
    /// unchanged.
    /// </summary>
    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return GetBoolArray(key);
        }
        else
        {
            var boolArray = new bool[defaultSize];
            for (int i = 0; i < defaultSize; i++)
            {
                boolArray[i] = defaultValue;
            }
            return boolArray;
        }
    }

    /// <summary>
    /// 保存int数组
    /// </summary>
    public static bool SetIntArray(string key, params int[] intArray)
    {
        if (intArray.Length == 0)
        {
            return false;
        }

        var intStr = new System.Text.StringBuilder();
        // For example {3,0,12} is stored as "3|0|12".
        for (int i = 0; i < intArray.Length - 1; i++)
        {
            intStr.Append(intArray[i]).Append(__CutSTR);
        }
        intStr.Append(intArray[intArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, intStr.ToString());
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    public static int[] GetIntArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            var intStr = PlayerPrefs.GetString(key).Split(__CutSTR);
            var intArray = new int[intStr.Length];
            for (int i = 0; i < intArray.Length; i++)
            {
                // Throws FormatException on a non-numeric piece; the setter never writes an empty
                // string, since empty arrays are rejected.
                intArray[i] = Convert.ToInt32(intStr[i]);
            }
            return intArray;
        }
        return new int[0];
    }

    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return GetIntArray(key);
        }
        else
        {
            // For example defaultValue 10001 and defaultSize 1 give {10001}; defaultSize 0 gives
            // an empty array.
            var intArray = new int[defaultSize];
            for (int i = 0; i < defaultSize; i++)
            {
                intArray[i] = defaultValue;
            }
            return intArray;
        }
    }

    /// <summary>
    /// 保存float数组
    /// </summary>
    public static bool SetFloatArray(string key, params float[] floatArray)
    {
        if (floatArray.Length == 0)
        {
            return false;
        }

        var floatStr = new System.Text.StringBuilder();
        for (int i = 0; i < floatArray.Length - 1; i++)
        {
            // Float text uses the current culture's format, as does Convert.ToSingle on read, so
            // both must run under the same decimal separator.
            floatStr.Append(floatArray[i]).Append(__CutSTR);
        }
        floatStr.Append(floatArray[floatArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, floatStr.ToString());
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    public static float[] GetFloatArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            var floatStr = PlayerPrefs.GetString(key).Split(__CutSTR);
            var floatArray = new float[floatStr.Length];
            for (int i = 0; i < floatArray.Length; i++)
            {
                floatArray[i] = Convert.ToSingle(floatStr[i]);
            }
            return floatArray;
        }
        return new float[0];
    }

    public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return GetFloatArray(key);
        }
        else
        {
            var floatArray = new float[defaultSize];
            for (int i = 0; i < defaultSize; i++)
            {
                floatArray[i] = defaultValue;
            }
            return floatArray;
        }
    }

    public static bool SetStringArray(string key, char separator, params string[] stringArray)
    {
        if (stringArray.Length == 0)
        {
            return false;
        }
        try
        {
            // string.Join places the separator only between elements, so {"a","b"} becomes "a" +
            // separator + "b".
            PlayerPrefs.SetString(key, string.Join(separator.ToString(), stringArray));
        }
        catch (Exception)
        {
            return false;
        }
        return true;
    }

    public static bool SetStringArray(string key, params string[] stringArray)
    {
        // Same write with the newline separator; the result is passed through unchanged.
        if (!SetStringArray(key, __StringCutSTR, stringArray))
        {
            return false;
        }
        return true;
    }

    public static string[] GetStringArray(string key, char separator)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // A stored empty string splits into one empty element, not an empty array.
            return PlayerPrefs.GetString(key).Split(separator);
        }
        return new string[0];
    }

    public static string[] GetStringArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split(__StringCutSTR);
        }
        return new string[0];
    }

    /// <summary>
    /// The filled default is built only when the key is absent.
    /// </summary>
    public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split(separator);
        }
        else
        {
            var stringArray = new string[defaultSize];
            for (int i = 0; i < defaultSize; i++)
            {
                stringArray[i] = defaultValue;
            }
            return stringArray;
        }
    }

    public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
    {
        // Delegates to the separator overload with the newline separator.
        return GetStringArray(key, __StringCutSTR, defaultValue, defaultSize);
    }
}
