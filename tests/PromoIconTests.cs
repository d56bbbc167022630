/*
 * Checks the home promo icon against the online settings. By default its image and reward show,
 * and the first tap opens a link, gives 50 coins and moves the button. A settings copy with icon
 * version 2, coins off and style 5 shows a video instead and only counts the click. Console output
 * is captured because OpenURL is read from what is printed there.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PromoIconTests
{
    /// <summary>
    /// The icon button or one of its parts.
    /// </summary>
    private static GameObject Node(string name)
    {
        // First throws if no Button_icon exists, and Find searches only that button's own
        // children.
        Transform icon = UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == "Button_icon");
        return name == icon.name ? icon.gameObject : icon.Find(name).gameObject;
    }

    [Fact]
    public void PromoIconFollowsTheOnlineConfigAndItsFirstClickGivesCoins()
    {
        using (GameRun game = new GameRun())
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // The settings copy sits in the save folder, so GameRun.Dispose deletes it.
            string settings = Path.Combine(game.saveFolder, "magic.json");
            try
            {
                // Console.Out is swapped so the OpenURL line can be read. The finally block
                // restores it.
                Console.SetOut(output);
                Assert.True(Node("Image_icon").activeInHierarchy && Node("Image_reward").activeInHierarchy);
                Assert.Equal(Vector3.zero, Node("Button_icon").transform.localPosition);
                Assert.Contains("item_gift_component/Image_coin/Text: +50", game.Do("tap Button_icon", "wait 0.5", "show"));
                Assert.Contains("OpenURL: https://example.com/other-game?from=home", output.ToString());
                Assert.NotEqual(Vector3.zero, Node("Button_icon").transform.localPosition);
                Assert.Equal(50, DataRecord.Coins);

                // A new icon version as a video, with the coin reward switched off.
                File.WriteAllText(settings, File.ReadAllText(MagicSDKUtil.settingsPath)
                    .Replace("\"icon_ver\": \"1\"", "\"icon_ver\": \"2\"").Replace("\"free_coin_swt\": 1", "\"free_coin_swt\": 0")
                    .Replace("\"home_icon_style\": 1", "\"home_icon_style\": 5"));
                Environment.SetEnvironmentVariable(MagicSDKUtil.SettingsEnvVar, settings);
                game.Restart();
                Assert.True(Node("VideoPlayer_icon").activeInHierarchy);
                Assert.False(Node("Image_icon").activeInHierarchy || Node("Image_reward").activeInHierarchy);
                // The new icon version starts its click count at 0.
                Assert.Equal(0, DataRecord.ClickIconTrack);
                game.Do("tap Button_icon", "wait 0.5");
                // With the coin switch off the tap adds no coins, so they stay at 50 while the
                // click count rises to 1.
                Assert.Equal(50, DataRecord.Coins);
                Assert.Equal(1, DataRecord.ClickIconTrack);
            }
            finally
            {
                Console.SetOut(console);
                // Clearing the variable stops the edited settings from reaching later tests.
                Environment.SetEnvironmentVariable(MagicSDKUtil.SettingsEnvVar, null);
            }
            Assert.Empty(game.errors);
        }
    }
}
