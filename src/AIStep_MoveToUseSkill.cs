/*
 * Moves a monster, walking or flying, until its skill's collider can hit a target, then reports
 * readiness through a callback. Data holds the target collider, the skill and two callbacks, and
 * keeps a lazily cached center offset for the target that setTarget clears. On enable, a random
 * aim point is picked and the skill's check-hit area is copied onto the monster's
 * skillTouchCollider, which stays enabled until disable. Each fixed update builds a direction from
 * either the map-wide execute rectangle or the gap between aim point and target center, and
 * reverses x when the role is too close to the target. It then picks an idle, move or sky-offset
 * motion and calls onEndFunc whenever CheckCanExecuteAndHit passes and the role's ground or sky
 * state suits the skill.
 */
using OBRERIX;
using UnityEngine;
using UnityEngine.Rendering;

public class AIStep_MoveToUseSkill : BaseAIStep<AIStep_MoveToUseSkill.Data> {
    public class Data : BaseAIData {
        /// <summary>
        /// Cache behind targetCenterDistance; null means not computed yet, and setTarget sets it
        /// back to null so a new target's offset is computed again.
        /// </summary>
        private Vector2? _targetCenterDistance = null;

        public BaseBattleSkillData skill;
        /// <summary>
        /// 當「移動到可以使用技能」的功能中，因為離目標太近，(若不反轉朝向)則自己會和目標重疊，啟動「一離目標一定距離」所到位置
        /// </summary>
        public System.Action onTargetTooClose;
        public System.Action<bool> onEndFunc;

        public Collider2D target {
            get;
            private set;
        }
        /// <summary>
        /// Offset from the target's transform position to its collider center, computed once per
        /// target with ColliderUtility.GetCenterDistance and reused on every later read.
        /// </summary>
        public Vector2 targetCenterDistance {
            get {
                if(_targetCenterDistance == null) {
                    _targetCenterDistance = ColliderUtility.GetCenterDistance(target);
                }
                return _targetCenterDistance.Value;
            }
        }
        /// <summary>
        /// World center of the target: transform position plus the cached offset, e.g. position
        /// (3,1) with offset (0,0.5) gives (3,1.5); returns Vector2.zero when there is no target
        /// transform.
        /// </summary>
        public Vector2 targetCenterPos {
            get {
                if(targetTrans == null) {
                    return Vector2.zero;
                }
                else {
                    return targetCenterDistance + new Vector2(targetTrans.position.x, targetTrans.position.y);
                }
            }
        }
        public Transform targetTrans {
            get;
            private set;
        }

        public Data(Collider2D target, BaseBattleSkillData skill
                    , System.Action<bool> onEndFunc, System.Action onTargetTooClose) {
            this.target = target;
            this.skill = skill;
            this.onTargetTooClose = onTargetTooClose;
            this.onEndFunc = onEndFunc;

            // target may be null; targetTrans follows it so targetCenterPos and _onFixedUpdate can
            // test for a missing target.
            targetTrans = target == null ? null : target.transform;
        }

        /// <summary>
        /// Reads through skill, so it throws when skill is null; _onCheckRequest rejects a null
        /// skill before the step can be enabled.
        /// </summary>
        public MapObjColliderPack mainColliderPack {
            get {
                return skill.mainColliderPack;
            }
        }

        /// <summary>
        /// Keeps target, targetTrans and the cached offset consistent; without clearing the cache,
        /// targetCenterPos would add the old target's offset to the new target's position.
        /// </summary>
        public void setTarget(Collider2D target) {
            this.target = target;

            targetTrans = target == null ? null : target.transform;
            _targetCenterDistance = null;
        }
    }

    //走路或飛行到可以使用技能的地方

    MapObjMotion_Idle _idleMotion = null;
    MapObjMotion_Move _moveMotion = null;
    MapObjMotion_OffsetAtSky _offsetMotion = null;
    float _enableTime = 0;
    /// <summary>
    /// True when the first hit check, on the third fixed update, failed, meaning the role had to
    /// move; it is passed to onEndFunc.
    /// </summary>
    bool _hadMove = false;
    /// <summary>
    /// Filled in _onCheckRequest from the skill's main collider pack.
    /// </summary>
    SkillColliderData t_mainColliderData = null;
    /// <summary>
    /// Fixed updates since enable; it delays the first hit check until the third call.
    /// </summary>
    int _callFixUpdateCount = 0;
    /// <summary>
    /// Aim offset chosen on enable: random aim point plus the scaled aimArea position, mirrored in
    /// x if the role faced left at that moment.
    /// </summary>
    Vector3 _aimPosition = Vector3.zero;
    /// <summary>
    /// World-space aim point rebuilt every fixed update from _aimPosition, the current facing and
    /// the touch collider's position.
    /// </summary>
    Vector3 _tNowAimPosition = Vector3.zero;
    /// <summary>
    /// Time fraction multiplied by flyVelocity or runVelocity to get the per-frame stopping
    /// tolerance.
    /// </summary>
    float _moveOffsetPreFrameVal = 0;

