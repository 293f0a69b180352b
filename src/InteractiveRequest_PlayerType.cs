/*
 * Passes only while the player's active character ID is in a comma-separated list. When m_bChange
 * is set, the illusion character ID is tested instead of the real one. The check runs once per
 * second, starting with the first update.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using OBRERIX.CW;

/// <summary>
/// 互動物件：需求：指定玩家：
/// 參數所決定：控制仙翁，控制拳法，控制女射手，是否使用分身的角色。
/// </summary>
public class InteractiveRequest_PlayerType : BaseInteractiveRequest
{
	/// <summary>
	/// 不可互動時的狀態
	/// </summary>
	public override float notPassAlphaVal { get { return _notPassAlphaVal; } }

	float _checkPerSec = 1;
	float _lastCheckTime;
	float _notPassAlphaVal;
	/// <summary>
	/// 這個互動必須使用指定的角色
	/// 但是不另外設定 _isUseIllusion 的值。
	/// 會直接判斷此角色是真實 or 分身使用？
	/// </summary>
	HashSet<string> _targetIDs = new HashSet<string> ();

	protected override void _onInited ()
	{
		base._onInited ();
		// The alpha becomes 0.3 if the list contains "C002" or "SC002"; otherwise it stays 0,
		// which is fully transparent.
		_notPassAlphaVal = 0;
		string[] ps = _param.Split (',');
		for (int i = 0; i < ps.Length; i++)
		{
			_targetIDs.Add (ps [i]);
			//若沒有設定透明度，依照角色編號給予不同的透明度
			if (_notPassAlphaVal == 0)
			{
				if (ps [i] == "C002" || ps [i] == "SC002")
				{
					_notPassAlphaVal = 0.3f;
				}
			}
		}
	}

	protected override void _onUpdate ()
	{
		base._onUpdate ();

		if (PlayerStatus.m_Instance == null)
		{
			return;
		}

		// _lastCheckTime starts at 0, so the first update with a PlayerStatus instance checks
		// immediately.
		if (_lastCheckTime <= 0 || Time.time - _lastCheckTime >= _checkPerSec)
		{
			_lastCheckTime = Time.time;

			//取得現在使用的角色編號：是真是假？
			//現在是否為分身角色
			string useCharID = PlayerStatus.m_Instance.m_strUseCharID;
			if (PlayerStatus.m_Instance.m_bChange)
			{
				//分身角色編號
				useCharID = PlayerStatus.m_Instance.m_strUseCharIllusionID;
			}

			//檢查要求的角色是真是假？
			if (_targetIDs.Contains (useCharID))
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
