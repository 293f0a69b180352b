/*
 * Runs a spawned effect's life: Start turns m_fLifeSpan into an end time and starts any configured
 * speed-line, zoom-in, slow-motion or camera-shake effects, and FixedUpdate pulls the hero toward
 * an attraction centre while the effect is alive. When the attraction target is Monster, it
 * instead subscribes to the static NewMonsterControl.OnMonsterFixedUpdate event in OnEnable and
 * leaves it in OnDisable or DestroyBullet, so each monster update pulls that monster. Once the
 * life span runs out, DestroyBullet sets destroying, fades or hides the child renderers, disables
 * the collider and sets _destroyTime, and FixedUpdate then destroys the object when that time
 * arrives. The two tween components at the end fade a sprite or trail to zero alpha and then
 * remove it and themselves.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class EffectData : CacheGobjTranComponent
{
    [Tooltip("是否跟隨主角")]
    public bool	m_bRemain = true;

    /// <summary>
    /// Start turns a positive value into _lifeEndTime = Time.time + value; 0 or a negative value
    /// gives float.MaxValue, so FixedUpdate never ends the effect by time.
    /// </summary>
    [Tooltip("特效存活時間(0 為不移除)")]
    public float m_fLifeSpan = 2.0f; // 0:表示不要删除
    /// <summary>
    /// 附加的hit collider的名字
    /// </summary>
    public string m_strColliderName = string.Empty;
    /// <summary>
    /// 連接骨架名稱
    /// </summary>
    [Tooltip("連接骨架")]
    public string m_strAttachBone = string.Empty;

    public bool m_bLocalAxial = false;
    public bool m_bFly = false;

    public bool m_bRandom = false;
    public float m_fMaxDir = 0.0f;
    public float m_fMinDir = 0.0f;

    /// <summary>
    /// Set by DestroyBullet to now, or to now + 5 when particle systems were found; FixedUpdate
    /// destroys the object once Time.time reaches it.
    /// </summary>
    private float _destroyTime;

    #region -- new feature --

    [Tooltip("速度線出現秒數")]
    [SerializeField]
    private float _speedLineSec = 0;

    [SerializeField, Tooltip("Zoom In 效果秒數")]
    private float _zoomInFxSec = 0;
    [SerializeField, Tooltip("Zoom In 效果速度")]
    private float _zoomInSpeed = 20f;
    [SerializeField, Tooltip("Zoom In 效果鏡頭擷取高度")]
    private float _zoomInTakeHeight = 9f;
    [Tooltip("Zoom In 到玩家偏移量")]
    [SerializeField]
    private Vector2 _zoomInFxOffset = new Vector2(0, 1.5f);

    [Tooltip("慢動作效果資料")]
    [SerializeField]
    private SlowMotionFxData[] _slowMotionData;

    [SerializeField, Tooltip("指定物件套最小隨機角度")]
    private float _minRandomAngle;
    [SerializeField, Tooltip("指定物件套最大隨機角度")]
    private float _maxRandomAngle;
    [SerializeField, Tooltip("隨機角度的指定物件")]
    private Transform[] _applyAngleRangeObjs;

    [SerializeField, Tooltip("鏡頭震動秒數")]
    private float _shakeCameraSec = 0;
    [SerializeField, Tooltip("鏡頭震動強度")]
    private float _shakeCameraPower = 0.3f;

    [Tooltip("引力吸引目標")]
    [SerializeField]
    private HitCollider.AttackerEnum _attractTarget = HitCollider.AttackerEnum.Hero;
    [Tooltip("引力中心篇移值")]
    [SerializeField]
    private Vector2 _attractCenterOffset = Vector2.zero;
    //假裝是readonly
    private Vector3? __nowAttractCenterOffset = null;
    /// <summary>
    /// World-space offset from this object's position to the attraction centre. TransformPoint
    /// applies rotation and scale, so with no rotation and scale 2, an offset of (0, 1.5) becomes
    /// (0, 3, 0). In play mode the value is cached on first read, so later rotation or scale
    /// changes are not picked up. In edit mode it is recomputed on every read.
    /// </summary>
    private Vector3 _nowAttractCenterOffset
    {
        get
        {
            if (__nowAttractCenterOffset == null || !Application.isPlaying)
            {
                if (_attractCenterOffset == Vector2.zero)
                {
                    __nowAttractCenterOffset = Vector3.zero;
                }
                else
                {
                    __nowAttractCenterOffset = CacheTransform.TransformPoint(_attractCenterOffset) - CacheTransform.position;
                }
            }
            return __nowAttractCenterOffset.Value;
        }
    }
    [SerializeField, Tooltip("使用水平吸力最小範圍（超過此範圍使用水平吸力）")]
    private float _horizontalPowerDistance;

    /// <summary>
    /// attractTarget uses the first entry whose radiusSqrt is at least the squared distance, so
    /// inner (smaller) areas must come first.
    /// </summary>
    [Tooltip("吸引玩家的引力資料（順序越前面越先使用）")]
    [SerializeField]
    private AttractAreaData[] _attractDatas;

    /// <summary>
    /// Becomes true once the hero is within squared distance 2 (about 1.41 units) of the centre.
    /// From then on, attractTarget puts the hero exactly on the centre on every call.
    /// </summary>
    private bool _attractedHero = false;

    /// <summary>
    /// Set only by DestroyBullet. It stops attraction and switches FixedUpdate from the life-span
    /// check to the destroy-time check.
    /// </summary>
    public bool destroying { get; private set; }

    #endregion -- new feature --

    // Use this for initialization
    void Start()
    {
        #region -- new feature --

        if (!Application.isPlaying) return;

        // Example: a life span of 2 started at Time.time 10 ends at 12.
        _lifeEndTime = (m_fLifeSpan > 0) ? (Time.time + m_fLifeSpan) : float.MaxValue;

        if (_speedLineSec > 0)
        {
            SpeedLineFx.PlaySpeedLineFx_ByMapObj(_speedLineSec, transform.position);
        }

        if (_zoomInFxSec > 0)
        {
            GameCameraFollow.Inst.setZoomInTarget(transform, _zoomInTakeHeight, _zoomInSpeed, _zoomInFxOffset, _zoomInFxSec);
        }

        if (_slowMotionData != null && _slowMotionData.Length > 0 && GameCameraFollow.Inst != null)
        {
            GameCameraFollow.Inst.playSlowMotionFx(0, _slowMotionData);
        }

        if (_shakeCameraSec != 0 && _shakeCameraPower != 0 && GameCameraFollow.Inst != null)
        {
            GameCameraFollow.Inst.playShakeFx(_shakeCameraSec, _shakeCameraPower);
        }
        #endregion
    }

    /// <summary>
    /// One random angle is drawn per enable and shared by all listed objects, so they all rotate
    /// together around Z.
    /// </summary>
    void OnEnable()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        if (_applyAngleRangeObjs != null && _applyAngleRangeObjs.Length > 0)
        {
            float newAngle = UnityEngine.Random.Range(_minRandomAngle, _maxRandomAngle);
            Quaternion newAngleQua = Quaternion.Euler(0, 0, newAngle);
            for (int i = 0; i < _applyAngleRangeObjs.Length; i++)
            {
                if (_applyAngleRangeObjs[i] == null) continue;

                _applyAngleRangeObjs[i].localRotation = newAngleQua;
            }
        }

        // The destroying check keeps an effect that is being destroyed from subscribing again if
        // it is disabled and re-enabled. Removing a handler that is not subscribed does nothing,
        // so OnDisable and DestroyBullet can both unsubscribe.
        if (!destroying && _attractDatas != null && _attractDatas.Length > 0 && _attractTarget == HitCollider.AttackerEnum.Monster)
        {
            NewMonsterControl.OnMonsterFixedUpdate += NewMonsterControl_OnMonsterFixedUpdate;
        }
    }

    void OnDisable()
    {
        if (_attractDatas != null && _attractDatas.Length > 0 && _attractTarget == HitCollider.AttackerEnum.Monster)
        {
            NewMonsterControl.OnMonsterFixedUpdate -= NewMonsterControl_OnMonsterFixedUpdate;
        }
    }

    /// <summary>
    /// Called once per monster per monster fixed update. Only living, non-boss regular monsters
    /// that can fly or walk are pulled.
    /// </summary>
    private void NewMonsterControl_OnMonsterFixedUpdate(NewMonsterControl obj)
    {
        if (destroying) return;

        if (obj.isBoss) return;
        if (!obj.isMonster) return;//小怪才吸
        if (obj.isDead) return;
        if (!obj.canFly && !obj.canWalk) return;//不會動的不吸了

        // Monsters not in the sky pass true, so beyond _horizontalPowerDistance their pull is
        // horizontal only. Monsters in the sky are pulled on both axes.
        attractTarget(obj.CacheTransform, !obj.atSky, obj);//陸上的怪只能水平移動
    }

    float _lifeEndTime;

    #region MonoBehaviour

    void Update()
    {
        if (!Application.isPlaying)
        {
            drawAttractLine();
        }
    }

    void FixedUpdate()
    {
        drawAttractLine();
        if (!Application.isPlaying) return;

        #region -- new inga feature --
        if (!destroying)
        {
            // The hero is not pulled while GameGlobal.m_bChangeBigSkill or GameGlobal.m_bCantHurt
            // is set.
            if (_attractDatas != null && _attractDatas.Length > 0 && MapUtility.HeroCtrlTrans != null && _attractTarget == HitCollider.AttackerEnum.Hero
                && !GameGlobal.m_bChangeBigSkill && !GameGlobal.m_bCantHurt
                )
            {
                attractTarget(MapUtility.HeroCtrlTrans, true);
            }
        }
        #endregion -- new inga feature --

        // Two phases: while alive, wait for the life span to end; once destroying, wait for
        // _destroyTime and then destroy the GameObject.
        if (destroying)
        {
            if (Time.time >= _destroyTime)
            {
                Destroy(CacheGameObject);
            }
        }
        else
        {
            //life span 到了
            if (Time.time >= _lifeEndTime)
            {
                DestroyBullet();
            }
        }
    }

    /// <summary>
    /// The offset from target to centre is taken in 2D (z dropped), and its squared length selects
    /// the first matching area. Example: centre (0,0), target (3,4), squared distance 25, areas
    /// with radiusSqrt 16 then 36 pick the second. With power 10 and deltaTime 0.02, the step is
    /// (-0.6, -0.8) × 0.2 = (-0.12, -0.16).
    /// </summary>
    void attractTarget(Transform target, bool useHorizontalPowerDistance = true, NewMonsterControl monsterCtrl = null)
    {
        Vector3 tarPos = target.position;
        Vector3 tarCenter = (CacheTransform.position + _nowAttractCenterOffset);
        Vector2 vecDis = (tarCenter - tarPos);
        float disMagSqr = vecDis.sqrMagnitude;


        AttractAreaData attractData = null;
        for (int i = 0; i < _attractDatas.Length; i++)
        {
            var tmpAttrData = _attractDatas[i];
            if (disMagSqr <= tmpAttrData.radiusSqrt)
            {
                attractData = tmpAttrData;
                break;
            }
        }

        if (attractData == null) return;

        //玩家往吸引中心移動
        Vector3 newTarPos = (Vector3)(vecDis.normalized * attractData.power * Time.deltaTime);


        //不能超出中心點
        if (newTarPos.x > 0 && tarPos.x < tarCenter.x)
        {
            // Clamp so the step stops at the centre's x. Example: target x 0.05, centre x 0, step
            // -0.12 becomes -0.05.
            if (tarPos.x + newTarPos.x > tarCenter.x)
            {
                newTarPos.x = tarCenter.x - tarPos.x;
            }
        }
        else if (newTarPos.x < 0 && tarPos.x > tarCenter.x)
        {
            if (tarPos.x + newTarPos.x < tarCenter.x)
            {
                newTarPos.x = tarCenter.x - tarPos.x;
            }
        }

        // When horizontal mode applies, the vertical step is zeroed and the y clamp below is
        // skipped.
        if (useHorizontalPowerDistance && Math.Abs(vecDis.x) >= _horizontalPowerDistance)
        {
            newTarPos.y = 0;//水平移動
        }
        //不能超出中心點
        else if (newTarPos.y > 0 && tarPos.y < tarCenter.y)
        {
            if (tarPos.y + newTarPos.y > tarCenter.y)
            {
                newTarPos.y = tarCenter.y - tarPos.y;
            }
        }
        else if (newTarPos.y < 0 && tarPos.y > tarCenter.y)
        {
            if (tarPos.y + newTarPos.y < tarCenter.y)
            {
                newTarPos.y = tarCenter.y - tarPos.y;
            }
        }

        // The hero is moved by writing its transform directly, and monsters through addPosition.
        // disMagSqr is the distance before this step, so the snap to the centre starts on the call
        // after the hero comes within range.
        if (monsterCtrl == null)
        {
            if (_attractedHero)
            {
                target.position = tarCenter;
            }
            else
            {
                target.position += newTarPos;
                if (disMagSqr <= 2)
                {
                    _attractedHero = true;
                }
            }
        }
        else
        {
            monsterCtrl.addPosition(newTarPos);
        }
    }

    /// <summary>
    /// Marks the effect as being destroyed and stops monster attraction. Each descendant is handled
    /// by its first match among SpriteRenderer (fade tween), MeshRenderer (hidden), ParticleSystem
    /// (emission stopped) and TrailRenderer (fade tween).
    /// </summary>
    public void DestroyBullet()
    {
        destroying = true;

        if (_attractDatas != null && _attractDatas.Length > 0 && _attractTarget == HitCollider.AttackerEnum.Monster)
        {
            NewMonsterControl.OnMonsterFixedUpdate -= NewMonsterControl_OnMonsterFixedUpdate;
        }

        bool haveParticleSys = false;
        Func<Transform, bool> actEvery = delegate(Transform child)
        {
            // The root itself is skipped, so renderers on this object are left as they are.
            if (child == this.CacheTransform)
            {
                return true;
            }

            var spr = child.GetComponent<SpriteRenderer>();
            if (spr != null)
            {
                child.gameObject.AddComponent<TweenSpriteRendererAlphaToZero>().setSprite(spr);
                return true;
            }
            var rdr = child.GetComponent<MeshRenderer>();
            if (rdr != null)
            {
                rdr.enabled = false;
                return true;
            }

            var par = child.GetComponent<ParticleSystem>();
            if (par != null)
            {
                haveParticleSys = true;
                par.enableEmission = false;
                return true;
            }

            var tra = child.GetComponent<TrailRenderer>();
            if (tra != null)
            {
                child.gameObject.AddComponent<TweenTrailRendererAlphaToZero>().setTrailRenderer(tra);
                return true;
            }

            return true;
        };
        MapUtility.LoopAllChildren(this.CacheTransform, actEvery);


        // Particle systems get 5 seconds for particles already emitted to finish. Without any, the
        // next FixedUpdate destroys the object.
        if (haveParticleSys)
        {
            _destroyTime = Time.time + 5;
        }
        else
        {
            _destroyTime = Time.time;
        }

        // Disabling this object's collider stops further hits while it fades out.
        var col = GetComponent<Collider2D>();
        if (col != null)
        {
            col.enabled = false;
        }
    }

    void drawAttractLine()
    {
    }

    #endregion
}

/// <summary>
/// Fades a SpriteRenderer by lowering alpha 5 per second. When the sprite is gone or alpha equals
/// 0, it destroys the SpriteRenderer and then itself.
/// </summary>
public class TweenSpriteRendererAlphaToZero : CacheGobjTranComponent
{
    SpriteRenderer _sprite;
    Color _color;

    public void setSprite(SpriteRenderer sprite)
    {
        _sprite = sprite;
        if (_sprite != null)
        {
            _color = _sprite.color;
        }
    }

    void FixedUpdate()
    {
        if (_sprite == null || _color.a == 0)
        {
            if (_sprite != null)
            {
                GameObject.Destroy(_sprite);
                _sprite = null;
            }
            GameObject.Destroy(this);
            return;
        }
        _color.a -= (5 * Time.deltaTime);
        _sprite.color = _color;
    }
}

/// <summary>
/// Fades a TrailRenderer by lowering the material's _TintColor alpha 1 per second. Once alpha
/// reaches 0 or below, it destroys the TrailRenderer and itself. Reading trail.material gives this
/// renderer its own material instance, so other trails are not affected.
/// </summary>
public class TweenTrailRendererAlphaToZero : CacheGobjTranComponent
{
    TrailRenderer _trail;
    Material _mat;
    Color _color;

    public void setTrailRenderer(TrailRenderer trail)
    {
        _trail = trail;
        if (_trail != null)
        {
            _mat = _trail.material;
            _color = _mat.GetColor("_TintColor");
        }
    }

    void FixedUpdate()
    {
        if (_trail == null || _mat == null || _color.a <= 0)
        {
            _mat = null;
            if (_trail != null)
            {
                GameObject.Destroy(_trail);
                _trail = null;
            }
            GameObject.Destroy(this);
            return;
        }
        _color.a -= (Time.deltaTime);
        _mat.SetColor("_TintColor", _color);
    }
}
