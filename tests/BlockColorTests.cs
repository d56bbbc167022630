/*
 * Checks BaseBlock.GetColor against the colour sheet's ranges. Each expected 0 to 255 channel is
 * divided by 255 and compared with the returned RGBA within 0.001.
 */
using UnityEngine;
using Xunit;

public class BlockColorTests
{
    private static void Near(float r, float g, float b, Color color)
    {
        Assert.Equal(new[] { r / 255, g / 255, b / 255, 1f }, new[] { color.r, color.g, color.b, color.a }, new FloatNear());
    }

    private class FloatNear : System.Collections.Generic.IEqualityComparer<float>
    {
        public bool Equals(float a, float b) { return Mathf.Abs(a - b) < 0.001f; }
        /// <summary>
        /// Every hash is 0, so the comparison always falls to Equals and its 0.001 tolerance.
        /// </summary>
        public int GetHashCode(float f) { return 0; }
    }

    [Fact]
    public void BlockColorBlendsTheColourSheetRangesAndWrapsAtTheTop()
    {
        using (GameRun game = new GameRun())
        {
            // Sheet ranges 1, 10, 20 ... 100 with their colours.
            Near(255, 213, 79, BaseBlock.GetColor(1));
            Near(255, 152, 0, BaseBlock.GetColor(10));
            // 15 lies halfway between ranges 10 and 20, so the expected colour is the midpoint of
            // their colours.
            Near(249.5f, 109.5f, 27, BaseBlock.GetColor(15));
            Near(3 * 0.96f + 63 * 0.04f, 169 * 0.96f + 81 * 0.04f, 244 * 0.96f + 181 * 0.04f, BaseBlock.GetColor(99));
            // 100 gives the colour of 1 again and 110 that of 10, so the ramp wraps.
            Near(255, 213, 79, BaseBlock.GetColor(100));
            Near(255, 152, 0, BaseBlock.GetColor(110));
        }
    }
}
