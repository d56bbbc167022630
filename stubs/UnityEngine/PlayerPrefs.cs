// Stand-in for the Unity engine: PlayerPrefs kept in <persistentDataPath>/playerprefs.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Typed values written to the file on every change, one per line: kind (i, f or s), TAB, key,
    /// TAB, value, with '\', TAB and line breaks escaped. The file is read again whenever
    /// persistentDataPath changes, and on EngineLoop.Reset.
    /// </summary>
    public static class PlayerPrefs
    {
        public const string FileName = "playerprefs.txt";
        private static readonly Dictionary<string, KeyValuePair<char, string>> Values = new Dictionary<string, KeyValuePair<char, string>>();
        private static string _loadedFrom;

        /// <summary>
        /// Values live in a tab-separated text file under Application.persistentDataPath, unlike
        /// Unity, which keeps them in a platform store such as the registry on Windows or a plist
        /// file on macOS.
        /// </summary>
        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        private static void Ensure()
        {
            if (_loadedFrom != FilePath)
            {
                Reload();
            }
        }

        internal static void Reload()
        {
            Values.Clear();
            _loadedFrom = FilePath;
            if (!File.Exists(_loadedFrom))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(_loadedFrom, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3 && parts[0].Length == 1)
                {
                    Values[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
                }
            }
        }

        public static void Save()
        {
            Ensure();
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> entry in Values)
            {
                sb.Append(entry.Value.Key).Append('\t').Append(Escape(entry.Key)).Append('\t').Append(Escape(entry.Value.Value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_loadedFrom));
            string temp = _loadedFrom + ".tmp";
            File.WriteAllText(temp, sb.ToString(), Encoding.UTF8);
            File.Move(temp, _loadedFrom, true);
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0)
            {
                return s;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every Set writes the whole file at once through Save, unlike Unity, which keeps changes
        /// in memory and writes them to disk on Save or when the application quits.
        /// </summary>
        private static void Set(string key, char kind, string value)
        {
            Ensure();
            Values[key] = new KeyValuePair<char, string>(kind, value);
            Save();
        }

        private static bool TryGet(string key, char kind, out string value)
        {
            Ensure();
            KeyValuePair<char, string> entry;
            if (key != null && Values.TryGetValue(key, out entry) && entry.Key == kind)
            {
                value = entry.Value;
                return true;
            }
            value = null;
            return false;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string raw;
            int result;
            return TryGet(key, 'i', out raw) && int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string raw;
            float result;
            return TryGet(key, 'f', out raw) && float.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, 's', value ?? "");
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string raw;
            return TryGet(key, 's', out raw) ? raw : defaultValue;
        }

        public static bool HasKey(string key)
        {
            Ensure();
            return key != null && Values.ContainsKey(key);
        }

        /// <summary>
        /// DeleteKey and DeleteAll here also rewrite the file at once, where Unity only changes the
        /// in-memory values until the next write.
        /// </summary>
        public static void DeleteKey(string key)
        {
            Ensure();
            if (key != null && Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Ensure();
            Values.Clear();
            Save();
        }
    }
}
