/*
 * Camera controller that keeps a target, either a Transform or a fixed point, inside dead-zone
 * margins and sets its Z depth from a desired visible height. It also clamps its X between wall
 * objects and can tween to a point or shake. The visible height _takeHeight is the shared input:
 * checkHeightValChange lazily turns it into view width, half size and Z, and the getters that need
 * these call it first. Each frame, Update follows the target and adjusts depth unless a tween is
 * running, then applies any shake.
 */
using System;
using UnityEngine;

//用來跟隨 怪物總位置
public class MovieEventCamera : CacheGobjTranComponent
{
    public static MovieEventCamera Inst;

    /// <summary>
    /// True while a TweenPosition drives the camera; following and depth moves pause until
    /// OnTweenPositionEnd clears it.
    /// </summary>
    [SerializeField]
    private bool _TweenPos = false;
    public Transform _target;
    [SerializeField]
    private Vector3 _targetPos;
    [SerializeField]
    private bool _focusTarget = true;
    [SerializeField]
    private bool _followTarget = true;
    [SerializeField]
    private bool _MoveToPosZ = true;
    [SerializeField]
    private bool _forceTargetAtMoveArea = true;
    private bool _MoveToTarget = true;
    private Vector2 _MoveToXY = Vector2.zero;
    public enum TargetTypeEnum
    {
        TargetTransform,
        TargetPosition
    }
    [SerializeField]
    private TargetTypeEnum _targetType = TargetTypeEnum.TargetPosition;
    private Camera __camera;
    /// <summary>
    /// Looks up the Camera component on first use and caches it.
    /// </summary>
    private Camera _camera
    {
        get
        {
            if (this.__camera == null)
            {
                this.__camera = base.GetComponent<Camera>();
            }
            return this.__camera;
        }
    }

    //攝影機的縱深
    private float _oldTakeHeight;

    /// <summary>
    /// Aspect ratio, read from the screen on the first height change and reused afterwards.
    /// </summary>
    private float _screenRatio = -1;
    [SerializeField]
    private float _takeHeight = 12f;
    private float _takeWidth
    {
        get
        {
            this.checkHeightValChange();
            return this.__takeWidth;
        }
    }


    private Vector2 _takeHalfSize
    {
        get
        {
            this.checkHeightValChange();
            return this.__takeHalfSize;
        }
    }
    private float _cameraPosZ
    {
        get
        {
            this.checkHeightValChange();
            return this.__cameraPosZ;
        }
    }




    //實際縱深
    private float __takeWidth;
    private Vector2 __takeHalfSize;

    //實際跟隨目標的X,Y,
    private float __cameraPosZ = 0;
    private Vector3 _shakeCenter = Vector3.zero;
    private float _shakeEndTime = -1;
    private float _shakePowerY = 0;
    private float _shakePowerX = 0;
    private int _shakeFrequency = 1;
    private int _shakeCount = 1;
    private bool _shakeDir = false;
    /// <summary>
    /// In TargetTransform mode this is the Transform's position, or the camera's own position when
    /// the Transform is missing; otherwise it is _targetPos.
    /// </summary>
    private Vector3 targetPos
    {
        get
        {
            if (this._targetType == TargetTypeEnum.TargetTransform)
            {
                if (this._target != null)
                {
                    return this._target.position;
                }
                return this.CacheTransform.position;
            }
            return this._targetPos;
        }
    }
    /// <summary>
    /// X limits start at the float extremes, meaning no wall. SetWall fills the scene pair, and the
    /// fighting pair takes precedence while GameGlobal.m_bFighting is set and a value has been
    /// assigned.
    /// </summary>
    private float _minXOnScene = float.MinValue;
    private float _maxXOnScene = float.MaxValue;
    private float _minXOnFighting = float.MinValue;
    private float _maxXOnFighting = float.MaxValue;

    private TweenPosition _TweenPosition;


    #region 視角框大小設置

