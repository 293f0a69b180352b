/*
 * Moves a perspective camera after a follow target (the hero, a Transform or a fixed point) and
 * keeps it inside horizontal scene and fight walls. Each LateUpdate first takes off last frame's
 * shake offset, steps any slow-motion sequence, then runs either a timed zoom-in or normal
 * margin-based following, then adds a fresh shake offset. Following works per axis in
 * camera-relative space: checkOffsetVal compares the target's offset against an inner and an outer
 * margin rectangle and returns how far to move this frame. Take height sets the camera's z depth
 * through the field of view, and the width, z and half-size derived from it are cached. Event
 * handlers swap preset settings when the hero lands, jumps, turns, changes scene or enters a boss
 * fight.
 */
using System;
using System.Collections;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class GameCameraFollow : CacheGobjTranComponent
{
    #region 類別與界面

    /// <summary>
    /// Set in Awake to the most recently woken instance; the shake and slow-motion methods write
    /// their state through it.
    /// </summary>
    public static GameCameraFollow Inst;

    public enum TargetTypeEnum
    {
        //跟隨主角
        Hero,

        //跟隨某個Transform
        TargetTransform,

        //跟隨固定的位置
        TargetPosition,
    }

    #endregion

    //角色位於對焦位置時的y軸偏移量
    public static readonly float FocusCenterOffsetY = 2.5f;

    #region 基本參數

    /// <summary>
    /// World-space height visible at the default zoom.
    /// </summary>
    public static readonly float BaseTakeHeight = 12f;
    /// <summary>
    /// Screen aspect cache, where -1 means not yet read. It is filled on first use and never
    /// refreshed afterwards, so a later resolution change is not picked up.
    /// </summary>
    private static float __ScreenRatio = -1f;

    /// <summary>
    /// For example, on a 16:9 screen this is 12 * 1.778, or about 21.3 world units.
    /// </summary>
    public static float BaseTakeWidth => MathTakeWidth(BaseTakeHeight);

    private static float _ScreenRatio
    {
        get
        {
            if (__ScreenRatio == -1)
            {
                __ScreenRatio = (float)Screen.width / Screen.height;
            }

            return __ScreenRatio;
        }
    }


    /// <summary>
    /// Width is height times the cached aspect. A height of 9 on a 16:9 screen gives 16.
    /// </summary>
    public static float MathTakeWidth(float height)
    {
        var width = height * _ScreenRatio
            ;
        return width;
    }

    #endregion

    //順便紀錄一些狀態

    #region 縮放到某物體

    [NonSerialized] private CameraSettingData _setting_zoomIn = new CameraSettingData
    {
        maxFollowSpeed = new Vector3(40, 40, 50),
        forceTargetAtMoveArea = true,
        takeHeight = 9,
        minMarginRect = new Rect(0, 0, 0, 0),
        maxMarginRect = new Rect(0, 0, 0, 0)
    };

    /// <summary>
    /// Airborne preset. Speeds and margins are mirrored in x by GameGlobal_OnHeroChangeFace, and
    /// setCameraBySettingData applies them.
    /// </summary>
    [NonSerialized] private CameraSettingData _setting_atSky = new CameraSettingData
    {
        maxFollowSpeed = new Vector3(4, 4, 8),
        forceTargetAtMoveArea = true,
        takeHeight = 12,
        minMarginRect = new Rect(-2.5f, -2.7f, 1, 0.14f),
        maxMarginRect = new Rect(-2.5f, -0.36f, 1, 6.8f)
    };

    /// <summary>
    /// Grounded preset. Its y follow speed of 8 is twice the airborne value, so vertical catch-up
    /// is faster on the ground.
    /// </summary>
    [NonSerialized] private CameraSettingData _setting_atGround = new CameraSettingData
    {
        maxFollowSpeed = new Vector3(4, 8, 8),
        forceTargetAtMoveArea = true,
        takeHeight = 12,
        minMarginRect = new Rect(-2.5f, -2.7f, 1, 0.14f),
        maxMarginRect = new Rect(-2.5f, -0.6f, 1, 6.3f)
    };

    /// <summary>
    /// Boss presets only carry speeds here. setBossTakeAreaHeight fills in their take height and
    /// margin rectangles once the boss scene is ready.
    /// </summary>
    [NonSerialized] private CameraSettingData _bossFightingSetting_atSky = new CameraSettingData
    {
        maxFollowSpeed = new Vector3(4, 4, 8),
        forceTargetAtMoveArea = true,
    };

    [NonSerialized] private CameraSettingData _bossFightingSetting_atGround = new CameraSettingData
    {
        maxFollowSpeed = new Vector3(4, 8, 8),
        forceTargetAtMoveArea = true,
    };

    #endregion

    /// <summary>
    /// When true, OnEnable snaps the camera straight to the focus position instead of easing there.
    /// </summary>
    public bool setPosToFocusTargetOnEnable = true;

    #region Camera縮放追蹤

    [SerializeField] private bool _followTarget = true;

    public bool isFollowTarget
    {
        get { return _followTarget; }
        set
        {
            _followTarget = value;
        }
    }

    /// <summary>
    /// While this is non-null, LateUpdate runs the zoom-in branch instead of normal following.
    /// </summary>
    private UnityEngine.Transform _zoomInTarget; //剛進入關卡鏡頭慢慢縮放至定點的Hero

    /// <summary>
    /// Time.time at which the zoom-in is cut off and normal settings return.
    /// </summary>
    private float _zoomInTimeOut = 0;
    /// <summary>
    /// Set when a zoom-in ends so the z tween back keeps the zoom-in speed until it reaches the
    /// normal depth.
    /// </summary>
    private bool _isZoomEnding = false;

    private bool _zoomInFocusing
    {
        get { return _zoomInTarget != null; }
    }

    #endregion

    #region 個縮偏移參數

    /// <summary>
    /// Last facing value mirrored into the presets. It prevents a second flip when the facing event
    /// repeats without a real change.
    /// </summary>
    private bool _nowIsHeroFaceLeftSetting = false;

    /// <summary>
    /// Records the x and y distance from the target to the outer margin rectangle's centre at the
    /// current camera position. checkOffsetVal then uses it to ease the target in rather than
    /// snapping it.
    /// </summary>
    public void setHardLimitDisAtNowState()
    {
        _tNowPos = CacheTransform.position;
        _hardLimitDis.x = targetPos.x - (_tNowPos.x + _maxMarginRect.x);
        _hardLimitDis.y = targetPos.y - (_tNowPos.y + _maxMarginRect.y);
    }

    //--------------------------------------------------------------

    [SerializeField] private bool _forceTargetAtMoveArea = true;
    /// <summary>
    /// Visible world height. Changing it changes width and z depth, which are recomputed lazily by
    /// checkHeightValChange.
    /// </summary>
    [SerializeField] private float _takeHeight = 12f;
    /// <summary>
    /// Inner margin rectangle, with x and y as its centre, relative to the camera. Inside it the
    /// camera does not move. With these values x spans -3 to -2 and y spans about -2.805 to 1.605.
    /// </summary>
    [SerializeField] private Rect _minMarginRect = new Rect(-2.5f, -.6f, 1f, 4.41f);
    /// <summary>
    /// Outer margin rectangle. Beyond it the camera moves at full speed. Its x edges equal the
    /// inner ones, so x acts as a hard band, while y spans -3.75 to 2.55.
    /// </summary>
    [SerializeField] private Rect _maxMarginRect = new Rect(-2.5f, -.6f, 1f, 6.3f);
    /// <summary>
    /// Maximum follow speed per axis in units per second; z is the zoom tween speed.
    /// </summary>
    [SerializeField] private Vector3 _maxFollowSpeed = new Vector3(4, 4, 8);
    [SerializeField] private bool _drawAreaLine;
    /// <summary>
    /// Signed leftover distance that checkOffsetVal's forced branch subtracts from its snap, so a
    /// suddenly shifted edge is approached over several frames. It is reset to 0 whenever the
    /// target is inside the outer rectangle.
    /// </summary>
    [SerializeField] private Vector2 _hardLimitDis;
    [SerializeField] private UnityEngine.Transform _target;
    [SerializeField] private Vector3 _targetPos;
    [SerializeField] private TargetTypeEnum _targetType;
    /// <summary>
    /// Last applied preset, compared in setCameraBySettingData to skip reapplying it.
    /// </summary>
    [NonSerialized] CameraSettingData _nowSettingData;
    /// <summary>
    /// Wall-clock time of the previous LateUpdate, used to measure frame time while timeScale is
    /// not 1.
    /// </summary>
    private System.DateTime _lastFrameTime;
    /// <summary>
    /// Frame time used for all camera motion. It is real time during slow motion, so the camera
    /// does not slow down with the game.
    /// </summary>
    private float _deltaTime;

    #region TakeArea基本參數

    private Camera __camera;

    /// <summary>
    /// Camera component on this object, fetched on first access.
    /// </summary>
    public Camera thisCamera
    {
        get
        {
            if (__camera == null)
            {
                __camera = this.GetComponent<Camera>();
            }

            return __camera;
        }
    }

    /// <summary>
    /// Take height for which the cached width, z and half-size were last computed.
    /// </summary>
    private float _oldTakeHeight = 0f;

    public float takeHeight
    {
        get { return _takeHeight; }
    }

    private float __takeWidth;

    /// <summary>
    /// Each cached getter calls checkHeightValChange first, so it reflects the latest _takeHeight.
    /// </summary>
    public float takeWidth
    {
        get
        {
            checkHeightValChange();
            return __takeWidth;
        }
    }

    private Vector2 __takeHalfSize;

    private Vector2 _takeHalfSize
    {
        get
        {
            checkHeightValChange();
            return __takeHalfSize;
        }
    }

    private float __cameraPosZ;

    /// <summary>
    /// Target z depth for the current take height. The value is negative, placing the camera in
    /// front of the plane at z = 0.
    /// </summary>
    public float cameraPosZ
    {
        get
        {
            checkHeightValChange();
            return __cameraPosZ;
        }
    }

    #endregion

    #region MarginLimit總參數

    /// <summary>
    /// Edges of the two margin rectangles, taken from their centre and half size. For a rectangle
    /// with x = -2.5 and width = 1, right is -2 and left is -3.
    /// </summary>
    private float _minMarginRight => _minMarginRect.x + _minMarginRect.width * .5f;
    private float _minMarginLeft => _minMarginRect.x - _minMarginRect.width * .5f;
    private float _minMarginTop => _minMarginRect.y + _minMarginRect.height * .5f;
    private float _minMarginBottom => _minMarginRect.y - _minMarginRect.height * .5f;
    private float _maxMarginRight => _maxMarginRect.x + _maxMarginRect.width * .5f;
    private float _maxMarginLeft => _maxMarginRect.x - _maxMarginRect.width * .5f;
    private float _maxMarginTop => _maxMarginRect.y + _maxMarginRect.height * .5f;
    private float _maxMarginBottom => _maxMarginRect.y - _maxMarginRect.height * .5f;

    #endregion

    /// <summary>
    /// Where following aims. When the hero or target Transform is missing it returns the camera's
    /// own position, and followTarget then does nothing.
    /// </summary>
    private Vector3 targetPos
    {
        get
        {
            if (_targetType == TargetTypeEnum.Hero)
            {
                if (MapUtility.HeroCtrlTrans != null)
                {
                    return MapUtility.HeroCtrlTrans.position;
                }

                return CacheTransform.position;
            }
            else if (_targetType == TargetTypeEnum.TargetTransform)
            {
                if (_target != null)
                {
                    return _target.position;
                }

                return CacheTransform.position;
            }

            return _targetPos;
        }
    }

    #endregion

    #region 震動與慢動作參數

    //Test用
    [SerializeField] private bool _testZoomInToHero;
    [SerializeField] private bool _testShakeFx;
    [SerializeField] private float _testShakePower;
    [SerializeField] private float _testShakeSec;

    private float _shakePower;
    private float _shakeEndTime = -1;
    private bool _shakeDir;
    private Vector3 _shakeOffset;

    private float _nowSlowMotionSec;
    private int _playSlowMotionIdx;
    private int _slowMotionPriority = int.MinValue;
    private SlowMotionFxData[] __slowMotionFxDatas;

    /// <summary>
    /// Assigning a sequence restarts playback at step -1 with no time left. Assigning null also
    /// drops the priority and restores timeScale to 1, unless the game is in its time-out state.
    /// </summary>
    private SlowMotionFxData[] _slowMotionFxDatas
    {
        get { return __slowMotionFxDatas; }
        set
        {
            __slowMotionFxDatas = value;
            _nowSlowMotionSec = 0;
            _playSlowMotionIdx = -1;

            if (__slowMotionFxDatas == null)
            {
                _slowMotionPriority = int.MinValue;

                if (!GameGlobal.m_bTimeOut)
                {
                    Time.timeScale = 1;
                }
            }
        }
    }

    #endregion

    #region 戰鬥區域與大場景以外的場景邊界參數

    /// <summary>
    /// True while the boss-scene coroutine waits for the scene switch; ground-state handling keeps
    /// the normal presets during that wait.
    /// </summary>
    private bool _waitingChangedBossScene = false;
    private string _oldSceneName;

    /// <summary>
    /// Fight-area x bounds, with float.MinValue and float.MaxValue meaning unset.
    /// </summary>
    private float _minXOnFighting = float.MinValue;
    private float _maxXOnFighting = float.MaxValue;

    /// <summary>
    /// Builds the boss presets for a new take height. Max rectangles have y = 0 and height equal to
    /// the take height. Min rectangles are centred at -(height/2 - 2.5), so a height of 12 gives y
    /// = -3.5 with the grounded preset's small height. It then force-applies the preset for the
    /// current ground state.
    /// </summary>
    public void setBossTakeAreaHeight(float takeTeight)
    {
        setTakeAreaHeight(takeTeight);
        checkHeightValChange();
        var posMin = new Rect(-2.5f, -mathBottomLimitY(FocusCenterOffsetY), 0, 0);
        var posMax = new Rect(-2.5f, 0, takeWidth, _takeHeight);

        _bossFightingSetting_atSky.takeHeight = _takeHeight;
        _bossFightingSetting_atSky.maxMarginRect.x = _setting_atSky.maxMarginRect.x;
        _bossFightingSetting_atSky.maxMarginRect.y = posMax.y;
        _bossFightingSetting_atSky.maxMarginRect.width = 1;
        _bossFightingSetting_atSky.maxMarginRect.height = _takeHeight;
        _bossFightingSetting_atSky.minMarginRect.x = _setting_atSky.minMarginRect.x;
        _bossFightingSetting_atSky.minMarginRect.y = posMin.y;
        _bossFightingSetting_atSky.minMarginRect.width = 1;
        _bossFightingSetting_atSky.minMarginRect.height = _setting_atGround.minMarginRect.height;

        _bossFightingSetting_atGround.takeHeight = _takeHeight;
        _bossFightingSetting_atGround.maxMarginRect.x = _setting_atGround.maxMarginRect.x;
        _bossFightingSetting_atGround.maxMarginRect.y = posMax.y;
        _bossFightingSetting_atGround.maxMarginRect.width = 1;
        _bossFightingSetting_atGround.maxMarginRect.height = _takeHeight;
        _bossFightingSetting_atGround.minMarginRect.x = _setting_atGround.minMarginRect.x;
        _bossFightingSetting_atGround.minMarginRect.y = posMin.y;
        _bossFightingSetting_atGround.minMarginRect.width = 1;
        _bossFightingSetting_atGround.minMarginRect.height = _setting_atGround.minMarginRect.height;

        HeroControl_OnChangeGroundState(true);
    }

    /// <summary>
    /// The setter clamps the value to the scene's left wall when that wall is known.
    /// </summary>
    public float minXOnFighting
    {
        set
        {
            if (_minXOnScene != float.MinValue)
            {
                if (value < _minXOnScene) value = _minXOnScene;
            }

            _minXOnFighting = value;
        }
    }

    /// <summary>
    /// The setter clamps the value to the scene's right wall when that wall is known.
    /// </summary>
    public float maxXOnFighting
    {
        set
        {
            if (_maxXOnScene != float.MaxValue)
            {
                if (value > _maxXOnScene) value = _maxXOnScene;
            }

            _maxXOnFighting = value;
        }
    }

    /// <summary>
    /// Left limit used for clamping. It prefers the fight bound while fighting and that bound is
    /// set, then the scene wall, then float.MinValue.
    /// </summary>
    public float minFightingX
    {
        get
        {
            checkHeightValChange();

            if (GameGlobal.m_bFighting && _minXOnFighting != float.MinValue)
                return _minXOnFighting;

            if (_minXOnScene != float.MinValue)
                return _minXOnScene;

            return float.MinValue;
        }
    }

    /// <summary>
    /// Right limit used for clamping, chosen in the same order as minFightingX.
    /// </summary>
    public float maxFightingX
    {
        get
        {
            checkHeightValChange();

            if (GameGlobal.m_bFighting && _maxXOnFighting != float.MaxValue)
                return _maxXOnFighting;

            if (_maxXOnScene != float.MaxValue)
                return _maxXOnScene;

            return float.MaxValue;
        }
    }

    //--------------------------------------------------------------

    private float _minXOnScene = float.MinValue;
    /// <summary>
    /// Scene wall x positions, reset to "unbounded" at the start of every wall lookup.
    /// </summary>
    private float _maxXOnScene = float.MaxValue;

    public float minXOnScene
    {
        get
        {
            checkHeightValChange();

            if (_minXOnScene != float.MinValue)
                return _minXOnScene;

            return float.MinValue;
        }
    }

    public float maxXOnScene
    {
        get
        {
            checkHeightValChange();

            if (_maxXOnScene != float.MaxValue)
                return _maxXOnScene;

            return float.MaxValue;
        }
    }

    /// <summary>
    /// Finds exactly one active scene root, from UIMove's list or else by the Scene tag. When more
    /// than one is active it logs an error and returns with the walls left unbounded.
    /// </summary>
    public void checkSceneWall_auto()
    {
        _minXOnScene = float.MinValue;
        _maxXOnScene = float.MaxValue;

        var uiMove = UIManager.Singleton.Get<UIMove>();
        GameObject[] goScenes = null;
        if (uiMove != null) goScenes = uiMove.m_gos;

        if (goScenes == null)
            goScenes = GameObject.FindGameObjectsWithTag(GameTagEnum.Scene.ToString());

        UnityEngine.Transform nowScene = null;
        if (goScenes != null && goScenes.Length > 0)
        {
            for (var i = 0; i < goScenes.Length; i++)
            {
                var goScene = goScenes[i];
                if (!goScene.activeInHierarchy)
                    continue;

                if (nowScene != null)
                {
                    Debug.LogError("無法自動取得當前小場景！有多個場景顯示中！" + goScene.name + " & " +
                                   nowScene.name);
                    return;
                }

                nowScene = goScene.transform;
            }
        }

        checkSceneWall(nowScene);
    }

    /// <summary>
    /// Same lookup as checkSceneWall_auto, but it matches the scene root by name and ignores
    /// whether it is active. An empty name leaves the walls unbounded.
    /// </summary>
    private void checkSceneWall_sceneName(string sceneName)
    {
        _minXOnScene = float.MinValue;
        _maxXOnScene = float.MaxValue;

        if (string.IsNullOrEmpty(sceneName))
            return;

        var uiMove = UIManager.Singleton.Get<UIMove>();
        GameObject[] goScenes = null;
        if (uiMove != null) goScenes = uiMove.m_gos;

        if (goScenes == null)
            goScenes = GameObject.FindGameObjectsWithTag(GameTagEnum.Scene.ToString());

        UnityEngine.Transform nowScene = null;
        if (goScenes != null && goScenes.Length > 0)
        {
            for (var i = 0; i < goScenes.Length; i++)
            {
                var goScene = goScenes[i];
                if (goScene.name == sceneName)
                {
                    nowScene = goScene.transform;
                    break;
                }
            }
        }

        checkSceneWall(nowScene);
    }

    /// <summary>
    /// Reads the scene's wall objects. Element 0 gives the left x and element 1 the right x. A null
    /// scene only logs errors, leaving the walls unbounded.
    /// </summary>
    public void checkSceneWall(UnityEngine.Transform nowScene)
    {
        _minXOnScene = float.MinValue;
        _maxXOnScene = float.MaxValue;

        if (nowScene == null)
        {
            Debug.LogError("抓不到場景區域：" + nowScene);
            Debug.LogError("檢察看看是不是進入就在傳點上");
            Debug.LogError("沒在傳點上 檢察名稱是否相同 tag有沒有設定");
            return;
        }

        var sceneWalls = MapUtility.GetSceneWalls(nowScene.name, true);
        if (sceneWalls != null)
        {
            _minXOnScene = sceneWalls[0].transform.position.x;
            _maxXOnScene = sceneWalls[1].transform.position.x;
        }
    }

    #endregion

    #region Camera大小設定

    /// <summary>
    /// Computes a camera position for a target. Centre mode puts the camera 2.5 units above the
    /// target. Otherwise the target lands at the inner margin's centre: with a target at (10, 0)
    /// and a margin at (-2.5, -0.6) this gives (12.5, 0.6). x is then clamped by limitMaxMinX.
    /// </summary>
    public Vector3 getTargetFocusPos(Vector3 targetPos, bool setToCenterElseMinMargineArea = false,
        bool withFightingWall = true)
    {
        checkHeightValChange();

        Vector3 focusPos;

        if (setToCenterElseMinMargineArea)
        {
            focusPos = new Vector3(targetPos.x, targetPos.y + FocusCenterOffsetY, cameraPosZ);
        }
        else //(!setToCenterElseMinMargineArea)
        {
            focusPos = new Vector3(targetPos.x - _minMarginRect.x, targetPos.y - _minMarginRect.y, cameraPosZ);
        }

        focusPos = limitMaxMinX(focusPos, withFightingWall);
        return focusPos;
    }

    public void setPosToFocusTarget(bool setToCenterElseMinMargineArea = false,
        bool withFightingWall = true)
    {
        // Snaps instantly, with no easing, and is used on Start, OnEnable, scene change and
        // zero-length zoom-ins.
        CacheTransform.position = getTargetFocusPos(targetPos, setToCenterElseMinMargineArea, withFightingWall);
    }

    /// <summary>
    /// Copies a preset into the live fields. When the data equals the current preset nothing is
    /// reapplied unless force is set, which is why callers that edit a preset in place pass force.
    /// </summary>
    public void setCameraBySettingData(CameraSettingData data, bool force = false)
    {
        if (!force && _nowSettingData == data) return; //防止重複設定
        _nowSettingData = data;

        setTakeAreaHeight(data.takeHeight);
        _maxFollowSpeed = data.maxFollowSpeed;
        _minMarginRect = data.minMarginRect;
        _maxMarginRect = data.maxMarginRect;
        _forceTargetAtMoveArea = data.forceTargetAtMoveArea;
    }

    /// <summary>
    /// Negative heights are floored to 0.
    /// </summary>
    public void setTakeAreaHeight(float height)
    {
        if (height < 0)
            height = 0;
        _takeHeight = height;
    }

    /// <summary>
    /// Recomputes fight walls when the fighting state flips. In a boss fight the walls sit on the
    /// scene walls. In a normal fight they bracket a screen-width area around the hero, shifted to
    /// stay inside the scene. Outside fights the wall colliders are turned off and the x hard-limit
    /// distance is refreshed from the last cached camera position.
    /// </summary>
    private void onChangeFighting()
    {
        _minXOnFighting = float.MinValue;
        _maxXOnFighting = float.MaxValue;
        var fightingWalls = MapUtility.GetFightingWalls(true);
        if (GameGlobal.m_bFighting)
        {
            if (GameGlobal.m_bBoss)
            {
                fightingWalls[0].wallTrans.position = new Vector3(_minXOnScene, 0, 0); //Fighting牆租移出overUpdatePos
                fightingWalls[1].wallTrans.position = new Vector3(_maxXOnScene, 0, 0); //Fighting牆租移出overUpdatePos

                fightingWalls[0].collider.enabled = true;
                fightingWalls[1].collider.enabled = true;
            }
            else
            {
                GetFightArea(MapUtility.HeroCtrlTrans.position.x,
                    takeWidth, _minXOnScene, _maxXOnScene,
                    out _minXOnFighting, out _maxXOnFighting);

                fightingWalls[0].wallTrans.position =
                    new Vector3(_minXOnFighting, 0, 0); //Fighting牆租移出overUpdatePos
                fightingWalls[1].wallTrans.position =
                    new Vector3(_maxXOnFighting, 0, 0); //Fighting牆租移出overUpdatePos

                fightingWalls[0].collider.enabled = true;
                fightingWalls[1].collider.enabled = true;
            }
        }
        else
        {
            _hardLimitDis.x = targetPos.x - (_tNowPos.x + _maxMarginRect.x);

            if (fightingWalls != null)
            {
                for (var i = 0; i < fightingWalls.Length; i++)
                {
                    var fightWall = fightingWalls[i];
                    fightWall.collider.enabled = false;
                }
            }
        }
    }

    #endregion

    #region 初始化

    private void Awake()
    {
        // Inst is assigned here, so other scripts can only reach this camera after its Awake.
        GameDefine.CheckAndSetLayerSetting();
        Inst = this;
    }

    private void Start()
    {
        // Force is needed because _nowSettingData may already hold this preset.
        setCameraBySettingData(_setting_atGround, true);
        setPosToFocusTarget();
    }

    private void OnEnable()
    {
        // Every handler subscribed here is removed again in OnDisable, so a disabled camera reacts
        // to no game events.
        UIMove.OnChangeScene += UIMove_OnChangeScene;
        HeroControl.OnChangeGroundState += HeroControl_OnChangeGroundState;
        GameGlobal.OnChangeFighting += onChangeFighting;
        GameGlobal.OnBossScene += GameGlobal_OnBossScene;
        GameGlobal.OnHeroChangeFace += GameGlobal_OnHeroChangeFace;

        if (setPosToFocusTargetOnEnable)
            setPosToFocusTarget();
    }

    private void OnDisable()
    {
        UIMove.OnChangeScene -= UIMove_OnChangeScene;
        HeroControl.OnChangeGroundState -= HeroControl_OnChangeGroundState;
        GameGlobal.OnChangeFighting -= onChangeFighting;
        GameGlobal.OnBossScene -= GameGlobal_OnBossScene;
        GameGlobal.OnHeroChangeFace -= GameGlobal_OnHeroChangeFace;
    }

    /// <summary>
    /// Remembers which scene was shown before the boss scene, so the coroutine can detect the
    /// switch away from it.
    /// </summary>
    private void GameGlobal_OnBossScene()
    {
        var uiMove = UIManager.Singleton.Get<UIMove>();
        if (uiMove != null)
        {
            _oldSceneName = uiMove.m_strSceneName;
        }

        if (_oldSceneName == null)
        {
            _oldSceneName = "Scene_01"; //防止吃到1001資料會設定主角錯誤
        }

        StartCoroutine(onBossSceneCoroutine());
    }

    private IEnumerator onBossSceneCoroutine()
    {
        // Waits up to 3 seconds, checking each frame's end, for an active UIMove scene root whose
        // name differs from the remembered one. On timeout it leaves the settings unchanged. On
        // success it applies the boss take height, from a BossSceneCameraData in the scene if one
        // exists, otherwise the current height.
        var timeOut = Time.time + 3;
        _waitingChangedBossScene = true;

        var uiMove = UIManager.Singleton.Get<UIMove>();

        bool breakLoop = false;
        while (!breakLoop)
        {
            if (uiMove != null)
            {
                for (int i = 0; i < uiMove.m_gos.Length; i++)
                {
                    if (!uiMove.m_gos[i].activeSelf) continue;

                    if (uiMove.m_gos[i].name == _oldSceneName) continue;

                    breakLoop = true;
                    break;
                }
            }

            if (Time.time >= timeOut)
            {
                _waitingChangedBossScene = false;
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }


        _waitingChangedBossScene = false;
        var cameraData = FindObjectOfType<BossSceneCameraData>();
        if (cameraData != null)
        {
            setBossTakeAreaHeight(cameraData.cameraHeight);
        }
        else
        {
            setBossTakeAreaHeight(takeHeight);
        }
    }

    /// <summary>
    /// The parameterless form for the Action event
    /// </summary>
    private void HeroControl_OnChangeGroundState()
    {
        // Event path that passes force = false, so an unchanged preset is not reapplied.
        HeroControl_OnChangeGroundState(false);
    }

    /// <summary>
    /// Picks the grounded or airborne preset for the hero, using the boss versions during a boss
    /// fight once the scene switch has finished. It does nothing while following a non-hero target.
    /// </summary>
    private void HeroControl_OnChangeGroundState(bool force = false)
    {
        if (_targetType != TargetTypeEnum.Hero)
            return;

        var heroControl = MapUtility.HeroCtrl;
        if (heroControl == null)
            return;

        if (heroControl.m_bOnGround)
        {
            if (!_waitingChangedBossScene && GameGlobal.m_bBoss) //Boss戰用
                setCameraBySettingData(_bossFightingSetting_atGround, force);
            else
                setCameraBySettingData(_setting_atGround, force);
        }
        else
        {
            if (!_waitingChangedBossScene && GameGlobal.m_bBoss) //Boss戰用
                setCameraBySettingData(_bossFightingSetting_atSky, force);
            else
                setCameraBySettingData(_setting_atSky, force);
        }
    }

    /// <summary>
    /// Mirrors every preset's and the live rectangles' x centres when the hero turns, so the hero
    /// keeps more room ahead. Because all presets flip together, later preset swaps stay consistent
    /// with the current facing. Recomputing _hardLimitDis.x lets the camera slide over to the
    /// mirrored band instead of jumping.
    /// </summary>
    private void GameGlobal_OnHeroChangeFace()
    {
        if (_targetType != TargetTypeEnum.Hero)
            return;

        if (_nowIsHeroFaceLeftSetting == GameGlobal.m_bFace)
            return;

        _nowIsHeroFaceLeftSetting = GameGlobal.m_bFace;
        _setting_atSky.minMarginRect.x *= -1;
        _setting_atSky.maxMarginRect.x *= -1;
        _setting_atGround.minMarginRect.x *= -1;
        _setting_atGround.maxMarginRect.x *= -1;
        _bossFightingSetting_atSky.minMarginRect.x *= -1;
        _bossFightingSetting_atSky.maxMarginRect.x *= -1;
        _bossFightingSetting_atGround.minMarginRect.x *= -1;
        _bossFightingSetting_atGround.maxMarginRect.x *= -1;

        _minMarginRect.x *= -1;
        _maxMarginRect.x *= -1;
        _hardLimitDis.x = targetPos.x - (_tNowPos.x + _maxMarginRect.x);
    }

    /// <summary>
    /// Scene walls are updated before snapping, because the snap clamps x against them. Fight walls
    /// are recomputed last, from the new scene bounds.
    /// </summary>
    private void UIMove_OnChangeScene(string sceneName)
    {
        checkSceneWall_sceneName(sceneName);

        if (_targetType == TargetTypeEnum.Hero && _followTarget)
        {
            setPosToFocusTarget();
        }

        onChangeFighting();
    }

    #endregion

    #region 主邏輯

    private void LateUpdate()
    {
        // At normal speed this uses Unity's delta time. Otherwise it uses elapsed wall-clock time,
        // so camera speed is not affected by slow motion.
        if (Time.timeScale == 1)
            _deltaTime = Time.deltaTime;
        else
            _deltaTime = (float)DateTime.Now.Subtract(_lastFrameTime).TotalSeconds;
        _lastFrameTime = System.DateTime.Now;

        //Test用
        if (_testZoomInToHero)
        {
            _testZoomInToHero = false;
            setZoomInTarget(MapUtility.HeroCtrlTrans, 9f, 20f, new Vector3(0, 1.5f), 3f);
        }

        if (_testShakeFx)
        {
            _testShakeFx = false;
            playShakeFx(_testShakeSec, _testShakePower);
        }

        //----------------------------------------------------------------------------
        //夾心屬性 EX.Noah怒氣爆發 敵人攻擊震動地面

        //震動
        if (_shakeOffset.x != 0 || _shakeOffset.y != 0)
        {
            // Removes last frame's shake first, so following and clamping work on the unshaken
            // position.
            CacheTransform.position -= _shakeOffset;
        }

        //慢動作
        if (_slowMotionFxDatas != null && !GameGlobal.m_bTimeOut)
        {
            // The timer uses unscaled time, because each step itself changes timeScale. Index -1
            // means the first step has not started. After the last step the sequence is cleared,
            // which restores normal time.
            _nowSlowMotionSec -= Time.unscaledDeltaTime;
            if (_playSlowMotionIdx == -1 || _nowSlowMotionSec <= 0)
            {
                _playSlowMotionIdx++;
                if (_playSlowMotionIdx >= _slowMotionFxDatas.Length)
                {
                    _slowMotionFxDatas = null;
                }
                else
                {
                    _nowSlowMotionSec = _slowMotionFxDatas[_playSlowMotionIdx].playSec;
                    Time.timeScale = _slowMotionFxDatas[_playSlowMotionIdx].timeScale;
                }
            }
        }

        //進入關卡斑綴定位 
        if (_zoomInFocusing)
        {
            // Reapplying the zoom preset every frame is cheap because of the equality guard. It
            // also overrides any preset set by events during the zoom.
            setCameraBySettingData(_setting_zoomIn);
            tweenToPosZ(cameraPosZ, _maxFollowSpeed.z);

            if (_followTarget)
            {
                followTarget();
            }

            //強制分鏡
            if (Time.time >= _zoomInTimeOut)
            {
                // When the zoom times out it goes back to normal presets by replaying the facing
                // and ground-state handlers. The z tween then returns at the zoom-in speed through
                // _isZoomEnding.
                _zoomInTarget = null;
                _isZoomEnding = true;
                GameGlobal_OnHeroChangeFace();
                HeroControl_OnChangeGroundState();
            }
        }
        else
        {
            //正常追蹤
            if (_followTarget)
            {
                followTarget();
            }

            if (_isZoomEnding)
            {
                // The flag is cleared only when tweenToPosZ reports that the normal depth has been
                // reached.
                if (tweenToPosZ(cameraPosZ, _setting_zoomIn.maxFollowSpeed.z))
                {
                    _isZoomEnding = false;
                }
            }
            else
            {
                tweenToPosZ(cameraPosZ, _maxFollowSpeed.z);
            }
        }

        //震動
        if (_shakeEndTime != -1)
        {
            // Each frame the x shake alternates between the positive and negative half-ranges,
            // while y is random across the full range. The offset is stored so the next frame can
            // subtract it.
            if (Time.time < _shakeEndTime)
            {
                _shakeOffset.x = _shakeDir ? UnityEngine.Random.Range(0, _shakePower) : UnityEngine.Random.Range(-_shakePower, 0);
                _shakeOffset.y = UnityEngine.Random.Range(-_shakePower, _shakePower);
                CacheTransform.position += _shakeOffset;
                _shakeDir = !_shakeDir;
            }
            else
            {
                _shakeOffset.Set(0, 0, 0);
                _shakeEndTime = -1;
            }
        }
    }

    /// <summary>
    /// Moves z toward the target depth at tweenSpeed per second and clamps at the target. For
    /// example, from z = -8 toward -10.4 at speed 8 with dt = 0.1, it moves to -8.8 and returns
    /// false. It returns true only on arrival. A positive depth argument is negated first.
    /// </summary>
    private bool tweenToPosZ(float cameraPosZ, float tweenSpeed)
    {
        if (cameraPosZ > 0)
        {
            cameraPosZ *= -1;
        }

        var deltaTime = _deltaTime;

        _tNowPos = CacheTransform.position;
        _tOffset.Set(0, 0, 0);

        _dz = cameraPosZ - _tNowPos.z;

        bool tweenEnd = false;

        if (_dz == 0)
        {
            _tOffset.z = 0;
            return true;
        }
        else if (_dz > 0)
        {
            _tOffset.z = tweenSpeed * deltaTime;

            if (_tOffset.z + _tNowPos.z > cameraPosZ)
            {
                _tOffset.z = cameraPosZ - _tNowPos.z;
                tweenEnd = true;
            }
        }
        else if (_dz < 0)
        {
            _tOffset.z = -tweenSpeed * deltaTime;

            if (_tOffset.z + _tNowPos.z < cameraPosZ)
            {
                _tOffset.z = cameraPosZ - _tNowPos.z;
                tweenEnd = true;
            }
        }

        CacheTransform.position += _tOffset;
        return tweenEnd;
    }

    /// <summary>
    /// Returns one axis's camera move for this frame. dPos is the target minus the camera position.
    /// posA and posD are the outer edges, posB and posC the inner edges. Between the inner edges
    /// the camera stays put. Between an inner and an outer edge the speed scales with depth into
    /// the band. Beyond an outer edge it moves at full speed, capped so it cannot overshoot the
    /// edge.
    /// </summary>
    private float checkOffsetVal(float maxOffsetSpeed, ref float hardLimitDis, float dPos, float posA, float posB,
        float posC, float posD)
    {
        var deltaTime = _deltaTime;

        float offset = 0;
        if (dPos < posA - .01f)
        {
            offset = -maxOffsetSpeed * deltaTime;

            if (_forceTargetAtMoveArea)
            {
                float hardLimitOffset = 0;
                // Forced mode with the target still outside after a full-speed step: snap so it
                // lands on the edge. For example, posA = -3, dPos = -6 and a step of -1 gives
                // hardLimitOffset = -3, and Math.Min picks -3.
                if (dPos - offset < posA)
                {
                    //目標強制偏移至區域邊界
                    //該變hardLimitMargin硬限距的值
                    if (hardLimitDis != 0)
                    {
                        hardLimitOffset = dPos - posA - hardLimitDis - maxOffsetSpeed * deltaTime;
                        //順便修正hardLimitOffset 避免被修正量過頭導致跳躍
                    }
                    else
                    {
                        hardLimitOffset = dPos - posA;
                    }
                }

                // In a hard band (inner edge equal to outer edge), the step is shortened so the
                // target stops exactly on the edge.
                if (posA == posB && dPos - offset > posA)
                {
                    // 如果是硬限制區域 不允許剛進入硬限距時軸向偏移卡太多
                    offset = dPos - posA;
                }

                // The leftover distance moves toward 0 by this step and is clamped so it never
                // becomes positive on the low side.
                hardLimitDis -= offset;

                if (hardLimitDis > 0)
                {
                    hardLimitDis = 0;
                }

                offset = Math.Min(offset, hardLimitOffset);
            }
            else
            {
                // Without forcing, the step is only shortened so the target does not pass the
                // edge.
                if (dPos - offset > posA)
                {
                    offset = dPos - posA;
                }
            }

            return offset;
        }

        if (dPos > posD + .01f)
        {
            offset = maxOffsetSpeed * deltaTime;

            if (_forceTargetAtMoveArea)
            {
                float hardLimitOffset = 0;
                // Mirror of the low-edge branch. Here the leftover distance is kept non-negative
                // and Math.Max picks the larger snap.
                if (dPos - offset > posD)
                {
                    //目標強制偏移至區域邊界
                    //該變hardLimitMargin硬限距的值
                    if (hardLimitDis != 0)
                    {
                        hardLimitOffset = dPos - posD - hardLimitDis - (maxOffsetSpeed * deltaTime);
                        //順便修正hardLimitOffset 避免被修正量過頭導致跳躍
                    }
                    else
                    {
                        hardLimitOffset = dPos - posD;
                    }
                }

                if (posD == posC && dPos - offset < posD)
                {
                    // 如果是硬限制區域 不允許剛進入硬限距時軸向偏移卡太多
                    offset = dPos - posD;
                }

                hardLimitDis -= offset;

                if (hardLimitDis < 0)
                {
                    hardLimitDis = 0;
                }

                offset = Math.Max(offset, hardLimitOffset);
            }
            else
            {
                if (dPos - offset < posD)
                {
                    offset = dPos - posD;
                }
            }

            return offset;
        }

        // The target is inside the outer rectangle, so any hard-limit easing is finished.
        hardLimitDis = 0;

        if (dPos < posB)
        {
            if (posB - posA == 0)
            {
                offset = -maxOffsetSpeed * deltaTime;
            }
            else
            {
                // The step is proportional to depth into the band. For example, with posA = -3.75,
                // posB = -2.805, dPos = -3.3, speed 4 and dt 0.1, the step is 0.524 * -0.4, about
                // -0.21. Math.Max then keeps the step from passing the inner edge.
                offset = (posB - dPos) / (posB - posA) * -maxOffsetSpeed * deltaTime;
            }

            if (offset == 0)
            {
                // A minimum step of 0.01 keeps the camera creeping when the proportional step
                // rounds to zero.
                offset = -.01f;
            }

            offset = Math.Max(offset, dPos - posB);
            return offset;
        }

        if (dPos > posC)
        {
            if (posC - posD == 0)
            {
                offset = maxOffsetSpeed * deltaTime;
            }
            else
            {
                // Mirror of the lower band. A positive step is capped by Math.Min at the distance
                // to the inner edge.
                offset = (posC - dPos) / (posC - posD) * maxOffsetSpeed * deltaTime;
            }

            if (offset == 0)
            {
                offset = .01f;
            }

            offset = Math.Min(offset, dPos - posC);
            return offset;
        }

        return 0;
    } //checkOffsetVal

    private float _dx;
    private float _dy;
    private float _dz;
    /// <summary>
    /// Scratch vectors shared by the motion methods. _tNowPos also serves the event handlers as the
    /// last cached camera position.
    /// </summary>
    private Vector3 _tOffset;
    private Vector3 _tNowPos;

    private void followTarget()
    {
        if (targetPos == CacheTransform.position)
        {
            return;
        }

        _tNowPos = CacheTransform.position;

        // x uses the left and right edges and y the bottom and top, each ordered outer-low,
        // inner-low, inner-high, outer-high as checkOffsetVal expects.
        _tOffset.x = checkOffsetVal(_maxFollowSpeed.x, ref _hardLimitDis.x, targetPos.x - _tNowPos.x, _maxMarginLeft,
            _minMarginLeft,
            _minMarginRight, _maxMarginRight);

        _tOffset.y = checkOffsetVal(_maxFollowSpeed.y, ref _hardLimitDis.y, targetPos.y - _tNowPos.y, _maxMarginBottom,
            _minMarginBottom,
            _minMarginTop, _maxMarginTop);
        _tOffset.z = 0;

        CacheTransform.position += _tOffset;

        // The x clamp runs after every follow step, so the wall limits always win over the margin
        // logic.
        CacheTransform.position = limitMaxMinX(CacheTransform.position);
    }

    #region 限制範圍

    /// <summary>
    /// Clamps a world x between the fight limits, inset by half a wall's width. Only one side is
    /// corrected per call, and the return value is true when a correction was made.
    /// </summary>
    public bool limitPosAtCameraMoveArea(ref Vector3 pos)
    {
        if (pos.x < minFightingX + GameDefine.FightingWallWidthHalf)
        {
            pos.x = minFightingX + GameDefine.FightingWallWidthHalf;
            return true;
        }

        if (pos.x > maxFightingX - GameDefine.FightingWallWidthHalf)
        {
            pos.x = maxFightingX - GameDefine.FightingWallWidthHalf;
            return true;
        }

        return false;
    }
    //限制OverUpdateArea移動範圍

    public bool limitPosAtCameraTakeArea(ref Vector3 pos, float cameraTakeAreaScale = 1)
    {
        // Clamps a point to the visible rectangle around the camera, scaled about its centre. For
        // example, a 21.3 x 12 view at scale 0.8 allows ±8.5 in x and ±4.8 in y. The return value
        // is true if any axis was clamped.
        var cameraPos = CacheTransform.position;
        var takeArea = nowTakeArea() * 0.5f * cameraTakeAreaScale;
        var posOut = false;

        if (pos.x < cameraPos.x - takeArea.x)
        {
            pos.x = cameraPos.x - takeArea.x;
            posOut = true;
        }
        else if (pos.x > cameraPos.x + takeArea.x)
        {
            pos.x = cameraPos.x + takeArea.x;
            posOut = true;
        }

        if (pos.y < cameraPos.y - takeArea.y)
        {
            pos.y = cameraPos.y - takeArea.y;
            posOut = true;
        }
        else if (pos.y > cameraPos.y + takeArea.y)
        {
            pos.y = cameraPos.y + takeArea.y;
            posOut = true;
        }

        return posOut;
    }

    public void checkOutCameraTakeArea(float xMin, float xMax, float yMin, float yMax,
        out bool xMinOut, out bool xMaxOut, out bool yMinOut, out bool yMaxOut, float takeAreaScale = 1,
        bool drawAreaLine = false)
    {
        // Each out flag is true when the given bound lies past the matching edge of the scaled
        // visible rectangle.
        var cameraPos = CacheTransform.position;

        var takeArea = nowTakeArea() * 0.5f * takeAreaScale;

        //判斷物體是否有超出範圍
        xMinOut = xMin < cameraPos.x - takeArea.x;
        xMaxOut = xMax > cameraPos.x + takeArea.x;
        yMinOut = yMin < cameraPos.y - takeArea.y;
        yMaxOut = yMax > cameraPos.y + takeArea.y;
    }

    /// <summary>
    /// Uses the actual z while a zoom tween is running, so clamping matches what is really on
    /// screen. Otherwise it uses the cached size.
    /// </summary>
    private Vector2 nowTakeArea()
    {
        Vector2 result = Vector2.zero;

        var nowPos = CacheTransform.position;
        if (nowPos.z != cameraPosZ)
        {
            result.y = mathTakeHeightByPosZ(nowPos.z);
            result.x = MathTakeWidth(result.y);
        }
        else
        {
            result.y = _takeHeight;
            result.x = takeWidth;
        }

        return result;
    }

    /// <summary>
    /// Inverse of mathCameraZByTakeHeight. The distance along the half-angle is -z / cos θ, and the
    /// height is twice that times sin θ.
    /// </summary>
    private float mathTakeHeightByPosZ(float posZ)
    {
        var val = thisCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;

        var cameraDis = -(posZ / Mathf.Cos(val));
        var takeHeight = cameraDis * Mathf.Sin(val) * 2f;

        return takeHeight;
    }

    /// <summary>
    /// With half field of view θ, the distance is (h/2)/sin θ and z is minus that times cos θ. For
    /// example, a 60° field of view and h = 12 give a distance of 12 and z of about -10.39.
    /// </summary>
    private float mathCameraZByTakeHeight(float takeHeight)
    {
        var val = thisCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;

        var cameraDis = takeHeight * 0.5f / Mathf.Sin(val);
        float posZ = -cameraDis * Mathf.Cos(val);

        return posZ;
    }

    private void checkHeightValChange()
    {
        // A take height of 0 matches the initial cache key, so the derived values stay at their
        // defaults until the height changes.
        if (_oldTakeHeight == _takeHeight)
            return;

        _oldTakeHeight = _takeHeight;

        __takeWidth = MathTakeWidth(_takeHeight);
        __cameraPosZ = mathCameraZByTakeHeight(_takeHeight);
        __takeHalfSize = new Vector2(__takeWidth * 0.5f, _takeHeight * 0.5f);
    }

    //bottomSpace底部至camera底部的實際空間 正數是底部上方 負數是底部往下深入 0是底部邊界
    private float mathBottomLimitY(float bottomSpace)
    {
        checkHeightValChange();

        // Because sin θ cancels, the result is simply half the take height minus bottomSpace. A
        // height of 12 with a space of 2.5 gives 3.5.
        var val = thisCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;

        var valSin = Mathf.Sin(val);
        var cameraDis = _takeHeight * 0.5f / valSin; //斜邊）
        var camHeigt = valSin * cameraDis;

        return camHeigt - bottomSpace;
    }

    //限制左右範圍
    private Vector3 limitMaxMinX(Vector3 pos, bool withFightingWall = true)
    {
        // Keeps half the visible width inside the chosen walls. If the walls are closer than a
        // full view width, the camera is centred between them: walls at 0 and 10 with a half width
        // of 8 give min 8 and max 2, so x becomes 5.
        var takeWidth = nowTakeArea().x * 0.5f;

        float min = float.MinValue;
        float max = float.MaxValue;
        if (withFightingWall)
        {
            min = minFightingX + takeWidth;
            max = maxFightingX - takeWidth;
        }
        else
        {
            min = minXOnScene + takeWidth;
            max = maxXOnScene - takeWidth;
        }

        if (max - min <= 0)
        {
            pos.x = (max + min) * .5f;
        }
        else if (pos.x < min)
        {
            pos.x = min;
        }
        else if (pos.x > max)
        {
            pos.x = max;
        }

        return pos;
    }

    #endregion

    #region 層震動

    /// <summary>
    /// Non-positive durations or powers are ignored. A new call replaces any running shake's power
    /// and end time.
    /// </summary>
    public void playShakeFx(float playSec = .3f, float power = 0.2f)
    {
        if (playSec <= 0 || power <= 0)
            return;

        Inst._shakePower = power;
        Inst._shakeEndTime = Time.time + playSec;
    }

    #endregion

    #region 慢動作特效

    public void stopSlowMotionFx()
    {
        Inst._slowMotionFxDatas = null;
    }

    /// <summary>
    /// A running sequence with a higher priority blocks the new one, while an equal priority
    /// replaces it. A sequence is accepted only if at least one step has a positive duration.
    /// Assigning it restarts playback from the first step.
    /// </summary>
    public void playSlowMotionFx(int priority, SlowMotionFxData[] datas)
    {
        if (Inst._slowMotionFxDatas != null && Inst._slowMotionPriority > priority)
            return;

        var havePlayData = false;
        for (int i = 0; i < datas.Length; i++)
        {
            if (datas[i].playSec > 0)
            {
                havePlayData = true;
                break;
            }
        }

        if (havePlayData)
        {
            Inst._slowMotionPriority = priority;
            Inst._slowMotionFxDatas = datas;
        }
    }

    #endregion
    
    #endregion
    
    #region 對焦物體
    
    public void SetTarget(UnityEngine.Transform Trs)
    {
        _target = Trs;
    }

    /// <summary>
    /// Starts a timed zoom to a take height. A non-positive duration just snaps to focus. The zoom
    /// preset's rectangles have zero size, so the target is pinned at the negated offset, and an
    /// offset of (0, 1.5) keeps the camera 1.5 above the target. x and y speeds are chosen so they
    /// arrive together with z.
    /// </summary>
    public void setZoomInTarget(UnityEngine.Transform target, float takeHeight, float zoomInSpeed,
        Vector2 offset = default(Vector2), float zoomInSec = 0)
    {
        if (zoomInSec <= 0)
        {
            _zoomInTarget = null;
            setPosToFocusTarget();
            return;
        }

        _zoomInTarget = target;

        _setting_zoomIn.takeHeight = takeHeight; //缩放到目标视野

        offset *= -1;
        _setting_zoomIn.minMarginRect.position = offset;
        _setting_zoomIn.maxMarginRect.position = offset;

        float takeCameraPosZ = mathCameraZByTakeHeight(takeHeight);
        float dZ = cameraPosZ - takeCameraPosZ;

        // This is the time the z tween needs; it can be negative when zooming in, which is why the
        // speeds below use Abs. For example, dZ = -6 at speed 20 gives -0.3 s, so a 3-unit x gap
        // needs a speed of 10.
        var zoomInSpeedSec = dZ / zoomInSpeed;

        Vector2 dPos = target.position - CacheTransform.position;
        dPos -= offset;

        // Seeding the hard-limit distance with the full gap makes the forced follow ease the whole
        // way instead of snapping.
        _hardLimitDis = dPos;

        float cameraSpeedX = Mathf.Abs(dPos.x / zoomInSpeedSec);
        float cameraSpeedY = Mathf.Abs(dPos.y / zoomInSpeedSec);

        _setting_zoomIn.maxFollowSpeed = new Vector3(cameraSpeedX, cameraSpeedY, zoomInSpeed);

        // Force is required because the preset was just edited in place and may already be the
        // current one.
        setCameraBySettingData(_setting_zoomIn, true);

        _zoomInTimeOut = Time.time + zoomInSec;
    }
    
    /// <summary>
    /// Switching the target type does not move the camera; following then eases toward the new
    /// target.
    /// </summary>
    public void StartFollowHero()
    {
        _targetType = TargetTypeEnum.Hero;
    }

    public void StartFollowTarget(UnityEngine.Transform Trs)
    {
        _target = Trs;
        _targetType = TargetTypeEnum.TargetTransform;
    }

    public void StartFollowPosition(Vector3 vPos)
    {
        _targetPos = vPos;
        _targetType = TargetTypeEnum.TargetPosition;
    }

    #endregion

    #region GIZMO

    private void OnDrawGizmos()
    {
    }

    #endregion

    #region 其他

    public static void GetFightArea(float refPointX, float takeWidth, out float minXOnFighting, out float maxXOnFighting)
    {
        minXOnFighting = refPointX - takeWidth * .5f;
        maxXOnFighting = refPointX + takeWidth;
    }

    /// <summary>
    /// 取得戰鬥區域 如果戰鬥區域右拉時碰到場景右牆時 自動加大左側邊界
    /// </summary>
    public static void GetFightArea(float refPointX, float takeWidth, float minXOnScene, float maxXOnScene,
        out float minXOnFighting, out float maxXOnFighting)
    {
        // When the area reaches past the left scene wall it is slid right by the overlap, and when
        // it reaches past the right wall it is slid left, then clamped to the scene. For example,
        // with reference x = 5 and width 20, the area -5..25 becomes -2..28 against a scene
        // spanning -2..30.
        GetFightArea(refPointX, takeWidth, out minXOnFighting, out maxXOnFighting);

        if (minXOnFighting <= minXOnScene)
        {
            maxXOnFighting += (minXOnScene - minXOnFighting);
            minXOnFighting = minXOnScene;

            if (maxXOnFighting > maxXOnScene) maxXOnFighting = maxXOnScene;
        }
        else if (maxXOnFighting >= maxXOnScene)
        {
            minXOnFighting -= (maxXOnFighting - maxXOnScene);
            maxXOnFighting = maxXOnScene;
            if (minXOnFighting < minXOnScene)
                minXOnFighting = minXOnScene;
        }
    }

    #endregion
}
