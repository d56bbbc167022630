/*
 * Loads sheet bundles into ScriptableObject sheets and caches one sheet per runtime type. GetSheet
 * returns a cached sheet or calls LoadAsset on the standard path, then reads the cache again.
 * LoadFromBundle picks the sheet class from the asset name, and ParseRows fills that sheet's rows
 * list by reflection. The header line maps each column to a row field and a parser.
 * OnAssetLoadBack stores each loaded sheet under its own type, and DoClean empties that cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The sheets, one per WSheetData subclass. A sheet bundle holds a tab-separated text: the first
/// line names the row fields, each further line is a row. The text becomes an instance of the
/// WSheetData subclass named as the file (case ignored), each cell parsed by that sheet's own Get…
/// parser chosen by the field's type.
/// </summary>
public class WSheetDataPool : WPool
{
    /// <summary>
    /// Field type → the WSheetData parser and its two separators.
    /// </summary>
    private static readonly Dictionary<Type, string[]> _type2Parser = new Dictionary<Type, string[]>
    {
        { typeof(int), new string[] { "GetInt32", null, null } },
        { typeof(float), new string[] { "GetFloat", null, null } },
        { typeof(string), new string[] { "GetString", null, null } },
        { typeof(bool), new string[] { "GetBoolean", null, null } },
        { typeof(byte), new string[] { "GetByte", null, null } },
        { typeof(Vector2), new string[] { "GetVector2", ":", null } },
        { typeof(Vector3), new string[] { "GetVector3", ":", null } },
        { typeof(Color), new string[] { "GetColor", ":", null } },
        { typeof(List<int>), new string[] { "GetIntList", ",", null } },
        { typeof(List<float>), new string[] { "GetFloatList", ",", null } },
        { typeof(List<string>), new string[] { "GetStringList", ",", null } },
        { typeof(List<byte>), new string[] { "GetByteList", ",", null } },
        { typeof(List<BaseIntList>), new string[] { "GetIntListList", ";", "," } },
        { typeof(List<BaseFloatList>), new string[] { "GetFloatListList", ";", "," } },
        { typeof(List<BaseStringList>), new string[] { "GetStringListList", ";", "," } },
        { typeof(List<BaseByteList>), new string[] { "GetByteListList", ";", "," } },
    };

    /// <summary>
    /// GetMethod matches only parsers declared with exactly these three parameter types. ParseRows
    /// always passes the cell plus both separator slots, null where a parser uses none.
    /// </summary>
    private static readonly Type[] _parserParameters = new Type[] { typeof(object), typeof(string), typeof(string) };

    /// <summary>
    /// Keyed by the sheet's runtime type, so loading the same sheet class again replaces the
    /// earlier instance.
    /// </summary>
    private readonly Dictionary<Type, ScriptableObject> _type2Sheet = new Dictionary<Type, ScriptableObject>();
    /// <summary>
    /// Built on the first FindSheetType call and kept afterwards; DoClean does not reset it.
    /// </summary>
    private Dictionary<string, Type> _name2SheetType;

    /// <summary>
    /// The sheet of type T; with a name, the loaded sheet of that name. A sheet not loaded yet is
    /// loaded from its standard path (assets/wxlsxassets/&lt;type name&gt;.asset.bundle).
    /// </summary>
    public T GetSheet<T>(string name = "") where T : ScriptableObject
    {
        // A named lookup never loads anything: it only scans cached sheets and compares item.name,
        // which LoadFromBundle set to the asset name.
        if (!string.IsNullOrEmpty(name))
        {
            foreach (ScriptableObject item in _type2Sheet.Values)
            {
                if (item is T && string.Equals(item.name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return (T)item;
                }
            }
            return null;
        }
        ScriptableObject sheet;
        if (!_type2Sheet.TryGetValue(typeof(T), out sheet))
        {
            // For a type ItemSheet, only "root/ItemSheet.asset" is lower-cased, giving
            // "root/itemsheet.asset". The prefix and BUNDLE_SUFFIX keep their case.
            LoadAsset(WTools.GetAssetPathPrefix(EResourcesProject.Resources) + "/" + (WDefine.sheet_data_root + "/" + typeof(T).Name + ".asset").ToLower() + WDefine.BUNDLE_SUFFIX);
            // Read again after loading; sheet stays null if nothing was stored under typeof(T).
            _type2Sheet.TryGetValue(typeof(T), out sheet);
        }
        return sheet as T;
    }

    protected override UnityEngine.Object LoadFromBundle(AssetBundle bundle, string assetName)
    {
        TextAsset textAsset = bundle.LoadAsset<TextAsset>(assetName);
        if (textAsset == null)
        {
            return null;
        }
        // The asset name must equal a sheet class name ignoring case, so "ItemSheet" and
        // "itemsheet" both find the class ItemSheet.
        Type sheetType = FindSheetType(assetName);
        if (sheetType == null)
        {
            Debug.LogError("没有对应的数据表类: " + assetName);
            return null;
        }
        ScriptableObject sheet = ScriptableObject.CreateInstance(sheetType);
        sheet.name = assetName;
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Parsing runs with the invariant culture as current culture. The finally restores the
        // caller's culture even when a parser throws.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            ParseRows(sheet, textAsset.text);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        return sheet;
    }

    protected override void OnAssetLoadBack(string assetPath, UnityEngine.Object asset)
    {
        base.OnAssetLoadBack(assetPath, asset);
        // The runtime type is the class FindSheetType chose, so GetSheet of that class finds this
        // entry.
        _type2Sheet[asset.GetType()] = (ScriptableObject)asset;
    }

    public override void DoClean()
    {
        base.DoClean();
        _type2Sheet.Clear();
    }

    private void ParseRows(ScriptableObject sheet, string text)
    {
        Type sheetType = sheet.GetType();
        Type rowType = GetRowType(sheetType);
        // The sheet's public "rows" property is handled as a plain IList, so rows of any row type
        // can be added.
        IList rows = (IList)sheetType.GetProperty("rows").GetValue(sheet, null);
        FieldInfo[] fields = null;
        MethodInfo[] parsers = null;
        string[][] separators = null;

        // Trimming the trailing \r makes \n and \r\n endings read alike. Whitespace-only lines are
        // skipped everywhere, including before the header.
        foreach (string rawLine in text.Split('\n'))
        {
            string line = rawLine.TrimEnd('\r');
            if (line.Trim().Length == 0)
            {
                continue;
            }
            string[] cells = line.Split('\t');
            // The first non-blank line is the header, and each of its cells names a public
            // instance field of the row type.
            if (fields == null)
            {
                fields = new FieldInfo[cells.Length];
                parsers = new MethodInfo[cells.Length];
                separators = new string[cells.Length][];
                for (int i = 0; i < cells.Length; i++)
                {
                    FieldInfo field = rowType.GetField(cells[i].Trim(), BindingFlags.Public | BindingFlags.Instance);
                    string[] parser;
                    // A column with no such field, or with a field type missing from _type2Parser,
                    // keeps null in fields[i] and is skipped in every row.
                    if (field == null || !_type2Parser.TryGetValue(field.FieldType, out parser))
                    {
                        Debug.LogError(sheetType.Name + " 无法读取的列: " + cells[i]);
                        continue;
                    }
                    fields[i] = field;
                    // Parsers are looked up on the sheet's own type, not on the row type.
                    parsers[i] = sheetType.GetMethod(parser[0], _parserParameters);
                    separators[i] = new string[] { parser[1], parser[2] };
                }
                continue;
            }

            object row = Activator.CreateInstance(rowType);
            // The header fixes the column count. With a three-column header, the row "5\tx" parses
            // its third field from an empty string, and extra cells are ignored.
            for (int i = 0; i < fields.Length; i++)
            {
                if (fields[i] == null)
                {
                    continue;
                }
                string cell = i < cells.Length ? cells[i] : string.Empty;
                fields[i].SetValue(row, parsers[i].Invoke(sheet, new object[] { cell, separators[i][0], separators[i][1] }));
            }
            rows.Add(row);
        }
    }

    /// <summary>
    /// The WSheetData subclasses of the game assembly by lower-case name.
    /// </summary>
    private Type FindSheetType(string assetName)
    {
        if (_name2SheetType == null)
        {
            _name2SheetType = new Dictionary<string, Type>();
            // Only this assembly is scanned. Types whose lower-cased names match overwrite each
            // other, so the last one found wins.
            foreach (Type type in typeof(WSheetDataPool).Assembly.GetTypes())
            {
                // Any non-abstract type with WSheetData<T> in its base chain counts as a sheet.
                if (!type.IsAbstract && GetRowType(type) != null)
                {
                    _name2SheetType[type.Name.ToLower()] = type;
                }
            }
        }
        Type sheetType;
        _name2SheetType.TryGetValue(assetName.ToLower(), out sheetType);
        return sheetType;
    }

    /// <summary>
    /// T of the WSheetData&lt;T&gt; the type derives from, or null.
    /// </summary>
    private static Type GetRowType(Type sheetType)
    {
        // Walks up the base chain, so a class deriving from WSheetData<T> indirectly still yields
        // T.
        for (Type type = sheetType; type != null; type = type.BaseType)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(WSheetData<>))
            {
                return type.GetGenericArguments()[0];
            }
        }
        return null;
    }
}
