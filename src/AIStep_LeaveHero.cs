/*
 * Keeps a role a set distance from the hero, then idles facing the hero and raises onLeaved. Each
 * fixed update measures the role's offset from MapUtility.HeroCtrlTrans against the band from
 * minLeaveSpace to maxLeaveSpace. Too close moves the role away, too far moves it closer, and
 * inside the band it waits a short random time before idling. Flying roles use both axes; grounded
 * roles use only the signed x offset, step left or right, and can be redirected near the fighting
 * walls.
 */
using UnityEngine;
using System.Text;

public class AIStep_LeaveHero : BaseAIStep<AIStep_LeaveHero.Data> {
    public class Data : BaseAIData {
        public System.Action onLeaved;

        /// <summary>
        /// Default band: a flying role closer than 6 horizontally and 4 vertically is too close;
        /// one farther than 8 horizontally or 6 vertically is too far.
        /// </summary>
        public Data() { setLeaveSpace(new Vector2(6f, 4f), new Vector2(8f, 6f)); }
        public Vector2 minLeaveSpace { get; private set; }
        public Vector2 maxLeaveSpace { get; private set; }
        public void setLeaveSpace(Vector2 min, Vector2 max) {
            minLeaveSpace = min;
            maxLeaveSpace = max;
        }
    }
    /// <summary>
    /// Upper bound, in seconds, of the random wait between entering the band and switching to idle.
    /// </summary>
    private const float _MaxRandomContinueMoveSec = 0.2f;

    #region 實作

    public override string desc { get { return "離玩家一段距離"; } }

    #region Move
    private MapObjMotion_Idle _idleMotion;
    private MapObjMotion_Move _moveMotion;
    private MapObjMotion_OffsetAtSky _offsetMotion;

    private float _randomStillSec;

    protected override bool _onInited() {
        CreateMotion(roleControl, out _idleMotion);
        CreateMotion(roleControl, out _moveMotion, new MapObjMotion_Move.Data());
        CreateMotion(roleControl, out _offsetMotion, new MapObjMotion_OffsetAtSky.Data(false));
        return base._onInited();
    }

