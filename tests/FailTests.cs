/*
 * Tests the classic-mode fail path: a saved board one step from the fail line, the revive panel
 * and its row clearing, and the game over panel's record, checkpoint and unlock texts.
 * SaveBoardAboutToFail is also used by EndlessRulesTests, and each test calls it before tapping
 * play so the continued game fails at once.
 */
using Xunit;

public class FailTests
{
    /// <summary>
    /// Saves a classic game at row 9 with a strong block in column 0 of rows 1 to 5: when the game
    /// continues, the next row pushes row 1 onto the fail line.
    /// </summary>
    internal static void SaveBoardAboutToFail()
    {
        DataRecord.AutoSaveCurrentScore(10001, 9);
        for (int row = 1; row <= 5; row++)
        {
            // The saved row index is 9 - row, so displayed row 1 is saved at 8 and row 5 at 4,
            // each as type 1 with number 50.
            DataRecord.AutoSaveBlock(10001, 9 - row, 0, 1, 50);
        }
    }

    [Fact]
    public void FailingOffersARevivalThatClearsRowsOnce()
    {
        using (GameRun game = new GameRun())
        {
            SaveBoardAboutToFail();
            game.Do("tap Button_play_home", "wait 2");
            // With a fresh save folder the revive count allows a revival, so the fail opens the
            // revive panel instead of game over.
            Assert.Contains("revive_panel/Text_title_revive: Continue?", game.Screen());

            game.Do("tap Button_revive_revive", "wait 1");
            string screen = game.Screen();
            Assert.DoesNotContain("revive_panel", screen);
            // Rows 1 and 5 keep their number 50, while the blocks at rows 2 and 4 are gone.
            Assert.Contains("SquareBlock_1_0/block_info_component/Text_num: 50", screen);
            Assert.DoesNotContain("SquareBlock_2_0", screen);
            Assert.DoesNotContain("SquareBlock_4_0", screen);
            Assert.Contains("SquareBlock_5_0/block_info_component/Text_num: 50", screen);
            // The revive count drops to 0. With 0 saved, as the next test does, a fail skips the
            // revive panel.
            Assert.Equal(0, DataRecord.AutoGetReviveTime(10001));
            Assert.Empty(game.errors);
        }
    }

    [Fact]
    public void GameOverShowsRecordOrScoreCheckpointReplayAndUnlockNotices()
    {
        using (GameRun game = new GameRun())
        {
            SaveBoardAboutToFail();
            DataRecord.AutoSaveReviveTime(10001, 0);
            // A saved checkpoint turns the replay button into "Continue" and shows the checkpoint
            // tip.
            DataRecord.AutoSaveCheckPoint(10001, 5);
            game.Do("tap Button_play_home", "wait 2");
            string screen = game.Screen();
            Assert.Contains("over_panel/Text_title_over: New Record!", screen);
            // The record is 10, one more than the saved score of 9.
            Assert.Contains("NewRecordScore/Text_recordscore: 10", screen);
            Assert.Contains("over_panel/CheckPointTip: Continue from row 5", screen);
            Assert.Contains("Button_replay_over/Text: Continue", screen);
            Assert.Contains("tips_panel/Text_content_tips: Props mode is unlocked!", screen);

            // "back" closes the unlock tips panel before the replay button can be tapped.
            // Continuing from checkpoint 5 starts at score 6, and the best of 10 is kept.
            game.Do("back", "wait 1", "tap Button_replay_over", "wait 2");
            screen = game.Screen();
            Assert.DoesNotContain("over_panel", screen);
            Assert.Contains("Text_Score: 6", screen);
            Assert.Contains("Text_bestscore_game: BEST: 10", screen);

            game.Do("tap Button_pause", "tap Button_home_pause", "wait 2");
            // Failing again at 10 only equals the best, so the title reads "Game Over" instead of
            // "New Record!".
            SaveBoardAboutToFail();
            game.Do("tap Button_play_home", "wait 2");
            screen = game.Screen();
            Assert.Contains("over_panel/Text_title_over: Game Over", screen);
            Assert.Contains("GameOverScore/Text_normalscore: 10", screen);
            Assert.Contains("GameOverScore/Text_Best_over: 10", screen);
            Assert.Contains("Button_replay_over/Text: Replay", screen);
            Assert.Contains("tips_panel/Text_content_tips: Challenge mode is unlocked!", screen);

            // The tips button leads back home, where both newly unlocked mode buttons now show.
            game.Do("tap Button_center_tips", "wait 2");
            screen = game.Screen();
            Assert.DoesNotContain("over_panel", screen);
            Assert.Contains("Button_prop_home", screen);
            Assert.Contains("Button_stage_home", screen);
            // The range [0..2] takes the first two best scores, and both read 10.
            Assert.Equal(new[] { 10, 10 }, DataRecord.GetBestScoreArray(10001)[0..2]);
            Assert.Empty(game.errors);
        }
    }
}
