/*
 * Makes a role stroll in a loop of three states kept in _state. State 0 picks a random target at a
 * distance between the data's minimum and maximum, with a random sign: on x for walkers, on x and
 * y for flyers. State 1 keeps the move motion until the target is passed or five seconds elapse,
 * mirroring the target when the role meets a fighting wall, the floor, the fly ceiling or the
 * ground. State 2 idles for staySec, then returns to state 0 and calls onMoveEnd. Being hurt
 * breaks the step.
 */
using OBRERIX;
using System.Text;
using UnityEngine;

public class AIStep_Stroll : BaseAIStep<AIStep_Stroll.Data> {
    public class Data : BaseAIData {
        public System.Action onMoveEnd;

        /// <summary>
        /// Each stroll distance comes from Random.Range(min, max) and then has its sign flipped
        /// with even chance.
        /// </summary>
        public float minWalkDistance = 3;
        public float maxWalkDistance = 10;

        public float staySec = 1;

        public Data() {
        }
    }

    const float _WalkTimeOutSec = 5f;

    /// <summary>
    /// Ground probe point one unit below the role, used when a flyer heads downward.
    /// </summary>
    static readonly Vector3 _CheckAtGroundOffset = new Vector3(0, -1, 0);

    /// <summary>
    /// 0 picks a target, 1 moves, 2 stays.
    /// </summary>
    int _state = 0;
    Vector3 _targetPos;
    float _stayEndTime = 0;
    /// <summary>
    /// Stays at -1 until the first target is picked.
    /// </summary>
    float _walkTimeOutTime = -1;

    MapObjMotion_Idle _idleMotion = null;
    MapObjMotion_Move _moveMotion = null;

    public override string desc {
        get {
            return "散步動作";
        }
    }

