/*
 * Checks that an endless game survives a restart of the host. The theory unlocks the prop mode,
 * runs each mode with seed 14, shoots twice, and records the block labels outside row 3. It then
 * restarts, reopens the mode, and expects those blocks again plus a row 3. It also expects the
 * saved ball count and ball x, Score showing 3 and a stored score of 2. The second test stores
 * checkpoint 6 and expects the next classic game to start at score 7 with six balls. The
 * checkpoint is then cleared, so the game after it starts at 1.
 */
using System.Linq;
using Xunit;

public class ContinueTests
{
    [Theory]
    [InlineData("Button_play_home", 10001)]
    [InlineData("Button_prop_home", 20001)]
    public void SavedGameContinuesAfterARestart(string button, int sceneKey)
    {
        using (GameRun game = new GameRun())
        {
            DataRecord.IsUnlockProp = 1;
            game.Restart();
            UnityEngine.Random.InitState(14);
            game.Do("tap " + button, "wait 2");
            game.Shoot(200);
            game.Shoot(200);
            // The save is taken when the balls are back, before the next row comes.
            string[] blocks = game.Blocks().Where(block => !block.Contains("Block_3_")).ToArray();
            Assert.NotEmpty(blocks);

            game.Restart();
            game.Do("tap " + button, "wait 2");
            string screen = game.Screen();
            Assert.Contains("Text_Score: 3", screen);
            foreach (string block in blocks)
            {
                Assert.Contains(block, screen);
            }
            Assert.Contains("Block_3_", screen);
            Assert.Contains("Text_ballCount: X" + DataRecord.AutoGetBallCount(sceneKey), screen);
            float x = DataRecord.AutoGetBallPositionX(sceneKey);
            Assert.NotEqual(0, x);
            // The ball's x is compared with the saved position to three decimal places.
            Assert.Equal(x, UnityEngine.GameObject.Find("ball_10001").transform.position.x, 3);
            Assert.Equal(2, DataRecord.AutoGetCurrenScore(sceneKey));
            Assert.Empty(game.errors);
        }
    }

    [Fact]
    public void NewGameStartsFromTheCheckpointOnce()
    {
        using (GameRun game = new GameRun())
        {
            DataRecord.AutoSaveCheckPoint(10001, 6);
            game.Do("tap Button_play_home", "wait 2");
            string screen = game.Screen();
            Assert.Contains("Text_Score: 7", screen);
            Assert.Contains("Text_ballCount: X6", screen);
            Assert.Contains("SquareBlock_7_", screen);
            Assert.Equal(-1, DataRecord.AutoGetCheckPoint(10001));

            game.Do("tap Button_pause", "tap Button_home_pause", "wait 2", "tap Button_play_home", "wait 2");
            Assert.Contains("Text_Score: 1", game.Screen());
            Assert.Empty(game.errors);
        }
    }
}
