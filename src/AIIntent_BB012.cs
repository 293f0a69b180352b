/*
 * Boss intent that, on init, marks the monster as ignoring hero hits under its own key and creates
 * a dedicated motion. On every fixed update it installs that motion as the role's initiative
 * motion before running the base update. It always accepts requests and never reports a break.
 */
using UnityEngine;
using System.Text;

public class AIIntent_BB012 : BaseAIIntent
{
	private const string _SetValKey = "Boss 修蛇專用意圖需求";
	private MapObjMotion_BB012 _motion;
	public override string desc { get { return "Boss 修蛇專用意圖"; } }

	private static readonly float _TimeOutSec = 1.7014117e+38f;
	public override float timeOutSec { get { return _TimeOutSec; } }

	protected override bool _onInited()
	{
		monsterControl.monsterStatus.ignoreHeroHit.setData(_SetValKey, 1, true);
		BaseMapObjMotion<BaseAIData>.CreateMotion<MapObjMotion_BB012>(this.roleControl, out _motion);
		return true;
	}

	protected override MapObjCheckResult _onCheckRequest(StringBuilder log)
	{
		return MapObjCheckResult.Allow;
	}

	protected override bool _onCheckBreak(StringBuilder log)
	{
		return false;
	}

	protected override void _onEnable()
	{
		base._onEnable();
	}

	protected override void _onDisable()
	{
		base._onDisable();
	}

	protected override void _onFixedUpdate(bool justEnable)
	{
		roleControl.initiativeMotion = this._motion;
		base._onFixedUpdate(justEnable);
	}
}
