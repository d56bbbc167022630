using UnityEngine;

/// <summary>
/// Expires a number of game-time seconds after it was made.
/// </summary>
public class WTimer
{
    private readonly float _endTime;

    public WTimer(float seconds)
    {
        _endTime = Time.time + seconds;
    }

    public bool IsExpired()
    {
        return Time.time >= _endTime;
    }
}
