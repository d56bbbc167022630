/*
 * Switches the UI culture between English and Chinese and restarts the game under each one. After
 * each restart it opens the rate dialog and checks that the button and dialog texts are in that
 * language. The caller's culture is restored afterwards.
 */
using System.Globalization;
using Xunit;

public class TextTests
{
    [Fact]
    public void PanelsShowTheTextSheetInTheDevicesLanguage()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            using (GameRun game = new GameRun())
            {
                // Unlocking props puts the prop button on screen, which the Props and 道具模式 checks
                // need.
                DataRecord.IsUnlockProp = 1;
                DataRecord.IsClickFacebook = true;
                // Restart so the new culture and flags take effect before the screen is read.
                game.Restart();
                string english = game.Do("tap Button_rate_home", "wait 0.5", "show");
                Assert.Contains("Button_play_home/Text: Classic", english);
                Assert.Contains("Button_prop_home/Text: Props", english);
                Assert.Contains("Text_content_rate: Enjoying the game? Please give us five stars!", english);

                CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
                game.Restart();
                string chinese = game.Do("tap Button_rate_home", "wait 0.5", "show");
                Assert.Contains("Button_play_home/Text: 经典模式", chinese);
                Assert.Contains("Button_prop_home/Text: 道具模式", chinese);
                Assert.Contains("Text_content_rate: 喜欢这个游戏吗？给我们打个五星吧！", chinese);
                Assert.Empty(game.errors);
            }
        }
        finally
        {
            // Restore the culture so later tests don't run in Chinese.
            CultureInfo.CurrentUICulture = culture;
        }
    }
}
