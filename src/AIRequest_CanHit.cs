/*
 * Works only on rows whose intent uses a skill. When that skill needs an aim check, init builds a
 * trigger box collider as a child of the role, shaped from the skill's hit-area collider. The
 * request check then allows the row only when the skill is ready and the player's collider can be
 * hit through that box.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 怪物顯示用的 AI 條件：目標在命中範圍內
/// </summary>
public class AIRequest_CanHit : BaseAIRequest
{
	private BaseBattleSkillData _skillData;
	private BoxCollider2D _checkHitCollider;

	public override string desc { get { return "目標在命中範圍內"; } }
	
	protected override bool _onInited ()
	{
		AIIntent_UseSkill intentUseSkill = aiRow.intent as AIIntent_UseSkill;
		if (intentUseSkill == null)
		{
			setHadError("此條件無法設定在非使用技能意圖上", false, true);
			return false;
		}

		_skillData = intentUseSkill.battleSkillData;

		// For a skill that does not need this check, no collider is made, and every request check
		// allows.
		if (_skillData.mainColliderPack.colliderData.needCheckCanHitCollider)
		{
			GameObject checkHitCol = new GameObject("AIRequest_SkillArea_Collider_" + _skillData.skillData.ID);
			_checkHitCollider = checkHitCol.AddComponent<BoxCollider2D>();
			_checkHitCollider.isTrigger = true;

			Transform ccTrans = checkHitCol.transform;
			ccTrans.parent = roleControl.CacheTransform;

			AIStep_MoveToUseSkill.SettingToRefCollider(_skillData.mainColliderPack.checkHitAreaCollider, _checkHitCollider, null, ccTrans);
			checkHitCol.layer = 19;
		}
		else
			Debug.LogWarning("此意圖技能是不需要瞄準的技能！不用加此條件");

		return base._onInited();
    }

    protected override MapObjCheckResult _onCheckRequest (StringBuilder log)
    {
		if (_checkHitCollider == null)
			return MapObjCheckResult.Allow;

		if (MapUtility.HeroCtrlCollider == null)
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "沒有主角碰撞物件");

		if (!_skillData.checkNowCanExecute(false))
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "技能尚未準備好");


        if (!AIStep_MoveToUseSkill.CheckCanExecuteAndHit(monsterControl, _skillData.mainColliderPack.colliderData, MapUtility.HeroCtrlCollider, _checkHitCollider))
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "無法命中");

		return MapObjCheckResult.Allow;
    }
}
