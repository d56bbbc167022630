using UnityEngine;
using Xunit;

public class TextTests
{
    [Fact]
    public void PanelsShowTheTextSheetInTheCurrentLanguage()
    {
        using (GameRun game = new GameRun())
        {
            DataRecord.IsUnlockProp = 1;
            DataRecord.IsClickFacebook = true;
            game.Restart();
            string english = game.Do("tap Button_rate_home", "wait 0.5", "show");
            Assert.Contains("Button_play_home/Text: Classic", english);
            Assert.Contains("Button_prop_home/Text: Props", english);
            Assert.Contains("Text_content_rate: Enjoying the game? Please give us five stars!", english);
            try
            {
                ClientConfig.LANGUAGE = SystemLanguage.ChineseSimplified;
                game.Restart();
                string chinese = game.Do("tap Button_rate_home", "wait 0.5", "show");
                Assert.Contains("Button_play_home/Text: 经典模式", chinese);
                Assert.Contains("Button_prop_home/Text: 道具模式", chinese);
                Assert.Contains("Text_content_rate: 喜欢这个游戏吗？给我们打个五星吧！", chinese);
            }
            finally
            {
                ClientConfig.LANGUAGE = SystemLanguage.English;
            }
            Assert.Empty(game.errors);
        }
    }
}
