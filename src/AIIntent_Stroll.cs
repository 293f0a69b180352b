/*
 * Makes a monster stroll. The parameter string gives a stay time in seconds, which is handed to a
 * single stroll step, and the intent finishes once that step reports that its move has ended.
 * Request and break checks fail or break when the role is dead, and otherwise defer to the step.
 */
using System.Text;

/// <summary>
/// 怪物用的 AI 意圖：散步
/// </summary>
public class AIIntent_Stroll : BaseAIIntent
{
	private AIStep_Stroll _idleStep;

	public override float timeOutSec { get { return 5f; } }
	public override string desc { get { return "散步意圖"; } }
	
	protected override bool _onInited ()
	{
        int staySec = 1;
        // A missing or non-integer parameter falls back to a one-second stay, because TryParse
        // leaves zero in staySec when it fails.
        if (!int.TryParse(_param, out staySec)) staySec = 1;
        BaseAIStep<AIStep_Stroll.Data>.CreateStep<AIStep_Stroll>(aiRow, out _idleStep, new AIStep_Stroll.Data()
        {
            staySec = staySec,
            onMoveEnd = this.onMoveEnd,
        });
		return base._onInited();
    }

    protected override MapObjCheckResult _onCheckRequest (StringBuilder log)
	{
		if (roleControl.isDead) 
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "角色陣亡");

        return _idleStep.checkRequest(log);
	}
    protected override bool _onCheckBreak(StringBuilder log)
	{
		if (roleControl.isDead) return AddBreakLog(log, this, true, "角色陣亡");

		if (nowStep != null) return nowStep.checkBreak(log);
		
		return AddBreakLog(log, this, true, "沒有步驟在運作，直接中斷");
	}

	protected override void _onFixedUpdate (bool justEnable)
	{
        // The stroll step is put in place on the first fixed update, or whenever no step is
        // current, before the base class drives it.
        if (nowStep == null) nowStep = _idleStep;

        base._onFixedUpdate(justEnable);
	}

    private void onMoveEnd ()
    {
        intentFinish();
    }
}
