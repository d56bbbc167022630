/*
 * Checks the shop: buying a ball with coins, the not-enough-coins error, video coins limited to
 * once per 30 minutes, and that the bought ball is used in the next game.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void ShopBuysBallsWithCoinsSelectsTheBallAndGivesVideoCoinsOncePer30Minutes()
    {
        using (GameRun game = new GameRun())
        {
            DataRecord.Coins = 60;
            // Restart makes the shop read the 60 saved coins.
            game.Restart();
            game.Do("tap Button_shop_home", "wait 0.5");
            // Item 3 costs more than 60 coins, so it shows the error tip.
            Assert.Contains("Text_message_errortip: Not enough coins!", game.Do("tap Button_selected 3", "wait 0.1", "show"));
            game.Do("tap BackGround", "wait 0.5");
            string bought = game.Do("tap Button_selected 2", "wait 0.1", "show");
            Assert.Contains("Text_coins_shop: 10", bought);
            Assert.Contains("item_gift_component/Text_title: Congratulations", bought);
            // Ball 2 costs 50, so 60 drops to 10.
            Assert.Equal(10, DataRecord.Coins);
            Assert.True(DataRecord.IsUnLockBall(10002));

            // One video adds 20 coins, taking 10 to 30; a second try within 30 minutes is refused
            // and coins stay at 30.
            Assert.Contains("Text_coins_shop: 30", game.Do("wait 4", "tap Button_video_shop", "wait 0.5", "show"));
            Assert.Contains("Free coins again in 30 min", game.Do("wait 4", "tap Button_video_shop", "wait 0.5", "show"));
            Assert.Equal(30, DataRecord.Coins);

            game.Do("tap BackGround", "wait 0.5", "tap Button_close_shop", "wait 0.5", "tap Button_play_home", "wait 3");
            // The ball's name starts with the bought key, so buying also selected it for play.
            Assert.Contains(Object.FindObjectsOfType<Rigidbody2D>(), b => b.name.StartsWith("ball_10002") && b.gameObject.activeInHierarchy);
            Assert.Empty(game.errors);
        }
    }
}
