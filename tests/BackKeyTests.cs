/*
 * Drives the back key through a stack of panels and checks, through the text dump from
 * GameRun.Screen, that each press closes only the topmost panel. A board saved just before failing
 * opens the revive panel first, then the over and tips panels. Later a running game opens the
 * pause panel, and back resumes it with score 1 and time scale 1.
 */
using UnityEngine;
using Xunit;

public class BackKeyTests
{
    [Fact]
    public void BackKeyActsOnTheTopPanelOnly()
    {
        using (GameRun game = new GameRun())
        {
            FailTests.SaveBoardAboutToFail();
            game.Do("tap Button_play_home", "wait 2");
            Assert.Contains("revive_panel", game.Screen());

            game.Do("back", "wait 1");
            string screen = game.Screen();
            Assert.DoesNotContain("revive_panel", screen);
            Assert.Contains("over_panel/Text_title_over: New Record!", screen);
            Assert.Contains("tips_panel", screen);

            game.Do("back", "wait 1");
            screen = game.Screen();
            Assert.DoesNotContain("tips_panel", screen);
            Assert.Contains("over_panel", screen);

            game.Do("back", "wait 2", "back", "wait 1");
            screen = game.Screen();
            Assert.DoesNotContain("over_panel", screen);
            Assert.Contains("home_panel/Play/Button_play_home/Text: Classic", screen);

            game.Do("tap Button_play_home", "wait 2", "back", "wait 1");
            Assert.Contains("pause_panel", game.Screen());
            game.Do("back", "wait 1");
            screen = game.Screen();
            Assert.DoesNotContain("pause_panel", screen);
            Assert.Contains("Text_Score: 1", screen);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(game.errors);
        }
    }
}
