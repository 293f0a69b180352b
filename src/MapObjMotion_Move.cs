/*
 * Moves a body toward a target point or along a set direction, walking on the ground or flying.
 * Data holds either a target position or a unit direction. Setting a direction clears the target,
 * and getDirection turns a target into a unit vector from the current position. Each fixed update
 * reads the position and direction, then either turns the body around or moves it. Flying bodies
 * get velocity along the direction, with upward speed capped at the max fly height. Walking bodies
 * are pushed toward runVelocity horizontally. A stuck check adds an upward kick after 0.2 seconds
 * without movement.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 走路/飛行 移動行為
/// </summary>
public class MapObjMotion_Move : BaseMapObjMotion<MapObjMotion_Move.Data>
{
    public class Data : BaseAIData
    {
        /// <summary>
        /// 取得方向，會判斷是否有指定位置，有則指定到位置的方向，否則為指定的方向
        /// </summary>
        /// <param name="nowPos"></param>
        /// <returns></returns>
        public Vector2 getDirection(Vector2 nowPos)
        {
            if (targetPos.HasValue)
            {
                // With a target, the direction is recomputed on every call, so it follows the body
                // as it moves. For example, going from (0,0) to (3,4) gives (0.6,0.8).
                return (targetPos.Value - nowPos).normalized;
            }

            return _direction;
        }
        /// <summary>
        /// 指定方向，會清掉目標位置
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="isNormalize"></param>
        public void setDirection(Vector2 direction, bool isNormalize = false)
        {
            // Passing true skips normalization, so the caller must then supply a unit vector,
            // because the flying speed is multiplied by its components.
            if (!isNormalize) { direction.Normalize(); }
            _direction = direction;
            this.targetPos = null;
        }
        /// <summary>
        /// 指定目標位置，方向會自動計算
        /// </summary>
        /// <param name="nowPos"></param>
        /// <param name="targetPos"></param>
        public void setTargetPos(Vector2 nowPos, Vector2 targetPos)
        {
            // Only the target is stored. _direction keeps its previous value and comes back into
            // use once a later setter clears the target.
            this.targetPos = targetPos;
        }

        /// <summary>
        /// 指定往左或往右，會清掉目標位置
        /// </summary>
        /// <param name="isRight"></param>
        public void setDirectionToRightOrLeft(bool isRight)
        {
            _direction = isRight ? RigheDirection : LeftDirection;
            targetPos = null;
        }

        /// <summary>
        /// 判斷指定的座標是否要往右 <para/>
        /// 有目標位置 : 使用目標位置判斷 <para/>
        /// 無目標位置 : 使用方向判斷 <para/>
        /// </summary>
        /// <param name="nowPos"></param>
        /// <returns></returns>
        public bool isToRight(Vector2 nowPos)
        {
            if (targetPos.HasValue)
            {
                return targetPos.Value.x > nowPos.x;
            }
            // A zero x counts as right here and as left in isToLeft, so a purely vertical
            // direction answers true to both. With a target the comparisons are strict, so a
            // target at the same x answers false to both.
            return (_direction.x >= 0) ? true : false;
        }
        /// <summary>
        /// 判斷指定的座標是否要往左 <para/>
        /// 有目標位置 : 使用目標位置判斷 <para/>
        /// 無目標位置 : 使用方向判斷 <para/>
        /// </summary>
        /// <param name="nowPos"></param>
        /// <returns></returns>
        public bool isToLeft(Vector2 nowPos)
        {
            if (targetPos.HasValue)
            {
                return targetPos.Value.x < nowPos.x;
            }
            return (_direction.x <= 0) ? true : false;
        }
        /// <summary>
        /// 判斷指定的座標是否要往上 <para/>
        /// 有目標位置 : 使用目標位置判斷 <para/>
        /// 無目標位置 : 使用方向判斷 <para/>
        /// </summary>
        /// <param name="nowPos"></param>
        /// <returns></returns>
        public bool isToUp(Vector2 nowPos)
        {
            if (targetPos.HasValue)
            {
                return targetPos.Value.y > nowPos.y;
            }
            return (_direction.y >= 0) ? true : false;
        }
        /// <summary>
        /// 判斷指定的座標是否要往下 <para/>
        /// 有目標位置 : 使用目標位置判斷 <para/>
        /// 無目標位置 : 使用方向判斷 <para/>
        /// </summary>
        /// <param name="nowPos"></param>
        /// <returns></returns>
        public bool isToDown(Vector2 nowPos)
        {
            if (targetPos.HasValue)
            {
                return targetPos.Value.y < nowPos.y;
            }
            return (_direction.y <= 0) ? true : false;
        }


        /// <summary>
        /// 移動的目標座標，若為null，則使用方向<para/>
        /// 會在指定方向時清掉
        /// </summary>
        public Vector2? targetPos { get; private set; }
        /// <summary>
        /// Stays at (0,0) until a setter runs, so a fresh Data with no target yields a zero
        /// direction.
        /// </summary>
        private Vector2 _direction;
        /// <summary>
        /// [向右] 向量 <para/>
        /// (1,0)
        /// </summary>
        private static readonly Vector2 RigheDirection = new Vector2(1, 0);
        /// <summary>
        /// [向左] 向量 <para/>
        /// (-1,0)
        /// </summary>
        private static readonly Vector2 LeftDirection = new Vector2(-1, 0);
    }


    public override string desc { get { return "走路或飛行的移動行為"; } }
    
    
    private PlayAnimParam _animParam_fly = new PlayAnimParam(AnimNameEnum.AP011_fly) { loop = true };
    private PlayAnimParam _animParam_walk;
    private PlayAnimParam _animParam_walkBack;
    private Vector3 _lastPosition;
    private float _markTimeSec;
    private Vector3 _tNowPos;
    private Vector2 _tDirection;


    protected override bool _onInited()
    {
        // The walk-back clip exists only for bodies that have it. Leaving the field null makes the
        // walking branch fall back to the normal walk clip.
        if (roleControl.animCtrl.hadAnimationName(AnimNameEnum.AP008_walkback))
        {
            _animParam_walkBack = new PlayAnimParam(AnimNameEnum.AP008_walkback) { loop = true };
        }

        return base._onInited();
    }


    protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
    {
        if (!roleControl.canFly && !roleControl.canWalk)
        {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色不會飛行且無法走路");
        }

        return MapObjCheckResult.Allow;
    }
    protected override bool _onCheckBreak(StringBuilder log)
    {
        if (roleControl.passiveMotionIsBorningMotion)
        {
            return AddBreakLog(log, this, true, "出場中");
        }

        if (!roleControl.canFly && !roleControl.canWalk)
        {
            return AddBreakLog(log, this, true, "角色不會飛行且無法走路");
        }

        if (monsterControl.isGetUping)
        {
            return AddBreakLog(log, this, true, "起身狀態中");
        }

        if (roleControl.isHurting)
        {
            return AddBreakLog(log, this, true, "受擊狀態中");
        }

        if (roleControl.turnRounding)
        {
            return AddBreakLog(log, this, true, "角色正在轉向");
        }

        if (roleControl.executingSkillData != null)
        {
            return AddBreakLog(log, this, true, "使用技能中");
        }

        if (!roleControl.isFlying && !roleControl.atGround)
        {
            return AddBreakLog(log, this, true, "角色沒在飛行且沒站在地面");
        }

        return false;
    }


    protected override void _onEnable()
    {
        // A dead monster uses the run-on-die clip unless it is running away, in which case it
        // walks as when alive. The animName comparison avoids rebuilding the param when the right
        // clip is already set.
        if (monsterControl.isDead)
        {
            if (monsterControl.isRunAway)
            {
                if (_animParam_walk == null || _animParam_walk.animName != AnimNameEnum.AP002_walk.ToString())
                    _animParam_walk = new PlayAnimParam(AnimNameEnum.AP002_walk) { loop = true };
            }
            else
            {
                if (_animParam_walk == null || _animParam_walk.animName != AnimNameEnum.AP108_run_ondie.ToString())
                    _animParam_walk = new PlayAnimParam(AnimNameEnum.AP108_run_ondie) { loop = true };
            }
        }
        else
        {
            if (_animParam_walk == null || _animParam_walk.animName != AnimNameEnum.AP002_walk.ToString())
                _animParam_walk = new PlayAnimParam(AnimNameEnum.AP002_walk) { loop = true };
        }


        base._onEnable();
    }

    protected override void _onFixedUpdate(bool justEnable)
    {
        // 取得當前自身位置，提供給後面的步驟使用
        _tNowPos = roleControl.CacheTransform.position;

        // 取得方向向量
        _tDirection = data.getDirection(_tNowPos);

        // 轉向偵測
        bool isTurning = false;
        // An x of exactly zero matches neither branch, so a purely vertical move never triggers a
        // turn.
        if ((_tDirection.x > 0))
        {
            if (!roleControl.faceRight)
            {
                isTurning = true;
            }
        }
        else if (_tDirection.x < 0)
        {
            if (roleControl.faceRight)
            {
                isTurning = true;
            }
        }
        // A turn takes the whole tick: the facing flips, and movement resumes on the next update.
        // A body that cannot turn skips this and moves anyway while facing the other way.
        if (isTurning && roleControl.canTurnRount)
        {
            roleControl.faceRight = !roleControl.faceRight;
        }
        else
        {
            // 嘗試解除卡頓狀態
            if (_lastPosition == _tNowPos)
            {
                // While the position stays unchanged (Unity's == allows a tiny tolerance), time
                // accumulates. After 0.2 s the body gets a (0, 3) push and the timer restarts; at
                // 0.02 s per fixed step that is about 10 stuck ticks.
                _markTimeSec += Time.deltaTime;
                if (_markTimeSec >= 0.2f)
                {
                    roleControl.addVelocity(new Vector2(0, 3));
                    _markTimeSec = 0;
                }
            }
            else
            {
                _lastPosition = _tNowPos;
                _markTimeSec = 0;
            }


            if (roleControl.isFlying)
            {
                roleControl.animCtrl.playAnimation(_animParam_fly);

                // Vertical speed scales with the direction's y; for direction (0.6, 0.8) and a
                // flyVelocity of 5, that is 4 up and 3 sideways.
                float ty = roleControl.flyVelocity * _tDirection.y;
                // Above the shared max fly height, upward speed is zeroed unless the
                // highest-priority entry of ignoreMaxFlyHeight is true. Level or downward flight
                // is still passed through.
                if (!roleControl.ignoreMaxFlyHeight.getDataByMaxPriority() && (_tNowPos.y > DataSingleton<MaxFlyHeightManager>.Inst.maxFlyHeight) && (ty > 0))
                {
                    ty = 0;
                }

                roleControl.addVelocityB(roleControl.flyVelocity * _tDirection.x, ty);
            }
            else
            {
                // The walk-back clip plays only when the body should turn but cannot, so it
                // visibly moves backwards.
                if (isTurning && !roleControl.canTurnRount && _animParam_walkBack != null)
                {
                    roleControl.animCtrl.playAnimation(_animParam_walkBack);
                }
                else
                {
                    roleControl.animCtrl.playAnimation(_animParam_walk);
                }
                if (_tDirection.x > 0)
                {
                    // Passes the shortfall from runVelocity. With a runVelocity of 4 and an x
                    // speed of 1.5, that is 2.5; at 4 or above, nothing is added.
                    if (roleControl.velocity.x < roleControl.runVelocity)
                    {
                        roleControl.addVelocityB(roleControl.runVelocity - roleControl.velocity.x, 1);
                    }
                }
                else if (_tDirection.x < 0)
                {
                    if (-roleControl.velocity.x < roleControl.runVelocity)
                    {
                        // Mirrors the rightward case. With a runVelocity of 4 and an x speed of
                        // −1, the call gets −4 − (−1) = −3.
                        roleControl.addVelocityB(-roleControl.runVelocity - roleControl.velocity.x, 1);
                    }
                }
            }
        }
    }
}