    public override string desc {
        get {
            return "走路或飛行到可以使用技能的地方";
        }
    }

    /// <summary>
    /// Builds the three motions once; fixed updates switch nowMotion among them instead of creating
    /// new ones.
    /// </summary>
    protected override bool _onInited() {
        CreateMotion(roleControl, out _idleMotion);
        CreateMotion(roleControl, out _moveMotion
                     , new MapObjMotion_Move.Data());
        CreateMotion(roleControl, out _offsetMotion
                     , new MapObjMotion_OffsetAtSky.Data(false));
        return base._onInited();
    }

    protected override MapObjCheckResult _onCheckRequest(System.Text.StringBuilder log) {

        // Fails early because every later member reads data.skill.
        if(data.skill == null) {
            return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "沒指定技能");
        }

        // Caches the collider data; a skill usable only in the sky fails when the role can neither
        // fly nor jump.
        t_mainColliderData = data.skill.mainColliderPack.colliderData;
        //只能在天上使用的技能
        if(!t_mainColliderData.m_bUseAtGround && t_mainColliderData.m_bUseAtSky) {
            //如果角色不能飛也不能跳
            if(!roleControl.canFly && !roleControl.canJump) {
                return BaseMapObjBehavior.AddRequestLog(log, this, MapObjCheckResult.Fail, "技能只能在空中使用，且角色沒有能力到空中！技能：" + data.skill.skillData.ID);
            }
        }

