/*
 * With the click flag set, the home rate button opens the rate panel. Rating saves IsRate and
 * shows a thanks panel, and the email button prints a mailto OpenURL line.
 */
using System;
using System.IO;
using Xunit;

public class RateTests
{
    [Fact]
    public void RateOpensThanksAndSavesTheFlagAndEmailOpensTheMailClient()
    {
        using (GameRun game = new GameRun())
        {
            DataRecord.IsClickFacebook = true;
            // Restart makes the home panel read the flag just saved.
            game.Restart();
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Console.Out is captured for the OpenURL line and restored in finally.
            Console.SetOut(output);
            try
            {
                Assert.Contains("rate_panel/Text_title_rate: Rate Us", game.Do("tap Button_rate_home", "wait 0.5", "show"));
                string thanks = game.Do("tap Button_rate_rate", "wait 0.5", "show");
                Assert.Contains("thank_panel/Text_Thank:", thanks);
                Assert.DoesNotContain("rate_panel", thanks);
                Assert.DoesNotContain("thank_panel", game.Do("tap Button_close_thank", "wait 0.5", "show"));
                // The mail client is checked only through the printed OpenURL line after the
                // finally block.
                game.Do("tap Button_rate_home", "wait 0.5", "tap Button_email_rate", "wait 0.5");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.True(DataRecord.IsRate);
            Assert.Contains("OpenURL: mailto:", output.ToString());
            Assert.Empty(game.errors);
        }
    }
}
