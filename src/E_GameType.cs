/// <summary>
/// Stage game types, compared with the int gameType of the scene sheet (so constants, not an enum).
/// </summary>
public static class E_GameType
{
    /// <summary>
    /// Stage with a limited number of shots.
    /// </summary>
    public const int Challenge_Step = 3;
    /// <summary>
    /// Stage whose blocks move down each round.
    /// </summary>
    public const int Challenge_Move = 4;
}
