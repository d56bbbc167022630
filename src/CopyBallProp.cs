/*
 * Prop that may spawn a copy of a touching ball from the prop's position, aimed near the ball's
 * direction of travel. A fail-check entry destroys the prop instead. Each UpdateState decrements
 * _propExist before the base update runs.
 */
using System;
using UnityEngine;

public class CopyBallProp: BaseProp
{
    public CopyBallProp(int row, int column, GamingScene scene) : base(10010, row, column, (int)EntityType.CopyBall, scene)
    {
    }

    protected override void OnTriggerEnter2D(Collider2D obj)
    {
        base.OnTriggerEnter2D(obj);
        if (obj.gameObject.layer != MyDefine.LayerFailCheck)
        {
            _isTouch = true;
            var ball = ownerScene.GetEntityManager<BallMgr>().GetEntityByTransform<Ball>(obj.transform);
            if (ball != null)
            {
                // The ball's TouchCopyProp result decides whether a copy is made on this touch.
                if (ball.TouchCopyProp())
                {
                    // 计算球的角度
                    float angle = Mathf.Atan(ball.rigidbody2D.velocity.y / ball.rigidbody2D.velocity.x) * Mathf.Rad2Deg;
                    // Atan only yields -90..90 degrees, so leftward motion is turned by 180. For
                    // example, velocity (-1, 1) gives -45, which becomes 135.
                    if (ball.rigidbody2D.velocity.x < 0)
                    {
                        angle = 180 + angle;
                    }
                    // The copy's heading is spread up to 45 degrees either side of the ball's
                    // heading.
                    angle += UnityEngine.Random.Range(-45f, 45f);
                    ownerScene.GetEntityManager<BallMgr>().CopyOneBall(loadGameobject.transform.position, angle);
                }
                // The counter is restarted at 3 only once it has gone negative, so hits while it
                // is running leave it alone.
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
