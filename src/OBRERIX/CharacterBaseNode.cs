/*
 * Public-field record of a character's level, experience, weapon and equipment slot values, stat
 * bonuses and feature flags, with no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX
{
	namespace CW
	{
		public class CharacterBaseNode
		{
			public string m_strCharID;
			public int m_iLevel;
			public int m_iExp;
			public int m_iWeaponGrade;
			public int m_iWeaponLevel;
			public int m_iEquipSlot1;
			public int m_iEquipSlot2;
			public int m_iEquipSlot3;
			public int m_iEquipSlot4;
			public int m_iBattleItem1;
			public int m_iBattleItem2;
			public int m_iAddHp;
			public int m_iAddMp;
			public int m_iAddAtk;
			public int m_iAddMAtk;
			public int m_iAddDef;
			public int m_iAddMDef;
			public float m_fAddCritRate;
			public bool m_bHammer;
			public bool m_bDown;
			public bool m_bUp;
			public bool m_bDashCombo;
			public bool m_bSpecial;
			public bool m_bEquipOpen3;
			public bool m_bEquipOpen4;
			public bool m_bCanUnreal;
			public bool m_bAllSkillMax;

			/// <summary>
			/// Created empty with each instance, so skills can be added without a null check;
			/// nothing here stops duplicates.
			/// </summary>
			public List<PlayerSkillNode> m_SkillList = new List<PlayerSkillNode>();
		}
	}
}
