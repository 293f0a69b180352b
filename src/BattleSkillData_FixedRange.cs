/*
 * Plays the skill's first animation and ends the skill when it finishes, passing on the cancel
 * flag. Each collider event arms that collider's hit data with this skill's data and activates it.
 */
using UnityEngine;

/// <summary>
/// 固定範圍型的傷害.
/// </summary>
public class BattleSkillData_FixedRange : BaseBattleSkillData
{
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
		OnDoCtoEvent(this, attackerEnum, colliderPack);
	}

	/// <summary>
	/// 給其他技能使用的onDoCtoEvent
	/// </summary>
	public static void OnDoCtoEvent(BaseBattleSkillData battleSkillData, HitCollider.AttackerEnum attackerEnum, MapObjColliderPack colliderPack)
	{
		// Takes the skill data and facing from the given skill, so a caller's own data goes into
		// the hit.
		colliderPack.hitData.SetData(colliderPack.hitData.gameObject, colliderPack.colliderData, battleSkillData.skillData,
			attackerEnum, !battleSkillData.owner.faceRight);
		colliderPack.hitData.gameObject.SetActive(true);
	}
	#endregion
}
