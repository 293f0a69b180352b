/*
 * Runs one skill as the result of an interaction, parsed from the param string by
 * OverlapBehavior_UseSkill's parser, and ends the result when the skill completes.
 */
using UnityEngine;

public class InteractiveResult_UseSkill : BaseInteractiveResult {

    private BaseBattleSkillData _skill;
    private int _atk;
    private int _matk;

    //=========================================================================

    protected override void _onInited() {
        base._onInited();
        OverlapBehavior_UseSkill.ParseSkillIDParamGroup(_control, _param, out _skill, out _atk, out _matk);
        if (_skill == null) {
            // A bad param leaves _skill null and marks the result as having an error.
            setHadError("取得技能失敗：" + _param);
        }
    }

    //=========================================================================

    protected override void _onExecuteResult(System.Action<BaseInteractiveResult> onEndFunc) {
        // The parsed attack values are written to the control just before the skill runs.
        _control.atk = _atk;
        _control.matk = _matk;

        if (onEndFunc != null) {
            System.Action<BaseBattleSkillData> onSkillComplete = (skill) => {
                onEndFunc(this);
            };
            _skill.ExecuteSkill(onSkillComplete);
        } else {
            _skill.ExecuteSkill(null);
        }
    }

    //=========================================================================
}
