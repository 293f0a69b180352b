/*
 * Allows its row only while the player's Y position lies within a window relative to the monster's
 * current height. It follows the same enable-time fixed-update handler and one-shot edge flag as
 * the horizontal range check, but the window is not mirrored by facing and is computed on each
 * call instead of cached.
 */
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// 怪物顯示用的 AI 條件：Y 方向範圍內
/// </summary>
public class AIRequest_AreaY : BaseAIRequest
{
	private const float _CheckSpaceSec = 0.5f;

	private float _btmOffset;
	private float _topOffset;
	private bool _nowInArea;
	private bool? _justInAreaAtFrame;

	public override string desc { get { return "Y軸範圍"; } }

	protected override bool _onInited ()
	{
		string[] strs = _param.Split(',');
		float val;
		if (strs.Length < 2)
		{
			setHadError("參數解析失敗：" + _param, false, true);
			return false;
        }

		if (!float.TryParse(strs[0], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
		{
			setHadError("參數0解析失敗：" + _param, false, true);
			return false;
        }
		_btmOffset = val;

		if (!float.TryParse(strs[1], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
		{
			setHadError("參數1解析失敗：" + _param, false, true);
			return false;
        }
		_topOffset = val;

		// The swap keeps the bottom offset no greater than the top one, so "3,-1" behaves like
		// "-1,3".
		if (_btmOffset > _topOffset)
		{
			float tVal = _btmOffset;
			_btmOffset = _topOffset;
			_topOffset = tVal;
		}

		return base._onInited();
    }

    protected override MapObjCheckResult _onCheckRequest (StringBuilder log)
    {
		if (MapUtility.HeroCtrlTrans == null)
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "沒有玩家目標");
		
		if (_justInAreaAtFrame.HasValue)
		{
			if (_justInAreaAtFrame.Value)
				return MapObjCheckResult.Allow;
			else
				return AddRequestLog(log, this, MapObjCheckResult.Fail, "不在範圍內");
		}

		if (!checkInArea())
		{
			return AddRequestLog(log, this, MapObjCheckResult.Fail, "不在範圍內");
        }

		return MapObjCheckResult.Allow;
    }

    protected override void _onAiEnable ()
    {
		aiRow.aiControl.onFixedUpdateEvent -= this.onFixedUpdate;
		aiRow.aiControl.onFixedUpdateEvent += this.onFixedUpdate;
		

		base._onAiEnable();
	}
	protected override void _onAiDisable ()
	{
		aiRow.aiControl.onFixedUpdateEvent -= this.onFixedUpdate;

		base._onAiDisable();
	}

	private void onFixedUpdate ()
	{
		// During a skill the handler returns without updating _nowInArea, so a crossing is
		// detected after the skill ends.
		if (monsterControl.executingSkill) return;

		bool nowInArea = checkInArea();

		if (nowInArea)
        {
			if (!_nowInArea && aiRow.aiControl != null)
			{
				// Entering triggers a re-choose unless the running row's intent is a stroll.
				// Leaving triggers one only when this row is the running one.
				if (aiRow.aiControl.nowAiRow == null || aiRow.aiControl.nowAiRow.intent.GetType() != typeof(AIIntent_Stroll))
                {
					_justInAreaAtFrame = true;
					aiRow.aiControl.checkAndChangeAIRow();
				}
			}
		}
		else
        {
			if (_nowInArea && aiRow.aiControl.nowAiRow == this.aiRow)
			{
				_justInAreaAtFrame = false;
				aiRow.aiControl.checkAndChangeAIRow();
            }
        }

		// The edge flag is cleared once the re-choose is done, so later request checks measure the
		// position directly.
		_justInAreaAtFrame = null;
		_nowInArea = nowInArea;
	}

    private float _tHeroPosY;
    private float _tNowPosY;
    private Vector3 _tNowPos;

    private bool checkInArea ()
	{
		if (MapUtility.HeroCtrlTrans == null)
			return false;

		_tHeroPosY = MapUtility.HeroCtrlTrans.position.y;
		_tNowPosY = roleControl.CacheTransform.position.y;

		// Example: a monster at y = 2 with offsets -1 and 3 accepts the player from y = 1 to y =
		// 5, bounds included.
		if (_tHeroPosY > _tNowPosY + _topOffset) return false;
        if (_tHeroPosY < _tNowPosY + _btmOffset) return false;

        return true;
    }
}
