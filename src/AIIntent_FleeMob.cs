/*
 * Drives a fleeing monster on the ground. Init parses "fleeSeconds,leaveDistance" and creates
 * idle, move, jump and sky-offset motions. Each fixed update picks one of those motions from the
 * horizontal gap to the hero and from the arena walls, jumping over the hero when the hero blocks
 * the way. After death, the monster keeps running away for 2 seconds, then fades out and is
 * destroyed.
 */
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>逃跑怪專用意圖</summary>
public class AIIntent_FleeMob : BaseAIIntent {
    /// <summary>
    /// The half-height of the vertical band in which the hero counts as blocking the path.
    /// </summary>
    private const float _CheckJumpAreaY = 1f;
    private const float _RunSecOnDead = 2f;

    #region private param

    /// <summary>跑多久</summary>
    private float _param1_fleeSec;
    /// <summary>離玩家多遠，要轉頭逃走</summary>
    private float _param2_leaveDistance;
    #endregion

    /// <summary>
    /// The time after which the dead monster starts fading; it is set by the onDead handler.
    /// </summary>
    private float _fadeOutTime;

    #region motion
    private MapObjMotion_Idle _idleMotion;
    private MapObjMotion_Move _moveMotion;
    private MapObjMotion_JumpUp _jumpUpMotion;
    private MapObjMotion_OffsetAtSky _offsetMotion;
    #endregion

    #region tmp
    /// <summary>
    /// Whether this tick chose to jump; it is reset every tick.
    /// </summary>
    private bool _tJump;
    #endregion

    #region properity

    /// <summary>執行到這意圖後，幾秒後自動更換其它意圖</summary>
    private static readonly float _TimeOutSec = 1.7014117e+38f;

    /// <summary>
    /// About 1.7e38 seconds, so the timeout never elapses in practice.
    /// </summary>
    public override float timeOutSec { get { return _TimeOutSec; } }

    public override string desc { get { return "逃跑怪專屬意圖"; } }
    #endregion

    #region protected function
    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        if (roleControl.isFlying) {
            return AddRequestLog(log, this, MapObjCheckResult.Fail, "暫不處理飛行逃跑怪");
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
        return false;
    }

