/*
 * Checks how endless classic mode builds new rows, saves a cleared board as a checkpoint and
 * grants revivals. It does this by driving a GameRun and reading back what DataRecord saved. The
 * row test reaches each row by saving a checkpoint one row earlier and restarting. It then matches
 * the scene's entity objects against the block numbers from GameRun.Blocks. The row and checkpoint
 * tests seed UnityEngine.Random first, so the board is the same on every run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XFramework;
using Xunit;

public class EndlessRulesTests
{
    /// <summary>
    /// The cast throws InvalidCastException when the current scene is not a GamingScene, so this is
    /// only called while a game is running.
    /// </summary>
    private static GamingScene Scene()
    {
        return (GamingScene)WEntry.instance.GetManager<WSceneManager>().currentScene;
    }

    /// <summary>
    /// The entities of one row: "Type column" names, and each block's number by column.
    /// </summary>
    private static List<string> Row(GameRun game, int row, Dictionary<int, int> numbers)
    {
        List<string> entities = new List<string>();
        // Keeps only active objects named "Type_row_column" whose parent has the exact name
        // checked below. For example, "SquareBlock_3_5" in row 3 becomes "SquareBlock 5".
        foreach (Transform transform in Object.FindObjectsOfType<Transform>())
        {
            string[] parts = transform.name.Split('_');
            if (parts.Length == 3 && parts[1] == row.ToString() && transform.gameObject.activeInHierarchy && transform.parent != null && transform.parent.name == "实实在在的砖块管理器")
            {
                entities.Add(parts[0] + " " + parts[2]);
            }
        }
        foreach (string line in game.Blocks())
        {
            // The block name is the third '/'-separated segment of each line, and its number is
            // the text after the last space. For example, a line for "SquareBlock_3_5" ending in "
            // 3" stores numbers[5] = 3.
            string[] parts = line.Split('/')[2].Split('_');
            if (parts[1] == row.ToString())
            {
                // The indexer assignment means a second line for the same column overwrites the
                // first instead of throwing.
                numbers[int.Parse(parts[2])] = int.Parse(line.Substring(line.LastIndexOf(' ') + 1));
            }
        }
        return entities;
    }

    [Fact]
    public void NewRowsHaveOneAddBallPropAfterRowOneAtMostOneCoinAndBlocksOfTheRowNumber()
    {
        using (GameRun game = new GameRun())
        {
            UnityEngine.Random.InitState(3);
            game.Do("tap Button_play_home", "wait 2");
            bool doubled = false, triangles = false;
            // The step is 2 only from row 1, so the rows visited are 1, 3, 4, 5 and so on up to
            // 80. Row 2 is never checked.
            for (int row = 1; row <= 80; row += row == 1 ? 2 : 1)
            {
                if (row > 1)
                {
                    // A new game from a checkpoint creates the row after it.
                    DataRecord.AutoSaveCheckPoint(10001, row - 1);
                    Scene().RestartGame(false);
                }
                Dictionary<int, int> numbers = new Dictionary<int, int>();
                List<string> entities = Row(game, row, numbers);
                List<string> addBalls = entities.Where(e => e.StartsWith("AddBallProp")).ToList();
                List<string> coins = entities.Where(e => e.StartsWith("AddStarProp")).ToList();
                // Row 1 has no add-ball prop, and every later row has exactly one.
                Assert.Equal(row == 1 ? 0 : 1, addBalls.Count);
                Assert.True(coins.Count <= 1);
                // The second word of each entity string is its column, so a coin and an add-ball
                // prop never share a column.
                Assert.False(coins.Count == 1 && addBalls.Count == 1 && coins[0].Split(' ')[1] == addBalls[0].Split(' ')[1]);
                Assert.NotEmpty(numbers);
                // Every entity in the row is a numbered block, the add-ball prop or the coin;
                // nothing else may appear.
                Assert.Equal(entities.Count, numbers.Count + addBalls.Count + coins.Count);
                // The && binds tighter than ||, so double numbers are allowed only past row 10.
                // Row 12 accepts 12 or 24, while row 8 accepts only 8.
                Assert.All(numbers.Values, n => Assert.True(n == row || n == 2 * row && row > 10, "row " + row + ": " + n));
                // These flags gather over all visited rows and are checked after the loop. With
                // seed 3, at least one doubled block and one triangle must appear.
                doubled |= numbers.Values.Contains(2 * row);
                triangles |= entities.Any(e => e.StartsWith("Triangle"));
                Assert.False(row <= 10 && entities.Any(e => e.StartsWith("Triangle")));
            }
            Assert.True(doubled && triangles);
            Assert.Empty(game.errors);
        }
    }

    [Fact]
    public void ABoardClearedAfterRowOneIsSavedAsACheckpoint()
    {
        using (GameRun game = new GameRun())
        {
            UnityEngine.Random.InitState(3);
            DataRecord.AutoSaveCurrentScore(10001, 1);
            DataRecord.AutoSaveBallCount(10001, 40);
            game.Do("tap Button_play_home", "wait 2");
            // Forty balls clear row 2, the only row on the board.
            game.Shoot(440);
            // Clearing the only row moves the saved checkpoint from nothing to row 2.
            Assert.Equal(2, DataRecord.AutoGetCheckPoint(10001));
            Assert.Empty(game.errors);
        }
    }

    [Fact]
    public void RevivalNeedsAVideoAndIsGivenOncePerNewGame()
    {
        string settings = System.IO.Path.GetTempFileName();
        try
        {
            using (GameRun game = new GameRun())
            {
                // Writing the settings and setting the variable before tapping play makes the game
                // see no video. The fail then goes straight to the game over panel.
                System.IO.File.WriteAllText(settings, "{ \"has_video\": false }");
                System.Environment.SetEnvironmentVariable("MAGIC_SDK_SETTINGS", settings);
                FailTests.SaveBoardAboutToFail();
                game.Do("tap Button_play_home", "wait 2");
                string screen = game.Screen();
                Assert.DoesNotContain("revive_panel", screen);
                Assert.Contains("over_panel/Text_title_over: New Record!", screen);
                // The revive count reads 1 even though no revival was offered.
                Assert.Equal(1, DataRecord.AutoGetReviveTime(10001));
                // The variable is cleared before the replay, so the second game starts without
                // these settings.
                System.Environment.SetEnvironmentVariable("MAGIC_SDK_SETTINGS", null);

                DataRecord.AutoSaveReviveTime(10001, 0);
                game.Do("back", "wait 1", "tap Button_replay_over", "wait 2");
                // After the count is reset to 0 by hand, a replay from game over leaves it at 1
                // again.
                Assert.Equal(1, DataRecord.AutoGetReviveTime(10001));
                Assert.Empty(game.errors);
            }
        }
        finally
        {
            // This runs even when an assertion fails, because environment variables are
            // process-wide and would leak into later tests.
            System.Environment.SetEnvironmentVariable("MAGIC_SDK_SETTINGS", null);
            System.IO.File.Delete(settings);
        }
    }
}
