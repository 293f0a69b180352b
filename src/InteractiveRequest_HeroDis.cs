/*
 * Makes interaction depend on the hero's distance from where this object was at init. The sign of
 * the parameter picks the test: positive passes at or beyond that distance, negative passes within
 * it, and zero passes only at the exact spot. The check runs at most every 0.1 seconds.
 */
using UnityEngine;
using System.Globalization;

/// <summary>
/// 互動物件：需求：指定距離內
/// </summary>
public class InteractiveRequest_HeroDis : BaseInteractiveRequest
{
	/// <summary>
	/// 不可互動時的狀態
	/// </summary>
	public override float notPassAlphaVal
	{
		// When not passed, the object is fully transparent.
		get { return 0; }
	}

	float _checkPerSec = 0.1f;
	float _distance;
	float _distance_sqrt;
	float _lastCheckTime;
	Vector3 _thisPos;

	protected override void _onInited ()
	{
		if (!float.TryParse (_param, NumberStyles.Float, CultureInfo.InvariantCulture, out _distance))
		{
			setHadError ("無法解析距離" + _param);
			return;
		}

		//一定要先 * 2 指大指的相互比較會不準
		_distance_sqrt = _distance * _distance;
		// The position is captured once, so later movement of this object does not affect the
		// check.
		_thisPos = CacheTransform.position;

		// Base init runs only after the distance parses; a parse error returns before it.
		base._onInited ();
	}

	/// <summary>
	/// 測試是否靠近？
	/// </summary>
	protected override void _onUpdate ()
	{
		base._onUpdate ();

		// _lastCheckTime starts at 0, so the first update always checks.
		if (_lastCheckTime <= 0 || Time.time - _lastCheckTime >= _checkPerSec)
		{
			_lastCheckTime = Time.time;

			if (MapUtility.HeroCtrl == null)
			{
				return;
			}
			// Converting to Vector2 drops z, so only the 2D distance counts.
			Vector2 offset = _thisPos - MapUtility.HeroCtrlTrans.position;
			float tDis = offset.sqrMagnitude;

			//依照：正、負數來分別是 [大於], [小於]
			if (_distance > 0)
			{
				if (tDis >= _distance_sqrt)
				{
					setPass (true);
				}
				else
				{
					setPass (false);
				}
			}
			else if (_distance < 0)
			{
				// Squaring removes the sign. Example: -3 gives 9, so the requirement passes while
				// the squared distance is at most 9, meaning within 3 units.
				if (tDis <= _distance_sqrt)
				{
					setPass (true);
				}
				else
				{
					setPass (false);
				}
			}
			else if (tDis == 0)
			{
				setPass (true);
			}
			else
			{
				setPass (false);
			}
		}
	}
}
