using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Framework helpers: texts by language, asset path prefixes, layers and node lookup.
/// </summary>
public static class WTools
{
    /// <summary>
    /// The TextSheetData row's text in that language: Chinese for the Chinese languages, English
    /// otherwise; empty when the key has no row.
    /// </summary>
    public static string GetLanguageText(int textKey, SystemLanguage language)
    {
        TextRowData rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<TextSheetData>().GetRowData(textKey);
        if (rowData == null)
        {
            return string.Empty;
        }
        switch (language)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                return rowData.chinese;
            default:
                return rowData.english;
        }
    }

    /// <summary>
    /// The project's bundle folder under the streaming assets, e.g. "bundle_resources".
    /// </summary>
    public static string GetAssetPathPrefix(EResourcesProject project)
    {
        switch (project)
        {
            case EResourcesProject.Resources:
                return WDefine.project_resources_bundle_folder_name;
            default:
                Debug.LogError("没有资源目录的工程: " + project);
                return string.Empty;
        }
    }

    public static List<T> ToDynList<T>(IEnumerable<T> items)
    {
        return new List<T>(items);
    }

    public static void SetLayer(GameObject go, int layer, bool includeChildren)
    {
        go.layer = layer;
        if (includeChildren)
        {
            foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
            {
                child.gameObject.layer = layer;
            }
        }
    }

    /// <summary>
    /// The T on the first node named nodeName under root (root included, inactive nodes too) that
    /// has one; null when there is none.
    /// </summary>
    public static T GetComponentInNode<T>(GameObject root, string nodeName) where T : Component
    {
        if (root == null)
        {
            return null;
        }
        foreach (Transform node in root.GetComponentsInChildren<Transform>(true))
        {
            if (node.name == nodeName)
            {
                T component = node.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
        }
        return null;
    }
}
