/*
 * Allows its row only while the player's X position lies within a window placed relative to the
 * monster and mirrored by its facing. A fixed-update handler, registered while the AI is enabled,
 * watches for the player entering or leaving the window and asks the AI control to choose its row
 * again. It hands the edge result to the request check through a one-shot flag that is cleared
 * after the call. The window bounds are cached once per frame.
 */
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// 怪物顯示用的 AI 條件：X 方向範圍內
/// </summary>
public class AIRequest_AreaX : BaseAIRequest
{
	private const float _CheckSpaceSec = 0.5f;

	private float _leftOffset;
	private float _rightOffset;
	private int _cachedFrame;
	private float __cachedLeftX;
	private float __cachedRightX;
	private bool _nowInArea;
	/// <summary>
	/// Holds a value only during the re-choose call made by onFixedUpdate, so that call sees the
	/// edge result. It is null at every other time, when the request check measures directly.
	/// </summary>
	private bool? _justInAreaAtFrame;

	private float _leftX 
	{ 
		get 
		{
			checkCachedX();
			return __cachedLeftX; 
		} 
	}
	private float _rightX
	{ 
		get 
		{
			checkCachedX();
			return __cachedRightX; 
		} 
	}

	public override string desc { get { return "X軸範圍"; } }

	/// <summary>
	/// Example with the role at x = 10 and offsets -1 and 3: facing right gives 9 to 13, and facing
	/// left gives left = 10 - 3 = 7 and right = 10 + 1 = 11.
	/// </summary>
	private void checkCachedX ()
	{
		if (_cachedFrame == Time.frameCount)
			return;
		_cachedFrame = Time.frameCount;

		float nowX = roleControl.CacheTransform.position.x;
		if (roleControl.faceRight)
		{
			__cachedLeftX = nowX + _leftOffset;
			__cachedRightX = nowX + _rightOffset;
		}
		else
		{
			__cachedLeftX = nowX - _rightOffset;
			__cachedRightX = nowX - _leftOffset;
		}
	}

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
		_leftOffset = val;

		if (!float.TryParse(strs[1], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
		{
			setHadError("參數1解析失敗：" + _param, false, true);
			return false;
        }
		_rightOffset = val;

		// The swap keeps the left offset no greater than the right one, so "2,-1" behaves like
		// "-1,2".
		if (_leftOffset > _rightOffset)
		{
			float tVal = _leftOffset;
			_leftOffset = _rightOffset;
			_rightOffset = tVal;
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
		// Removing the handler before adding it stops a repeated enable from registering it twice.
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
		// While the monster executes a skill, the handler returns without updating _nowInArea, so
		// an entry or exit is noticed on the first update after the skill.
		if (monsterControl.executingSkill) return;

		bool nowInArea = checkInArea();

		if (nowInArea)
        {
			if (!_nowInArea && aiRow.aiControl != null)
			{
				// Entering the window triggers a re-choose unless the current row's intent is a
				// stroll. Leaving it triggers one only when this row is the one running.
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

		_justInAreaAtFrame = null;
		_nowInArea = nowInArea;
	}

    private float _tHeroPosX;
    private float _tNowPosX;
    private Vector3 _tNowPos;

    private bool checkInArea ()
	{
		if (MapUtility.HeroCtrlTrans == null)
			return false;

		_tHeroPosX = MapUtility.HeroCtrlTrans.position.x;
		_tNowPosX = roleControl.CacheTransform.position.x;

		if (_tHeroPosX > _rightX) return false;
        if (_tHeroPosX < _leftX) return false;

        return true;
    }
}
