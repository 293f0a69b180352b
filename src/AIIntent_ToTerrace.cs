/*
 * Sends a monster up onto a platform in the fighting area. Each request check gathers the
 * candidate platforms, picks one at random, stores it as the target of the single move-to-terrace
 * step and returns that step's own verdict. The fixed update keeps that step current, and the
 * intent finishes when the step's callback fires.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 怪物用的 AI 意圖：跳上平台
/// </summary>
public class AIIntent_ToTerrace : BaseAIIntent
{
	private AIStep_MoveToTerrace _moveToTerraceStep;

	public override float timeOutSec { get { return 5f; } }
	public override string desc { get { return "跳上平台"; } }
	
	protected override bool _onInited ()
	{
		BaseAIStep<AIStep_MoveToTerrace.Data>.CreateStep<AIStep_MoveToTerrace>(aiRow, out _moveToTerraceStep, new AIStep_MoveToTerrace.Data(null,
			onMoveToTerace
			));
		return true;
    }

    protected override MapObjCheckResult _onCheckRequest (StringBuilder log)
	{
		if (roleControl.isDead) 
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色陣亡");

		if (MapUtility.TerracesOnFighting.Count <= 0)
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "戰鬥範圍內沒有任何平台");

		// Candidates leave out the platform the role already stands on. For a role that is not
		// flying, a platform must also pass the jump-reach check, while a flying role accepts
		// every other platform.
		List<BoxCollider2D> canUsedTerraces = new List<BoxCollider2D>();
		float nowPosY = roleControl.CacheTransform.position.y;
		Collider2D floorCollider = roleControl.floorObjCollider; // 目前站立的地板體積

		foreach (TerraceData tData in MapUtility.TerracesOnFighting)
		{
			BoxCollider2D col2D = tData.collider; // 取得體積
			// 判斷站立的物件是同一個
			if (col2D == floorCollider)
				continue;

			if (
				!roleControl.isFlying && // 飛行的話不檢查距離
				!AIStep_MoveToTerrace.CheckCanJumpToTerrace(col2D, roleControl)) // 判斷是否可用跳的上來
				continue;

			// 加入可以挑的平台們
			canUsedTerraces.Add(col2D);
		}

		if (canUsedTerraces.Count == 0)
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "沒有可跳上的平台當目標！");

		// 找隨機一個
		BoxCollider2D randomTerraceCol2D = canUsedTerraces[Random.Range(0, canUsedTerraces.Count)];
		// 設定目標平台
		_moveToTerraceStep.data.setTarget(randomTerraceCol2D);
		AddRequestLog(log, this, MapObjCheckResult.Allow, "目標平台：" + randomTerraceCol2D.name);
		// 回傳 CheckReq 後的結果
		return _moveToTerraceStep.checkRequest(log);
    }
    protected override bool _onCheckBreak(StringBuilder log)
	{
		if (roleControl.isDead) return AddBreakLog(log, this, true, "角色陣亡");

		if (nowStep != null) return nowStep.checkBreak(log);
		
		return AddBreakLog(log, this, true, "沒有步驟在運作，直接中斷");
	}

	protected override void _onFixedUpdate (bool justEnable)
	{
        nowStep = _moveToTerraceStep;
	}

	private void onMoveToTerace ()
	{
		intentFinish();
    }
}
