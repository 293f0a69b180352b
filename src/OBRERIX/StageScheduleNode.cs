/*
 * Record for one stage: id, type, schedule value and entries, boss and pass flags, and treasure
 * rewards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX
{
	namespace CW
	{
		public class StageScheduleNode
		{
			public int m_iStageID;
			public int m_iStageType;
			public float m_fSchedule;
			public List<ScheduleNode> m_ScheduleNodeList=new List<ScheduleNode>();

			public bool m_bBoss;
			public bool m_bPass;
			public int m_iBossID;

			/// <summary>
			/// Each treasure box id is paired with the amount declared beside it.
			/// </summary>
			public int m_iTreasureBoxID1, m_iAmount1;
			public int m_iTreasureBoxID2, m_iAmount2;
			public int m_iTreasureBoxID3, m_iAmount3;
		}
	}
}