    //攝影機視角內，只有超出這個框框才會跟著目標物移動。
    [SerializeField]
    private Rect _minMarginRect = new Rect(0, -0.60f, 3.5f, 4.41f);

    //攝影機視角內，超出這個框框，跟隨的速度會比較快。
    [SerializeField]
    private Rect _maxMarginRect = new Rect(0, -0.60f, 5.0f, 6.3f);
    private Rect _minMarginRectTemp;
    private Rect _maxMarginRectTemp;
    /// <summary>
    /// Rects are centered on (x, y) with full width and height, and they describe where the target
    /// may sit relative to the camera. For example, the ground minimum rect (0, 0, 3.5, 6.3) spans
    /// x -1.75..1.75 and y -3.15..3.15, while the maximum rect (0, -0.6, 10, 15) spans x -5..5 and
    /// y -8.1..6.9.
    /// </summary>
    private float _minMarginRight
    {
        get
        {
            return this._minMarginRect.x + this._minMarginRect.width * 0.5f;
        }
    }

    private float _minMarginLeft
    {
        get
        {
            return this._minMarginRect.x - this._minMarginRect.width * 0.5f;
        }
    }
    private float _minMarginTop
    {
        get
        {
            return this._minMarginRect.y + this._minMarginRect.height * 0.5f;
        }
    }
    private float _minMarginBottom
    {
        get
        {
            return this._minMarginRect.y - this._minMarginRect.height * 0.5f;
        }
    }
    private float _maxMarginRight
    {
        get
        {
            return this._maxMarginRect.x + this._maxMarginRect.width * 0.5f;
        }
    }

    private float _maxMarginLeft
    {
        get
        {
            return this._maxMarginRect.x - this._maxMarginRect.width * 0.5f;
        }
    }

    private float _maxMarginTop
    {
        get
        {
            return this._maxMarginRect.y + this._maxMarginRect.height * 0.5f;
        }
    }
    private float _maxMarginBottom
    {
        get
        {
            return this._maxMarginRect.y - this._maxMarginRect.height * 0.5f;
        }
    }

    #endregion
    #region 速度
    //當超出此範圍，則會依照這個最大速度去做移動
    [SerializeField]
    private Vector3 _maxFollowSpeed = new Vector3(5f, 5f, 5f);
    #endregion

    /// <summary>
    /// These two bound the camera center so the view edges stay between the walls. For example,
    /// walls at 0 and 30 with a visible width of 21.33 allow x from 10.67 to 19.33.
    /// </summary>
    private float _minCameraX
    {
        get
        {
            return this.minFightingX + this._takeWidth * 0.5f;
        }
    }
    private float _maxCameraX
    {
        get
        {
            return this.maxFightingX - this._takeWidth * 0.5f;
        }
    }
    /// <summary>
    /// Applied in Awake: a 12-unit visible height, margins wider than the inspector defaults, and
    /// forced catch-up on.
    /// </summary>
    private static readonly CameraSettingData _Setting_AtGround = new CameraSettingData
    {
        forceTargetAtMoveArea = true,
        takeHeight = 12f,
        minMarginRect = new Rect(0, 0, 3.5f, 6.3f),
        maxMarginRect = new Rect(0, -0.60f, 10f, 15f)
    };
    public float minFightingX
    {
        get
        {
            this.checkHeightValChange();
            if (GameGlobal.m_bFighting && this._minXOnFighting != float.MinValue)
            {
                return this._minXOnFighting;
            }
            if (this._minXOnScene != float.MinValue)
            {
                return this._minXOnScene;
            }
            return float.MinValue;
        }
    }
    public float maxFightingX
    {
        get
        {
            this.checkHeightValChange();
            if (GameGlobal.m_bFighting && this._maxXOnFighting != float.MaxValue)
            {
                return this._maxXOnFighting;
            }
            if (this._maxXOnScene != float.MaxValue)
            {
                return this._maxXOnScene;
            }
            return float.MaxValue;
        }
    }




