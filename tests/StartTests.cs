/*
 * Launches a game run and checks its first screen and its error list.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void LaunchLoadsTheMainSceneAndOpensTheHomePanel()
    {
        using (GameRun game = new GameRun())
        {
            string screen = game.Screen();
            Assert.Contains("home_panel/Play/Button_play_home/Text: Classic", screen);
            // A fresh launch must not list the prop or stage buttons.
            Assert.DoesNotContain("Button_prop_home", screen);
            Assert.DoesNotContain("Button_stage_home", screen);
            Assert.Empty(game.errors);
        }
    }
}
