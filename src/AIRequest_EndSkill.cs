/*
 * Allows its row a set delay after the monster finishes a given skill slot, with the parameter
 * written as "slot,delaySeconds". While the AI is enabled, the end-skill event records the allowed
 * time and starts a coroutine that asks the AI control to choose its row again once the delay has
 * passed. When this row becomes current, the allowance is cleared, so each skill end grants one
 * run.
 */
using System.Collections;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// 怪物顯示用的 AI 條件：放完技能時
/// </summary>
public class AIRequest_EndSkill : BaseAIRequest
{
	private int _skillIdx;
	private float _delaySec;
	/// <summary>
	/// -1 means no allowance is pending.
	/// </summary>
	private float _passTime = -1;

	public override string desc { get { return "放完技能時"; } }

	protected override bool _onInited()
	{
		if (string.IsNullOrEmpty(_param))
		{
			setHadError(typeof(AIRequest_EndSkill).Name + " 參數錯誤：Non", false, true);
			return false;
		}

		string[] strs = _param.Split(',');
		if (strs.Length < 2)
		{
			setHadError(typeof(AIRequest_EndSkill).Name + " 參數錯誤：" + _param, false, true);
			return false;
		}

		if (!int.TryParse(strs[0], out _skillIdx))
		{
			setHadError(typeof(AIRequest_EndSkill).Name + " 技能參數錯誤：" + _param, false, true);
			return false;
		}

		// The parameter is the 1-based slot (as skillIndex, compared below); getSkillData takes it
		// 0-based.
		if (roleControl.getSkillData(_skillIdx - 1, true) == null)
		{
			setHadError(typeof(AIRequest_EndSkill).Name + " 角色沒有此技能順位：" + _param, false, true);
			return false;
		}

		if (!float.TryParse(strs[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _delaySec))
		{
			setHadError(typeof(AIRequest_EndSkill).Name + " 時間參數錯誤：" + _param, false, true);
			return false;
		}

		return true;
	}

	protected override void _onAiEnable()
	{
		_passTime = -1;
		roleControl.onEndSkill += MonsterControl_onEndSkill;
		aiRow.aiControl.onChangeNowAiRow += AiRow_aiControl_onChangeNowAiRow;
	}

	protected override void _onAiDisable()
	{
		roleControl.onEndSkill -= MonsterControl_onEndSkill;
		aiRow.aiControl.onChangeNowAiRow -= AiRow_aiControl_onChangeNowAiRow;
	}

	private void AiRow_aiControl_onChangeNowAiRow()
	{
		if (aiRow.aiControl.nowAiRow == aiRow)
		{
			_passTime = -1;
		}
	}

	private void MonsterControl_onEndSkill(BaseBattleSkillData obj)
	{
		if (obj.skillIndex != _skillIdx)
			return;

		// Example: a skill ending at time 10 with a delay of 1.5 allows the row from 11.5. The
		// coroutine waits 1.6 seconds, so the re-choose runs just after that time.
		_passTime = Time.time + _delaySec;
		aiRow.aiControl.StartCoroutine(delayToExecute(_delaySec + 0.1f));
	}

	private IEnumerator delayToExecute(float waitSec)
	{
        // With a delay of zero or less, the re-choose happens without waiting. It is skipped when
        // this row is already current.
        if (_delaySec > 0) yield return new WaitForSeconds(waitSec);

        if (aiRow.aiControl.nowAiRow == aiRow)
			yield break;
		
		aiRow.aiControl.checkAndChangeAIRow();
	}

	protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
	{
		if (_passTime == -1)
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "沒有允許時間");

		if (Time.time < _passTime)
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "還不到允許時間：now " + Time.time + " < " + _passTime);

		return MapObjCheckResult.Allow;
	}
}
