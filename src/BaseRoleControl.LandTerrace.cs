/*
 * Tracks what the role stands on, switches its physics layer depending on whether it is rising,
 * falling or resting on a terrace, and manages an optional platform the role carries for the hero.
 * Ground state comes from trigger events raised through viewColliderCtrlProxy. These are filtered
 * by two extra triggers built from the view's box collider: a taller one that must still touch the
 * surface, and a smaller inner one whose contact with ground pushes the role upward. Each physics
 * step runs the ground, layer and carried-platform checks from the main FixedUpdate.
 */
using UnityEngine;
using System;

public partial class BaseRoleControl
{
    #region 承載小怪
    /// <summary>
    /// 攜帶的小怪
    /// </summary>
    [SerializeField]
    private Transform _containTerrace;
    /// <summary>
    /// Added during Awake to the carried-platform object; its collider is compared with the
    /// collider the hero is standing on.
    /// </summary>
    public ContainTerraceObject containTerraceObj { get; private set; }
    /// <summary>
    /// The hero and its rigidbody are cached and refreshed only when MapUtility.HeroCtrl returns a
    /// different instance, so GetComponent is not called on every read.
    /// </summary>
    private OBRERIX.CW.HeroControl _cachedHero;
    private Rigidbody2D _cachedHeroRigidbody;
    /// <summary>
    /// 英雄站在承載平台上
    /// </summary>
    public bool heroStandContainTerrace { get; private set; }
    /// <summary>
    /// 英雄從承載平台下來
    /// </summary>
    private bool _heroJumpDownFromeContainTerrace = false;
    /// <summary>
    /// 攜帶小怪顯示中
    /// </summary>
    private bool showingContainTerrace { 
        // Hidden when there is no platform, the role is inactive in the hierarchy, the hide flag
        // is set, no active hero exists, or the hero stands on ground or on a static terrace.
        get {
            if (_containTerrace == null)
                return false;
            if (!CacheGameObject.activeInHierarchy)
                return false;
            if (_hideContainTerraceVal != null && _hideContainTerraceVal.getDataByMaxPriority())
                return false;

            //找Hero
            if (MapUtility.HeroCtrl == null)
                return false;

            if (_cachedHero != MapUtility.HeroCtrl)
            {
                _cachedHero = MapUtility.HeroCtrl;
                _cachedHeroRigidbody = _cachedHero.GetComponent<Rigidbody2D>();
            }
            if (!_cachedHero.isActiveAndEnabled)
                return false;
            if (_cachedHero.m_bOnGround)
                return false;
            if (_cachedHero.m_bOnTerrace)
                return false;
            // While the hero is on a moving terrace, the platform stays visible only if that
            // terrace is this platform.
            if (_cachedHero.m_bOnMoveTerrace)
                return _cachedHero.m_StandTerraceObj == containTerraceObj.collider;
            // While the hero is airborne, the platform appears only when the hero falls at
            // velocity.y ≤ -0.5, unless the hero has just left it, in which case it stays up.
            // Example: rising at 3 hides it, falling at -2 shows it.
            if (!_heroJumpDownFromeContainTerrace)
            {
                if (_cachedHeroRigidbody.velocity.y > -0.5f)
                    return false;
            }
            return true;
        }
    }
    public event Action onChangeHeroStandContainTerraceState;
    /// <summary>
    /// 隱藏攜帶平台
    /// </summary>
	private PriorityData_StrBool _hideContainTerraceVal;
	public PriorityData_StrBool hideContainTerraceVal
	{
		get
		{
            if (_hideContainTerraceVal == null)
            {
                // Created on first access with false as the default at int.MinValue priority; any
                // change re-runs the visibility check.
                Action<bool> tmCheckAndSetShowingContainTerrace = delegate(bool val)
    			{
    				checkAndSetShowingContainTerrace();
    			};
                _hideContainTerraceVal = new PriorityData_StrBool("隱藏攜帶平台",this);
                _hideContainTerraceVal.setData("預設值",int.MinValue, false);
                _hideContainTerraceVal.onChangeVal += tmCheckAndSetShowingContainTerrace;
            }
            return _hideContainTerraceVal;
		}
	}
    /// <summary>
    /// setEnable is called only when the active state differs from the computed one. Callers return
    /// early when _containTerrace is null, because containTerraceObj exists only in that case.
    /// </summary>
    void checkAndSetShowingContainTerrace()
    {
        var tmShowing = showingContainTerrace;
        if (containTerraceObj.CacheGameObject.activeSelf != tmShowing)
            containTerraceObj.setEnable(tmShowing);
    }
    private void OnAwake__ContainTerrace()
    {
        if (_containTerrace == null)
            return;

        // The component is added and given the role and the platform's original parent, then
        // deactivated until the first visibility check.
        containTerraceObj = _containTerrace.gameObject.AddComponent<ContainTerraceObject>();
        containTerraceObj.setTarget(this, _containTerrace.parent);
        containTerraceObj.CacheGameObject.SetActive(false);
        // After the reparenting the platform is no longer a child of the role, which is why
        // OnDestroy__ContainTerrace destroys it explicitly.
        _containTerrace.parent = sceneOwner;
    }
    private void OnEnable__ContainTerrace()
    {
        if (_containTerrace == null)
            return;

        // Enabling re-evaluates visibility, because it depends on the role being active in the
        // hierarchy.
        checkAndSetShowingContainTerrace();
    }
    private void OnDisable__ContainTerrace()
    {
        if (_containTerrace == null)
            return;

        // Disabling re-evaluates visibility against the role's new active state.
        checkAndSetShowingContainTerrace();
    }
    private void OnDestroy__ContainTerrace()
    {
        if (_containTerrace == null)
            return;

        DestroyObject(containTerraceObj.CacheGameObject);
    }
    private void FixedUpdate__ContainTerrace()
    {
        if (_containTerrace == null)
            return;

        // Visibility is recomputed every physics step, because it follows the hero's motion.
        checkAndSetShowingContainTerrace();

        //檢查Hero是否站在我攜帶的平台上
        if (_cachedHero != null)
        {
            // heroStandContainTerrace flips only on a change, so the event fires once per
            // transition. Stepping on also sets the jump-down flag, which keeps the platform
            // visible after the hero leaves it.
            if (heroStandContainTerrace != (_cachedHero.m_StandTerraceObj != null && _cachedHero.m_StandTerraceObj == containTerraceObj.collider))
            {
                heroStandContainTerrace = !heroStandContainTerrace;

                if (heroStandContainTerrace)
                    _heroJumpDownFromeContainTerrace = true;

                if (onChangeHeroStandContainTerraceState != null)
                    onChangeHeroStandContainTerraceState();
            }
        }
        //英雄離開平台後落地時重置
        if (!heroStandContainTerrace && _heroJumpDownFromeContainTerrace)
        {
            // The flag clears when the hero touches ground or any terrace. It is set only inside
            // the cached-hero block above, so _cachedHero is assigned whenever this runs.
            if (_cachedHero.m_bOnGround ||_cachedHero.m_bOnTerrace ||_cachedHero.m_bOnMoveTerrace )
                _heroJumpDownFromeContainTerrace = false;
        }
    }
    #endregion