    /// <summary>
    /// Refuses to start while a skill is executing or when no hero is on the field.
    /// </summary>
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        if (roleControl.executingSkillData != null) {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "使用技能中無法移動");
        }
        if (MapUtility.HeroCtrlTrans == null) {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "場上沒有玩家");
        }
        return MapObjCheckResult.Allow;
    }

    protected override bool _onCheckBreak(StringBuilder log) {
        if (MapUtility.HeroCtrlTrans == null) {
            return AddBreakLog(log, this, true, "場上沒有玩家");
        }
        if (roleControl.isHurting) {
            return AddBreakLog(log, this, true, "受擊、擊倒狀態");
        }
        return false;
    }
    #endregion

    /// <summary>
    /// -1 means no wait is running; any other value is the Time.time at which the role entered the
    /// band.
    /// </summary>
    private float _onSpaceTime = -1f;

    protected override void _onFixedUpdate(bool justEnable) {
        Vector3 targetPos = MapUtility.HeroCtrlTrans.position;
        Vector3 nowPos = roleControl.CacheTransform.position;
        #region 移動
        if (roleControl.isFlying) {
            float distance = (roleControl.CacheTransform.position - targetPos).sqrMagnitude;
            float nowSpaceX = Mathf.Abs(targetPos.x - nowPos.x);
            float nowSpaceY = Mathf.Abs(targetPos.y - nowPos.y);
            // Too close only when inside the minimum on both axes: with the defaults, an offset of
            // (5, 3) counts and (7, 3) does not.
            if (nowSpaceX < data.minLeaveSpace.x && nowSpaceY < data.minLeaveSpace.y) {
                _onSpaceTime = -1f;
                Vector3 dis = roleControl.CacheTransform.position - targetPos;
                // Raises the upward part to at least the horizontal distance, so the escape never
                // points downward: an offset of (-3, 1) becomes (-3, 3).
                if (dis.y < Mathf.Abs(dis.x)) {
                    dis.y = Mathf.Abs(dis.x);
                }
                _moveMotion.data.setDirection(dis);
                nowMotion = _moveMotion;
            } else {
                if (nowSpaceX > data.maxLeaveSpace.x || nowSpaceY > data.maxLeaveSpace.y) {
                    _onSpaceTime = -1f;
                    _moveMotion.data.setDirection(targetPos - roleControl.CacheTransform.position);
                    nowMotion = _moveMotion;
                } else {
                    if (_onSpaceTime == -1f) {
                        _onSpaceTime = Time.time;
                        _randomStillSec = Random.Range(0f, _MaxRandomContinueMoveSec);
                    } else if (Time.time - _onSpaceTime >= _randomStillSec) {
                        roleControl.faceRight = roleControl.CacheTransform.position.x < targetPos.x;
                        nowMotion = _idleMotion;
                        if (data.onLeaved != null) { data.onLeaved(); }
                    }
                }
            }
        } else {
            // Positive when the role is right of the hero. leftOrRight true steps right and false
            // steps left. It stays null while waiting in the band, so the current motion carries
            // on.
            float nowSpaceX = roleControl.CacheTransform.position.x - targetPos.x;
            bool? leftOrRight = null;
            if (nowSpaceX >= 0f) {
                bool firstArive = true;
                // Right of the hero: in the band the role waits, then idles facing left. Too close
                // steps further right; too far steps left. The else branch mirrors this.
                if (nowSpaceX >= data.minLeaveSpace.x && nowSpaceX <= data.maxLeaveSpace.x) {
                    if (_onSpaceTime == -1f) {
                        _onSpaceTime = Time.time;
                        _randomStillSec = Random.Range(0f, _MaxRandomContinueMoveSec);
                    } else if (Time.time - _onSpaceTime >= _randomStillSec) {
                        firstArive = false;
                        roleControl.faceRight = false;
                        nowMotion = _idleMotion;
                        if (data.onLeaved != null) { data.onLeaved(); }
                    }
                }
                if (firstArive) {
                    if (nowSpaceX < data.minLeaveSpace.x) {
                        leftOrRight = true;
                    } else if (nowSpaceX > data.maxLeaveSpace.x) {
                        leftOrRight = false;
                    }
                }
            } else {
                bool firstArive = true;
                if (-nowSpaceX >= data.minLeaveSpace.x && -nowSpaceX <= data.maxLeaveSpace.x) {
                    if (_onSpaceTime == -1f) {
                        _onSpaceTime = Time.time;
                        _randomStillSec = Random.Range(0f, _MaxRandomContinueMoveSec);
                    } else if (Time.time - _onSpaceTime >= _randomStillSec) {
                        firstArive = false;
                        roleControl.faceRight = true;
                        nowMotion = _idleMotion;
                        if (data.onLeaved != null) { data.onLeaved(); }
                    }
                }
                if (firstArive) {
                    if (-nowSpaceX < data.minLeaveSpace.x) {
                        leftOrRight = false;
                    } else if (-nowSpaceX > data.maxLeaveSpace.x) {
                        leftOrRight = true;
                    }
                }
            }
            if (leftOrRight.HasValue) {
                FightingWallData[] walls = MapUtility.GetFightingWalls(false);
                if (walls != null) {
                    // The role is sent toward the hero's other side when the hero is near a wall.
                    // With maxLeaveSpace.x 8, a hero at x 3 and walls[0] at x 0 are 3 apart, so a
                    // role left of the hero is pushed right whatever the band chose.
                    if (targetPos.x - walls[0].wallTrans.position.x <= data.maxLeaveSpace.x) {
                        if (nowSpaceX < 0f) {
                            leftOrRight = true;
                        }
                    } else if (walls[1].wallTrans.position.x - targetPos.x <= data.maxLeaveSpace.x) {
                        if (nowSpaceX > 0f) {
                            leftOrRight = false;
                        }
                    }
                }

                _onSpaceTime = -1f;
                _moveMotion.data.setDirectionToRightOrLeft(leftOrRight.Value);
                nowMotion = _moveMotion;
            }
        }
        #endregion
    }
    #endregion
}