    protected override bool _onInited() {
        CreateMotion(roleControl, out _idleMotion);
        CreateMotion(roleControl, out _moveMotion
                     , new MapObjMotion_Move.Data());
        return base._onInited();
    }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        return MapObjCheckResult.Allow;
    }

    protected override bool _onCheckBreak(StringBuilder log) {
        //受擊
        if(roleControl.isHurting) {
            return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "受擊、擊倒狀態");
        }
        return false;
    }

    protected override void _onEnable() {
    }

    protected override void _onFixedUpdate(bool justEnable) {
        if(_state == 0) {
            // Flyers pick both axes; a role that neither flies nor walks gets no new target but
            // still enters state 1 with the previous target and direction.
            if(roleControl.isFlying) {
                var t_currPos = roleControl.CacheTransform.position;

                var t_distanceX = UnityEngine.Random.Range(data.minWalkDistance, data.maxWalkDistance);
                // The integer form of Random.Range excludes its maximum, so this returns 0 or 1
                // and flips the sign half the time.
                if(UnityEngine.Random.Range(0, 2) >= 1) {
                    t_distanceX *= -1;
                }

                var t_distanceY = UnityEngine.Random.Range(data.minWalkDistance, data.maxWalkDistance);
                if(UnityEngine.Random.Range(0, 2) >= 1) {
                    t_distanceY *= -1;
                }

                _targetPos.x = t_currPos.x + t_distanceX;
                _targetPos.y = t_currPos.y + t_distanceY;

                _moveMotion.data.setDirection(_targetPos - t_currPos, false);
            }
            else if(roleControl.canWalk) {
                var t_currPosX = roleControl.CacheTransform.position.x;

                var t_distance = UnityEngine.Random.Range(data.minWalkDistance, data.maxWalkDistance);
                if(UnityEngine.Random.Range(0, 2) >= 1) {
                    t_distance *= -1;
                }

                _targetPos.x = t_currPosX + t_distance;

                _moveMotion.data.setDirectionToRightOrLeft(_targetPos.x >= t_currPosX);
            }

            _state = 1;
            // The move gives up after _WalkTimeOutSec (5 s) even if the target was never reached.
            _walkTimeOutTime = Time.time + _WalkTimeOutSec;
            nowMotion = _moveMotion;
        }
        //執行動作
        else if(_state == 1) {
            bool keepWalk = false;


            // After the timeout keepWalk stays false, so the role falls through to the stay state.
            if(Time.time < _walkTimeOutTime) {
                var t_currPos = roleControl.CacheTransform.position;
                var t_direction = _moveMotion.data.getDirection(t_currPos);

                //如果撞牆就切換走路方向
                var t_hitWall = false;
                // Fighting walls count as hit one unit before the role reaches the left wall's
                // right edge or the right wall's left edge, and only while it heads toward that
                // wall.
                var t_middleWalls = MapUtility.GetFightingWalls(false);
                if(t_middleWalls != null) {
                    //左邊牆
                    if(t_currPos.x - 1 <= t_middleWalls[0].colliderRect.xMax
                        && t_direction.x < 0) {
                        t_hitWall = true;
                    }
                    //右邊牆
                    else if(t_currPos.x + 1 >= t_middleWalls[1].colliderRect.xMin
                            && t_direction.x > 0) {
                        t_hitWall = true;
                    }
                }

                //撞牆就反轉方向
                if(t_hitWall) {
                    // Mirrors the target around the current x, e.g. role at 4 with target 1
                    // becomes 7, so the stop test that follows compares against a point on the new
                    // side.
                    _targetPos.x
                        = t_currPos.x - _targetPos.x + t_currPos.x;

                    _moveMotion.data.setDirection(new Vector2(-t_direction.x, t_direction.y), true);
                }

                if(roleControl.isFlying) {
                    var t_hitTop = false;

                    //處理上下不能越過地面

                    //站在地面 往下走 重反轉方向
                    if(roleControl.floorObj != null
                        && roleControl.floorObj.layer == 12
                        && t_direction.y <= 0) {
                        t_hitTop = true;
                    }
                    //飛行高度超過限制 往上走 重反轉方向
                    else if(t_currPos.y >= DataSingleton<MaxFlyHeightManager>.Inst.maxFlyHeight
                            && t_direction.y > 0) {
                        t_hitTop = true;
                    }
                    else
                    //撞地形就反轉方向
                    if(t_direction.y <= 0
                        && MapUtility.CheckAtGround(t_currPos + _CheckAtGroundOffset)) {
                        t_hitTop = true;
                    }
                    //反轉方向的目的是讓物件不要再檢查一次撞牆就切換走路方向就改另一個方向走
                    if(t_hitTop) {
                        // The same mirror on y; returning keeps state 1 and the current motion, so
                        // the next fixed update resumes with the reversed direction.
                        _targetPos.y
                            = t_currPos.y - _targetPos.y + t_currPos.y;

                        _moveMotion.data.setDirection(new Vector2(t_direction.x, -t_direction.y), true);
                        return;
                    }
                    else {
                        // A flyer keeps moving while either axis has not reached its target yet.
                        if(_moveMotion.data.isToRight(t_currPos)) {
                            if(roleControl.CacheTransform.position.x < _targetPos.x) {
                                keepWalk = true;
                            }
                        }
                        else {
                            if(roleControl.CacheTransform.position.x > _targetPos.x) {
                                keepWalk = true;
                            }
                        }

                        if(_moveMotion.data.isToUp(t_currPos)) {
                            if(t_currPos.y < _targetPos.y) {
                                keepWalk = true;
                            }
                        }
                        else {
                            if(t_currPos.y > _targetPos.y) {
                                keepWalk = true;
                            }
                        }
                    }
                }
                else {
                    // A walker checks only x.
                    if(_moveMotion.data.isToRight(t_currPos)) {
                        if(roleControl.CacheTransform.position.x < _targetPos.x) {
                            keepWalk = true;
                        }
                    }
                    else {
                        if(roleControl.CacheTransform.position.x > _targetPos.x) {
                            keepWalk = true;
                        }
                    }
                }
            }

            if(keepWalk) {
                nowMotion = _moveMotion;
                return;
            }

            // Target reached or time ran out, so the role idles until staySec has passed.
            _state = 2;
            _stayEndTime = Time.time + data.staySec;
        }
        //停立
        else if(_state == 2) {
            if(Time.time >= _stayEndTime) {
                // The state is reset before onMoveEnd so the next fixed update picks a new target
                // unless the callback changes course.
                _state = 0;

                if(data.onMoveEnd != null) {
                    data.onMoveEnd();
                }
            }
            else {
                nowMotion = _idleMotion;
            }
        }
    }
}