    #region 地面

    #region 摩擦力
    /// <summary>
    /// Sets the friction of the main ground collider. Negative values are clamped to 0.
    /// </summary>
    public void setFriction(float friction)
    {
        if (_hitGroundCollider == null)
            return;

        if (friction < 0f)
            friction = 0f;

        // When the current material already has this friction, nothing is allocated.
        if (_hitGroundCollider.sharedMaterial != null && _hitGroundCollider.sharedMaterial.friction == friction)
            return;

        // A new material is made for each change and is assigned only to this collider.
        var tmMaterial2D = new PhysicsMaterial2D();
        tmMaterial2D.friction = friction;

        _hitGroundCollider.sharedMaterial = tmMaterial2D;
    }
    private PhysicsMaterial2D _orgHitGroundMaterial;
    /// <summary>
    /// Restores the material that was captured when the view collider was last set up.
    /// </summary>
    public void setOrgFriction()
    {
        if (_hitGroundCollider == null)
            return;

        _hitGroundCollider.sharedMaterial = _orgHitGroundMaterial;
    }
    #endregion

    #endregion

    #region HitGround
    /// <summary>
    /// Box collider of the current view; it is resized and used for collision-ignore checks and
    /// friction.
    /// </summary>
    private BoxCollider2D _hitGroundCollider;
    /// <summary>
    /// Trigger added to the role itself that reaches 0.2 below the view collider; a surface must
    /// still touch it to count as floor.
    /// </summary>
    private BoxCollider2D _biggerHitGroundCollider;
    /// <summary>
    /// Child trigger inset inside the view collider; ground entering it means the role has sunk in.
    /// </summary>
    private ColliderEventControl _smallerHitGroundCollider;
    private bool _smallerColliderIsEnterGround;
    private Vector3 _addPosWhenEnterGround;
    /// <summary>
    /// Grounded state as seen by callers.
    /// </summary>
    public override bool atGround {
        get { 
            // A floor object destroyed while stood on compares equal to null in Unity, so the
            // stale state is cleared here as well as in FixedUpdate__Ground.
            if (_atGround && floorObj == null)
                setAtGroundIsNull();

            // Flying roles report not grounded, even though _atGround may still be true
            // underneath.
            if (isFlying)
                return false;

            return _atGround; 
        }
    }
    public override bool atSky { get { return !atGround; } }
    private float _lastX;
    
