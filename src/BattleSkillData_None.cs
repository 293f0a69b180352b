/*
 * Plays the skill's first animation and ends the skill when it finishes, passing on the cancel
 * flag. Collider events do nothing, so it deals no hits.
 */
using UnityEngine;

/// <summary>
/// 不會做什麼事的技能，用於某些MotinData執行SkillData的實作.
/// </summary>
public class BattleSkillData_None : BaseBattleSkillData {
    #region IBattleSkillData 成員

    protected override void onExecuteSkill()
    {
        playAnim(0, onAnimEnd);
    }

    void onAnimEnd(IAnimationControl ctrl, string animName, bool isCancle)
    {
        endExecute(isCancle);
    }

    protected override void onDoCtoEvent(HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack)
    {
    }
    #endregion
}
