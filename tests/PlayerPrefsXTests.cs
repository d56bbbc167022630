/*
 * Round-trips PlayerPrefsX arrays and Vector3 values, checks the default arrays returned for
 * missing keys, and checks the unlocked-ball list that DataRecord keeps with it, including after a
 * restart.
 */
using UnityEngine;
using Xunit;

public class PlayerPrefsXTests
{
    [Fact]
    public void PlayerPrefsXArraysRoundTripAndFallBackToDefaults()
    {
        using (GameRun game = new GameRun())
        {
            Assert.True(PlayerPrefsX.SetIntArray("i", -3, 0, 12345));
            // The key exists, so the stored values come back and the default (7, length 2) is
            // ignored.
            Assert.Equal(new[] { -3, 0, 12345 }, PlayerPrefsX.GetIntArray("i", 7, 2));
            Assert.True(PlayerPrefsX.SetFloatArray("f", 1.5f, -0.25f));
            Assert.Equal(new[] { 1.5f, -0.25f }, PlayerPrefsX.GetFloatArray("f"));
            Assert.True(PlayerPrefsX.SetBoolArray("b", true, false));
            Assert.Equal(new[] { true, false }, PlayerPrefsX.GetBoolArray("b"));
            Assert.True(PlayerPrefsX.SetStringArray("s", "a b", "", "c"));
            Assert.Equal(new[] { "a b", "", "c" }, PlayerPrefsX.GetStringArray("s"));
            Assert.True(PlayerPrefsX.SetVector3("v", new Vector3(1, 2, 3)));
            Assert.Equal(new Vector3(1, 2, 3), PlayerPrefsX.GetVector3("v"));
            // Reading the float array "f" as a Vector3 gives Vector3.zero.
            Assert.Equal(Vector3.zero, PlayerPrefsX.GetVector3("f"));

            // An empty array is not saved; a missing key gives the default array.
            Assert.False(PlayerPrefsX.SetIntArray("e"));
            // For a missing key, a default and length give that many copies; with none, the result
            // is an empty array.
            Assert.Equal(new[] { 7, 7 }, PlayerPrefsX.GetIntArray("e", 7, 2));
            Assert.Empty(PlayerPrefsX.GetIntArray("e"));
            Assert.Equal(new[] { "x" }, PlayerPrefsX.GetStringArray("e", "x", 1));
            Assert.Equal(new[] { false, false }, PlayerPrefsX.GetBoolArray("e", false, 2));

            // The game's arrays: the default ball stays when the first ball is bought, no twice.
            Assert.Equal(new[] { 10001 }, DataRecord.UnLockedBalls);
            Assert.True(DataRecord.UnLockedBall(10003));
            // A second unlock of the same ball returns false and adds no duplicate.
            Assert.False(DataRecord.UnLockedBall(10003));
            Assert.Equal(new[] { 10001, 10003 }, DataRecord.UnLockedBalls);
            game.Restart();
            // After Restart the list is read back from the saves with both balls.
            Assert.Equal(new[] { 10001, 10003 }, DataRecord.UnLockedBalls);
        }
    }
}