    public event Action onAtGround;
    public event Action onAtSky;

    public GameObject floorObj { get; private set; }
    public bool floorObjIsTerrace { get; private set; }
    public bool floorObjIsMoveTerrace { get; private set; }
    public Collider2D floorObjCollider { get; private set; }
    public Rect floorTerraceRect { get; private set; }
    private class BigColliderHitObjData
    {
        public GameObject floorObj;
        public Collider2D floorCollider;
        public bool floorObjIsTerrace;
        public bool floorObjIsMoveTerrace;
        public BigColliderHitObjData(GameObject floorObj, Collider2D floorCollider, bool floorObjIsTerrace, bool floorObjIsMoveTerrace)
        {
            this.floorObj = floorObj;
            this.floorCollider = floorCollider;
            this.floorObjIsTerrace = floorObjIsTerrace;
            this.floorObjIsMoveTerrace = floorObjIsMoveTerrace;
        }
    }

    private bool _atGround;

    private void setAtGroundIsNull()
    {
        setAtGround(null, null, false, false);
    }
    private void setAtGround(GameObject floorObj, Collider2D floorCollider, bool floorObjIsTerrace, bool floorObjIsMoveTerrace)
    {
        if (isBackgroundRole)
            return;

        var tmOrgFloorObj = this.floorObj;

        this.floorObj = floorObj;
        this.floorObjIsTerrace = floorObjIsTerrace;
        this.floorObjIsMoveTerrace = floorObjIsMoveTerrace;

        floorObjCollider = floorCollider;
        // The terrace rect is taken from the collider cast to BoxCollider2D.
        floorTerraceRect = ColliderUtility.GetColliderRect(floorCollider as BoxCollider2D);

        // Floor fields are updated on every call, so switching directly between floors keeps them
        // current. The grounded flag and the events change only on a real transition: onAtSky when
        // leaving, onAtGround when landing.
        if (_atGround == (floorObj != null))
            return;

        var tmOldAtGround = _atGround;

        _atGround = (floorObj != null);
        _logAtGround = floorObj;

        if(tmOldAtGround && floorObj == null)
        {
            if (onAtSky != null)
                onAtSky();
        }
        else if(!tmOldAtGround && floorObj != null)
        {
            if (onAtGround != null)
                onAtGround();
        }
    }

    [SerializeField]
    private GameObject _logAtGround;

