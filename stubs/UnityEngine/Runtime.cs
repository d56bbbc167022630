// Stand-in for the Unity engine: Time, Screen, Application, Debug and the runtime enums.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Frame clock. EngineLoop.RunFrame advances it; deltaTime is scaled by timeScale,
    /// unscaledDeltaTime is not. Inside FixedUpdate deltaTime is fixedDeltaTime.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Reset()
        {
            deltaTime = 0;
            unscaledDeltaTime = 0;
            time = 0;
            unscaledTime = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 pixels; Unity reports the actual size of the screen or window.
        /// </summary>
        public static int width
        {
            get { return 720; }
        }

        public static int height
        {
            get { return 1280; }
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42,
    }

    public static class Application
    {
        public const string PersistentDataPathVariable = "UNITY_PERSISTENT_DATA_PATH";
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>
        /// Every Debug line, as in Unity (tests can watch for errors and exceptions here).
        /// </summary>
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Always Android, whatever the host; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        /// <summary>
        /// The device's language, from the process's current UI culture: Chinese by script or
        /// region, any other language by its English name, Unknown when none matches.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (culture.TwoLetterISOLanguageName == "zh")
                {
                    string name = culture.Name;
                    bool traditional = name.Contains("Hant") || (!name.Contains("Hans") && (name.EndsWith("TW") || name.EndsWith("HK") || name.EndsWith("MO")));
                    return traditional ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                }
                while (!culture.IsNeutralCulture && culture.Parent != CultureInfo.InvariantCulture)
                {
                    culture = culture.Parent;
                }
                string language = culture.EnglishName.Split(' ')[0];
                SystemLanguage result;
                return Enum.TryParse(language, out result) ? result : SystemLanguage.Unknown;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// <summary>
        /// UNITY_PERSISTENT_DATA_PATH, read on every access; default &lt;base directory&gt;/persistent.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string value = Environment.GetEnvironmentVariable(PersistentDataPathVariable);
                return string.IsNullOrEmpty(value) ? Path.Combine(AppContext.BaseDirectory, "persistent") : value;
            }
        }

        /// <summary>
        /// Only prints the URL to standard output; Unity opens it in the system's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    /// <summary>
    /// Log and warnings go to standard output, errors and exceptions to standard error.
    /// </summary>
    public static class Debug
    {
        private static void Write(LogType type, string message, string stackTrace)
        {
            Application.RaiseLog(message, stackTrace, type);
            switch (type)
            {
                case LogType.Log:
                    Console.Out.WriteLine(message);
                    break;
                case LogType.Warning:
                    Console.Out.WriteLine("Warning: " + message);
                    break;
                case LogType.Exception:
                    Console.Error.WriteLine("Exception: " + message + Environment.NewLine + stackTrace);
                    break;
                default:
                    Console.Error.WriteLine("Error: " + message);
                    break;
            }
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Write(LogType.Log, Text(message), "");
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message), "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message), "");
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
