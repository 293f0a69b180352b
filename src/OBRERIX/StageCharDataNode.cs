/*
 * Per-character stage state with id, HP, MP, experience values, buffs and a debuff.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX
{
	namespace CW
	{
		public class StageCharDataNode
		{
			public string m_strID;
			public int m_iHp;
			public int m_iMp;
			public int m_iExp;
			public int m_iTowerExp;
			public List<BuffNode> m_BuffNodeList;
			/// <summary>
			/// Starts null, since the constructor creates only the buff list.
			/// </summary>
			public DeBuffNode m_DeBuffNode;
			public bool m_bMaxHPMP;

			public StageCharDataNode()
			{
				m_BuffNodeList = new List<BuffNode>();
			}
		}
	}
}