    /// <summary>
    /// Entering ground starts the upward push from zero; FixedUpdate__Ground applies it.
    /// </summary>
    private void _smallerHitGroundCollider_onTriggerEnter_ground(ColliderHitGameObjEvent hitEvent)
    {
        _smallerColliderIsEnterGround = true;
        _addPosWhenEnterGround = Vector3.zero;
    }
    /// <summary>
    /// The push stops as soon as the inner trigger is clear of ground.
    /// </summary>
    private void _smallerHitGroundCollider_onTriggerExit_ground(ColliderHitGameObjEvent hitEvent)
    {
        _smallerColliderIsEnterGround = false;
    }

    #region 地面2

    #region 測試

    void OnEnable__Ground()
    {
        if (isBackgroundRole)
            return;

        // View changes rebuild the ground colliders through BaseRoleControl_onChangeView.
        this.onChangeView += BaseRoleControl_onChangeView;

        
        // Moving-terrace contacts use the same handler as static terraces, so they are recorded
        // with isMoveTerrace false.
        viewColliderCtrlProxy.onTriggerEnter_moveTerrace += this.NewMonsterControl_onTriggerEnter_terrace;
        viewColliderCtrlProxy.onTriggerEnter_terrace += this.NewMonsterControl_onTriggerEnter_terrace;
        viewColliderCtrlProxy.onTriggerEnter_ground += this.NewMonsterControl_onTriggerEnter_ground;

        viewColliderCtrlProxy.onTriggerExit_terrace += this.NewMonsterControl_onTriggerExit_terrace;
        viewColliderCtrlProxy.onTriggerExit_moveTerrace += this.NewMonsterControl_onTriggerExit_terrace;
        viewColliderCtrlProxy.onTriggerExit_ground += this.NewMonsterControl_onTriggerExit_ground;

        // Called with null so the colliders for the current view are built at once.
        BaseRoleControl_onChangeView(null);
    }

    void OnDisable__Ground()
    {
        if (isBackgroundRole)
            return;

        viewColliderCtrlProxy.onTriggerEnter_moveTerrace -= this.NewMonsterControl_onTriggerEnter_terrace;
        viewColliderCtrlProxy.onTriggerEnter_terrace -= this.NewMonsterControl_onTriggerEnter_terrace;
        viewColliderCtrlProxy.onTriggerEnter_ground -= this.NewMonsterControl_onTriggerEnter_ground;

        viewColliderCtrlProxy.onTriggerExit_terrace -= this.NewMonsterControl_onTriggerExit_terrace;
        viewColliderCtrlProxy.onTriggerExit_moveTerrace -= this.NewMonsterControl_onTriggerExit_terrace;
        viewColliderCtrlProxy.onTriggerExit_ground -= this.NewMonsterControl_onTriggerExit_ground;

        this.onChangeView -= BaseRoleControl_onChangeView;
    }


