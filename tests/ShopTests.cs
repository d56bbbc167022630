using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Taps the shop cell whose lock shows that price (every cell has the same names).
    /// </summary>
    private static string TapBall(GameRun game, string price)
    {
        Object.FindObjectsOfType<Text>().First(t => t.name == "Text_coins" && t.text == price && t.gameObject.activeInHierarchy)
            .GetComponentInParent<Button>().onClick.Invoke();
        return game.Do("wait 0.1", "show");
    }

    [Fact]
    public void ShopBuysBallsWithCoinsSelectsTheBallAndGivesVideoCoinsOncePer30Minutes()
    {
        using (GameRun game = new GameRun())
        {
            DataRecord.Coins = 60;
            game.Restart();
            game.Do("tap Button_shop_home", "wait 0.5");
            Assert.Contains("Text_message_errortip: Not enough coins!", TapBall(game, "100"));
            game.Do("tap BackGround", "wait 0.5");
            string bought = TapBall(game, "50");
            Assert.Contains("Text_coins_shop: 10", bought);
            Assert.Contains("item_gift_component/Text_title: Congratulations", bought);
            Assert.Equal(10, DataRecord.Coins);
            Assert.True(DataRecord.IsUnLockBall(10002));

            Assert.Contains("Text_coins_shop: 30", game.Do("wait 4", "tap Button_video_shop", "wait 0.5", "show"));
            Assert.Contains("Free coins again in 30 min", game.Do("wait 4", "tap Button_video_shop", "wait 0.5", "show"));
            Assert.Equal(30, DataRecord.Coins);

            game.Do("tap BackGround", "wait 0.5", "tap Button_close_shop", "wait 0.5", "tap Button_play_home", "wait 3");
            Assert.Contains(Object.FindObjectsOfType<Rigidbody2D>(), b => b.name.StartsWith("ball_10002") && b.gameObject.activeInHierarchy);
            Assert.Empty(game.errors);
        }
    }
}