    /// <summary>
    /// 取得Z的拍攝視角
    /// 透過三角函數反算畫面高度
    /// </summary>
    private float mathTakeHeightByPosZ(float posZ)
    {
        var heightAngle = this._camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
        // Inverse of checkHeightValChange. With a 60° field of view, posZ -10.39 divided by cos
        // 30° gives 12, and 12 × sin 30° × 2 gives a height of 12.
        var lrVal = -(posZ / Mathf.Cos(heightAngle));
        var height = lrVal * Mathf.Sin(heightAngle) * 2;

        return height;
    }

    private void checkHeightValChange()
    {
        // Recomputes only when _takeHeight differs from the last processed value, so setting a
        // height is cheap and the work happens on the next getter call.
        if (this._oldTakeHeight == this._takeHeight)
        {
            return;
        }
        this._oldTakeHeight = this._takeHeight;
        if (this._screenRatio == -1)
        {
            this._screenRatio = Screen.width / (float)Screen.height;
        }
        // Example with a 60° field of view, height 12 and a 16:9 screen: the width is 21.33, the
        // distance along the half angle is 6 / sin 30° = 12, and Z is -12 × cos 30° ≈ -10.39.
        this.__takeWidth = this._takeHeight * this._screenRatio;

        //先算出 1/2高度與 畫面垂直面的 角度
        var heightAngle = this._camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
        //用sin函數拿到畫面垂直面的高度
        var lrVal = this._takeHeight * 0.5f / Mathf.Sin(heightAngle);
        //用cos函數反算位置
        this.__cameraPosZ = -lrVal * Mathf.Cos(heightAngle);
        this.__takeHalfSize = new Vector2(this.__takeWidth * 0.5f, this._takeHeight * 0.5f);

    }

    void Awake()
    {
        MovieEventCamera.Inst = this;

        // Copies are taken before the ground settings overwrite the live rects, so the backups
        // hold the inspector values until setMarginRectMode(0) replaces them.
        this._minMarginRectTemp = new Rect(this._minMarginRect.x, this._minMarginRect.y, this._minMarginRect.width, this._minMarginRect.height);
        this._maxMarginRectTemp = new Rect(this._maxMarginRect.x, this._maxMarginRect.y, this._maxMarginRect.width, this._maxMarginRect.height);
        this.setCameraBySettingData(_Setting_AtGround);
        this._TweenPosition = this.gameObject.GetComponent<TweenPosition>();
    }
    // Use this for initialization
    void Start()
    {
        this.setPosToFocusTarget();
    }

    public void setPosToFocusTarget()
    {
        this.checkHeightValChange();
        // Places the target at the minimum rect's center offset, the rest spot of the dead zone,
        // at the depth for the current height; then clamps X to the walls.
        this.CacheTransform.position = new Vector3(
          this.targetPos.x - this._minMarginRect.x,
          this.targetPos.y - this._minMarginRect.y,
          this._cameraPosZ);

        this.limitMaxMinX();
    }

    public void setCameraBySettingData(CameraSettingData data)
    {
        // A time of 0 changes the height without touching the Z follow speed.
        this.setTakeAreaHeight(data.takeHeight, 0);
        this.setMinMarginRect(data.minMarginRect);
        this.setMaxMarginRect(data.maxMarginRect);
        this.setForceTargetAtMoveArea(data.forceTargetAtMoveArea);
    }

    public void setForceTargetAtMoveArea(bool force)
    {
        this._forceTargetAtMoveArea = force;
    }

    public void setTakeAreaHeight(float height, float fTime)
    {
        // When fTime is positive, the Z speed becomes the height change per second: 12 to 16 over
        // 2 s gives 2. The rate comes from the height difference, but moveToPosZ applies it to Z.
        float fDis = height - _takeHeight;
        if (fTime > 0)
        {
            _maxFollowSpeed.z = Mathf.Abs(fDis / fTime);
        }
        this._takeHeight = height;
    }

