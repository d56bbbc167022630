/*
 * Prop that has BallMgr kill the ball touching it, unless the entry is on the fail-check layer, in
 * which case the prop destroys itself. UpdateState decrements _propExist before the base update.
 */
using UnityEngine;

public class DeadProp: BaseProp
{
    public DeadProp(int row, int column, GamingScene scene) : base(10015, row, column, (int)EntityType.DeadProp, scene)
    {
    }

    protected override void OnTriggerEnter2D(Collider2D obj)
    {
        base.OnTriggerEnter2D(obj);
        if (obj.gameObject.layer != MyDefine.LayerFailCheck)
        {
            _isTouch = true;
            var ball = ownerScene.GetEntityManager<BallMgr>().GetEntityByTransform<Ball>(obj.transform);
            // A collider that doesn't map to a ball is ignored here, but _isTouch is already set.
            if (ball != null)
            {
                // 死亡效果
                ownerScene.GetEntityManager<BallMgr>().KillOneBall(ball);
                // Restarts the 3-step counter only after it has dropped below zero.
                if (_scaleCount < 0)
                {
                    _scaleCount = 3;
                }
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
