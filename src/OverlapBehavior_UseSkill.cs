/*
 * Casts a skill repeatedly while the player stands in the object's trigger. Enter and exit events
 * flip _userOverlaping, and each update executes the skill whenever it reports it can run, after
 * copying the parsed attack values to the control. The static parser reads the param for this
 * class and for InteractiveResult_UseSkill.
 */
using UnityEngine;

public class OverlapBehavior_UseSkill : BaseInteractiveBehavior {

    private BaseBattleSkillData _skill;
    private int _atk;
    private int _matk;
    private bool _userOverlaping;

    //=========================================================================

    protected override void _onInited() {
        base._onInited();
        ParseSkillIDParamGroup(_control, _param, out _skill, out _atk, out _matk);
        if (_skill == null) {
            setHadError("取得技能失敗：" + _param);
        }
    }

    protected override void _onEnable() {
        _control.viewColliderCtrlProxy.onTriggerEnter_player += _control_onPlayerEnterTrigger;
        _control.viewColliderCtrlProxy.onTriggerExit_player += _control_onPlayerExitTrigger;
        // Puts the object on the player-only hit layer at priority 0 so the player trigger events
        // fire; the entry is removed on disable.
        _control.layerVal.setData("OverlapBehavior_UseSkill 需求", 0, GameLayerEnum.JustHitPlayer);
    }

    protected override void _onDisable() {
        _control.viewColliderCtrlProxy.onTriggerEnter_player -= _control_onPlayerEnterTrigger;
        _control.viewColliderCtrlProxy.onTriggerExit_player -= _control_onPlayerExitTrigger;
        _control.layerVal.removeData("OverlapBehavior_UseSkill 需求");
        // Reset here so that a re-enable does not cast before a new enter event arrives.
        _userOverlaping = false;
    }

    protected override void _onUpdate() {
        // checkNowCanExecute gates the repeat, so how often the skill is cast depends on the
        // skill's own check.
        if (_userOverlaping && _skill != null && _skill.checkNowCanExecute(false)) {
            _control.atk = _atk;
            _control.matk = _matk;
            _skill.ExecuteSkill(null);
        }
    }

    private void _control_onPlayerEnterTrigger(ColliderHitHeroEvent evt) {
        _userOverlaping = true;
    }

    private void _control_onPlayerExitTrigger(ColliderHitHeroEvent evt) {
        _userOverlaping = false;
    }

    //=========================================================================

    public static void ParseSkillIDParamGroup(InteractiveControl ctrl, string param, out BaseBattleSkillData skill, out int atk, out int matk) {
		// Expects "skillID,atk,matk", for example "12,30,5"; parts after the third are ignored.
		// Any failure sets skill to null and both values to 0, even when the skill was already
		// built, and logs an error.
		string[] args = param.Split(',');
        if(args.Length < 3) {
            skill = null;
            atk = 0;
            matk = 0;
            Debug.LogError("無法解析互動物件技能參數組:" + param);
            return;
        }

        int skillID;
        if(!int.TryParse(args[0], out skillID)) {
            skill = null;
            atk = 0;
            matk = 0;
            Debug.LogError("無法解析互動物件技能參數組:" + param);
            return;
        } 

        skill = BaseBattleSkillData.Create(ctrl, skillID, 1);

        if (skill == null) {
            skill = null;
            atk = 0;
            matk = 0;
            Debug.LogError("互動物件技能參數無對應技能:" + param);
            return;
        }

        if(!int.TryParse(args[1], out atk)) {
            skill = null;
            atk = 0;
            matk = 0;
            Debug.LogError("互動物件技能參數解析 ATK 失敗:" + param);
            return;
        }  

        if(!int.TryParse(args[2], out matk)) {
            skill = null;
            atk = 0;
            matk = 0;
            Debug.LogError("互動物件技能參數解析 MATK 失敗:" + param);
            return;
        } 
	}
}
