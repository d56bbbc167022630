using UnityEngine;

/// <summary>
/// Client-wide settings.
/// </summary>
public static class ClientConfig
{
    /// <summary>
    /// Language of the texts; Chinese languages read the chinese column of the text sheet, every
    /// other language the english one.
    /// </summary>
    public static SystemLanguage LANGUAGE = SystemLanguage.English;
}
