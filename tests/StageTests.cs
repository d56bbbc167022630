using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageTests
{
    private static Transform Item(string level)
    {
        return Object.FindObjectsOfType<Text>().First(t => t.name == "Text_item_title" && t.text == level && t.gameObject.activeInHierarchy).transform.parent;
    }

    /// <summary>
    /// What the challenge list shows for a level: its box and crown sprites.
    /// </summary>
    private static string Look(string level)
    {
        Transform item = Item(level);
        return item.Find("Image_item_bg").GetComponent<Image>().sprite.name + " " + item.Find("Image_crown_icon").GetComponent<Image>().sprite.name;
    }

    /// <summary>
    /// Taps the list item of a level: the nth item of the first page.
    /// </summary>
    private static string TapLevel(GameRun game, string level)
    {
        return game.Do("tap item_challenge_component " + level, "wait 0.1", "show");
    }

    /// <summary>
    /// Shoots rounds at changing angles until the screen shows the text or the game is left.
    /// </summary>
    private static string PlayUntil(GameRun game, string text, params string[] aims)
    {
        string screen = game.Screen();
        for (int i = 0; i < 20 && !screen.Contains(text) && screen.Contains("game_panel/"); i++)
        {
            string aim = aims[i % aims.Length];
            screen = game.Do("press GameWorld 360 500", "wait 0.05", "move " + aim + " 700", "wait 0.05", "release " + aim + " 700", "wait 8", "show");
        }
        return screen;
    }

    [Fact]
    public void ChallengeListStepAndDownStagesSuccessAndFailure()
    {
        using (GameRun game = new GameRun())
        {
            DataRecord.IsUnlockStage = 1;
            game.Restart();
            Random.InitState(7);
            game.Do("tap Button_stage_home", "wait 1");
            Assert.Equal("img_challenge_box_1 img_crown_2", Look("1"));
            Assert.Equal("img_challenge_box_2 img_crown_2", Look("2"));
            Assert.Contains("Text_content_tips: Finish 1 levels to unlock", TapLevel(game, "2"));
            game.Do("tap Button_center_tips", "wait 0.5");

            // Step stage: out of shots opens the revive panel; the revive gives three more.
            Assert.Contains("Clear all blocks within 8 shots", TapLevel(game, "1"));
            Assert.Contains("Text_stepNumber: 8", game.Do("tap Button_left_tips", "wait 2", "show"));
            PlayUntil(game, "revive_panel", "300", "440", "250", "480", "330", "420", "200", "520");
            Assert.Contains("Text_stepNumber: 3", game.Do("tap Button_revive_revive", "wait 1", "show"));
            PlayUntil(game, "challenge_success_panel", "520", "200", "480", "250");
            game.Do("wait 5");
            Assert.Contains("challenge_panel/Text_challenge_title", game.Screen());
            Assert.Equal("img_challenge_box_1 img_crown_1", Look("1"));
            Assert.Equal("img_challenge_box_1 img_crown_2", Look("2"));
            Assert.Equal(new[] { 30001 }, DataRecord.FinishedLevelKeys);

            // Down stage: the blocks come down each round until they meet the line.
            game.Do("tap Button_close_rate", "wait 0.5");
            Assert.Contains("Text_content_tips: Clear all blocks before they reach the bottom", TapLevel(game, "2"));
            game.Do("tap Button_left_tips", "wait 2");
            PlayUntil(game, "revive_panel", "360");
            Assert.Contains("Text_title_over: Level Failed", game.Do("tap Button_close_revive", "wait 2", "show"));
            Assert.Equal(new[] { 30001 }, DataRecord.FinishedLevelKeys);
            Assert.Empty(game.errors);
        }
    }
}
