/*
 * Prop that redirects a touching ball by zeroing its velocity and applying a force of the ball's
 * configured speed in a new direction. A falling ball keeps its heading with up to 5 degrees of
 * jitter. A rising or level ball gets a random upward direction. Fail-check entries destroy the
 * prop, and UpdateState decrements _propExist before the base update.
 */
using System;
using UnityEngine;

public class ScatterProp: BaseProp
{
    public ScatterProp(int row, int column, GamingScene scene) : base(10013, row, column, (int)EntityType.ScatterBall, scene)
    {
    }

    protected override void OnTriggerEnter2D(Collider2D obj)
    {
        base.OnTriggerEnter2D(obj);
        if (obj.gameObject.layer != MyDefine.LayerFailCheck)
        {
            var ball = ownerScene.GetEntityManager<BallMgr>().GetEntityByTransform<Ball>(obj.transform);
            // Marked as touched even when the collider turns out not to be a ball.
            _isTouch = true;
            if (ball != null)
            {
                Vector2 velocity = ball.rigidbody2D.velocity;
                // Only strictly downward motion keeps its heading; a velocity with y of zero takes
                // the random upward branch.
                if (velocity.y < 0)
                {
                    float angle = Mathf.Atan(velocity.y / velocity.x) * Mathf.Rad2Deg;
                    // Atan covers only -90..90 degrees, so leftward motion is shifted by 180. For
                    // example, velocity (-1, -1) gives 45, which becomes 225, still pointing
                    // down-left.
                    if (velocity.x < 0)
                    {
                        angle = 180 + angle;
                    }
                    ball.rigidbody2D.velocity = Vector2.zero;

                    // 重新计算作用力
                    var initAngle = (angle + UnityEngine.Random.Range(-5f, 5f)) * Mathf.Deg2Rad;
                    // The angle already points below the horizontal, so the ball keeps moving
                    // downward. For example, velocity (1, -1) gives -45 degrees and a force of
                    // about (0.71, -0.71) times speed.
                    Vector2 force = new Vector2(Mathf.Cos(initAngle), Mathf.Sin(initAngle));
                    // AddForce in its default Force mode scales the change by the fixed timestep
                    // and the body's mass, so the resulting speed depends on those as well as
                    // rowData.speed.
                    ball.rigidbody2D.AddForce(new Vector2(force.x * ball.rowData.speed, force.y * ball.rowData.speed));
                }
                else
                {
                    ball.rigidbody2D.velocity = Vector2.zero;

                    // 重新计算作用力
                    var initAngle = UnityEngine.Random.Range(0f, 180f) * Mathf.Deg2Rad;
                    Vector2 force = new Vector2(Mathf.Cos(initAngle), Mathf.Sin(initAngle));
                    ball.rigidbody2D.AddForce(new Vector2(force.x * ball.rowData.speed, force.y * ball.rowData.speed));
                }
                if (_scaleCount < 0)
                {
                    _scaleCount = 3;
                }
            }
            else
            {
                Debug.LogError("散射道具获取的不是球？");
            }
		}
		else
		{
            this.DoDestroy();
		}
	}

    public override void UpdateState()
    {
        _propExist--;
        base.UpdateState();
    }
}
