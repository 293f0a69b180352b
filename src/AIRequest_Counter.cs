/*
 * Limits how many times its row may run. The parameter is the limit, and each enable of the row
 * counts one use. For example, "2" allows two runs, while "0" or a negative limit blocks every
 * run.
 */
using System.Text;

/// <summary>
/// 怪物顯示用的 AI 條件：限制觸發次數
/// </summary>
public class AIRequest_Counter : BaseAIRequest
{
	private int _count;
	private int _executedCount;

	public override string desc { get { return "限制觸發次數"; } }
	
	protected override bool _onInited ()
	{
		if (!int.TryParse(_param, out _count))
		{
			setHadError("無法解析次數：" + _param, false, true);
			return false;
		}

		return true;
	}

	protected override MapObjCheckResult _onCheckRequest (StringBuilder log)
	{
		if (_executedCount >= _count)
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "次數已滿:" + _executedCount);

		return MapObjCheckResult.Allow;
    }
    protected override void _onEnable ()
    {
		_executedCount++;
		base._onEnable();
	}
}
