/*
 * Intent that flies the crow straight up, with a 7-second timeout. On enable it lifts the flying
 * height cap under its key and targets the current position with y set to 50; the move step is
 * attached on the next fixed update. Arrival finishes the intent, a break reported by the step
 * breaks it, and disabling restores the cap.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// Boss 三足金烏(小)專用飛上天意圖
/// </summary>
public class AIIntent_BB020_FlyUp : BaseAIIntent
{
	private const string _SetValKey = "Boss 三足金烏(小)飛天意圖需求";
	private AIStep_MoveToPosition _moveStep;

	public override string desc { get { return "Boss 三足金烏(小)專用飛上天意圖"; } }
	public override float timeOutSec { get { return 7f; } }

	protected override bool _onInited()
	{
		BaseAIStep<AIStep_MoveToPosition.Data>.CreateStep<AIStep_MoveToPosition>(aiRow, out _moveStep, new AIStep_MoveToPosition.Data());
		_moveStep.data.onMoveEnd = onMoveEnd;
		return base._onInited();
	}

	protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
	{
		return MapObjCheckResult.Allow;
	}

	protected override bool _onCheckBreak(StringBuilder log)
	{
		return _moveStep.checkBreak(log);
	}

	protected override void _onEnable()
	{
		// 忽略飛行最高高度限制
		roleControl.ignoreMaxFlyHeight.setData(_SetValKey, 0, true);
		Vector3 targetPos = roleControl.CacheTransform.position;
		targetPos.y = 50;
		_moveStep.data.targetPos = targetPos;
		nowStep = null;
	}

	protected override void _onDisable()
	{
		// 恢復飛行最高高度限制
		roleControl.ignoreMaxFlyHeight.removeData(_SetValKey);
	}

	protected override void _onFixedUpdate(bool justEnable)
	{
		nowStep = _moveStep;
	}

	private void onMoveEnd()
	{
		intentFinish();
	}
}
