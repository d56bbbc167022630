/*
 * Checks the home gift button. The first claim unlocks ball 10005 and sets the click flag. Once
 * every ball is owned, a restart turns the gift into 200 coins.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GiftTests
{
    [Fact]
    public void GiftButtonGivesTheFirstLockedBallThenCoinsWhenAllBallsAreOwned()
    {
        using (GameRun game = new GameRun())
        {
            string dialog = game.Do("tap Button_rate_home", "wait 0.5", "show");
            Assert.Contains("celebration_panel/Text_title_celebration: Free Gift", dialog);
            Assert.Contains("Button_action_celebration/Text: Claim", dialog);
            // The ball image's sprite is named after the ball key it offers.
            Assert.Equal("10005", Object.FindObjectsOfType<Image>().First(i => i.name == "Image_ball_celebration").sprite.name);
            string popup = game.Do("tap Button_action_celebration", "wait 0.5", "show");
            Assert.Contains("item_gift_component/Text_title: Congratulations", popup);
            // After the claim, no red point is left on the reward popup.
            Assert.DoesNotContain("Image_redpoint", popup);
            Assert.True(DataRecord.IsUnLockBall(10005));
            Assert.True(DataRecord.IsClickFacebook);

            // Every ball owned: the gift is the first rewarded ball's price in coins.
            foreach (int key in new[] { 10002, 10003, 10004, 10006, 10007, 10008 })
            {
                DataRecord.UnLockedBall(key);
            }
            // The flag is cleared and the game restarted so the gift button opens the gift dialog
            // again instead of the rate panel.
            DataRecord.IsClickFacebook = false;
            game.Restart();
            Assert.Contains("Image_coin_celebration/Text: +200", game.Do("tap Button_rate_home", "wait 0.5", "show"));
            Assert.Contains("Image_coin/Text: +200", game.Do("tap Button_action_celebration", "wait 0.5", "show"));
            // Coins start at 0 in a fresh save folder, so exactly the 200 offered were added.
            Assert.Equal(200, DataRecord.Coins);
            Assert.Empty(game.errors);
        }
    }
}
