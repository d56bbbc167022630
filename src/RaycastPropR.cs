/*
 * Prop that reacts to any entry outside the fail-check layer by restarting its "shexian" child
 * animation and asking the scene to hit blocks along the prop's row. A fail-check entry destroys
 * it instead. The animator, found once during GameObject setup, is hidden on destroy. UpdateState
 * decrements _propExist before the base update.
 */
using UnityEngine;

public class RaycastPropR: BaseProp
{
    /// <summary>
    /// Null when no child is named "shexian"; the row hit then happens without any animation.
    /// </summary>
    private Animator _animator;
    public RaycastPropR(int row, int column, GamingScene scene) : base(10012, row, column, (int)EntityType.RaycastPropR, scene)
    {
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            // Includes inactive children, since the animator object is deactivated whenever the
            // prop is destroyed.
            var allTransforms = loadGameobject.transform.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < allTransforms.Length; i++)
            {
                if (allTransforms[i].name == "shexian")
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
        // Any collider outside the fail-check layer counts, not only balls.
        if (obj.gameObject.layer != MyDefine.LayerFailCheck)
        {
            _isTouch = true;
            if (_animator != null)
            {
                // Switched back on because DoDestroy leaves it inactive; the clip then restarts
                // from its first frame.
                if (!_animator.gameObject.activeSelf)
                {
                    _animator.gameObject.SetActive(true);
                }
                _animator.Play("shexian", 0, 0f);
            }
            // 打击一整行
            ownerScene.HitBlocksByRow(this.row);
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
        // Hiding happens before the base destroy, leaving the beam off for the next use.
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
