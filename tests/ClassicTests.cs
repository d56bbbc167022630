/*
 * Adds two GameRun helpers for the endless modes and one classic game test. Shoot presses the
 * field at (360, 400), drags to (x, 600), releases, and waits ten seconds for the round to finish.
 * Blocks collects the trimmed Text_num lines from the screen dump, one per block label. The
 * classic test stores a best score of 7, seeds the random generator with 14, and shoots three
 * times. It then checks score, coins, ball count, which block rows exist, and what DataRecord
 * saved.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Playing the endless modes through the host: aim by dragging on the game panel's touch area.
/// </summary>
public static class EndlessPlay
{
    /// <summary>
    /// Drags from the middle of the field towards (x, 600) and releases, then waits the round out.
    /// </summary>
    public static string Shoot(this GameRun game, int x)
    {
        return game.Do("press GameWorld 360 400", "wait 0.1", "move " + x + " 600", "wait 0.1", "release " + x + " 600", "wait 10");
    }

    public static string[] Blocks(this GameRun game)
    {
        // Lines are trimmed of their indent so that one dump's block labels can be matched against
        // a later dump.
        return game.Screen().Split('\n').Where(line => line.Contains("Text_num")).Select(line => line.Trim()).ToArray();
    }
}

public class ClassicTests
{
    [Fact]
    public void ClassicGameAimsShootsBreaksBlocksTakesPropsSavesAndAddsRows()
    {
        using (GameRun game = new GameRun())
        {
            DataRecord.AddNewScore(10001, 7);
            UnityEngine.Random.InitState(14);
            game.Do("tap Button_play_home", "wait 2");
            string screen = game.Screen();
            Assert.Contains("Text_Score: 1", screen);
            Assert.Contains("Text_bestscore_game: BEST: 7", screen);
            Assert.Contains("Text_ballCount: X1", screen);
            Assert.Contains("SquareBlock_1_2/block_info_component/Text_num: 1", screen);

            game.Shoot(200);
            Assert.Contains("Text_Score: 2", game.Screen());
            game.Shoot(200);
            game.Shoot(200);
            screen = game.Screen();
            Assert.Contains("Text_Score: 4", screen);
            Assert.Contains("Text_coins_game: 1", screen);
            Assert.Contains("Text_ballCount: X3", screen);
            Assert.DoesNotContain("SquareBlock_1_2/", screen);
            Assert.Contains("SquareBlock_2_2/block_info_component/Text_num: 1", screen);
            Assert.Contains("SquareBlock_4_", screen);
            Assert.Equal(1, DataRecord.Coins);
            Assert.Equal(3, DataRecord.AutoGetCurrenScore(10001));
            Assert.Equal(3, DataRecord.AutoGetBallCount(10001));
            Assert.Equal(-1, DataRecord.AutoGetCheckPoint(10001));
            Assert.Empty(game.errors);
        }
    }
}
