/*
 * Casts one skill by wrapping a MapObjMotion_UseSkill. The motion is created on the first request
 * check with the data's skill and an end handler, and the request result is whatever that motion's
 * checkRequest returns. Each fixed update makes it the role's active motion, and when the motion
 * reports its end, onEndFunc is called. Being hurt breaks the step.
 */
using OBRERIX;
using UnityEngine;

public class AIStep_UseSkill : BaseAIStep<AIStep_UseSkill.Data> {
    public class Data : BaseAIData {
        public BaseBattleSkillData skill;
        public System.Action onEndFunc;

        public Data(BaseBattleSkillData skill, System.Action onEndFunc) {
            this.skill = skill;
            this.onEndFunc = onEndFunc;
        }
    }


    MapObjMotion_UseSkill _useSkillBehavior = null;

    public override string desc {
        get {
            return "施放技能";
        }
    }

    protected override MapObjCheckResult _onCheckRequest(System.Text.StringBuilder log) {

        // Created once; a skill placed in data after this first check does not reach the motion.
        if(_useSkillBehavior == null) {
            CreateMotion(roleControl, out _useSkillBehavior
                         , new MapObjMotion_UseSkill.Data(data.skill, onSkillUseEnd));
        }

        return _useSkillBehavior.checkRequest(log);
    }

    protected override bool _onCheckBreak(System.Text.StringBuilder log) {
        //受擊
        if(roleControl.isHurting) {
            return BaseMapObjUpdateBehavior.AddBreakLog(log, this, true, "受擊、擊倒狀態");
        }
        return false;
    }

    protected override void _onFixedUpdate(bool justEnable) {
        // Relies on _onCheckRequest having created the motion.
        nowMotion = _useSkillBehavior;
    }

    void onSkillUseEnd() {
        // Called without a null test, so onEndFunc has to be supplied.
        data.onEndFunc();
    }
}
