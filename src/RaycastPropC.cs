/*
 * Prop that reacts to any entry outside the fail-check layer by playing its "shexian" child
 * animation from the start and asking the scene to hit blocks in the prop's column. A fail-check
 * entry destroys it instead. The animator is looked up once when the GameObject is built and
 * hidden again on destroy. UpdateState decrements _propExist before the base update.
 */
using UnityEngine;

public class RaycastPropC: BaseProp
{
    /// <summary>
    /// Stays null when the loaded prefab has no "shexian" child; the hit still reaches the blocks.
    /// </summary>
    private Animator _animator;
    public RaycastPropC(int row, int column, GamingScene scene) : base(10011, row, column, (int)EntityType.RaycastPropC, scene)
    {
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            // Passing true includes inactive children, needed because the animator object is
            // switched off after each destroy.
            var allTransforms = loadGameobject.transform.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < allTransforms.Length; i++)
            {
                // The first child with this name wins, so only one beam animator is driven.
                if (allTransforms[i].gameObject.name == "shexian")
                {
                    _animator = allTransforms[i].GetComponent<Animator>();
                    break;
                }
            }
        }
    }

    protected override void OnTriggerEnter2D(Collider2D obj)
    {
        base.OnTriggerEnter2D(obj);
        // Unlike the ball-specific props, any non-fail-check collider triggers the column hit.
        if (obj.gameObject.layer != MyDefine.LayerFailCheck)
        {
            _isTouch = true;
            if (_animator != null)
            {
                // Reactivated here since DoDestroy switched it off; Play at normalized time 0
                // restarts the clip even mid-play.
                if (!_animator.gameObject.activeSelf)
                {
                    _animator.gameObject.SetActive(true);
                }
                _animator.Play("shexian", 0, 0f);
            }
			// 打击一整列
			ownerScene.HitBlocksByColumn(this.column);
            if (_scaleCount < 0)
            {
                _scaleCount = 3;
            }
        }
        else
        {
            this.DoDestroy();
        }
    }

    public override void DoDestroy()
    {
        // The animator object is hidden before the base destroy, so a reused prop starts with it
        // inactive.
        if (_animator != null)
        {
            _animator.gameObject.SetActive(false);
        }
        base.DoDestroy();
    }

    public override void UpdateState()
    {
        _propExist--;
        base.UpdateState();
    }
}