    void BaseRoleControl_onChangeView(ColliderEventControl oldView)
    {
        if (viewColliderCtrlProxy.control == null)
            return;
        if (isBackgroundRole)
            return;

        // The view's box collider becomes the main ground collider, and its material is saved for
        // setOrgFriction.
        _hitGroundCollider = viewColliderCtrlProxy.control.GetComponent<BoxCollider2D>();
        _orgHitGroundMaterial = _hitGroundCollider.sharedMaterial;
		Vector2 tmSize = _hitGroundCollider.size; 
        // The size is clamped so the inner trigger keeps at least 0.1 on each side. Example: a 0.5
        // by 0.3 view box becomes 0.66 by 0.4; the bigger trigger is then 0.66 by 0.6 and the
        // inner one 0.36 by 0.1.
        const float _MinGroundColliderSizeX = 0.66f;
        if (tmSize.x < _MinGroundColliderSizeX)
            tmSize.x = _MinGroundColliderSizeX;
        if (tmSize.x + BiggerSize.x < 0.2f)
            tmSize.x = 0.2f- BiggerSize.x;
        if (tmSize.x < SmallerSize.x + 0.1f)
            tmSize.x = SmallerSize.x + 0.1f;
        if (tmSize.y < SmallerSize.y + 0.1f)
            tmSize.y = SmallerSize.y + 0.1f;
		_hitGroundCollider.size = tmSize;

        // The triggers built for the previous view are removed, and the handlers are unsubscribed
        // first, so triggers and subscriptions do not pile up across view changes.
        if (_biggerHitGroundCollider != null)
            Destroy(_biggerHitGroundCollider);
        if (_smallerHitGroundCollider != null)
        {
            _smallerHitGroundCollider.onTriggerEnter_ground -= _smallerHitGroundCollider_onTriggerEnter_ground;
            _smallerHitGroundCollider.onTriggerExit_ground -= _smallerHitGroundCollider_onTriggerExit_ground;
            Destroy(_smallerHitGroundCollider.CacheGameObject);
            _smallerColliderIsEnterGround = false;
        }

        _biggerHitGroundCollider = CacheGameObject.AddComponent<BoxCollider2D>();
        // The offset drops by half of the added height, so the top edge matches the main collider
        // and all 0.2 of extra height hangs below it.
        _biggerHitGroundCollider.offset = new Vector2(_hitGroundCollider.offset.x, _hitGroundCollider.offset.y - BiggerSize.y * 0.5f);
        _biggerHitGroundCollider.size = new Vector2(_hitGroundCollider.size.x + BiggerSize.x, _hitGroundCollider.size.y + BiggerSize.y);
        _biggerHitGroundCollider.isTrigger = true;


        BoxCollider2D tmBoxCollider;
        // The inner trigger shares the main collider's centre and is smaller by SmallerSize on
        // each axis.
        _smallerHitGroundCollider = ColliderEventControl.Create<BoxCollider2D>(CacheTransform, "SmallerHitGroundCollider", out tmBoxCollider);
        _smallerHitGroundCollider.CacheGameObject.layer = 18;
        tmBoxCollider.offset = new Vector2(_hitGroundCollider.offset.x,_hitGroundCollider.offset.y);
        tmBoxCollider.size = new Vector2(_hitGroundCollider.size.x - SmallerSize.x, _hitGroundCollider.size.y - SmallerSize.y);
        tmBoxCollider.isTrigger = true;

        _smallerHitGroundCollider.onTriggerEnter_ground += _smallerHitGroundCollider_onTriggerEnter_ground;
        _smallerHitGroundCollider.onTriggerExit_ground += _smallerHitGroundCollider_onTriggerExit_ground;
    }
	#endregion

	#endregion

	void FixedUpdate__Ground()
    {
        if (isBackgroundRole)
            return;

        // Clears the grounded state when the floor object has been destroyed.
        if (_atGround && floorObj == null)
            setAtGroundIsNull();
        
        if (_smallerColliderIsEnterGround)
        {
            // While the inner trigger overlaps ground, the role is lifted each step by an amount
            // that starts at 0.1 and grows by 0.1 until it reaches about 2. The total rise goes
            // 0.1, 0.3, 0.6 and so on until the overlap ends.
            if(_addPosWhenEnterGround.y < 2f)
                _addPosWhenEnterGround.y += 0.1f;

            CacheTransform.position += _addPosWhenEnterGround;
        }
	}

