/*
 * Runs the Cangjie magic-cage boss object. Init parses "delaySeconds,skillNumber" and prepares an
 * idle motion and a skill motion. While enabled, the object is kinematic, does not fall, and
 * follows the hero's centre every tick. It idles until the delay after birth has passed, then
 * becomes unhittable and uses the skill. On death it plays an exit animation and destroys its own
 * object when that animation ends.
 */
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>魔王倉頡用魔法陣牢籠 意圖</summary>
public class AIIntent_MagicCage : BaseAIIntent {
    private const string _CantHurtKey = "倉頡魔法陣牢籠意圖需求";

    private float _delaySecToUseSkill;
    private BaseBattleSkillData _skillData;

    #region properity

    /// <summary>執行到這意圖後，幾秒後自動更換其它意圖</summary>
    private static readonly float _TimeOutSec = 1.7014117e+38f;
    /// <summary>
    /// About 1.7e38 seconds, so the timeout never elapses in practice; the request never fails and
    /// the intent never breaks by itself.
    /// </summary>
    public override float timeOutSec { get { return _TimeOutSec; } }

    public override string desc { get { return "Boss 倉頡魔法陣牢籠意圖"; } }
    #endregion

    #region motion
    private MapObjMotion_Idle _idleMotion;
    private MapObjMotion_UseSkill _skillMotion;

    private PlayAnimParam _deadAnim;// 死亡時的退場動畫
    #endregion

    #region protected function
    protected override bool _onInited() {
        var datas = _param.Split(',');
        if (datas.Length < 2) {
            setHadError("參數輸入錯誤：" + _param);
            return false;
        }
        if (!float.TryParse(datas[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _delaySecToUseSkill)) {
            setHadError("時間解析失敗：" + datas[0]);
            return false;
        }
        int skillNo;
        // The skill number is 1-based, so "3,2" waits 3 seconds after birth and uses the skill at
        // index 1; a number with no matching skill fails init.
        if (!int.TryParse(datas[1], out skillNo)) {
            setHadError("技能順位解析失敗：" + datas[1]);
            return false;
        }
        _skillData = roleControl.getSkillData(skillNo - 1, true);
        if (_skillData == null) {
            setHadError("找不到對應順位的技能：" + datas[1]);
            return false;
        }

        BaseMapObjMotion<BaseAIData>.CreateMotion<MapObjMotion_Idle>(roleControl, out _idleMotion, null);
        BaseMapObjMotion<MapObjMotion_UseSkill.Data>.CreateMotion<MapObjMotion_UseSkill>(roleControl, out _skillMotion, new MapObjMotion_UseSkill.Data(_skillData, null));
        return true;
    }

    protected override MapObjCheckResult _onCheckRequest(StringBuilder log) {
        return MapObjCheckResult.Allow;
    }

    protected override bool _onCheckBreak(StringBuilder log) {
        return false;
    }

    protected override void _onEnable() {
        // The shared death behaviour, falling and physics are turned off while the intent is
        // enabled. _onDisable restores them under the same desc key and sets the death behaviour
        // back to true.
        monsterControl.playUniteDeadBehavior = false;
        monsterControl.applyFallVelocityVal.setData(desc, 0, false);
        roleControl.isKinematicVal.setData(desc, 0, true);
        base._onEnable();
    }

    protected override void _onDisable() {
        monsterControl.playUniteDeadBehavior = true;
        monsterControl.applyFallVelocityVal.removeData(desc);
        roleControl.isKinematicVal.removeData(desc);
        base._onDisable();
    }

    protected override void _onFixedUpdate(bool justEnable) {
        if (roleControl.isDead) {
            // The exit animation parameter is created once and reused on every tick the role is
            // dead.
            if (_deadAnim == null) {
                _deadAnim = new PlayAnimParam(AnimNameEnum.AP110_exit_ondie, onExitAnimEnd);
            }
            // Clears motion and velocity, disables passive control and makes the object
            // unhittable, so nothing interrupts the exit animation.
            roleControl.initiativeMotion = null;
            roleControl.velocity = Vector3.zero;
            roleControl.setEnablePassiveControl(false);
            monsterControl.setCantHurt(true, _CantHurtKey);
            roleControl.animCtrl.playAnimation(_deadAnim);
            return;
        }
        if (MapUtility.HeroCtrlTrans != null) {
            // Pins the cage to the hero's position plus GameDefine.HeroCenterOffset on every tick;
            // nothing moves if there is no hero.
            roleControl.CacheTransform.position = MapUtility.HeroCtrlTrans.position + GameDefine.HeroCenterOffset;
        }
        if (Time.time < roleControl.bornTime + _delaySecToUseSkill) {
            // 待機
            roleControl.initiativeMotion = _idleMotion;
        } else {
            // 使用技能
            roleControl.setEnablePassiveControl(false);
            monsterControl.setCantHurt(true, _CantHurtKey);
            roleControl.initiativeMotion = _skillMotion;
        }
        base._onFixedUpdate(justEnable);
    }
    #endregion

    private void onExitAnimEnd(IAnimationControl ctrl, string animName, bool isCancle) {
        // Runs whether the animation finished or was cancelled.
        UnityEngine.Object.Destroy(roleControl.CacheGameObject);
    }
}
