/*
 * Manages the player's balls. It creates the resting ball, turns a touch drag into an aim,
 * releases a volley one ball at a time, and gathers the balls back at the bottom line once each
 * has landed or been killed. DoFixedUpdate reads the drag, clamps the angle to 10–170 degrees and
 * calls ShootBall on release. DoLateUpdate then releases one ball every 0.1 s until the stored
 * count is spent, and runs a six-second speed-up timer. DownBall and KillOneBall take balls off
 * the in-flight list; when it empties, the landing point becomes the next launch point, pickups
 * are counted in and onRecycleAllBall fires. RestartGame must run before aiming, because it
 * creates the resting ball and sets the ready flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class BallMgr : WLogic
{
    private GamingScene _gamingScene;
    #region
    /// <summary>
    /// Every entity this manager updates each frame and searches in GetEntityByTransform; destroyed
    /// entries are dropped only in DoUpdate.
    /// </summary>
    private List<BounceEntity> _allEntityList = new List<BounceEntity>();
    /// <summary>
    /// Balls currently in flight. The volley ends when DownBall or KillOneBall empties this list.
    /// </summary>
    private List<Ball> _allShootingBallList = new List<Ball>();
    /// <summary>
    /// Balls picked up during the current volley. They join _ballsCount only when RecycleNewBall
    /// runs at the end of the volley.
    /// </summary>
    private List<Ball> _addBallLIst = new List<Ball>();
    #endregion
    #region
    /// <summary>
    /// True while the player may aim. RestartGame and prepareNextLine set it, ShootBall clears it,
    /// and DownBall, RecycleAllBall and ShootBallOneByOne stop early while it is set.
    /// </summary>
    private bool _isReady;
    private float _shootAngle;
    /// <summary>
    /// Number of balls launched per volley, the resting ball included.
    /// </summary>
    private int _ballsCount;
    /// <summary>
    /// Row key into the ball sheet; it stays 10001 until UpdateBallKey reads the stored selection.
    /// </summary>
    private int _ballKey;
    private int _shootSound;
    private float _ballSize;
    /// <summary>
    /// The ball waiting at the launch point. ShootBall hands it to the in-flight list and nulls it,
    /// and the first ordinary ball to land replaces it.
    /// </summary>
    private Ball _orignalBall;
    private Ball _tempBall;
    /// <summary>
    /// Bottom line in world units where balls are collected: x 0, y the negative half view height.
    /// </summary>
    private Vector2 _downLinePosition;
    #endregion
    /// <summary>
    /// Where returning balls gather this volley. Vector2.zero means no ball has landed yet, which
    /// RecycleAllBall relies on.
    /// </summary>
    private Vector2 _aimPosition = Vector2.zero;
    #region line
    private ArrowLine _arrowLine;
    /// <summary>
    /// Screen diagonal in pixels, so the drag thresholds scale with resolution.
    /// </summary>
    private float _maxDistance;
    #endregion
    /// <summary>
    /// While false, the speed-up timer in DoLateUpdate stops advancing.
    /// </summary>
    public bool isCanAddSpeed;
    #region base
    private Transform _transform;
    private Vector2 _arrowBallPosition = Vector2.zero;
    /// <summary>
    /// Screen point where the current drag began; Vector3.zero means no drag is in progress.
    /// </summary>
    private Vector3 _basePostion = Vector3.zero;
    #endregion
    #region aim
    /// <summary>
    /// Last accepted aim angle in degrees, kept within 10–170 by DoFixedUpdate.
    /// </summary>
    private float _aimZ;
    /// <summary>
    /// Set once the drag is long enough to count as an aim, so that releasing the touch fires.
    /// </summary>
    private bool _isReadyAngle;
    /// <summary>
    /// Drag length as a fraction of one fifth of the screen diagonal, capped at 1, and passed to
    /// the arrow.
    /// </summary>
    private float tempRate;
    #endregion
    private float _lastAngle;
    private float _thisAngle;
    private Vector3 _lastAimingPosition;
    private Vector3 _lastPostion = Vector3.zero;
    private bool _isAiming;
    private bool _isShooting;
    /// <summary>
    /// Balls still to release in the current volley; the resting ball counts and goes last.
    /// </summary>
    private int _shootCount;
    private float _shootTimeClock;
    private float lerpMoveRate = 0.9f;
    /// <summary>
    /// Seconds since the last shot, or -1 while the speed-up timer is idle.
    /// </summary>
    private float _addSpeedTimeClock = -1.0f;
    #region
    /// <summary>
    /// Raised with a ball count and the launch point as each ball leaves and when a new line is
    /// prepared.
    /// </summary>
    public event Action<float, Vector2> onBallPositionChange;
    public event Action onShootBall;
    public event Action<int> onAddSpeed;
    public event Action onRecycleAllBall;
    #endregion
    public bool isReady
    {
        get { return _isReady; }
    }

    public float shootAngle
    {
        get { return _shootAngle; }
    }

    public float ballsCount
    {
        get { return _ballsCount; }
    }
    public Vector2 arrowBallPosition
    {
        get { return _arrowBallPosition; }
    }
    public Transform transform
    {
        get { return _transform; }
    }
    /// <summary>
    /// Places the manager's root object on the bottom line and creates a hidden aiming arrow under
    /// it. The shoot sound is read from the ball sheet row for key 10001.
    /// </summary>
    public BallMgr(Transform parent, GamingScene scene)
    {
        _transform = new GameObject("球球管理器").transform;
        _transform.SetParent(parent);
        isCanAddSpeed = true;
        _gamingScene = scene;
        _downLinePosition = new Vector2(0, -_gamingScene.gamingCamera.view_Rect.height / 2);
        _ballKey = 10001;
        _ballSize = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>(string.Empty).GetRowData(_ballKey).standSize;
        _shootSound = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>(string.Empty).GetRowData(_ballKey).shootsound;

        transform.position = _downLinePosition;
        _arrowLine = new ArrowLine(10001, scene);
        _arrowLine.transform.SetParent(transform);
        _arrowLine.transform.gameObject.SetActive(false);
        // For example, a 1080 x 1920 screen gives sqrt(1166400 + 3686400), about 2202.9 pixels.
        _maxDistance = (float)Math.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
    }
    //更新key
    public void UpdateBallKey()
    {
        // Falls back to 10001 when no key is stored, and recomputes the bottom line from the
        // current view height.
        _ballKey = PlayerPrefs.GetInt(PlayerPrefsKey.PresentBallKey.ToString(), 10001);
        _downLinePosition = new Vector2(0, -_gamingScene.gamingCamera.view_Rect.height / 2);
        transform.position = _downLinePosition;
    }
    /// <param name="angle">角度</param>
    public void ShootBall(float angle)
    {
        if (onShootBall != null)
        {
            onShootBall();
        }
        _aimPosition = Vector2.zero;
        _shootAngle = angle;
		_isReady = false;

        _shootTimeClock = 0.0f;
       
        _addSpeedTimeClock = 0.0f;
        // With 3 balls, ShootBallOneByOne launches new balls at 0.1 s and 0.2 s, and the resting
        // ball at 0.3 s when the counter reaches 0.
        _shootCount = _ballsCount;
        _allShootingBallList.Add(_orignalBall);
        _orignalBall = null;
        _isShooting = true;
    }
    //发射
    private void ShootBallOneByOne(float timeRate)
    {
        _shootTimeClock += Time.deltaTime;
        // If prepareNextLine has already made the manager ready, the balls not yet released are
        // dropped.
        if (isReady)
        {
            _shootTimeClock = 0.0f;
            _isShooting = false;
            return;
        }
        if (_shootTimeClock >= timeRate)
        {
            _shootCount--;
            _shootTimeClock = 0.0f;
            if (_shootCount == 0)
            {
                // Slot 0 holds the resting ball that ShootBall put there.
                _allShootingBallList[0].transform.SetParent(transform);
                _allShootingBallList[0].ShootInGame(_shootAngle, _arrowBallPosition);
                _isShooting = false;
            }
            else
            {
                // The false argument marks this as an ordinary ball rather than a pickup, so
                // DownBall treats it as part of the volley.
                _tempBall = new Ball(_gamingScene, _ballKey, false, BallState.normal);
                if (!_tempBall.transform.gameObject.activeSelf)
                {
                    Debug.LogError("_tempBall is not true");
                }
                _tempBall.transform.SetParent(transform);
                _tempBall.ShootInGame(_shootAngle, _arrowBallPosition);
                _allEntityList.Add(_tempBall);
                _allShootingBallList.Add(_tempBall);
            }
            if (onBallPositionChange != null)
            {
                // Listeners get the count still waiting, for example 2 after the first ball of 3
                // leaves.
                onBallPositionChange(_shootCount, _arrowBallPosition);
            }
        }
    }
    //更新
    public override void DoUpdate()
    {
        if (_arrowLine != null)
        {
            _arrowLine.DoUpdate();
        }
        for (int i = 0, length = _allEntityList.Count; i < length; i++)
        {
            if (_allEntityList[i].isDestroyed)
            {
                _allEntityList.RemoveAt(i);
                i--;
                length--;
                continue;
            }
            _allEntityList[i].DoUpdate();
        }
    }
    /// <summary>
    /// Releases balls every 0.1 s while shooting. Separately, 6 unscaled seconds after a shot it
    /// raises onAddSpeed(2) once and sets the timer back to -1 so it fires only once per shot.
    /// </summary>
    public override void DoLateUpdate()
    {
        base.DoLateUpdate();
        if (_isShooting)
        {
            ShootBallOneByOne(0.1f);
        }
        if (isCanAddSpeed && _addSpeedTimeClock >= 0)
        {
            // Unscaled time keeps the count independent of Time.timeScale.
            _addSpeedTimeClock += Time.unscaledDeltaTime;
            if (_addSpeedTimeClock >= 6.0f)
            {
                // Clamping to exactly 6 lets the equality test below match.
                _addSpeedTimeClock = 6.0f;
            }
            if (_addSpeedTimeClock == 6.0f)
            {
                if (onAddSpeed != null)
                {
                    onAddSpeed(2);
                }
                _addSpeedTimeClock = -1.0f;
            }
        }
    }
    /// <summary>
    /// The true argument flags the ball as new. DownBall only stops it, and RecycleNewBall later
    /// moves it to the launch point and counts it.
    /// </summary>
    public void AddNewBall(Vector2 point, bool downBall = true)
    {
        _tempBall = new Ball(_gamingScene, _ballKey, true, BallState.normal);
        _tempBall.transform.SetParent(transform);
        _tempBall.transform.position = point;
        _allEntityList.Add(_tempBall);
        _addBallLIst.Add(_tempBall);
    }
    //复制球
    public void CopyOneBall(Vector2 point, float angle)
    {
        _tempBall = new Ball(_gamingScene, _ballKey, false, BallState.copyball);
        _tempBall.transform.SetParent(transform);
        _tempBall.transform.position = point;
        _tempBall.ShootInGame(angle, point);
        _allEntityList.Add(_tempBall);
        _allShootingBallList.Add(_tempBall);
    }
    /// <summary>
    /// 丢弃球
    /// </summary>
    /// <param name="ball"></param>
    public void KillOneBall(Ball ball)
    {
        _allShootingBallList.Remove(ball);
        ball.DoDestroy();
        if (_allShootingBallList.Count == 0 && !_isShooting)
        {
            if (_orignalBall == null)
            {
                _orignalBall = new Ball(_gamingScene, _ballKey, false, BallState.normal);
                _orignalBall.transform.SetParent(transform);
                // Raised by half the ball's size so it sits on the line instead of straddling it.
                _orignalBall.transform.position = _downLinePosition + new Vector2(0, _orignalBall.rowData.standSize / 2);
                _aimPosition = _downLinePosition + new Vector2(0, _orignalBall.rowData.standSize / 2);
                _allEntityList.Add(_orignalBall);
            }
            _arrowBallPosition = _aimPosition;
            RecycleNewBall(_aimPosition);
            if (onRecycleAllBall != null)
            {
                onRecycleAllBall();
            }
        }
    }
    /// <summary>
    /// 球回收
    /// </summary>
    /// <param name="ball"></param>
    public void DownBall(Ball ball)
    {
        if (isReady)
        {
            return;
        }
        // The ball is snapped onto the line first, so the x read below is taken from the resting
        // position.
        HaveDownLine(ball);
        // Pickup balls only stop here; they are not in the in-flight list and are moved later by
        // RecycleNewBall.
        if (ball.isNewBall)
        {
            ball.rigidbody2D.velocity = Vector2.zero;
            return;
        }
        if (_orignalBall == null)
        {
            _aimPosition = new Vector2(ball.loadGameobject.transform.position.x, _downLinePosition.y + ball.rowData.standSize / 2);
            ball.NeedToDown(true, _aimPosition);
            _orignalBall = ball;
            _orignalBall.Reset2NormalBall();
        }
        else
        {
            ball.NeedToDown(false, _aimPosition);
        }
        _allShootingBallList.Remove(ball);
        if (_allShootingBallList.Count == 0)
        {
            _arrowBallPosition = _aimPosition;
            RecycleNewBall(_aimPosition);
            if (onRecycleAllBall != null)
            {
                onRecycleAllBall();
            }
        }
    }
    //收回球
    private void HaveDownLine(Ball ball)
    {
        if (ball.loadGameobject != null)
        {
            Vector3 position = ball.loadGameobject.transform.position;
            position.y = _downLinePosition.y + ball.rowData.standSize / 2;
            ball.loadGameobject.transform.position = position;
        }
    }
    /// <summary>
    /// Sends each pickup to the launch point and adds one to the count per pickup. For example, 5
    /// balls plus 2 pickups gives 7 next volley. The list is emptied afterwards so none is counted
    /// twice.
    /// </summary>
    private void RecycleNewBall(Vector2 aimPosition)
    {
        if (_addBallLIst.Count > 0)
        {
            for (int i = 0, length = _addBallLIst.Count; i < length; i++)
            {
                _addBallLIst[i].NeedToDown(false, aimPosition);
                _ballsCount++;
            }
        }
        _addBallLIst.Clear();
    }
    /// <summary>
    /// 回收重置
    /// </summary>
    public void RecycleAllBall()
    {
        if (_isShooting || isReady)
        {
            return;
        }
        if (_orignalBall != null && _aimPosition != Vector2.zero)
        {
            _arrowBallPosition = _aimPosition;
            for (int i = 0, length = _allShootingBallList.Count; i < length; i++)
            {
                if (!_allShootingBallList[i].isDestroyed)
                {
                    _allShootingBallList[i].DoDestroy();
                }
            }
            _allShootingBallList.Clear();
            RecycleNewBall(_aimPosition);
            if (onRecycleAllBall != null)
            {
                onRecycleAllBall();
            }
        }
    }
    #region restart
    /// <summary>
    /// Clears everything and puts one resting ball on the middle of the bottom line, with a count
    /// of 1 and aiming enabled.
    /// </summary>
    public void RestartGame()
    {
        ClearParams();
        UpdateBallKey();
        _ballsCount = 1;
        _isReady = true;
        _orignalBall = new Ball(_gamingScene, _ballKey, false, BallState.normal);
        _orignalBall.transform.SetParent(transform);
        _arrowBallPosition = _downLinePosition + new Vector2(0, _orignalBall.rowData.standSize / 2);
        _orignalBall.transform.position = _arrowBallPosition;
        _allEntityList.Add(_orignalBall);
    }
    /// <summary>
    /// Overrides the count of 1 set by RestartGame with the saved one. With isRestore, the saved
    /// launch x for that game model is restored as well.
    /// </summary>
    public void RestartGameFromCheck(int ballsCount, int gameModel, bool isRestore = false)
    {
        RestartGame();
        _ballsCount = ballsCount;
        if (isRestore)
        {
            _arrowBallPosition.x = DataRecord.AutoGetBallPositionX(gameModel);
            _orignalBall.transform.position = _arrowBallPosition;
        }
    }
    /// <summary>
    /// Same as the restore path, but the launch x comes from the caller.
    /// </summary>
    public void RestartGameFromLevel(int ballsCount, int gameModel, float PositionX)
    {
        RestartGame();
        _ballsCount = ballsCount;
        _arrowBallPosition.x = PositionX;
        _orignalBall.transform.position = _arrowBallPosition;
    }
    #endregion
    /// <summary>
    /// Stores the launch x and the ball count per game model, which RestartGameFromCheck reads
    /// back.
    /// </summary>
    public void SaveGameData(int gamemodel)
    {
        DataRecord.AutoSaveBallPositionX(gamemodel, _arrowBallPosition.x);
        DataRecord.AutoSaveBallCount(gamemodel, _ballsCount);
    }
    /// <summary>
    /// 准备下一行
    /// </summary>
    public void prepareNextLine()
    {
        if (onBallPositionChange != null)
        {
            onBallPositionChange(_ballsCount, _arrowBallPosition);
        }
        _shootAngle = 0;
        _addSpeedTimeClock = -1.0f;
        _aimPosition = Vector2.zero;
        _allShootingBallList.Clear();
        _addBallLIst.Clear();
        if (onAddSpeed != null)
        {
            onAddSpeed(1);
        }
        _isReady = true;
    }
    /// <summary>
    /// 清除数据
    /// </summary>
    public void ClearParams()
    {
        _isReady = false;
        _shootAngle = 0;
        _ballsCount = 0;
        _arrowBallPosition = Vector2.zero;
        _aimPosition = Vector2.zero;
        _isShooting = false;
        _shootCount = 0;
        _shootTimeClock = 0.0f;
        if (_orignalBall != null)
        {
            if (!_orignalBall.isDestroyed)
            {
                _orignalBall.DoDestroy();
            }
            _orignalBall = null;
        }
        _tempBall = null;
        for (int i = 0, length = _allShootingBallList.Count; i < length; i++)
        {
            if (!_allShootingBallList[i].isDestroyed)
            {
                _allShootingBallList[i].DoDestroy();
            }
        }
        _allShootingBallList.Clear();
        for (int i = 0, length = _addBallLIst.Count; i < length; i++)
        {
            if (!_addBallLIst[i].isDestroyed)
            {
                _addBallLIst[i].DoDestroy();
            }
        }
        _addBallLIst.Clear();
        _isReadyAngle = false;
        _basePostion = Vector3.zero;
        if (_arrowLine != null)
        {
            _arrowLine.transform.gameObject.SetActive(false);
        }
        _addSpeedTimeClock = -1.0f;
        if (onAddSpeed != null)
            onAddSpeed(1);
    }
    /// <summary>
    /// Matches either the entity's root transform or its loaded object's transform. Returns null
    /// when nothing matches, or when the match is not a T, because of the as cast.
    /// </summary>
    public T GetEntityByTransform<T>(Transform childTf) where T : BounceEntity
    {
        for (int i = 0, length = _allEntityList.Count; i < length; i++)
        {
            if (_allEntityList[i].transform == childTf)
            {
                return _allEntityList[i] as T;
            }
            if (_allEntityList[i].loadGameobject != null && _allEntityList[i].loadGameobject.transform == childTf)
            {
                return _allEntityList[i] as T;
            }
        }
        return null;
    }
    /// <summary>
    /// Full teardown: per-volley state first, then the arrow and every remaining entity, and
    /// finally the root object they hang under.
    /// </summary>
    public override void DoClean()
    {
        ClearParams();
        if (_arrowLine != null)
        {
            _arrowLine.DoDestroy();
        }
        for (int i = 0, length = _allEntityList.Count; i < length; i++)
        {
            if (!_allEntityList[i].isDestroyed)
            {
                _allEntityList[i].DoDestroy();
            }
        }
        _allEntityList.Clear();
        UnityEngine.Object.DestroyObject(_transform.gameObject);
        base.DoClean();
    }

    public override void DoDestroy()
    {
        base.DoDestroy();
    }
    /// <summary>
    /// Aiming input, read only while the scene is ready. While the touch is held, the first point
    /// inside the middle 80% of the screen height starts the drag, and later points set the aim
    /// once the drag is long enough. Releasing with an accepted aim fires; every other path hides
    /// the arrow.
    /// </summary>
    public override void DoFixedUpdate()
    {
        float ang = 0;
        if (_gamingScene.isReady)
        {
            if (_gamingScene.canTouch)
            {
                if (Input.GetMouseButton(0))
                {
                    Vector3 endPosition = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0.0f);
                    // Touches in the top or bottom 10% of the screen cancel aiming instead of
                    // steering.
                    if (endPosition.y > 0.1f * Screen.height && endPosition.y < 0.9f * Screen.height)
                    {
                        if (_basePostion == Vector3.zero)
                        {
                            _basePostion = endPosition;
                            if (_arrowLine.loadGameobject != null)
                            {
                                _arrowLine.loadGameobject.GetComponent<LineRenderer>().SetPosition(0, _gamingScene.gamingCamera.camera.ScreenToWorldPoint(_basePostion));
                            }
                        }
                        else
                        {
                            Vector3 moveVec = endPosition - _basePostion;
                            float senddistance = Vector3.Distance(_basePostion, endPosition);
                            // On a 2202.9-pixel diagonal, drags shorter than about 55 pixels hide
                            // the arrow and disarm firing.
                            if (senddistance < 0.025f * _maxDistance)
                            {
                                _isReadyAngle = false;
                                if (_arrowLine != null)
                                {
                                    _arrowLine.transform.gameObject.SetActive(false);
                                }
                                return;
                            }
                            if (_arrowLine.loadGameobject != null)
                            {
                                _arrowLine.loadGameobject.GetComponent<LineRenderer>().SetPosition(1, _gamingScene.gamingCamera.camera.ScreenToWorldPoint(endPosition));
                            }
                            // On that screen one fifth of the diagonal is about 440.6 pixels, so a
                            // 220-pixel drag gives about 0.5 and anything longer gives 1.
                            tempRate = senddistance / (0.2f * _maxDistance) >= 1 ? 1.0f : senddistance / (0.2f * _maxDistance);
                            _isReadyAngle = true;
                            if (moveVec.x != 0 || moveVec.y != 0)
                            {
                                // Atan only returns -90 to 90, so leftward drags add 180. For
                                // example, a drag of (-1, 1) gives -45 + 180 = 135. The clamp
                                // below then keeps every shot between 10 and 170 degrees, always
                                // upward.
                                ang = Mathf.Atan(moveVec.y / moveVec.x) * Mathf.Rad2Deg;
                                if (moveVec.x < 0)
                                {
                                    ang = ang + 180;
                                }
                                if (ang >= 170)
                                {
                                    ang = 170;
                                }
                                if (ang <= 10)
                                {
                                    ang = 10;
                                }
                                _aimZ = ang;
                            }
                            if (_arrowLine != null)
                            {
                                if (!_arrowLine.transform.gameObject.activeSelf)
                                {
                                    _arrowLine.transform.gameObject.SetActive(true);
                                }
                                _arrowLine.transform.position = _arrowBallPosition;
                                _arrowLine.ShowMySelf(_aimZ, _gamingScene.gamingCamera.view_Rect.height, tempRate);

                            }
                        }
                    }
                    else
                    {
                        _isReadyAngle = false;
                        if (_arrowLine != null)
                        {
                            _arrowLine.transform.gameObject.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                if (_isReadyAngle)
                {
                    // After firing, _aimZ and the armed flag are reset, so a second release cannot
                    // fire again without a new drag.
                    if (_aimZ >= 10 && _aimZ <= 170)
                    {
                        ShootBall(_aimZ);
                        _aimZ = 0;
                        _isReadyAngle = false;
                    }
                }
                if (_arrowLine != null)
                {
                    _arrowLine.transform.gameObject.SetActive(false);
                }
                // Clearing the start point makes the next press begin a new drag.
                _basePostion = Vector3.zero;
            }
        }
    }
}
