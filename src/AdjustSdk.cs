using System;
using System.Globalization;
using UnityEngine;
using XFramework;

/// <summary>
/// Keeps today's play time and the consecutive-login streak in PlayerPrefs (DayPlayTime,
/// LastLoginTime, ContiniousDay); a new day restarts the play time and extends or resets the
/// streak.
/// </summary>
public class AdjustSdk : XSingleton<AdjustSdk>
{
    private const string DateFormat = "yyyy-MM-dd";
    /// <summary>
    /// A longer gap between two rows counts as this much play at most (the rest is idle time).
    /// </summary>
    private const float MaxRowGap = 60f;
    /// <summary>
    /// Unscaled time of the last counted row; negative until the first row after entering the
    /// main scene.
    /// </summary>
    private float _lastRowTime = -1f;

    protected AdjustSdk() { }

    /// <summary>
    /// Called on every main-scene entry; only the first call of a day changes the saved values.
    /// </summary>
    public override void Create()
    {
        base.Create();
        CheckNewDay();
        _lastRowTime = -1f;
    }

    /// <summary>
    /// Called for every new row: adds the time since the previous row to today's play time.
    /// </summary>
    public void calculateDayPlayTime()
    {
        CheckNewDay();
        float now = Time.unscaledTime;
        if (_lastRowTime >= 0f)
        {
            float played = Mathf.Min(now - _lastRowTime, MaxRowGap);
            PlayerPrefs.SetFloat(PlayerPrefsKey.DayPlayTime.ToString(), PlayerPrefs.GetFloat(PlayerPrefsKey.DayPlayTime.ToString(), 0f) + played);
        }
        _lastRowTime = now;
    }

    private void CheckNewDay()
    {
        DateTime today = DateTime.Now.Date;
        string last = PlayerPrefs.GetString(PlayerPrefsKey.LastLoginTime.ToString(), string.Empty);
        DateTime lastDay;
        bool known = DateTime.TryParseExact(last, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastDay);
        if (known && lastDay == today)
        {
            return;
        }
        int streak = PlayerPrefs.GetInt(PlayerPrefsKey.ContiniousDay.ToString(), 0);
        PlayerPrefs.SetInt(PlayerPrefsKey.ContiniousDay.ToString(), known && lastDay.AddDays(1) == today ? streak + 1 : 1);
        PlayerPrefs.SetString(PlayerPrefsKey.LastLoginTime.ToString(), today.ToString(DateFormat, CultureInfo.InvariantCulture));
        PlayerPrefs.SetFloat(PlayerPrefsKey.DayPlayTime.ToString(), 0f);
        _lastRowTime = -1f;
    }
}
