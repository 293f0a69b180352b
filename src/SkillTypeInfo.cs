/*
 * Plain record tying a skill type to its animation count, battle skill class and callback.
 */
using System;

public class SkillTypeInfo
{
    public SkillTypeEnum skillType;
    public int skillAnimCount;
    public Type battleSkillType;
    public Action<BaseBattleSkillData, HitCollider.AttackerEnum, MapObjColliderPack> doCTOFunc;
}
