using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PropTests
{
    private const int PropMode = 20001;

    /// <summary>
    /// Saves a prop game at score 10 with the ball at column 1 and the given cells
    /// (saved row, column, entity type, number; 0 for a prop), then continues it from the home panel.
    /// After the continue a saved row r is drawn at y = 2.5 - r, a column c at x = c - 3.
    /// </summary>
    private static void Continue(GameRun game, params int[] cells)
    {
        DataRecord.IsUnlockProp = 1;
        DataRecord.ClearAllSaveData(PropMode);
        DataRecord.AutoSaveCurrentScore(PropMode, 10);
        DataRecord.AutoSaveBallPositionX(PropMode, -2f);
        for (int i = 0; i < cells.Length; i += 4)
        {
            DataRecord.AutoSaveBlock(PropMode, cells[i], cells[i + 1], cells[i + 2], cells[i + 3]);
        }
        game.Restart();
        Random.InitState(6);
        game.Do("tap Button_prop_home", "wait 2");
    }

    /// <summary>
    /// Shoots up (straight by default) and returns the balls in play (positions) every 0.05 s.
    /// </summary>
    private static List<Vector2[]> ShootUp(GameRun game, float seconds, int aimX = 360)
    {
        game.Do("press GameWorld 360 500", "wait 0.05", "move " + aimX + " 700", "wait 0.05", "release " + aimX + " 700");
        List<Vector2[]> frames = new List<Vector2[]>();
        for (float t = 0; t < seconds; t += 0.05f)
        {
            game.Do("wait 0.05");
            frames.Add(Object.FindObjectsOfType<Rigidbody2D>()
                .Where(b => b.gameObject.activeInHierarchy && b.bodyType == RigidbodyType2D.Dynamic && b.velocity != Vector2.zero)
                .Select(b => (Vector2)b.transform.position).ToArray());
        }
        return frames;
    }

    [Fact]
    public void PropModeSpecialPropsHitBlocksCopyScatterReboundAndKillBalls()
    {
        using (GameRun game = new GameRun())
        {
            // Column beam (14) and row beam (13) under block 7_1; block 9_1 above it and blocks
            // 5_4, 5_6 beside the row beam are out of the ball's reach.
            Continue(game, 6, 1, 14, 0, 5, 1, 13, 0, 3, 1, 1, 10, 1, 1, 1, 10, 5, 4, 1, 10, 5, 6, 1, 10);
            ShootUp(game, 3);
            string screen = game.Screen();
            Assert.Contains("Text_Score: 12", screen);
            Assert.Contains("SquareBlock_9_1/block_info_component/Text_num: 8", screen);
            Assert.Contains("SquareBlock_7_1/block_info_component/Text_num: 7", screen);
            Assert.Contains("SquareBlock_5_4/block_info_component/Text_num: 8", screen);
            Assert.Contains("SquareBlock_5_6/block_info_component/Text_num: 8", screen);

            // Copy (11) below a dead ball prop (16): a second ball flies off, the first one dies
            // before it reaches the top.
            Continue(game, 6, 1, 11, 0, 3, 1, 16, 0);
            List<Vector2[]> frames = ShootUp(game, 4);
            Assert.Equal(2, frames.Max(f => f.Length));
            Assert.DoesNotContain(frames, f => f.Any(b => b.x == -2f && b.y > 0));

            // Rebound (15) below a scatter prop (12): the ball leaves its column and bounces once
            // off the floor.
            Continue(game, 6, 1, 15, 0, 3, 1, 12, 0);
            frames = ShootUp(game, 4);
            Assert.Contains(frames, f => f.Any(b => b.x > 0));
            int floor = frames.FindIndex(f => f.Any(b => b.y < -4.7f && b.x != -2f));
            Assert.True(floor > 0 && frames.Skip(floor).Any(f => f.Any(b => b.y > -4f)));
            // Once the balls are back the board is saved again: the rebound prop stays a rebound.
            game.Do("wait 8");
            Assert.Equal(MyDefine.ReboundProp, DataRecord.AutoGetBlock(PropMode, 7, 1)[0]);

            // A scatter prop met by a ball coming down from the ceiling keeps the ball falling.
            Continue(game, 3, 4, 12, 0);
            frames = ShootUp(game, 2, 420);
            Assert.Contains(frames, f => f.Any(b => b.x > 1.5f && b.y < -2f));
            Assert.DoesNotContain(frames, f => f.Any(b => b.x > 1.3f && b.y > 0.5f));
            Assert.Empty(game.errors);
        }
    }
}
