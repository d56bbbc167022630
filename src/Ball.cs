using UnityEngine;

/// <summary>
/// A ball of the ball sheet. Its model root carries the body and collider; layer 12 is a flying
/// ball, 13 a picked-up ball falling to the floor (it passes blocks and props) and 15 a ball that
/// bounces once off the bottom wall.
/// </summary>
public class Ball : BounceEntity
{
    /// <summary>
    /// World units per second at which a landed ball slides to the landing spot.
    /// </summary>
    private const float DownSpeed = 15f;
    private BallRowData _rowData;
    private bool _isNewBall;
    private BallState _state;
    private Rigidbody2D _rigidbody2D;
    private bool _isMovingDown;
    private Vector2 _aimPosition;

    public Ball(GamingScene scene, int ballKey, bool isNewBall, BallState state)
        : base(0, 0, scene)
    {
        _isNewBall = isNewBall;
        _state = state;
        _rowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>(string.Empty).GetRowData(ballKey);
        if (_rowData != null)
        {
            LoadGameObject(_rowData.resPath);
        }
    }

    public BallRowData rowData
    {
        get { return _rowData; }
    }

    public Rigidbody2D rigidbody2D
    {
        get { return _rigidbody2D; }
    }

    /// <summary>
    /// A ball picked up this round; it only joins the count when the round ends.
    /// </summary>
    public bool isNewBall
    {
        get { return _isNewBall; }
    }

    protected override void InitGameObject()
    {
        base.InitGameObject();
        if (loadGameobject != null)
        {
            loadGameobject.transform.localPosition = Vector3.zero;
            loadGameobject.layer = _isNewBall ? MyDefine.LayerBallPre : MyDefine.LayerBall;
            _rigidbody2D = loadGameobject.GetComponent<Rigidbody2D>();
            if (_rigidbody2D != null)
            {
                _rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
                _rigidbody2D.velocity = Vector2.zero;
                // A picked-up ball drops straight down to the floor.
                if (_isNewBall)
                {
                    _rigidbody2D.AddForce(Vector2.down * _rowData.speed);
                }
            }
        }
    }

    protected override void CleanGameObject()
    {
        // The pooled model goes back still and on the normal layer.
        if (_rigidbody2D != null)
        {
            _rigidbody2D.velocity = Vector2.zero;
            _rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
        }
        if (loadGameobject != null)
        {
            loadGameobject.layer = MyDefine.LayerBall;
        }
        _rigidbody2D = null;
        base.CleanGameObject();
    }

    /// <summary>
    /// Puts the ball at startPos and launches it at angleDeg (from +x) with the sheet speed, the
    /// same way ScatterProp relaunches balls.
    /// </summary>
    public void ShootInGame(float angleDeg, Vector2 startPos)
    {
        _isMovingDown = false;
        transform.position = startPos;
        if (loadGameobject != null)
        {
            loadGameobject.transform.localPosition = Vector3.zero;
        }
        if (_rigidbody2D != null)
        {
            float rad = angleDeg * Mathf.Deg2Rad;
            _rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
            _rigidbody2D.velocity = Vector2.zero;
            _rigidbody2D.AddForce(new Vector2(Mathf.Cos(rad) * _rowData.speed, Mathf.Sin(rad) * _rowData.speed));
        }
        WEntry.instance.GetManager<WAudioManager>().Play(_rowData.shootsound);
    }

    /// <summary>
    /// Stops the ball on the floor. The original (first landed) ball stays at aimPos for the next
    /// shot; any other ball slides there and is destroyed on arrival.
    /// </summary>
    public void NeedToDown(bool isOriginal, Vector2 aimPos)
    {
        StopPhysics();
        if (isOriginal)
        {
            _isMovingDown = false;
            transform.position = aimPos;
            if (loadGameobject != null)
            {
                loadGameobject.transform.localPosition = Vector3.zero;
            }
        }
        else if (loadGameobject == null)
        {
            DoDestroy();
        }
        else
        {
            _aimPosition = aimPos;
            _isMovingDown = true;
        }
    }

    /// <summary>
    /// Makes a landed ball (possibly a copy) a plain ball on the normal layer again.
    /// </summary>
    public void Reset2NormalBall()
    {
        _state = BallState.normal;
        if (loadGameobject != null)
        {
            loadGameobject.layer = MyDefine.LayerBall;
        }
    }

    /// <summary>
    /// Whether touching a copy prop may copy this ball; copies never copy again.
    /// </summary>
    public bool TouchCopyProp()
    {
        return _state != BallState.copyball;
    }

    /// <summary>
    /// The ball will bounce off the bottom wall once instead of landing.
    /// </summary>
    public void TouchReboundProp()
    {
        if (loadGameobject != null)
        {
            loadGameobject.layer = MyDefine.LayerBallRebound;
        }
    }

    /// <summary>
    /// Called when the ball leaves the bottom wall: the rebound is used up.
    /// </summary>
    public void CanCelRebouding()
    {
        if (loadGameobject != null && loadGameobject.layer == MyDefine.LayerBallRebound)
        {
            loadGameobject.layer = MyDefine.LayerBall;
        }
    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_isMovingDown && loadGameobject != null)
        {
            Vector2 position = loadGameobject.transform.position;
            Vector2 offset = _aimPosition - position;
            float step = DownSpeed * Time.deltaTime;
            if (offset.magnitude <= step)
            {
                _isMovingDown = false;
                DoDestroy();
            }
            else
            {
                loadGameobject.transform.position = position + offset.normalized * step;
            }
        }
    }

    private void StopPhysics()
    {
        if (_rigidbody2D != null)
        {
            _rigidbody2D.velocity = Vector2.zero;
            _rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
        }
    }
}
