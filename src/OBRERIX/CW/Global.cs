/*
 * Plain data holders for game records such as treasure boxes, buffs, debuffs, stage drops, NPC
 * talk, skills, backpack entries, chapter and achievement progress. They have only public fields
 * with default values and no behaviour; ChapterScheduleNode is the only one with a constructor.
 */
using System.Collections.Generic;

namespace OBRERIX.CW
{
	//追蹤寶箱來源
	public class TreasureBoxNode
	{
		public int m_iType = 0;
		public int m_iBoxID = 0;
		public string m_strCharID;
	}
	
	//找玩家身上Buff
	public class BuffNode
	{
		public int m_iAddType = 0;
		public int m_iEffectType = 0;
		public float m_fNowTime = 0;
		public float m_fEndTime = 0;
		public int m_iAddValue = 0;
		public float m_fAddValue = 0;
		public float m_fSurplusTime = 0;
	}
	
	//找玩家身上的DeBuff
	public class DeBuffNode
	{
		public int m_iType = 0;
		public float m_fNowTime = 0;
		public float m_fEndTime = 0;
		public int m_iLessValue = 0;
		public float m_fLessValue = 0;
		public float m_fSurplusTime = 0;
	}
	
	//關卡掉落物
	public class StageItemNode
	{
		public int m_iID = 0;
		public int m_iAmount = 0;
	}
	
	//NPC 對話
	public class NPCTalkNode
	{
		public string m_strIndex;
		public bool m_bFirst = false;
	}
	
	//玩家技能
	public class PlayerSkillNode
	{
		public int m_iSkillID = 0;
		public int m_iLevel = 0;
		public bool m_bMax = false;
	}
	
	//背包
	public class BackpackNode
	{
		/// <summary>
		/// Reference and string fields without initialisers start as null, while the numeric and
		/// bool fields all start at zero or false.
		/// </summary>
		public ItemDataNode m_ItemDataNode;
		public int m_iAmount;
		public int m_iIncreaseHP;
		public int m_iIncreaseMP;
		public int m_iIncreaseDef;
		public int m_iIncreaseMDef;
	}
	
	//章節進度
	public class ChapterScheduleNode
	{
		//章節ID
		public int m_iChapterID = 0;
		
		//章節是否通過
		public bool  m_bPass = false;
		
		//章節是否領取第一獎勵
		public bool  m_bReward1 = false;
		
		//章節是否領取第二獎勵
		public bool  m_bReward2 = false;
		
		//章節是否領取第三獎勵
		public bool  m_bReward3 = false;

		//鍊表包含關卡ID
		public List<int> m_StageIDList;
		
		public ChapterScheduleNode()
		{
			// Creating the list here means m_StageIDList is not null on a new instance, so stage
			// IDs can be added straight away; the field is public and can still be reassigned.
			m_StageIDList = new List<int>();
		}
	}
	
	//進度
	public class ScheduleNode
	{
		public int m_iIndex = 0;
		public bool m_bCheckPoint = false;
	}
	
	public class AchievementItemNode
	{
		public int m_iID = 0;
		public string m_strImageID;
		public string m_strItemIcon;
		public bool  m_bShow = false;
		public bool  m_bReached = false;
		public bool  m_bReward = false;
	}
}
