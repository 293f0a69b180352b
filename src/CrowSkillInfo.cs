/*
 * Holds one skill slot for a small crow: its weights for area, hurt and auto hunting, the battle
 * skill data, and an AIRow that runs the skill. Slots are 1-based, so slot n reads monster skill
 * data at index n-1, and an error is logged if that data is missing.
 */
using UnityEngine;

/// <summary>
/// 小金烏在AI的技能運作資訊
/// </summary>
public class CrowSkillInfo
{
	private AIControl _aiCtrl;
	private System.Action _onIntentEndFunc;
	private AIRow _skillRow;

	/// <summary>
	/// 技能順位
	/// </summary>
	public int skillIndex { get; private set; }
	/// <summary>
	/// 進入領域狩獵的比重
	/// </summary>
	public float areaHuntRatio { get; private set; }
	/// <summary>
	/// 受到攻擊時進入狩獵的比重
	/// </summary>
	public float hurtHuntRatio { get; private set; }
	/// <summary>
	/// 自動狩獵的比重
	/// </summary>
	public float autoHuntRatio { get; private set; }
	public AIRow skillRow
	{
		get
		{
			// Built on first access as a use-skill row with the slot number as its parameter. The
			// end callback is attached only here, so later accesses share that single
			// subscription.
			if (_skillRow == null)
			{
				AIDataRow dataRow = AIDataRow.CreateDynamicRowData<AIIntent_UseSkill>(_aiCtrl.aiGroup, skillIndex.ToString());
				_skillRow = AIRow.Create(_aiCtrl, dataRow);
				if(_onIntentEndFunc != null)
					_skillRow.onIntentEndEvent += _onIntentEndFunc;
			}
			return _skillRow;
		}
	}
	public BaseBattleSkillData skillData { get; private set; }

	public CrowSkillInfo(AIControl aiCtrl, int skillIndex, System.Action onIntentEndFunc = null)
	{
		_aiCtrl = aiCtrl;
		this.skillIndex = skillIndex;
		_onIntentEndFunc = onIntentEndFunc;
		this.skillData = _aiCtrl.monsterControl.getSkillData(skillIndex - 1, true);
		if (skillData == null)
		{
			Debug.LogError("沒有對應順位:" + skillIndex);
		}
	}

	public CrowSkillInfo(AIControl aiCtrl, int skillIndex, float areaHuntRatio, float hurtHuntRatio, float autoHuntRatio, System.Action onIntentEndFunc = null) : this(aiCtrl, skillIndex, onIntentEndFunc)
	{
		this.areaHuntRatio = areaHuntRatio;
		this.hurtHuntRatio = hurtHuntRatio;
		this.autoHuntRatio = autoHuntRatio;
	}
}
