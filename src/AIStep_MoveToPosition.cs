/*
 * Walks or flies a role to Data.targetPos and raises onMoveEnd when it stops. Each fixed update
 * checks the distance to the target and either keeps the move motion, re-aimed at the target, or
 * switches to idle. continueMoving records that choice so the event fires only when the choice
 * changes.
 */
using UnityEngine;
using System.Text;

public class AIStep_MoveToPosition : BaseAIStep<AIStep_MoveToPosition.Data> {
    public class Data : BaseAIData {
        public Vector3 targetPos;
        public System.Action onMoveEnd;
    }
    public bool continueMoving { get; private set; }
    /// <summary>
    /// Per-axis arrival distance: the role counts as arrived once every checked axis is within 0.5.
    /// </summary>
    private const float _Tolerance = 0.5f;

    #region 實作

    public override string desc { get { return "移動到指定點"; } }

    #region Move
    private MapObjMotion_Idle _idleMotion;
    private MapObjMotion_Move _moveMotion;

    protected override bool _onInited() {
        CreateMotion(roleControl, out _idleMotion);
        CreateMotion(roleControl, out _moveMotion, new MapObjMotion_Move.Data());
        return base._onInited();
    }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        return MapObjCheckResult.Allow;
    }

    protected override bool _onCheckBreak(StringBuilder log) {
        if (roleControl.isHurting) {
            return AddBreakLog(log, this, true, "受擊、擊倒狀態");
        }
        return false;
    }

    /// <summary>
    /// Aims the move motion at the target as soon as the step is enabled.
    /// </summary>
    protected override void _onEnable() {
        _moveMotion.data.setDirection(data.targetPos - roleControl.CacheTransform.position);
        base._onEnable();
    }
    #endregion

    protected override void _onFixedUpdate(bool justEnable) {
        bool nowContinueMove = false;
        Vector3 pos = roleControl.CacheTransform.position;

        #region 移動
        // Flying roles must be within tolerance on both x and y. Moving from (0, 0) toward (0.3,
        // 2), x is close enough but y is 2 off, so the role keeps moving. Grounded roles check
        // only x.
        if (roleControl.isFlying) {
            if (data.targetPos.x >= pos.x) {
                if (data.targetPos.x - pos.x > _Tolerance) {
                    nowContinueMove = true;
                } else if (data.targetPos.y >= pos.y) {
                    if (data.targetPos.y - pos.y > _Tolerance) {
                        nowContinueMove = true;
                    }
                } else if (pos.y - data.targetPos.y > _Tolerance) {
                    nowContinueMove = true;
                }
            } else if (pos.x - data.targetPos.x > _Tolerance) {
                nowContinueMove = true;
            } else if (data.targetPos.y >= pos.y) {
                if (data.targetPos.y - pos.y > _Tolerance) {
                    nowContinueMove = true;
                }
            } else if (pos.y - data.targetPos.y > _Tolerance) {
                nowContinueMove = true;
            }
        } else if (data.targetPos.x >= pos.x) {
            if (data.targetPos.x - pos.x > _Tolerance) {
                nowContinueMove = true;
            }
        } else if (pos.x - data.targetPos.x > _Tolerance) {
            nowContinueMove = true;
        }
        if (nowContinueMove) {
            _moveMotion.data.setDirection(data.targetPos - pos);
            nowMotion = _moveMotion;
        } else {
            nowMotion = _idleMotion;
        }
        #endregion

        // onMoveEnd fires only on a change from moving to stopped. If the role is already within
        // tolerance on the first update, continueMoving stays false and no event is raised.
        if (nowContinueMove != continueMoving) {
            continueMoving = nowContinueMove;
            /// 移動結束出事件
            if (!continueMoving && data.onMoveEnd != null) { data.onMoveEnd(); }
        }
    }
    #endregion
}
