/*
 * Prop that tells a touching ball to rebound through Ball.TouchReboundProp, logging an error if
 * the collider is not a ball. A fail-check entry destroys it instead. UpdateState decrements
 * _propExist before the base update.
 */
using UnityEngine;


public class ReboundProp: BaseProp
{
    public ReboundProp (int row, int column, GamingScene scene) : base (10014, row, column, (int)EntityType.ReboundProp, scene)
    {
    }

    protected override void OnTriggerEnter2D(Collider2D obj)
    {
        base.OnTriggerEnter2D(obj);
        if (obj.gameObject.layer != MyDefine.LayerFailCheck)
        {
            // Set before the ball lookup, so even a non-ball entry marks the prop as touched.
            _isTouch = true;
            var ball = ownerScene.GetEntityManager<BallMgr>().GetEntityByTransform<Ball>(obj.transform);
            if (ball != null)
            {
                ball.TouchReboundProp();
                // Only a successful ball touch restarts the counter, and only once it is below
                // zero.
                if (_scaleCount < 0)
                {
                    _scaleCount = 3;
                }
            }
            else
            {
                Debug.LogError("反射道具获取的不是球？");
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
