/*
 * Gives the drop whose ID is the parameter when the object executes, and always finishes at once.
 * A reward-box control instead records the drop ID in the first empty one of three stage treasure
 * slots and shows a fixed item effect. Otherwise the drop's reward ID picks money, experience or
 * the item path.
 */
using UnityEngine;
using OBRERIX.CW;

//互動物件：獎勵
public class InteractiveResult_Reward : BaseInteractiveResult
{
	private int _dropID;
	private DropDataRateNode _dropData;

	protected override void _onInited ()
	{
		base._onInited ();

		_dropID = System.Convert.ToInt32 (_param);
		// A missing drop entry marks an error at init instead of failing when the object executes.
		_dropData = DropDataManager.Singleton.GetDropRateData (_dropID);
		if (_dropData == null)
		{
			setHadError ("取得掉落物失敗：" + _dropID);
			return;
		}
	}

	protected override void _onExecuteResult (System.Action<BaseInteractiveResult> onEndFunc)
	{
		if (_control.isRewardBox)
		{
			PlayerStatus status = PlayerStatus.m_Instance;
			if (status.m_StageScheduleNode != null)
			{
				//設定神秘寶箱是否已經被集滿了？
				if (status.m_StageScheduleNode.m_iTreasureBoxID1 == 0)
				{
					status.m_StageScheduleNode.m_iTreasureBoxID1 = _dropID;
				}
				else if (status.m_StageScheduleNode.m_iTreasureBoxID2 == 0)
				{
					status.m_StageScheduleNode.m_iTreasureBoxID2 = _dropID;
				}
				else if (status.m_StageScheduleNode.m_iTreasureBoxID3 == 0)
				{
					status.m_StageScheduleNode.m_iTreasureBoxID3 = _dropID;
				}
				else
				{
					Debug.LogError ("神秘寶箱拿超過了 狀態有記錯 " + _control.row.ID);
				}
			}
			else
			{
				Debug.LogError ("角色身上沒有關卡資料！ StageID：" + GameGlobal.m_iStageID);
			}

			//神秘寶箱的道具ID
			ItemRewardFx.ShowFx_Item (360, 1);
			onEndFunc (this);
			return;
		}

		//檢查獎勵類型
		//><typ> 1:道具 2:金錢 3:體力 4:經驗值 5:材料 6:武器 7:衣服
		if (_dropData.m_iRewardID == 1)
		{
			// ID 1 only logs an error and ID 3 does nothing. Any ID other than 1 to 4 is passed
			// as-is to GetInteractiveReward and the item effect.
			Debug.LogError ("例外的獎勵類型：" + _dropData.m_iRewardID);
		}
		else if (_dropData.m_iRewardID == 2)
		{
			PlayerStatus.m_Instance.m_iGetMoney += _dropData.m_iAmount;
			ItemRewardFx.ShowFx_Res (ResTypeEnum.Money, _dropData.m_iAmount);
		}
		else if (_dropData.m_iRewardID == 3)
		{
		}
		else if (_dropData.m_iRewardID == 4)
		{
			PlayerStatus.m_Instance.m_iGetExp += _dropData.m_iAmount;
			ItemRewardFx.ShowFx_Res (ResTypeEnum.Exp, _dropData.m_iAmount);
		}
		else
		{
			//道具、材料、武器、衣服：統一來源
			PlayerStatus.m_Instance.GetInteractiveReward (_dropData.m_iRewardID, _dropData.m_iAmount);
			ItemRewardFx.ShowFx_Item (_dropData.m_iRewardID, _dropData.m_iAmount);
		}
		onEndFunc (this);
	}
}