    void NewMonsterControl_onTriggerEnter_terrace(ColliderHitGameObjEvent hitEvent)
    {
        NewMonsterControl_onTriggerEnter(false, hitEvent);
    }
    void NewMonsterControl_onTriggerEnter(bool isMoveTerrace, ColliderHitGameObjEvent hitEvent)
    {
        // Contacts without collision data are ignored, because side detection needs contact
        // normals.
        if (hitEvent.hitTargetCollision == null)
            return;
        if (isBackgroundRole)
            return;
        // A rising role does not land on terraces.
        if (velocity.y > 0f)
            return;
        if (floorObj == hitEvent.hitTargetGo)
            return;

        // A hit from the side, rather than from above, is not a landing.
        if (CheckHitTargetSide(hitEvent,velocity))
            return;


        // Colliders set to ignore the main ground collider cannot become floor.
        if (Physics2D.GetIgnoreCollision(hitEvent.hitTargetCollider,_hitGroundCollider))
            return;
        // The terrace must still touch the bigger trigger, so brief grazes do not count.
        if (!hitEvent.hitTargetCollider.IsTouching(_biggerHitGroundCollider))
            return;

        setAtGround(hitEvent.hitTargetGo, hitEvent.hitTargetCollider, !isMoveTerrace, isMoveTerrace);
    }
    
    void NewMonsterControl_onTriggerEnter_ground(ColliderHitGameObjEvent hitEvent)
    {
        if (isBackgroundRole)
            return;
        if (floorObjCollider == hitEvent.hitTargetCollider)
            return;
        // Objects whose name starts with "wall" are never taken as ground. Unlike terraces, ground
        // is accepted here whatever the vertical velocity.
        if (hitEvent.hitTargetGo.name.Length >= 4 && hitEvent.hitTargetGo.name.Substring(0, 4) == "wall")
            return;

        if (!hitEvent.hitTargetCollider.IsTouching(_biggerHitGroundCollider))
            return;

        setAtGround(hitEvent.hitTargetGo, hitEvent.hitTargetCollider, false, false);
    }


    void NewMonsterControl_onTriggerExit_terrace(ColliderHitGameObjEvent hitEvent)
    {
        // Leaving is ignored while the surface still touches the bigger trigger. Only the collider
        // recorded as the current floor clears the grounded state.
        if (hitEvent.hitTargetCollider.IsTouching(_biggerHitGroundCollider))
            return;

        if (floorObj == null)
            return;

        if (isBackgroundRole)
            return;
        

        if (floorObj != hitEvent.hitTargetGo)
            return;

        if (hitEvent.hitTargetCollider == floorObjCollider)
        {
            setAtGroundIsNull();
        }
    }

    void NewMonsterControl_onTriggerExit_ground(ColliderHitGameObjEvent hitEvent)
    {
        // Same rule as for terraces: the role leaves only while the bigger trigger is clear of the
        // current floor collider, and "wall" objects are skipped.
        if (hitEvent.hitTargetCollider.IsTouching(_biggerHitGroundCollider))
            return;

        if (floorObj == null)
            return;

        if (isBackgroundRole)
            return;

        if (floorObjCollider != hitEvent.hitTargetCollider)
            return;
        if (hitEvent.hitTargetGo.name.Length >= 4 && hitEvent.hitTargetGo.name.Substring(0, 4) == "wall")
            return;

        if (hitEvent.hitTargetGo == floorObj)
            setAtGroundIsNull();
    }

	public static bool CheckHitTargetSide(ColliderHitGameObjEvent hitEvent, Vector2 nowVelocity)
	{
        if (hitEvent.hitTargetCollision == null)
            return false;
        if (hitEvent.hitTargetCollision.contacts == null || hitEvent.hitTargetCollision.contacts.Length == 0)
            return false;

		// Only the first contact normal is used. A normal with |x| of 0.9 or more is a side hit;
		// for example (0.95, 0.31) is a side hit and (0.3, 0.95) is not. No collision data or no
		// contacts gives false.
		var tmNormal = hitEvent.hitTargetCollision.contacts[0].normal;
		if(tmNormal.x >= 0.9f)
			return true;
		if(tmNormal.x <= -0.9f)
			return true;

		return false;
	}
	#endregion

    #region 穿越地板
    /// <summary>
    /// 暫時測試用
    /// </summary>
    public PriorityData_StrBool ignoreTerraceVal
    {
        get
        {
            if (_ignoreTerraceVal == null)
            {
                // Default false at int.MinValue priority; while true, FixedUpdate__HitTerrace
                // holds the original layer.
                _ignoreTerraceVal = new PriorityData_StrBool("忽略所有平台", this);
                _ignoreTerraceVal.setData("預設值", int.MinValue, false);
            }
            return _ignoreTerraceVal;
        }
    }

