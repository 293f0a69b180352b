/*
 * Buff skill: it plays the first animation and ends the run when that animation ends, passing the
 * cancel flag. On the main CTO it creates a buff from the skill data on the monster owner's
 * status.
 */
using UnityEngine;
/// <summary>
///  AddBuff 技能執行
/// </summary>
public class BattleSkillData_AddBuff : BaseBattleSkillData
{
    public BattleSkillData_AddBuff()
        : base()
    {

    }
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
        OnDoCtoEvent(this, attackerEnum, colliderPack);
    }

    public static void OnDoCtoEvent(BaseBattleSkillData battleSkillData, HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack)
    {
        MobBuffFactory.AutoCreateBuff_Mob2Mob(battleSkillData.monsterOwner.monsterStatus, battleSkillData.skillData);
    }

}