    public void setMinMarginRect(Rect marginRect)
    {
        this._minMarginRect = marginRect;
    }

    public void setMaxMarginRect(Rect marginRect)
    {
        this._maxMarginRect = marginRect;
    }

    public void setMaxFollowSpeed(Vector3 maxFollowSpeed)
    {
        this._maxFollowSpeed = maxFollowSpeed;
    }

    public void setMaxFollowSpeed_Z(float speed_Z)
    {
        this._maxFollowSpeed = new Vector3(_maxFollowSpeed.x,_maxFollowSpeed.y, speed_Z);
    }

    public void SwitchMoveToPosZ(bool flag)
    {
        _MoveToPosZ = flag;
    }

    public void setMarginRectMode(int iMode)
    {
        // Mode 0 saves the current rects and collapses both to zero size, so any offset counts as
        // beyond the maximum margin; with forced catch-up on, followTarget then puts the camera
        // onto the target in one frame. Any other mode restores the saved rects.
        if (iMode == 0)
        {
            this._minMarginRectTemp = new Rect(this._minMarginRect.x, this._minMarginRect.y, this._minMarginRect.width, this._minMarginRect.height);
            this._maxMarginRectTemp = new Rect(this._maxMarginRect.x, this._maxMarginRect.y, this._maxMarginRect.width, this._maxMarginRect.height);
            this._minMarginRect = new Rect(0f, 0f, 0f,0f);
            this._maxMarginRect = new Rect(0f, 0f, 0f, 0f);
        }
        else
        {
            this._minMarginRect = new Rect(this._minMarginRectTemp.x, this._minMarginRectTemp.y, this._minMarginRectTemp.width, this._minMarginRectTemp.height);
            this._maxMarginRect = new Rect(this._maxMarginRectTemp.x, this._maxMarginRectTemp.y, this._maxMarginRectTemp.width, this._maxMarginRectTemp.height);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (!_TweenPos)
        {
            if (this._followTarget)
            {
                this.followTarget();
            }

            if (_MoveToPosZ)
            {
                moveToPosZ();
            }
        }

        if (_shakeEndTime != -1)
        {
            if (Time.time < _shakeEndTime)
            {
                // The counter is bumped before the test, so frequency 1 shakes every frame and 3
                // shakes every third frame; PlayShakeFx resets it to 0.
                _shakeCount++;
                if (_shakeCount >= _shakeFrequency)
                {
                    _shakeCount = 0;
                    Vector3 vPos = CacheTransform.position;
                    if (_shakePowerX > 0)
                    {
                        // If the camera has drifted more than the power from the shake center it
                        // snaps back. Otherwise it moves a random amount in the current direction,
                        // which flips after each shake step.
                        if (vPos.x - _shakeCenter.x > _shakePowerX || _shakeCenter.x - vPos.x > _shakePowerX)
                        {
                            vPos.x = _shakeCenter.x;
                        }
                        else
                        {
                            float fCameMove = _shakeDir ? UnityEngine.Random.Range(0f, _shakePowerX) : UnityEngine.Random.Range(-_shakePowerX, 0f);
                            vPos.x = vPos.x + fCameMove;
                        }
                    }
                    if (_shakePowerY > 0)
                    {
                        if (vPos.y - _shakeCenter.y > _shakePowerY || _shakeCenter.y - vPos.y > _shakePowerY)
                        {
                            vPos.y = _shakeCenter.y;
                        }
                        else
                        {
                            float fCameMove = _shakeDir ? UnityEngine.Random.Range(0f, _shakePowerY) : UnityEngine.Random.Range(-_shakePowerY, 0f);
                            vPos.y = vPos.y + fCameMove;
                        }
                    }

                    // Z is forced to the depth for the current height, so the shake does not
                    // change the zoom.
                    vPos.z = _cameraPosZ;
                    CacheTransform.position = vPos;
                    _shakeDir = !_shakeDir;
                }
            }
            else
            {
                _shakeEndTime = -1;
                // When time is up, the camera returns to the position saved at shake start, which
                // also discards any following done during the shake.
                CacheTransform.position = _shakeCenter;
            }
        }
    }

    void limitMaxMinX()
    {
        Vector3 newCameraPos = this.CacheTransform.position;

        // If the walls are closer together than the visible width the range is empty, so the
        // camera is centered between them: walls at 0 and 15 with width 21.33 give x 7.5. With no
        // walls the bounds stay at the float extremes and nothing is clamped.
        if (this._maxCameraX - this._minCameraX <= 0)
        {
            newCameraPos.x = (this._maxCameraX + this._minCameraX) * 0.5f;
            this.CacheTransform.position = newCameraPos;
        }
        else
        {
            if (newCameraPos.x < this._minCameraX)
            {
                newCameraPos.x = this._minCameraX;
                this.CacheTransform.position = newCameraPos;
            }
            else if (newCameraPos.x > this._maxCameraX)
            {
                newCameraPos.x = this._maxCameraX;
                this.CacheTransform.position = newCameraPos;
            }
        }
    }

    /// <summary>
    /// Steps Z toward the depth for the current height at _maxFollowSpeed.z per second, clamping
    /// the last step so it stops exactly on that depth.
    /// </summary>
    public void moveToPosZ()
    {
            var deltaTime = Time.deltaTime;
            
            this._tNowPos = this.CacheTransform.position;

            this._tOffset.Set(0, 0, 0);
            //z
            this._dz = this._cameraPosZ - this._tNowPos.z;
            if (this._dz == 0)
            {
                this._tOffset.z = 0;
            }
            else if (this._dz > 0)
            {
                this._tOffset.z = this._maxFollowSpeed.z * deltaTime;
                if (this._tOffset.z + this._tNowPos.z > this._cameraPosZ)
                {
                    this._tOffset.z = this._cameraPosZ - this._tNowPos.z;
                }
            }
            else if (this._dz < 0)
            {
                this._tOffset.z = -this._maxFollowSpeed.z * deltaTime;
                if (this._tOffset.z + this._tNowPos.z < this._cameraPosZ)
                {
                    this._tOffset.z = this._cameraPosZ - this._tNowPos.z;
                }
            }

        this.CacheTransform.position += this._tOffset;

    }
    /// <summary>
    /// Scratch values for followTarget and moveToPosZ; each call resets or recomputes them before
    /// use.
    /// </summary>
    private float _dx, _dy,_dz;
    private Vector3 _tOffset, _tNowPos;
    private void followTarget()
    {
            //先以固定速度(最快速度)進行趨近
            var deltaTime = Time.deltaTime;
            // Scales the catch-up limits; at 1, those limits equal the full distance past the
            // margin edge.
            var fForceFollowSp = 1;

            this._tOffset.Set(0, 0, 0);
            this._tNowPos = this.CacheTransform.position;
            //檢查是否超出範圍
            //x
            this._dx = this.targetPos.x - this._tNowPos.x;
            // X uses three bands of dx, the target's offset from the camera. Inside the minimum
            // margin the camera stays put. Between the minimum and maximum margins it moves in
            // proportion to how far past the minimum edge the target is. Beyond the maximum margin
            // it moves at full speed.
            if (this._dx < this._minMarginLeft)
            {
                if (this._dx < this._maxMarginLeft)
                {
                    this._tOffset.x = -this._maxFollowSpeed.x * deltaTime;
                    // Full speed is clamped to dx so the camera does not pass the target.
                    if (this._tOffset.x < this._dx)
                    {
                        this._tOffset.x = this._dx;
                    }
					// Forced catch-up jumps far enough to put the target back on the maximum edge:
					// dx -8 with edge -5 gives an offset of -3, however slow the speed.
					if (this._forceTargetAtMoveArea)
					{
						this._tOffset.x = Math.Min(this._tOffset.x, (this._dx - this._maxMarginLeft) * fForceFollowSp);
					}
                }
                else
                {
                    // Example with dx -3, left edges -1.75 and -5, speed 5 and a 0.02 s frame:
                    // 1.25 × 5 / -5 × 0.02 = -0.025, where the negative left edge supplies the
                    // sign. The Max below stops the move once the target is back on the minimum
                    // edge.
                    this._tOffset.x = (-this._dx + this._minMarginLeft) * this._maxFollowSpeed.x / this._maxMarginLeft * deltaTime;
                    // A zero result is nudged to a small step so the camera keeps moving while the
                    // target is outside the margin.
                    if (this._tOffset.x == 0)
                    {
                        this._tOffset.x = -0.1f;
                    }
                    this._tOffset.x = Math.Max(this._tOffset.x, (this._dx - this._minMarginLeft) * fForceFollowSp);
                }
            }
            else if (this._dx > this._minMarginRight)
            {
                // The right side mirrors the left, with the positive right edges giving positive
                // offsets.
                if (this._dx > this._maxMarginRight)
                {
                    this._tOffset.x = this._maxFollowSpeed.x * deltaTime;
                    if (this._tOffset.x > this._dx)
                    {
                        this._tOffset.x = this._dx;
                    }
					if (this._forceTargetAtMoveArea)
					{
						this._tOffset.x = Math.Max(this._tOffset.x, (this._dx - this._maxMarginRight) * fForceFollowSp);
					}
                }
                else
                {
                    this._tOffset.x = (this._dx - this._minMarginRight) * this._maxFollowSpeed.x / this._maxMarginRight * deltaTime;
                    if (this._tOffset.x == 0)
                    {
                        this._tOffset.x = 0.1f;
                    }
                    this._tOffset.x = Math.Min(this._tOffset.x, (this._dx - this._minMarginRight) * fForceFollowSp);
                }
            }
            else
            {
                this._tOffset.x = 0;
            }



            //y
            this._dy = this.targetPos.y - this._tNowPos.y;
            // Y uses the same three-band scheme, with the top and bottom edges of the margin
            // rects.
            if (this._dy < this._minMarginBottom)
            {
                if (this._dy < this._maxMarginBottom)
                {
                    this._tOffset.y = -this._maxFollowSpeed.y * deltaTime;
                    if (this._tOffset.y < this._dy)
                    {
                        this._tOffset.y = this._dy;
                    }
					if (this._forceTargetAtMoveArea)
					{
						this._tOffset.y = Math.Min(this._tOffset.y, (this._dy - this._maxMarginBottom) * fForceFollowSp);
					}
                }
                else
                {
                    this._tOffset.y = (-this._dy + this._minMarginBottom) * this._maxFollowSpeed.y / this._maxMarginBottom * deltaTime;
                    if (this._tOffset.y == 0)
                    {
                        this._tOffset.y = -0.1f;
                    }
                    this._tOffset.y = Mathf.Max(this._tOffset.y, (this._dy - this._minMarginBottom) * fForceFollowSp);
                }
            }
            else if (this._dy > this._minMarginTop)
            {
                if (this._dy > this._maxMarginTop)
                {
                    this._tOffset.y = this._maxFollowSpeed.y * deltaTime;
                    if (this._tOffset.y > this._dy)
                    {
                        this._tOffset.y = this._dy;
                    }
					if (this._forceTargetAtMoveArea)
					{
						this._tOffset.y = Math.Max(this._tOffset.y, (this._dy - this._maxMarginTop) * fForceFollowSp);
					}
                }
                else
                {
                    this._tOffset.y = (this._dy - this._minMarginTop) * this._maxFollowSpeed.y / this._maxMarginTop * deltaTime;
                    if (this._tOffset.y == 0)
                    {
                        this._tOffset.y = 0.1f;
                    }
                    this._tOffset.y = Mathf.Min(this._tOffset.y, (this._dy - this._minMarginTop) * fForceFollowSp);
                }
            }
            else
            {
                this._tOffset.y = 0;
            }

            this.CacheTransform.position += this._tOffset;

            this.limitMaxMinX();
     
    }

    /// <summary>
    /// Takes a duration in seconds (nothing starts if it is not positive), frames between shake
    /// steps (raised to 1 if lower), and vertical and horizontal amplitudes. The current position
    /// becomes the center that Update jitters around and finally restores.
    /// </summary>
    public void PlayShakeFx(float playSec = 0.3f, int f= 1, float powerY = 0.2f, float powerX = 0.2f)
    {
        if (Inst == null)
        {
            return;
        }
        if (playSec <= 0)
        {
            return;
        }
        if (f < 1)
        {
            f = 1;
        }
        _shakeEndTime = Time.time + playSec;
        _shakeFrequency = f;
        _shakePowerY = powerY;
        _shakePowerX = powerX;
        _shakeCenter = new Vector3(CacheTransform.position.x, CacheTransform.position.y, CacheTransform.position.z);
        _shakeCount = 0;
    }

    /// <summary>
    /// Only swaps the Transform; the target type and target position stay as they are.
    /// </summary>
    public void SetTarget(Transform Trs)
    {
        this._target = Trs;
    }

    /// <summary>
    /// Switches to Transform mode, snaps onto the target immediately and refreshes the wall limits.
    /// </summary>
    public void StartFollowTarget(Transform Trs)
    {
        this._target = Trs;
        this._targetType = TargetTypeEnum.TargetTransform;
        this.setPosToFocusTarget();
        this.SetWall();
    }

    /// <summary>
    /// Unlike StartFollowTarget, this does not snap; followTarget reaches the point through the
    /// margins over later frames.
    /// </summary>
    public void StartFollowPosition(Vector3 vPos)
    {
        this._targetPos = vPos;
        this._targetType = TargetTypeEnum.TargetPosition;
        this.SetWall();
    }

    /// <summary>
    /// Does nothing without a TweenPosition component. Durations under 0.1 s jump straight to the
    /// point and finish at once. Otherwise the tween restarts from the current position, and
    /// following and depth moves stay paused until OnTweenPositionEnd runs.
    /// </summary>
    public void StartTweenPosition(Vector3 vPos,float fTime)
    {
        if (this._TweenPosition == null)
        {
            return;
        }
        this._targetPos = vPos;
        this._targetType = TargetTypeEnum.TargetPosition;
        this._TweenPosition.from = CacheTransform.position;
        this._TweenPosition.to = vPos;
        this._TweenPosition.duration = fTime;
        this._TweenPos = true;
        this.SetWall();
        if (fTime < 0.1f)
        {
            CacheTransform.position = vPos;
            OnTweenPositionEnd();
        }
        else
        {
            this._TweenPosition.ResetToBeginning();
            this._TweenPosition.enabled = true;
        }

    }

    /// <summary>
    /// Derives _takeHeight back from the Z the tween ended at, so moveToPosZ treats that depth as
    /// its target and does not pull the camera back to the old zoom.
    /// </summary>
    public void OnTweenPositionEnd()
    {
        this._takeHeight = this.mathTakeHeightByPosZ(this.CacheTransform.position.z);
        this._TweenPos = false;
    }

    /// <summary>
    /// Objects tagged ground on layer 22 named Wall1 and Wall2 set the left and right X limits; a
    /// wall that is not found keeps its previous limit.
    /// </summary>
    private void SetWall()
    {
        GameObject[] mGo = GameObject.FindGameObjectsWithTag("ground");
        for (int i = 0; i < mGo.Length; i++)
        {
            if (mGo[i].layer == 22)
            {
                if (mGo[i].name.Equals("Wall1"))
                {
                    _minXOnScene = mGo[i].transform.position.x;
                }
                else if (mGo[i].name.Equals("Wall2"))
                {
                    _maxXOnScene = mGo[i].transform.position.x;
                }
            }
        }
    }
}
