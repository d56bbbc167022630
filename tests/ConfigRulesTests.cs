/*
 * Checks that the SDK settings file decides the home screen's event button and the promo icon.
 * Boot copies the shipped settings, applies text replacements and points the settings variable at
 * the copy before restarting. Each assertion then follows one changed value. Console output is
 * captured to see the opened link, and the finally restores both the console and the variable.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConfigRulesTests
{
    /// <summary>
    /// Restarts with the shipped SDK settings changed by (old, new) text pairs.
    /// </summary>
    private static string Boot(GameRun game, params string[] changes)
    {
        Environment.SetEnvironmentVariable(MagicSDKUtil.SettingsEnvVar, null);
        string text = File.ReadAllText(MagicSDKUtil.settingsPath);
        // Changes are read as (old, new) pairs; an old text that does not occur leaves the
        // settings unchanged.
        for (int i = 0; i < changes.Length; i += 2)
        {
            text = text.Replace(changes[i], changes[i + 1]);
        }
        string path = Path.Combine(game.saveFolder, "magic.json");
        File.WriteAllText(path, text);
        Environment.SetEnvironmentVariable(MagicSDKUtil.SettingsEnvVar, path);
        game.Restart();
        return game.Screen();
    }

    private static bool IconShown()
    {
        // Every Transform in the scene is checked, and the icon counts as shown only when it is
        // active in the hierarchy.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "Button_icon" && t.gameObject.activeInHierarchy);
    }

    [Fact]
    public void OnlineConfigDecidesTheEventButtonAndThePromoIcon()
    {
        using (GameRun game = new GameRun())
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                Console.SetOut(output);
                string screen = Boot(game, "\"FB_event_icon_swt\": 0", "\"FB_event_icon_swt\": 1");
                Assert.Contains("Image_newEvent/Text: New Event", screen);
                Assert.DoesNotContain("Image_redpoint", screen);
                game.Do("tap Button_rate_home");
                Assert.Contains("OpenURL: https://example.com/event", output.ToString());

                // One recorded click is set beforehand, so the next boot's click limit of 1 is
                // already used up.
                DataRecord.ClickIconTrack = 1;
                Boot(game, "\"icon_click_max\": 100", "\"icon_click_max\": 1");
                Assert.False(IconShown());
                Boot(game, "\"icon_show_rate\": 100", "\"icon_show_rate\": -1");
                Assert.False(IconShown());
                Boot(game, "\"icon_show_max\": 100", "\"icon_show_max\": 0");
                Assert.False(IconShown());
                // Renaming both option keys hides the icon and shows a red point with 1 on the
                // rate button.
                Assert.Contains("Button_rate_home/Image_redpoint/Text: 1", Boot(game, "\"in_game_opts\"", "\"other_opts\"", "\"in_app_opts\"", "\"other_app_opts\""));
                Assert.False(IconShown());
                // The unchanged shipped settings show the icon again, so each earlier hide came
                // from its own change.
                Boot(game);
                Assert.True(IconShown());
            }
            finally
            {
                Console.SetOut(console);
                Environment.SetEnvironmentVariable(MagicSDKUtil.SettingsEnvVar, null);
            }
            // Checked after the finally, so an error logged during any boot fails the test.
            Assert.Empty(game.errors);
        }
    }
}
