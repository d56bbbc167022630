// Stand-in for the ad / analytics / online-config SDK: online parameters and the icon, rate and
// video switches come from a JSON settings file; events, levels, ads and the banner print a line.
using System;
using System.IO;
using System.Text.Json;

/// <summary>
/// The SDK's static entry points, as the game calls them.
/// </summary>
public static class MagicSDKUtil
{
    /// <summary>
    /// Environment variable naming another settings file; by default magic_settings.json beside
    /// the program.
    /// </summary>
    public const string SettingsEnvVar = "MAGIC_SDK_SETTINGS";
    private static bool _rated;

    public static string settingsPath
    {
        get
        {
            string path = Environment.GetEnvironmentVariable(SettingsEnvVar);
            return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "magic_settings.json") : path;
        }
    }

    /// <summary>
    /// The online parameter as text: a string value as is, any other JSON value as its JSON text,
    /// "" when missing.
    /// </summary>
    public static string MagicGetOnlineParam(string name)
    {
        JsonElement value;
        if (TryGetSetting("online_params", out value) && value.ValueKind == JsonValueKind.Object && value.TryGetProperty(name, out value))
        {
            return ToText(value);
        }
        return string.Empty;
    }

    /// <summary>
    /// Reads one field of a JSON object given as text; "" for empty or invalid text or a missing
    /// field.
    /// </summary>
    public static string ParseUMengOnlineConfig(string json, string key)
    {
        if (string.IsNullOrEmpty(json) || string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement value;
                if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty(key, out value))
                {
                    return ToText(value);
                }
            }
        }
        catch (JsonException e)
        {
            Log("online config is not JSON: " + e.Message);
        }
        return string.Empty;
    }

    public static void MagicOnEvent(string eventName, string value = null)
    {
        Log(value == null ? "event " + eventName : "event " + eventName + " = " + value);
    }

    public static void MagicStartLevel(string level)
    {
        Log("level start " + level);
    }

    public static void MagicFinishLevel(string level)
    {
        Log("level finish " + level);
    }

    public static void MagicFailLevel(string level)
    {
        Log("level fail " + level);
    }

    public static void ShowInterstitial(int placement)
    {
        Log("interstitial " + placement);
    }

    public static void ShowChallengeInterstitial()
    {
        Log("challenge interstitial");
    }

    public static void ShowBanner()
    {
        Log("show banner");
    }

    public static void MagicHideBanner()
    {
        Log("hide banner");
    }

    /// <summary>
    /// A rewarded video is ready unless the settings say "has_video": false.
    /// </summary>
    public static bool MagicHasVideo()
    {
        JsonElement value;
        return !TryGetSetting("has_video", out value) || value.ValueKind != JsonValueKind.False;
    }

    /// <summary>
    /// Plays a rewarded video: it completes at once and reports whether it was watched to the end.
    /// </summary>
    public static void ShowRewardVideo(Action<bool> onFinished)
    {
        bool watched = MagicHasVideo();
        Log("rewarded video " + (watched ? "watched" : "not available"));
        if (onFinished != null)
        {
            onFinished(watched);
        }
    }

    public static void RateUs()
    {
        _rated = true;
        Log("rate us");
    }

    /// <summary>
    /// True when the settings ask for the rate board ("show_rate_board") and RateUs has not been
    /// called in this run.
    /// </summary>
    public static bool NeedToShowRateBoard()
    {
        JsonElement value;
        return !_rated && TryGetSetting("show_rate_board", out value) && value.ValueKind == JsonValueKind.True;
    }

    /// <summary>
    /// Promo icon style on the home screen: 1-4 images, 5 video, anything else hidden.
    /// </summary>
    public static int Info2HomeIcon()
    {
        return GetIntSetting("home_icon_style");
    }

    /// <summary>
    /// Promo icon style on the game-over screen, same values as Info2HomeIcon.
    /// </summary>
    public static int Info2OverIcon()
    {
        return GetIntSetting("over_icon_style");
    }

    private static int GetIntSetting(string name)
    {
        JsonElement value;
        int result;
        if (TryGetSetting(name, out value) && value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out result))
        {
            return result;
        }
        return 0;
    }

    /// <summary>
    /// Reads the settings file afresh on every call, so a changed file or path takes effect at once.
    /// </summary>
    private static bool TryGetSetting(string name, out JsonElement value)
    {
        value = default(JsonElement);
        string path = settingsPath;
        if (!File.Exists(path))
        {
            return false;
        }
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                JsonElement found;
                if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty(name, out found))
                {
                    value = found.Clone();
                    return true;
                }
            }
        }
        catch (JsonException e)
        {
            Log("settings file " + path + " is not JSON: " + e.Message);
        }
        return false;
    }

    private static string ToText(JsonElement value)
    {
        switch (value.ValueKind)
        {
            case JsonValueKind.String:
                return value.GetString();
            case JsonValueKind.Null:
            case JsonValueKind.Undefined:
                return string.Empty;
            default:
                return value.GetRawText();
        }
    }

    internal static void Log(string message)
    {
        Console.WriteLine("[MagicSDK] " + message);
    }
}