        return MapObjCheckResult.Allow;
    }

    protected override bool _onCheckBreak(System.Text.StringBuilder log) {
        //受擊
        if(roleControl.isHurting) {
            // Being hurt or knocked down breaks the step.
            return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "受擊、擊倒狀態");
        }
        return false;
    }

    protected override void _onEnable() {
        // With targetFrameRate 60 this is 1 / (60 × 0.2) = 1/12 ≈ 0.083, so the tolerance covers
        // about a fifth of a second of movement scaled by frame rate.
        _moveOffsetPreFrameVal = 1 / (Application.targetFrameRate * 0.2f);

        _callFixUpdateCount = 0;
        _enableTime = Time.time;
        // An aim point is chosen and the touch collider set up only when the skill needs a hit
        // check and has a check-hit area collider; otherwise _aimPosition keeps its earlier value,
        // zero at first.
        if(data.mainColliderPack.colliderData.needCheckCanHitCollider
            && data.mainColliderPack.checkHitAreaCollider != null) {
            _aimPosition = data.mainColliderPack.colliderData.getRandomAimPoint();

            // aimArea's position is scaled by the collider transform's lossyScale, e.g. (1,2) with
            // scale (2,1) becomes (2,2), before it is added to the random aim point.
            Vector3 t_offset = data.skill.mainColliderPack.colliderData.aimArea.position;
            var t_lossyScale = data.skill.mainColliderPack.colliderData.CacheTransform.lossyScale;
            t_offset.x *= t_lossyScale.x;
            t_offset.y *= t_lossyScale.y;
            _aimPosition = t_offset + _aimPosition;

            if(!roleControl.faceRight) {
                _aimPosition.x *= -1;
            }

            // Gives the monster's touch collider the skill's hit-area shape so that the IsTouching
            // test in CheckCanExecuteAndHit measures from where the skill would actually hit.
            SettingToRefCollider(data.mainColliderPack.checkHitAreaCollider, monsterControl.skillTouchCollider, null, monsterControl.skillTouchColliderTrans);
            monsterControl.skillTouchCollider.enabled = true;
        }
    }

    /// <summary>
    /// Copies local position, rotation and scale plus box offset and size from refCollider to
    /// setCollider; a null transform argument defaults to that collider's own transform. Only local
    /// values are copied, so both shapes match in the world only when the two transforms sit under
    /// equivalent parents.
    /// </summary>
    public static void SettingToRefCollider(BoxCollider2D refCollider, BoxCollider2D setCollider, Transform refTrans = null, Transform setTrans = null) {
        if(refTrans == null) {
            refTrans = refCollider.transform;
        }
        if(setTrans == null) {
            setTrans = setCollider.transform;
        }
        setTrans.localPosition = refTrans.localPosition;
        setTrans.localRotation = refTrans.localRotation;
        setTrans.localScale = refTrans.localScale;
        setCollider.offset = refCollider.offset;
        setCollider.size = refCollider.size;
    }

    protected override void _onDisable() {
        // Switches off the touch collider that _onEnable enabled for the hit check.
        monsterControl.skillTouchCollider.enabled = false;
    }

    protected override void _onFixedUpdate(bool justEnable) {
        // With no target there is nothing to aim at, so the update logs and does nothing.
        if(data.targetTrans == null) {
            Debug.LogError("沒指定目標！", roleControl);
            return;
        }

        //有使用 data.skill.mainColliderPack.colliderData.rigidbodyAddForce
        //會導致幀數有落差，則檢查是否能攻擊需要跳多幀再判斷
        _callFixUpdateCount++;

        //前2幀還不檢查
        if(_callFixUpdateCount <= 2) {
            return;
        }
        //第3幀開始檢查是否能攻擊
        if(_callFixUpdateCount == 3) {
            // The first real check decides _hadMove: if the skill cannot hit yet, the role has to
            // move before casting.
            _hadMove = !checkCanExecuteAndHit();
        }
        //前幾幀在取消技能技能施放時，HeroCtrl可能會是 null
        if(MapUtility.HeroCtrl == null) {
            return;
        }
        //施放技能時會先暫停重力，檢查此屬性決定是否需要變成飛行
        if(MapUtility.HeroCtrl.m_bOnGround
            || MapUtility.HeroCtrl.m_bOnTerrace
            || MapUtility.HeroCtrl.m_bOnMoveTerrace) {
            //只能在天上施放的技能
            if(!data.skill.mainColliderPack.useAtGround
                && data.skill.mainColliderPack.useAtSky
                && !roleControl.isFlying
                && roleControl.canFly) {
                // Sky-only skill: makes the role fly if it can and isn't flying; the gate above
                // reads MapUtility.HeroCtrl's ground flags, not this role's.
                roleControl.setFly(true);
            }
            //只能在地面施放的技能
            else if(!data.skill.mainColliderPack.useAtSky
                    && data.skill.mainColliderPack.useAtGround) {
                // Ground-only skill: lands the role when it is flying and able to walk.
                if(roleControl.isFlying && roleControl.canWalk) {
                    roleControl.setFly(false);
                }
            }
        }

        // The facing mirror is applied again each frame, then the touch collider's world position
        // is added to get the world point that has to reach the target center.
        _tNowAimPosition = _aimPosition;
        if(!roleControl.faceRight) {
            _tNowAimPosition.x *= -1;
        }
        _tNowAimPosition = monsterControl.skillTouchColliderTrans.position + _tNowAimPosition;

        //計算朝向
        Vector2 t_rolePos = roleControl.CacheTransform.position;
        Vector2 t_direction = Vector2.zero;
        // Map-wide area: each axis gets the distance back into the rectangle, zero when inside,
        // e.g. x = 12 with xMax = 10 gives x = -2.
        if(data.skill.mainColliderPack.colliderData.enableAllMapRangeSkillExecuteArea) {
            var t_rangeRect = data.skill.mainColliderPack.colliderData.allMapRangeSkillExecuteArea;
            //太左
            if(t_rolePos.x < t_rangeRect.xMin) {
                t_direction.x = t_rangeRect.xMin - t_rolePos.x;
            }
            //太右
            else if(t_rolePos.x > t_rangeRect.xMax) {
                t_direction.x = t_rangeRect.xMax - t_rolePos.x;
            }
            else {
                t_direction.x = 0;
            }
            //下
            if(t_rolePos.y < t_rangeRect.yMin) {
                t_direction.y = t_rangeRect.yMin - t_rolePos.y;
            }
            //上
            else if(t_rolePos.y > t_rangeRect.yMax) {
                t_direction.y = t_rangeRect.yMax - t_rolePos.y;
            }
            else {
                t_direction.y = 0;
            }
        }
        else if(data.mainColliderPack.colliderData.needCheckCanHitCollider) {
            // Otherwise the direction runs from the aim point to the target center; with neither
            // option it stays zero.
            t_direction = data.targetCenterPos - (Vector2)_tNowAimPosition;
        }

        //可轉方向且位置會與目標重疊
        if(checkTargetTooClose()) {
            // Role right of the target: x is forced positive so the role backs away and can turn
            // to face the target, unless the spot it would need reaches the right fighting wall,
            // in which case x is reversed again.
            if(roleControl.CacheTransform.position.x >= data.targetCenterPos.x) {
                if(t_direction.x < 0) {
                    t_direction.x *= -1;
                }

                var t_middleWalls = MapUtility.GetFightingWalls(false);
                if(t_middleWalls != null) {

                    // Needed spot = target center x plus the aim distance, e.g. target at 5 with
                    // aim 2 away from the role gives 7; if the right wall's inner edge is at or
                    // left of 7, the role goes the other way.
                    var t_catPosX = data.targetCenterPos.x + Mathf.Abs(_tNowAimPosition.x - roleControl.CacheTransform.position.x);
                    if(t_middleWalls[1].wallTrans.position.x - GameDefine.FightingWallWidthHalf <= t_catPosX) {
                        t_direction.x *= -1;
                    }
                }
            }
            else {
                // Mirror of the case above for a role left of the target, tested against the left
                // wall's inner edge.
                if(t_direction.x > 0) {
                    t_direction.x *= -1;
                }

                var t_middleWalls = MapUtility.GetFightingWalls(false);
                if(t_middleWalls != null) {

                    var t_catPosX = data.targetCenterPos.x - Mathf.Abs(_tNowAimPosition.x - roleControl.CacheTransform.position.x);
                    if(t_middleWalls[0].wallTrans.position.x + GameDefine.FightingWallWidthHalf >= t_catPosX) {
                        t_direction.x *= -1;
                    }
                }
            }

            if(data.onTargetTooClose != null) {
                data.onTargetTooClose();
            }
        }

        //飛行的要拆開判斷xy方向各自是否要繼續走
        if(roleControl.isFlying) {
            //因為每輪程式判斷移動，且不會過度，所以必須考慮一輪的位移
            var t_flyToleranceRangeAppendx = roleControl.flyVelocity * _moveOffsetPreFrameVal;
            if(data.targetCenterPos.x > _tNowAimPosition.x) {
                if(t_direction.x > 0) {
                    if((_tNowAimPosition.x + t_flyToleranceRangeAppendx) > data.targetCenterPos.x) {
                        if(checkCanExecuteAndHit()) {
                            t_direction.x = 0;
                        }
                    }
                }
            }
            else if(data.targetCenterPos.x < _tNowAimPosition.x) {
                if(t_direction.x < 0) {
                    if((_tNowAimPosition.x - t_flyToleranceRangeAppendx) < data.targetCenterPos.x) {
                        if(checkCanExecuteAndHit()) {
                            t_direction.x = 0;
                        }
                    }
                }
            }

            var t_flyToleranceRangeAppendy = roleControl.flyVelocity * _moveOffsetPreFrameVal;
            if(data.targetCenterPos.y > _tNowAimPosition.y) {
                if(t_direction.y > 0) {
                    if((_tNowAimPosition.y + t_flyToleranceRangeAppendy) > data.targetCenterPos.y) {
                        if(checkCanExecuteAndHit()) {
                            t_direction.y = 0;
                        }
                    }
                }
            }
            else if(data.targetCenterPos.y < _tNowAimPosition.y) {
                if(t_direction.y < 0) {
                    if((_tNowAimPosition.y - t_flyToleranceRangeAppendy) < data.targetCenterPos.y) {
                        if(checkCanExecuteAndHit()) {
                            t_direction.y = 0;
                        }
                    }
                }
            }

            // Both axes settled means idle; otherwise the remaining vector steers the move motion.
            if(t_direction == Vector2.zero) {
                nowMotion = _idleMotion;
            }
            else {
                _moveMotion.data.setDirection(t_direction, false);
                nowMotion = _moveMotion;
            }
        }
        else {
            // Walking uses runVelocity for the tolerance and zeroes x without waiting for the hit
            // check; y is not used.
            var t_walkToleranceRangeAppendx = roleControl.runVelocity * _moveOffsetPreFrameVal;
            if(data.targetCenterPos.x > _tNowAimPosition.x) {
                if(t_direction.x > 0) {
                    if((_tNowAimPosition.x + t_walkToleranceRangeAppendx) > data.targetCenterPos.x) {
                        t_direction.x = 0;
                    }
                }
            }
            else if(data.targetCenterPos.x < _tNowAimPosition.x) {
                if(t_direction.x < 0) {
                    if((_tNowAimPosition.x - t_walkToleranceRangeAppendx) < data.targetCenterPos.x) {
                        t_direction.x = 0;
                    }
                }
            }

            // In the air without flying, horizontal moves use the sky-offset motion; on the ground
            // they use the move motion.
            if(t_direction.x == 0) {
                nowMotion = _idleMotion;
            }
            else if(t_direction.x > 0) {
                if(roleControl.atSky) {
                    _offsetMotion.data.toRight = true;
                    nowMotion = _offsetMotion;
                }
                else {
                    _moveMotion.data.setDirectionToRightOrLeft(true);
                    nowMotion = _moveMotion;
                }
            }
            else {
                if(roleControl.atSky) {
                    _offsetMotion.data.toRight = false;
                    nowMotion = _offsetMotion;
                }
                else {
                    _moveMotion.data.setDirectionToRightOrLeft(false);
                    nowMotion = _moveMotion;
                }
            }
        }

        // Checked after the motion is chosen; onEndFunc fires on every fixed update in which the
        // hit check passes and the role's ground or sky state suits the skill.
        if(checkCanExecuteAndHit()) {
            //在空中但技能不能在空中施放，或在地面但技能不能在地面施放，則無法施放
            if(roleControl.atSky && !data.skill.mainColliderPack.colliderData.m_bUseAtSky) {
                return;
            }
            if(roleControl.atGround && !data.skill.mainColliderPack.colliderData.m_bUseAtGround) {
                return;
            }
            if(data.onEndFunc != null) {
                data.onEndFunc(_hadMove);
            }
        }
    }

    //檢查方向轉換使用技能座標是否會與物件重疊
    public bool checkTargetTooClose() {
        //是否有被指定要檢查施放位置與目標是否會重疊
        if(!data.mainColliderPack.colliderData.needCheckCanHitCollider) {
            return false;
        }
        //角色是否能轉方向
        if(!roleControl.canTurnRount) {
            return false;
        }
        // The range is role x ± |aim x − role x|; a target center strictly inside it lies between
        // the role and the aim point's mirror. For example, role at 4 with aim at 6 gives (2,6),
        // and a target at 5 counts as too close.
        var t_roleCenterOffset = roleControl.CacheTransform.position.x;
        //此位置偏移 _tNowAimPosition 多少給範圍
        var t_offsetAbsX = Mathf.Abs(_tNowAimPosition.x - t_roleCenterOffset);
        var t_minX = t_roleCenterOffset - t_offsetAbsX;
        var t_maxX = t_roleCenterOffset + t_offsetAbsX;
        if(data.targetCenterPos.x > t_minX
            && data.targetCenterPos.x < t_maxX) {
            return true;
        }

        return false;
    }

    private bool checkCanExecuteAndHit() {
        // Instance form of the static check, using this step's monster, collider data, target and
        // touch collider.
        return CheckCanExecuteAndHit(monsterControl, data.mainColliderPack.colliderData, data.target, monsterControl.skillTouchCollider);
    }

    /// <summary>
    /// A null target gives false and null collider data gives true. With the map-wide area enabled,
    /// the monster's position must lie inside the rectangle, edges included. With
    /// needCheckCanHitCollider set, the answer is whether target touches checkHitCollider;
    /// otherwise it is true.
    /// </summary>
    public static bool CheckCanExecuteAndHit(NewMonsterControl monsterCtrl, SkillColliderData colliderData, Collider2D target, Collider2D checkHitCollider) {
        if(target == null) {
            return false;
        }
        if(colliderData == null) {
            return true;
        }

        if(colliderData.enableAllMapRangeSkillExecuteArea) {
            Vector3 t_roleOffset = monsterCtrl.CacheTransform.position;

            if(t_roleOffset.x < colliderData.allMapRangeSkillExecuteArea.xMin) {
                return false;
            }
            if(t_roleOffset.x > colliderData.allMapRangeSkillExecuteArea.xMax) {
                return false;
            }
            if(t_roleOffset.y < colliderData.allMapRangeSkillExecuteArea.yMin) {
                return false;
            }
            if(t_roleOffset.y > colliderData.allMapRangeSkillExecuteArea.yMax) {
                return false;
            }
        }

        if(colliderData.needCheckCanHitCollider) {
            // Collider2D.IsTouching reports contacts from the last physics step, so a freshly
            // moved touch collider may not register until a later fixed update.
            return target.IsTouching(checkHitCollider);
        }

        return true;
    }
}
