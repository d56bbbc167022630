/*
 * Fires one round of classic mode and checks that pausing freezes time and blocks input. It then
 * checks that resume finishes the round, restart resets the score, and home restores the time
 * scale.
 */
using UnityEngine;
using Xunit;

public class PauseTests
{
    [Fact]
    public void PauseStopsTheGameAndResumesRestartsOrGoesHome()
    {
        using (GameRun game = new GameRun())
        {
            UnityEngine.Random.InitState(14);
            // A drag from (360, 400) to (200, 600) aims and fires one round.
            game.Do("tap Button_play_home", "wait 2", "press GameWorld 360 400", "wait 0.1", "move 200 600", "wait 0.1", "release 200 600");
            // Ten seconds while paused leave the score at 1, because time scale 0 stops the round.
            game.Do("tap Button_pause", "wait 10");
            string screen = game.Screen();
            Assert.Contains("pause_panel/Text_title_pause: Paused", screen);
            Assert.Contains("Text_Score: 1", screen);
            Assert.Equal(0f, Time.timeScale);
            // The pause panel lies over the game world, so the press reports it covered.
            Assert.Contains("covered: GameWorld", game.Do("press GameWorld 360 400", "release 360 400"));

            game.Do("tap Button_resume_pause", "wait 10");
            screen = game.Screen();
            Assert.DoesNotContain("pause_panel", screen);
            // Once resumed, the round ends and the screen shows 2, while the saved score reads 1.
            Assert.Contains("Text_Score: 2", screen);
            Assert.Equal(1, DataRecord.AutoGetCurrenScore(10001));

            // Restart returns to a first round: score 1, no row-2 blocks, and a saved score of 0.
            game.Do("tap Button_pause", "tap Button_restart_pause", "wait 2");
            screen = game.Screen();
            Assert.DoesNotContain("pause_panel", screen);
            Assert.Contains("Text_Score: 1", screen);
            Assert.DoesNotContain("Block_2_", screen);
            Assert.Equal(0, DataRecord.AutoGetCurrenScore(10001));

            game.Do("tap Button_pause", "tap Button_home_pause", "wait 2");
            screen = game.Screen();
            Assert.DoesNotContain("game_panel", screen);
            Assert.Contains("home_panel/Play/Button_play_home/Text: Classic", screen);
            // Going home sets the time scale back to 1.
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(game.errors);
        }
    }
}
