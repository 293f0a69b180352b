/*
 * Shares the reappearance of a group of interactive objects through static, per-group state. The
 * parameter is "group,count". The first member to register seeds the group with count ready times
 * of zero, and each member joins the group's hidden list. When a member executes, it adds a ready
 * time of now plus its reborn seconds. On each frame, the first member of a group to update pops
 * every due time and passes a random hidden member for each one. The battle-end event wipes all
 * group state.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteractiveRequest_Group : BaseInteractiveRequest
{
	/// <summary>
	/// 目前的影格編號。
	/// </summary>
	private static int _NowFrame = 0;
	/// <summary>
	/// 群組編號
	/// </summary>
	private int _group;
	/// <summary>
	/// 此群組有幾個物件。
	/// </summary>
	private int _count;
	/// <summary>
	/// 此群組中目前還沒顯示的記錄表
	/// </summary>
	private static Dictionary<int, List<InteractiveRequest_Group>> _ObjMap_Group_Hiding = new Dictionary<int, List<InteractiveRequest_Group>> ();
	/// <summary>
	/// 此群組 [目前還沒顯示的] 顯示的計時器
	/// </summary>
	private static Dictionary<int, List<float>> _Map_Group_ShowTimes = new Dictionary<int, List<float>> ();
	/// <summary>
	/// Working reference to the current group's time list, shared through the static map; it is not
	/// owned per instance.
	/// </summary>
	private List<float> _tShowTimes;
	/// <summary>
	/// 此群組在本次影格是否已經更新過計算結果？
	/// -----
	/// 因為此系統會受到時間影響，所以每次循環到這類型的群組時都要檢查是否已經計算過的處理機制。
	/// 不然容易會造成顯示物件數量超過設定上限，導致有些物件沒有顯示。
	/// </summary>
	private static HashSet<int> _HadUpdatedGroup = new HashSet<int> ();

	protected override void _onInited ()
	{
		base._onInited ();

		string[] sp = _param.Split (',');
		if (sp.Length != 2)
		{
			setHadError ("參數格式錯誤！");
			return;
		}
		if (!int.TryParse (sp [0], out _group))
		{
			setHadError ("參數解析失敗！");
			return;
		}
		if (!int.TryParse (sp [1], out _count))
		{
			setHadError ("參數解析失敗！");
			return;
		}

		//註冊此群組
		if (!_ObjMap_Group_Hiding.ContainsKey (_group))
		{
			_ObjMap_Group_Hiding.Add (_group, new List<InteractiveRequest_Group> ());
		}
		// Only the first registration seeds the times, so a later member's count is ignored.
		// Example: count 3 with five members means three random members pass on the first update
		// and two stay hidden.
		if (!_Map_Group_ShowTimes.ContainsKey (_group))
		{
			_Map_Group_ShowTimes.Add (_group, new List<float> ());
			//先增加數量
			List<float> showTimes = _Map_Group_ShowTimes [_group];
			for (int i = 0; i < _count; i++)
			{
				showTimes.Add (0);
			}
		}

		//加入此群組管理中，目前還沒顯示的
		_ObjMap_Group_Hiding [_group].Add (this);

		//檢查是否執行成功了？
		_control.onExecut += _control_onExecut;

		//必須在戰鬥結束後，清除戰鬥資料，否則刪除物件時會導致找不到。
		GameGlobal.OnEndBattleEvent -= GameGlobal_OnEndBattleEvent;
		// Removing before adding keeps one subscription per instance, even if init runs again.
		GameGlobal.OnEndBattleEvent += GameGlobal_OnEndBattleEvent;
	}

	void GameGlobal_OnEndBattleEvent (bool obj)
	{
		// Zero cannot match Time.frameCount after the first frame, so the next update starts a
		// fresh frame and clears the per-group marks.
		_NowFrame = 0;//設為零讓此類別的 _onUpdate 有機會跑到。
		_ObjMap_Group_Hiding.Clear ();
		_HadUpdatedGroup.Clear ();
		_Map_Group_ShowTimes.Clear ();
	}

	void _control_onExecut (InteractiveControl obj)
	{
		//從死亡時開始計時
		_control.onExecut -= _control_onExecut;

		//登記要顯示的時間
		_Map_Group_ShowTimes [_group].Add (Time.time + _control.row.rebornSec);
	}

	protected override void _onUpdate ()
	{
		//檢查有沒有登記任何需求條件？
		if (_Map_Group_ShowTimes.Count == 0)
		{
			return;
		}

		//檢測此影格是否進來過一次了？
		if (UnityEngine.Time.frameCount != _NowFrame)
		{
			//紀錄目前影格編號
			_NowFrame = UnityEngine.Time.frameCount;
			//有新的影格編號，清空已經計算過群組的記錄。
			_HadUpdatedGroup.Clear ();
		}
		//檢查此群組在這次影格中有沒有計算過？
		if (!_HadUpdatedGroup.Contains (_group))
		{
			_HadUpdatedGroup.Add (_group);

			//取得此群組目前還沒輪到顯示的處理
			_tShowTimes = _Map_Group_ShowTimes [_group];
			if (_tShowTimes.Count > 0)
			{
				//定位此群組中，目前還在潛伏的群組
				List<InteractiveRequest_Group> objs_hiding = _ObjMap_Group_Hiding [_group];
				if (objs_hiding.Count > 0)
				{
					// Iterating backwards lets RemoveAt(i) drop due times without skipping
					// entries. Times that are not yet due are kept for later frames.
					for (int i = _tShowTimes.Count - 1; i >= 0; i--)
					{
						//檢查時間到沒？
						if (Time.time < _tShowTimes [i])
						{
							continue;
						}

						// Due times with no hidden member left stay in the list until a member
						// becomes hidden again.
						if (objs_hiding.Count == 0)
						{
							break;
						}

						//因為已經準備到顯示了，所以時間可以移除。
						_tShowTimes.RemoveAt (i);

						int index = Random.Range (0, objs_hiding.Count);
						InteractiveRequest_Group tarShow = objs_hiding [index];
						//因為要輪到此物件顯示了，清除此物件正在潛伏的狀態。
						objs_hiding.RemoveAt (index);

						//回復此物件可互動的狀態
						tarShow.setPass (true);
					}
				}
			}
		}
	}
}
