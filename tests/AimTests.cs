/*
 * Checks the aim line drawn while dragging on the game field. Arrow reads the first LineRenderer
 * found and turns its two end points into an angle and a length. After each scripted press, move
 * or release run through GameRun, the test compares those values with the expected ones. The drags
 * cover a short pull, pulls past the length limit, and pulls beyond the 10 and 170 degree limits.
 * Further drags hide the line, and the test ends by checking what each release leaves on BallMgr.
 */
using UnityEngine;
using XFramework;
using Xunit;

public class AimTests
{
    /// <summary>
    /// The aim line as drawn: null while hidden, else its angle in degrees and its length.
    /// </summary>
    private static Vector2? Arrow()
    {
        LineRenderer line = Object.FindObjectOfType<LineRenderer>();
        if (line == null || !line.gameObject.activeInHierarchy)
        {
            return null;
        }
        Vector3 vector = line.GetPosition(1) - line.GetPosition(0);
        // Atan2 of the segment from point 0 to point 1 gives degrees counterclockwise from +x, so
        // 90 means the line points straight up.
        return new Vector2(Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg, vector.magnitude);
    }

    private static void AssertArrow(float angle, float length)
    {
        Vector2? arrow = Arrow();
        Assert.NotNull(arrow);
        // Both values are rounded to one decimal place before being compared.
        Assert.Equal(angle, arrow.Value.x, 1);
        Assert.Equal(length, arrow.Value.y, 1);
    }

    [Fact]
    public void AimAngleIsClampedTo10To170AndTheLineGrowsWithTheDragUpToTheViewHeight()
    {
        using (GameRun game = new GameRun())
        {
            game.Do("tap Button_play_home", "wait 2");
            BallMgr balls = ((GamingScene)WEntry.instance.GetManager<WSceneManager>().currentScene)._ballMgr;
            // The screen diagonal is 1468.6 px: a drag of 20 % of it (293.7 px) draws the whole
            // view height (10), a drag under 2.5 % (36.7 px) draws nothing.
            game.Do("press GameWorld 360 400", "wait 0.1", "move 360 547", "wait 0.1");
            // The 147 px drag is half of the 293.7 px full-length drag, so the line is 5 long.
            AssertArrow(90, 5.0f);
            game.Do("move 360 1000", "wait 0.1");
            AssertArrow(90, 10);
            game.Do("move 200 1000", "wait 0.1");
            // The drag is (-160, 600) from the press, beyond full length, so the length stays 10
            // and the angle follows the drag, about 104.9 degrees.
            AssertArrow(Mathf.Atan2(600, -160) * Mathf.Rad2Deg, 10);
            game.Do("move 60 300", "wait 0.1");
            // The drag (-300, -100) points at about -161.6 degrees, which is outside the range, so
            // the angle is held at 170.
            AssertArrow(170, 10);
            game.Do("move 380 410", "wait 0.1");
            // The drag is about 22.4 px, under the 36.7 px threshold, so the line is hidden.
            Assert.Null(Arrow());
            game.Do("move 660 350", "wait 0.1");
            AssertArrow(10, 10);
            game.Do("move 660 100", "wait 0.1");
            Assert.Null(Arrow());
            game.Do("release 660 100", "wait 0.2");
            // A release while the line is hidden leaves the balls ready.
            Assert.True(balls.isReady);

            game.Do("press GameWorld 360 400", "wait 0.1", "move 700 420", "wait 0.1", "release 700 420", "wait 0.1");
            Assert.False(balls.isReady);
            // The drag (340, 20) points at about 3.4 degrees, and the shot goes out at the 10
            // degree limit.
            Assert.Equal(10, balls.shootAngle);
            Assert.Null(Arrow());
            Assert.Empty(game.errors);
        }
    }
}
