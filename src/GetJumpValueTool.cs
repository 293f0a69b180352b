/*
 * Records the highest x and y the body reaches. While _getJumpHeightVals is on, it also measures
 * jump heights: it launches the body upward from the origin and logs each peak y. It then
 * relaunches with velocity raised by _spaceJumpVelocity until _maxJumpVelocity is reached, and
 * prints drag, gravity scale and the peaks.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class GetJumpValueTool : CacheGobjTranComponent
{
	[SerializeField]
	private bool _reset;

	[SerializeField]
	private float _maxX;
	[SerializeField]
	private float _maxY;

	[SerializeField]
	private Rigidbody2D _rigidbody;

	// ---

	[SerializeField]
	private float _spaceJumpVelocity = 5;
	[SerializeField]
	private float _maxJumpVelocity = 100;
	private bool _getJumpHeightVals_old;
	[SerializeField]
	private bool _getJumpHeightVals;
	[SerializeField]
	private float _nowJumpVelocity;
	[SerializeField]
	private string _jumpHeightValsLog;

	// ---

    private bool ignoreFrame;

    void FixedUpdate()
	{
		if (_rigidbody == null)
		{
			_rigidbody = GetComponent<Rigidbody2D>();
		}

		if (_reset)
		{
			_reset = false;

			// float.MinValue makes the next position reading the new maximum.
			_maxX = float.MinValue;
			_maxY = float.MinValue;
		}

		//記錄x軸最大值.
		if (CacheTransform.position.x > _maxX)
		{
			_maxX = CacheTransform.position.x;
		}

		//記錄y軸最大值.
		if (CacheTransform.position.y > _maxY)
		{
			_maxY = CacheTransform.position.y;
		}

		//==

		if (_getJumpHeightVals_old != _getJumpHeightVals)
		{
			// Comparing with the previous frame's flag makes turning a run on reset it just once,
			// to velocity 0 with an empty log.
			_getJumpHeightVals_old = _getJumpHeightVals;

			if (_getJumpHeightVals)
			{
				_maxY = 0;
				_nowJumpVelocity = 0;
				_jumpHeightValsLog = string.Empty;
			}
			else
			{
				//結束.
			}
		}

		if (_getJumpHeightVals)
		{
            //跳過這一影格，以免位置仍在地板上便記錄數值．
            if (ignoreFrame)
            {
                ignoreFrame = false;
                return;
            }

			//判斷是否由上升逐漸下降一次了.
			if (CacheTransform.position.y < _maxY)
			{
				// Reaching here means y fell below the running maximum, so the peak has passed and
				// _maxY holds that jump's height.
				if (_maxY < 0)
				{
					Debug.LogError("不應該出現負值！");
					_maxY = 0;
				}

				// For example, a peak of 1.25 becomes "1.2500000f"; values under 10 get a tab
				// after the comma so columns line up.
				string log = _maxY == 0 ? "0" : _maxY.ToString ("0.0000000") + "f";

				if (string.IsNullOrEmpty(_jumpHeightValsLog))
				{
					_jumpHeightValsLog += log;
				}
				else
				{
					_jumpHeightValsLog += (_maxY < 10 ? ",\t" : ",") + log;
				}

				//判斷是否已經跑到下一次，或者是出來結果.
				if (_nowJumpVelocity >= _maxJumpVelocity)
				{
					_getJumpHeightVals = false;
					Debug.Log(string.Format("實測結束，空氣阻力：{0}, 重力：{1}, 結果：\n{2}\n\n",_rigidbody.drag, _rigidbody.gravityScale, _jumpHeightValsLog));
				}
				else
				{
					// With step 5 and maximum 100, peaks are logged for velocities 0, 5 … 100, 21
					// entries in all. The ignoreFrame flag skips the frame right after relaunch,
					// while the body is still at the origin.
					_nowJumpVelocity += _spaceJumpVelocity;
					_maxY = float.MinValue;
                    ignoreFrame = true;
                    CacheTransform.position = new Vector3(0, 0, 0);
					_rigidbody.velocity = new Vector2(0, _nowJumpVelocity);
				}
			}
		}
	}
}