    protected override bool _onInited() {
        // Needs at least two comma-separated invariant-culture floats, for example "3,5" means
        // flee for 3 seconds and turn away when the hero is within 5 units; any extra fields are
        // ignored.
        var datas = _param.Split(',');
        if (datas.Length < 2) {
            setHadError("參數輸入錯誤：" + _param);
            return false;
        }
        if (!float.TryParse(datas[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _param1_fleeSec)) {
            setHadError("逃跑時間解析失敗：" + datas[0]);
            return false;
        }
        if (!float.TryParse(datas[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _param2_leaveDistance)) {
            setHadError("離玩家距離解析失敗：" + datas[1]);
            return false;
        }

        // Turns off the shared death behaviour, because this intent handles its own death by
        // running and fading.
        monsterControl.playUniteDeadBehavior = false;
        monsterControl.fleeMobRunAwaySecVal.setData(desc, 0, _param1_fleeSec);
        BaseMapObjMotion<BaseAIData>.CreateMotion<MapObjMotion_Idle>(roleControl, out _idleMotion, null);
        BaseMapObjMotion<MapObjMotion_Move.Data>.CreateMotion<MapObjMotion_Move>(roleControl, out _moveMotion, new MapObjMotion_Move.Data());
        BaseMapObjMotion<MapObjMotion_JumpUp.Data>.CreateMotion<MapObjMotion_JumpUp>(roleControl, out _jumpUpMotion, new MapObjMotion_JumpUp.Data(true, null));
        BaseMapObjMotion<MapObjMotion_OffsetAtSky.Data>.CreateMotion<MapObjMotion_OffsetAtSky>(roleControl, out _offsetMotion, new MapObjMotion_OffsetAtSky.Data(false));
        return base._onInited();
    }

    protected override void _onEnable() {
        // The death handler is attached only while the intent is enabled.
        monsterControl.monsterStatus.onDead += MonsterControl_monsterStatus_onDead;
        base._onEnable();
    }

    protected override void _onDisable() {
        monsterControl.monsterStatus.onDead -= MonsterControl_monsterStatus_onDead;
        base._onDisable();
    }

    protected override void _onFixedUpdate(bool justEnable) {
        if (roleControl.isFlying) {
            return;
        }
        // Dead monsters keep moving below. Fading starts 2 seconds after death, and each tick
        // subtracts deltaTime from the r, g, b and a channels. A full alpha of 1 therefore reaches
        // 0 in about one second, and the monster is then destroyed.
        if (roleControl.isDead) {
            // 死亡淡出
            if (Time.time >= _fadeOutTime) {
                if (roleControl.animCtrl.alpha > 0f) {
                    roleControl.animCtrl.color -= Color.white * Time.deltaTime;
                } else {
                    monsterControl.destroyMonster();
                    return;
                }
            }
        }
        var heroPos = MapUtility.HeroCtrlTrans.position;
        var enmyPos = roleControl.CacheTransform.position;
        bool toRight;
        var disX = enmyPos.x - heroPos.x;
        // disX >= 0 means the monster is right of the hero. A living monster farther than
        // leaveDistance turns to face the hero and idles; otherwise it runs away from the hero. A
        // dead monster always runs away.
        if (disX >= 0) {
            if (roleControl.isDead) {
                toRight = true;
            } else {
                if (disX > _param2_leaveDistance) {
                    roleControl.faceRight = false;
                    roleControl.initiativeMotion = _idleMotion;
                    return;
                }
                toRight = true;
            }
        } else {
            if (roleControl.isDead) {
                toRight = false;
            } else {
                if (-disX > _param2_leaveDistance) {
                    roleControl.faceRight = true;
                    roleControl.initiativeMotion = _idleMotion;
                    return;
                }
                toRight = false;
            }
        }

        #region 牆壁必跑
        var walls = MapUtility.GetFightingWalls();
        // Index 0 is treated as the left wall and index 1 as the right wall, and the block runs
        // only when the left wall is enabled. If the hero is within leaveDistance of a wall and
        // the monster is between the hero and that wall, the monster runs past the hero instead of
        // into the wall. For example, with the left wall's xMax at 0, the hero at 2 and
        // leaveDistance 5: 2 <= 5, so a monster at 1 runs right.
        if (walls != null && walls[0].isEnabled) {
            if (heroPos.x - walls[0].colliderRect.xMax <= _param2_leaveDistance) {
                // 在左牆附近 跑向右邊
                if (disX < 0) {
                    toRight = true;
                }
            } else if (walls[1].colliderRect.xMin - heroPos.x <= _param2_leaveDistance) {
                // 在右牆附近 跑向左邊
                if (disX > 0) {
                    toRight = false;
                }
            }
        }
        #endregion
        _tJump = false;
        // The monster needs to jump only when it runs toward the hero's side.
        if (toRight && disX < 0 || !toRight && disX > 0) {// 要跑的方向有玩家擋住，需要跳
            // It jumps only if the hero is within ±1 unit vertically, the gap is within the role's
            // jump distance, and the jump motion both allows a request and does not break.
            if (heroPos.y <= enmyPos.y + _CheckJumpAreaY && heroPos.y >= enmyPos.y - _CheckJumpAreaY) {
                if (Mathf.Abs(disX) <= roleControl.mathJumpDistance) {// 能跳過去
                    if (_jumpUpMotion.checkRequest(null) == MapObjCheckResult.Allow && !_jumpUpMotion.checkBreak(null)) {// 可以執行跳上動作
                        _tJump = true;
                    }
                }
            }
        }
        // The priority is jump, then sky offset while airborne, then ground movement.
        if (_tJump) {// 跳躍移動
            roleControl.initiativeMotion = _jumpUpMotion;
        } else if (roleControl.atSky) {// 在天上移動
            _offsetMotion.data.toRight = toRight;
            roleControl.initiativeMotion = _offsetMotion;
        } else {// 在地面上移動
            _moveMotion.data.setDirectionToRightOrLeft(toRight);
            roleControl.initiativeMotion = _moveMotion;
        }
    }
    #endregion

    private void MonsterControl_monsterStatus_onDead() {
        // Starts the 2-second delay before fading and makes the corpse unhittable.
        _fadeOutTime = Time.time + _RunSecOnDead;
        monsterControl.setCantHurt(true, desc + "-已陣亡");
    }

}
