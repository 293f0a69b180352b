/*
 * Brings a role onto a target terrace given as a BoxCollider2D, and calls onEndFunc once the
 * role's floor collider is that target. Fly-only roles hover into a box above the terrace and then
 * land. Walk-only roles step toward it. Jumping roles follow terrace links from SceneTerracesData,
 * aiming at each link's remote terrace in turn and then at the target, and each update choose
 * among walking, jumping up, dropping down and steering in the air. The path is dropped on enable,
 * on a target change, or when no motion could be chosen. CheckCanJumpToTerrace is a static
 * reachability test built from jump and drop figures.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIStep_MoveToTerrace : BaseAIStep<AIStep_MoveToTerrace.Data> {
    public class Data : BaseAIData {
        public System.Action onEndFunc;
        public Data(BoxCollider2D target, System.Action onEndFunc = null) {
            setTarget(target);
            this.onEndFunc = onEndFunc;
        }
        public BoxCollider2D target { get; private set; }
        public GameObject targetGo { get; private set; }
        public Rect targetRect { get; private set; }

        /// <summary>
        /// Null and an unchanged collider are ignored, so targetGo and targetRect are recomputed
        /// only when a different non-null collider arrives.
        /// </summary>
        public void setTarget(BoxCollider2D target) {
            if (target == null) { return; }
            if (this.target == target) { return; }
            this.target = target;
            targetGo = target.gameObject;
            targetRect = MapUtility.GetTerraceRectAtFighting(target);
        }
    }
    /// <summary>
    /// Edge margin: the role aims at least 0.5 inside a rect's x range, and counts as at its own
    /// terrace's edge within 0.5 of it.
    /// </summary>
    private const float _SaveDisX = 0.5f;

    #region 實作

    public override string desc { get { return "走路移動到可以跳上平台的地方"; } }

    #region Move
    private MapObjMotion_Move _moveBehavior;
    private MapObjMotion_JumpUp _jumpUpBehavior;
    private MapObjMotion_JumpDown _jumpDnBehavior;
    private MapObjMotion_OffsetAtSky _offsetAtSkyBehavior;

    private BoxCollider2D _checkSkillHitArea;


    protected override bool _onInited() {
        CreateMotion(roleControl, out _moveBehavior, new MapObjMotion_Move.Data());
        CreateMotion(roleControl, out _jumpUpBehavior, new MapObjMotion_JumpUp.Data());
        CreateMotion(roleControl, out _offsetAtSkyBehavior, new MapObjMotion_OffsetAtSky.Data(false));
        CreateMotion(roleControl, out _jumpDnBehavior, new MapObjMotion_JumpDown.Data());
        return base._onInited();
    }

    protected override MapObjCheckResult _onCheckRequest(System.Text.StringBuilder log) {
        // Standing on the target is allowed without further checks; otherwise the role must be
        // able to jump or fly.
        if (data.targetGo != roleControl.floorObj && !roleControl.canJump && !roleControl.canFly) {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "不會跳不會飛");
        }
        return MapObjCheckResult.Allow;
    }

    protected override bool _onCheckBreak(System.Text.StringBuilder log) {
        if (roleControl.isHurting) {
            return AddBreakLog(log, this, true, "受擊、擊倒狀態");
        }
        if (data.targetGo != roleControl.floorObj && !roleControl.canJump && !roleControl.canFly) {
            return AddBreakLog(log, this, true, "不會跳不會飛");
        }
        return false;
    }
    #endregion

    private bool _havePath;
    private GameObject _pathStartTerraceGo;
    private GameObject _pathTargetTerraceGo;
    private List<TerraceLinkData> _nowTerracePath;
    private TerraceLinkData _nowTeraceLinkData;
    /// <summary>
    /// Starts at -1 so the first advance picks link 0. _nowTargetTerraceRect is the rect currently
    /// aimed at: either a link's remote terrace or the final target.
    /// </summary>
    private int _nowTerracePathIdx;
    private Rect? _nowTargetTerraceRect;

    protected override void _onEnable() {
        // Forces a fresh path search each time the step is enabled.
        _havePath = false;
        base._onEnable();
    }

    protected override void _onFixedUpdate(bool justEnable) {
        #region 到目標地板上會結束
        // While the role stays on the target, motion is cleared and onEndFunc is called on every
        // update.
        if (roleControl.floorObjCollider == data.target) {
            nowMotion = null;
            if (data.onEndFunc != null) { data.onEndFunc(); }
            return;
        }
        #endregion

        Vector3 nowPos = roleControl.CacheTransform.position;
        #region 非跳躍型者，不能飛的直接往左右移動
        // Fly-only roles take off when outside the inset x range of the target or below its top.
        if (!roleControl.canJump && roleControl.canFly) {
            if (!roleControl.isFlying) {
                if (nowPos.x < data.targetRect.xMin + _SaveDisX || nowPos.x > data.targetRect.xMax - _SaveDisX
                    || nowPos.y < data.targetRect.yMax) {
                    roleControl.setFly(true);
                }
            }
        }

        // Any flying role steers into a box over the target, with x in [xMin + 0.5, xMax - 0.5]
        // and y between yMax + 1 and yMax + 4, then lands by turning flight off. For a rect
        // spanning x 10 to 14 with top 2, a role at (9, 1) gets direction (1, 1).
        if (roleControl.isFlying) {
            Vector3 moveDis = Vector3.zero;
            if (data.targetRect.xMin + _SaveDisX > nowPos.x) {
                moveDis.x = 1f;
            } else if (data.targetRect.xMax - _SaveDisX < nowPos.x) {
                moveDis.x = -1f;
            }
            if (data.targetRect.yMax + 1f > nowPos.y) {
                moveDis.y = 1f;
            } else if (data.targetRect.yMax + 4f < nowPos.y) {
                moveDis.y = -1f;
            }
            if (moveDis == Vector3.zero) {
                roleControl.setFly(false);
            } else {
                _moveBehavior.data.setDirection(moveDis);
                nowMotion = _moveBehavior;
            }
            return;
        }
        // Walk-only roles step horizontally: right while left of xMin, otherwise left.
        if (!roleControl.canJump) {
            if (data.targetRect.xMin > nowPos.x) {
                _moveBehavior.data.setDirectionToRightOrLeft(true);
            } else {
                _moveBehavior.data.setDirectionToRightOrLeft(false);
            }
            nowMotion = _moveBehavior;
            return;
        }
        #endregion

        #region 目標地板改變需要重算路徑
        if (data.targetGo != _pathTargetTerraceGo) {
            _havePath = false;
        }
        #endregion

        #region 還沒路徑，找路徑
        // Paths are searched only on the ground. Without terrace data the search is retried on the
        // next update. Reverse links win over normal links when non-empty; if both are empty the
        // path stays null and the role aims straight at the target rect.
        if (!_havePath && roleControl.atGround) {
            SceneTerracesData terracesData = MapUtility.GetNowSceneTerracesData();
            if (terracesData != null) {
                _havePath = true;
                _nowTerracePathIdx = -1;
                _nowTeraceLinkData = null;
                _nowTerracePath = null;
                _pathTargetTerraceGo = data.targetGo;
                List<TerraceLinkData> reverseLinks, normalLinks;
                terracesData.getTerracePath(roleControl.floorObj, data.targetGo, roleControl.jumpVelocity, roleControl.runVelocity, true, out reverseLinks, out normalLinks);
                if (reverseLinks != null && reverseLinks.Count > 0) {
                    _nowTerracePath = reverseLinks;
                } else if (normalLinks != null && normalLinks.Count > 0) {
                    _nowTerracePath = normalLinks;
                }
            }
        }
        #endregion

        #region 目標平台會隨時間推進
        // Advances to the next link when nothing is aimed at yet, no link is current, or the role
        // has landed on the current link's remote terrace. Past the end of the list the aim falls
        // back to data.targetRect.
        if (!_nowTargetTerraceRect.HasValue || _nowTeraceLinkData == null
            || (roleControl.floorObjIsTerrace && roleControl.floorObj == _nowTeraceLinkData.remoteTerrace.terraceGo)) {
            /// 目標平台不存在或跳板結束或地點已經是目標地點
            _nowTeraceLinkData = null;
            _nowTargetTerraceRect = data.targetRect;
            /// 下一個跳板
            if (_havePath && _nowTerracePath != null && _nowTerracePath.Count > 0) {
                _nowTerracePathIdx++;
                if (_nowTerracePathIdx < _nowTerracePath.Count) {
                    _nowTeraceLinkData = _nowTerracePath[_nowTerracePathIdx];
                    _nowTargetTerraceRect = _nowTerracePath[_nowTerracePathIdx].remoteTerrace.rect;
                }
            }
        }
        Rect targetTerRect = _nowTargetTerraceRect.Value;
        #endregion

        bool targetTerIsUp = targetTerRect.yMax > nowPos.y;
        #region 平台在右方
        // Target to the right. In the air the role only steers right. On the ground, dirUp also
        // holds when the gap exceeds half of mathJumpDistance. With mathJumpDistance 6 and a gap
        // of 5, the role walks right. At its terrace's right edge it jumps up. Once the gap is 3
        // or less, it jumps up if the target is higher and otherwise tries to drop.
        if (targetTerRect.xMin > nowPos.x) {
            #region 空中
            if (!roleControl.atGround) {
                _offsetAtSkyBehavior.data.toRight = true;
                nowMotion = _offsetAtSkyBehavior;
                return;
            }
            #endregion

            #region 地板
            bool dirUp = targetTerIsUp || targetTerRect.xMin - nowPos.x > roleControl.mathJumpDistance * 0.5f;
            if (roleControl.floorObjIsTerrace) {
                Rect nowTerRect = roleControl.floorTerraceRect;
                if (nowTerRect.xMax - roleControl.CacheTransform.position.x <= _SaveDisX) {
                    if (dirUp) {
                        /// 走到且往上
                        nowMotion = _jumpUpBehavior;
                        return;
                    } else {
                        /// 走到且要往下
                        if (_jumpDnBehavior.checkRequest() == MapObjCheckResult.Allow) {
                            nowMotion = _jumpDnBehavior;
                            return;
                        }
                    }
                }
            }
            if (targetTerRect.xMin - nowPos.x > roleControl.mathJumpDistance * 0.5f) {
                /// 距離不夠往前走
                _moveBehavior.data.setDirectionToRightOrLeft(true);
                nowMotion = _moveBehavior;
                return;
            } else {
                if (dirUp) {
                    /// 目標在上方
                    nowMotion = _jumpUpBehavior;
                    return;
                } else {
                    /// 往下移動
                    if (_jumpDnBehavior.checkRequest() == MapObjCheckResult.Allow) {
                        nowMotion = _jumpDnBehavior;
                        return;
                    }
                }
            }
            #endregion
        }
        #endregion

        #region 平台在左方
        // Mirror of the right-hand case, using the left edge of the current terrace.
        if (targetTerRect.xMax < nowPos.x) {
            #region 空中
            if (!roleControl.atGround) {
                _offsetAtSkyBehavior.data.toRight = false;
                nowMotion = _offsetAtSkyBehavior;
                return;
            }
            #endregion

            #region 地板
            bool dirUp = targetTerIsUp || nowPos.x - targetTerRect.xMax > roleControl.mathJumpDistance * 0.5f;
            if (roleControl.floorObjIsTerrace) {
                Rect nowTerRect = roleControl.floorTerraceRect;
                if (roleControl.CacheTransform.position.x - nowTerRect.xMin <= _SaveDisX) {
                    if (dirUp) {
                        /// 走到且往上
                        nowMotion = _jumpUpBehavior;
                        return;
                    } else {
                        /// 走到且要往下
                        if (_jumpDnBehavior.checkRequest() == MapObjCheckResult.Allow) {
                            nowMotion = _jumpDnBehavior;
                            return;
                        }
                    }
                }
            }
            if (nowPos.x - targetTerRect.xMax > roleControl.mathJumpDistance * 0.5f) {
                /// 距離不夠往前走
                _moveBehavior.data.setDirectionToRightOrLeft(false);
                nowMotion = _moveBehavior;
                return;
            } else {
                if (dirUp) {
                    /// 目標在上方
                    nowMotion = _jumpUpBehavior;
                    return;
                } else {
                    /// 往下移動
                    if (_jumpDnBehavior.checkRequest() == MapObjCheckResult.Allow) {
                        nowMotion = _jumpDnBehavior;
                        return;
                    }
                }
            }
            #endregion
        }
        #endregion

        // Target overlaps the role horizontally. Going up uses a jump only when the current link
        // needs one; otherwise the path is dropped for a new search.
        if (roleControl.atGround) {
            if (targetTerIsUp) {
                /// 目標在上方
                if (_nowTeraceLinkData != null && _nowTeraceLinkData.needJump) {
                    nowMotion = _jumpUpBehavior;
                    return;
                } else {
                    _havePath = false;
                }
            } else {
                /// 下方有路
                if (_jumpDnBehavior.checkRequest() == MapObjCheckResult.Allow) {
                    nowMotion = _jumpDnBehavior;
                    return;
                }
            }
        }
        // When no motion is active after all branches, the path is searched again on the next
        // grounded update.
        if (nowMotion == null) {
            /// 走不到請求的目標平台，重算路徑
            _havePath = false;
        }
    }

    public static bool CheckCanJumpToTerrace(BoxCollider2D targetTerraceCollider, BaseRoleControl roleControl) {
        // Builds the inputs from the role. Jumping counts only while grounded and able to jump,
        // and the current terrace is passed only when the floor is a terrace.
        return CheckCanJumpToTerrace(targetTerraceCollider, roleControl.dropSpeedData, roleControl.CacheTransform.position.y, (roleControl.atGround && roleControl.canJump), roleControl.runVelocity, roleControl.mathJumpHeight, roleControl.mathJumpDistance, roleControl.floorObjIsTerrace ? roleControl.floorObjCollider as BoxCollider2D : null);
    }

    public static bool CheckCanJumpToTerrace(BoxCollider2D targetTerraceCollider, RigidbodyMathData dropData, float nowWorldPosY, bool canJump, float velocityX, float jumpHeight, float jumpDistance, BoxCollider2D nowTerraceCollider = null) {
        #region 同地板上
        // Quick answers come first. The same terrace is reachable. A higher top is unreachable
        // without a jump, and so is any top above nowWorldPosY + jumpHeight. With no current
        // terrace, or when the two terraces overlap in x, the target counts as reachable.
        if (targetTerraceCollider == nowTerraceCollider) {
            return true;
        }
        #endregion

        Rect targetTerRect = MapUtility.GetTerraceRectAtFighting(targetTerraceCollider);
        #region 目標地板在上方但不會跳
        if (targetTerRect.yMax > nowWorldPosY && !canJump) {
            return false;
        }
        #endregion

        #region 目標在跳躍高度
        if (targetTerRect.yMax > nowWorldPosY + jumpHeight) {
            return false;
        }
        #endregion

        #region 沒有地板直線看得到
        if (nowTerraceCollider == null) {
            return true;
        }
        #endregion

        Rect nowTerRect = MapUtility.GetTerraceRectAtFighting(nowTerraceCollider);
        #region 水平軸是否看的到
        bool xRangeTouch;
        bool isRight;
        if (targetTerRect.xMax < nowTerRect.xMin) {
            xRangeTouch = false;
            isRight = false;
        } else if (nowTerRect.xMax < targetTerRect.xMin) {
            xRangeTouch = false;
            isRight = true;
        } else {
            xRangeTouch = true;
            isRight = false;
        }
        #endregion

        #region 水平軸在範圍內
        if (xRangeTouch) { return true; }
        #endregion

        float startY, endY, needDistX;
        #region 計算跳躍高度水平距離和垂直距離
        if (targetTerRect.yMax >= nowWorldPosY) {
            #region 目標高於原地
            if (canJump) {
                /// 目標高於原地且會跳
                startY = nowWorldPosY + jumpHeight;
                endY = targetTerRect.yMax;
                if (isRight) {
                    needDistX = targetTerRect.xMin - nowTerRect.xMax - jumpDistance * 0.5f;
                } else {
                    needDistX = nowTerRect.xMin - targetTerRect.xMax - jumpDistance * 0.5f;
                }
            } else {
                /// 目標高於原地但不會跳
                startY = targetTerRect.yMax;
                endY = nowWorldPosY;
                if (isRight) {
                    needDistX = targetTerRect.xMin - nowTerRect.xMax;
                } else {
                    needDistX = nowTerRect.xMin - targetTerRect.xMax;
                }
            }
            #endregion
        } else if (canJump) {
            #region 目標低於原地且會跳
            startY = nowWorldPosY + jumpHeight;
            endY = targetTerRect.yMax;
            if (isRight) {
                needDistX = targetTerRect.xMin - nowTerRect.xMax - jumpDistance * 0.5f;
            } else {
                needDistX = nowTerRect.xMin - targetTerRect.xMax - jumpDistance * 0.5f;
            }
            #endregion
        } else {
            #region 目標低於原地但不會跳
            startY = nowWorldPosY;
            endY = targetTerRect.yMax;
            if (isRight) {
                needDistX = targetTerRect.xMin - nowTerRect.xMax;
            } else {
                needDistX = nowTerRect.xMin - targetTerRect.xMax;
            }
            #endregion
        }
        #endregion

        // No remaining gap means reachable, and without drop data the answer is no. Otherwise the
        // test asks whether a fall from startY to endY at velocityX covers needDistX.
        if (needDistX <= 0f) { return true; }
        if (dropData == null) { return false; }
        float distX = dropData.mathDropDistanceX(startY, endY, velocityX);
        return distX >= needDistX;
    }
    #endregion
}