    public void ignoreOneTerrace(BoxCollider2D targetTerrace)
    {
        if (isBackgroundRole)
            return;

        // Only one terrace is ignored at a time; a new target replaces the old one.
        if (_ignoreTerraceTarget == targetTerrace)
            return;

        _ignoreTerraceTarget = targetTerrace;
    }
    private BoxCollider2D _ignoreTerraceTarget;

    /// <summary>
    /// Layer captured in Start and restored whenever terraces should not stop the role.
    /// </summary>
    private int _orgLayer;
    private bool _hadAddHitEvent;
    private PriorityData_StrBool _ignoreTerraceVal;
    #endregion

    #region 地板碰撞層
    void Start__HitTerrace()
    {
        _orgLayer = CacheGameObject.layer;
    }

    void OnEnable__HitTerrace()
    {
        viewColliderCtrlProxy.onTriggerEnter_terrace += onTerraceEnter__HitTerrace;
        viewColliderCtrlProxy.onTriggerEnter_moveTerrace += onTerraceEnter__HitTerrace;
    }

    void OnDisable__HitTerrace()
    {
        viewColliderCtrlProxy.onTriggerEnter_terrace -= onTerraceEnter__HitTerrace;
        viewColliderCtrlProxy.onTriggerEnter_moveTerrace -= onTerraceEnter__HitTerrace;
    }

    private void onTerraceEnter__HitTerrace(ColliderHitGameObjEvent hitEvent)
    {
        // A side hit marks that terrace as the single ignored terrace. A non-box collider casts to
        // null and clears any ignored terrace instead.
        if(CheckHitTargetSide(hitEvent, velocity))
            ignoreOneTerrace(hitEvent.hitTargetCollider as BoxCollider2D);
    }


    private void FixedUpdate__HitTerrace()
    {
        if (isBackgroundRole)
            return;

        // The first rule that matches wins: flying, ignoring all terraces, or overlapping the
        // single ignored terrace keeps the original layer. In the air, rising keeps it and falling
        // or resting switches to _NpcHitTerraceLayerVal. On a terrace the role uses
        // _NpcHitTerraceLayerVal; on plain ground it uses the original layer.
        if (isFlying || ignoreTerraceVal.getDataByMaxPriority())
        {
            if (CacheGameObject.layer != _orgLayer)
                CacheGameObject.layer = _orgLayer;
            return;
        }

        //處理暫時忽略的單一平台
        if (_ignoreTerraceTarget != null)
        {
            // The ignored terrace is released once it no longer touches the bigger trigger within
            // the 0.5 margin; the remaining rules then run in the same step.
            if (ColliderUtility.CheckTouchByRect(_ignoreTerraceTarget, _biggerHitGroundCollider, 0.5f))
            {
                if (CacheGameObject.layer != _orgLayer)
                    CacheGameObject.layer = _orgLayer;
                return;                
            }
            else
            {
                _ignoreTerraceTarget = null;
            }
        }

        //在天空上的時候
        if (atSky)
        {
            if (velocity.y > 0f) {
                if (CacheGameObject.layer != _orgLayer)
                    CacheGameObject.layer = _orgLayer;
            } else {
                if (CacheGameObject.layer != _NpcHitTerraceLayerVal)
                    CacheGameObject.layer = _NpcHitTerraceLayerVal;
            }

            return;
        }
        //在地板陸地上的時候
        if (atGround && floorObjIsTerrace)
        {
            if (CacheGameObject.layer != _NpcHitTerraceLayerVal)
                CacheGameObject.layer = _NpcHitTerraceLayerVal;
            return;
        }
        //在地面上的時候
        if (atGround && !floorObjIsTerrace)
        {
            if (CacheGameObject.layer != _orgLayer)
                CacheGameObject.layer = _orgLayer;
            return;
        }
    }
    #endregion

}
