/*
 * Describes one monster row. The class and each stored field carry a GameData attribute with a
 * label. Display strings for name, help and image tip are resolved lazily from Game.StringData by
 * their ids and cached on first read. The isBoss, isFleeMob and inheritAbility flags compare
 * m_iMpnsterType against EnumMpnsterType, so a type value matching none of them leaves all three
 * false. The twelve skill fields are gathered into one cached list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace OBRERIX.CW
{
    #region 怪物資料類別

    /// <summary>
    /// 怪物資料(幻獸資料)
    /// </summary>
    [GameData("MonsterData")]
    public class MonsterDataNode : GameData
    {
        /// <summary>
        /// 怪物名字
        /// </summary>
        [GameData("名稱字串ID")]
        public int m_iNameID;

        /// <summary>
        /// Backing cache for m_strName; null means not yet looked up.
        /// </summary>
        private string _strName;
        /// <summary>
        /// Read-only: the text comes from the MobName strings by m_iNameID, not from a field of its
        /// own.
        /// </summary>
        public string m_strName
        {
            get
            {
                // The name is looked up once and cached. A later change to m_iNameID does not
                // refresh it, while a null lookup result is retried on the next read.
                if (_strName == null)
                    _strName = Game.StringData.GetString(StringType.MobName, m_iNameID);
                return _strName;
            }
        }

        /// <summary>
        /// 模型ID
        /// </summary>
        [GameData("模型ID")]
        public string m_strModelId;

        /// <summary>
        /// 怪物類型
        /// </summary>
        [GameData("類型")]
        public int m_iMpnsterType;

        /// <summary>
        /// 是否為BOSS
        /// </summary>
        public bool isBoss { get { return m_iMpnsterType == (int)EnumMpnsterType.BOSS; } }

        /// <summary>
        /// 是否為逃跑怪物
        /// </summary>
        public bool isFleeMob { get { return m_iMpnsterType == (int)EnumMpnsterType.FleeMob; } }

        /// <summary>
        /// 承襲類怪物
        /// </summary>
        public bool inheritAbility { get { return m_iMpnsterType == (int)EnumMpnsterType.InheritAbility; } }

		/// <summary>
		/// 怪物AI
		/// </summary>
		[GameData("AI編號")]
        public string m_sAiGroup = "0";

        /// <summary>
        /// 血量
        /// </summary>
        [GameData("血量")]
        public int m_iHp;

        /// <summary>
        /// 物攻
        /// </summary>
        [GameData("物攻")]
        public int m_iAtk;

        /// <summary>
        /// 魔攻
        /// </summary>
        [GameData("魔攻")]
        public int m_iMAtk;

        /// <summary>
        /// 物防
        /// </summary>
        [GameData("物防")]
        public int m_iDef;

        /// <summary>
        /// 魔防
        /// </summary>
        [GameData("魔防")]
        public int m_iMDef;

        /// <summary>
        /// 爆擊率
        /// </summary>
        [GameData("爆擊率")]
        public float m_fCritRate;

        /// <summary>
        /// 職業附加
        /// </summary>
        [GameData("職業額外傷害")]
        public int m_iJobType;

        /// <summary>
        /// 職業附加加成
        /// </summary>
        [GameData("職業額外傷害加成")]
        public float m_fJobHurt;

        /// <summary>
        /// 怪物質量
        /// </summary>
        [GameData("怪物質量")]
        public float m_fKnockDownScale = 1.0f;

        /// <summary>
        /// 技能1
        /// </summary>
        [GameData("技能1")]
        public int m_iSkillID1;

        /// <summary>
        /// 技能2
        /// </summary>
        [GameData("技能2")]
        public int m_iSkillID2;

        /// <summary>
        /// 技能3
        /// </summary>
        [GameData("技能3")]
        public int m_iSkillID3;

        /// <summary>
        /// 技能4
        /// </summary>
        [GameData("技能4")]
        public int m_iSkillID4;

        /// <summary>
        /// 技能5
        /// </summary>
        [GameData("技能5")]
        public int m_iSkillID5;

        /// <summary>
        /// 技能6
        /// </summary>
        [GameData("技能6")]
        public int m_iSkillID6;

        /// <summary>
        /// 技能7
        /// </summary>
        [GameData("技能7")]
        public int m_iSkillID7;

        /// <summary>
        /// 技能8
        /// </summary>
        [GameData("技能8")]
        public int m_iSkillID8;

        /// <summary>
        /// 技能9
        /// </summary>
        [GameData("技能9")]
        public int m_iSkillID9;

        /// <summary>
        /// 技能10
        /// </summary>
        [GameData("技能10")]
        public int m_iSkillID10;

        /// <summary>
        /// 技能11
        /// </summary>
        [GameData("技能11")]
        public int m_iSkillID11;

        /// <summary>
        /// 技能12
        /// </summary>
        [GameData("技能12")]
        public int m_iSkillID12;

        /// <summary>
        /// 怪物說明
        /// </summary>
        [GameData("怪物說明字串ID")]
        public int m_iHelpID;

        private string _strHelp;
        public string m_strHelp
        {
            get
            {
                // Same lazy cache as the name, using the MobHelp string type and m_iHelpID.
                if (_strHelp == null)
                    _strHelp = Game.StringData.GetString(StringType.MobHelp, m_iHelpID);
                return _strHelp;
            }
        }
        /// <summary>
        /// 幻獸圖鑑說明
        /// </summary>
        [GameData("怪物圖鑑說明字串ID")]
        public int m_iImageTipID;

        private string _strImageTip;
        public string m_strImageTip
        {
            get
            {
                // Cached the same way from the MobImageTip strings by m_iImageTipID.
                if (_strImageTip == null)
                    _strImageTip = Game.StringData.GetString(StringType.MobImageTip, m_iImageTipID);
                return _strImageTip;
            }
        }

        /// <summary>
        /// 怪物經驗
        /// </summary>
        [GameData("可得經驗")]
        public int m_iExp;

        /// <summary>
        /// 怪物掉寶群組編號
        /// </summary>
        [GameData("掉寶群組編號")]
        public int m_sRewardID;

        /// <summary>
        /// Built once on first read; later changes to the skill fields are not reflected.
        /// </summary>
        private List<int> _skillIDList;
        public List<int> m_SkillIDList
        {
            get
            {
                if (_skillIDList == null)
                {
                    // All twelve slots are added in order 1 to 12, zero ids included, so index n
                    // holds skill n+1. For example, m_SkillIDList[0] is m_iSkillID1.
                    _skillIDList = new List<int>();

                    _skillIDList.Add(m_iSkillID1);
                    _skillIDList.Add(m_iSkillID2);
                    _skillIDList.Add(m_iSkillID3);
                    _skillIDList.Add(m_iSkillID4);
                    _skillIDList.Add(m_iSkillID5);
                    _skillIDList.Add(m_iSkillID6);
                    _skillIDList.Add(m_iSkillID7);
                    _skillIDList.Add(m_iSkillID8);
                    _skillIDList.Add(m_iSkillID9);
                    _skillIDList.Add(m_iSkillID10);
                    _skillIDList.Add(m_iSkillID11);
                    _skillIDList.Add(m_iSkillID12);
                }
                // The same list instance is returned each time, so a caller that modifies it
                // changes it for every later reader.
                return _skillIDList;
            }
        }
    }
    #endregion
}
