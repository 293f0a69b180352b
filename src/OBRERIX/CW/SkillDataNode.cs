/*
 * Defines one row of skill data, bound to the SkillData table through GameDataAttribute column
 * names, plus a singleton that looks skills up by ID. The row does not store name text: m_strName
 * resolves m_strNameID through the skill-title string table on first use and caches the result.
 * The manager's lookups go to GameDataManager by ID and fall back to an empty name or zero cost
 * when the ID is missing.
 */
using System.Collections.Generic;

namespace OBRERIX.CW
{
    /// <summary>
    /// 資料節點
    /// </summary>
    [GameDataAttribute("SkillData")]
    public class SkillDataNode : GameData
    {
        /// <summary>
        /// 技能名稱, 用於讀取字符表
        /// </summary>
        [GameDataAttribute("技能名稱字串")]
        public string m_strNameID = "0";

        /// <summary>
        /// 技能類型
        /// </summary>
        [GameDataAttribute("技能類型")]
        public int m_iType;

        [GameDataAttribute("技能類型參數")]
        public string m_strTypeParam;
        
        /// <summary>
        /// 技能動作
        /// </summary>
        [GameDataAttribute("動作編號")]
        public int m_iActionID;

        /// <summary>
        /// 技能耗損
        /// </summary>
        [GameDataAttribute("技能耗損值")]
        public int m_iConsumeMP ;

        /// <summary>
        /// 技能加成
        /// </summary>
        [GameDataAttribute("技能加成")]
        public float m_fHuntAddition;

        /// <summary>
        /// CD時間
        /// </summary>
        [GameDataAttribute("冷卻時間")]
        public float m_fCDTime;

        /// <summary>
        /// 效果持續時間
        /// </summary>
        [GameDataAttribute("持續時間")]
        public float m_fEffectTime;

        /// <summary>
        /// 血量
        /// </summary>
        [GameDataAttribute("血量")]
        public int m_iHP;

        /// <summary>
        /// 技能值
        /// </summary>
        [GameDataAttribute("技能值")]
        public int m_iMP;

        /// <summary>
        /// 物理攻擊力
        /// </summary>
        [GameDataAttribute("物攻")]
        public int m_iAtk;

        /// <summary>
        /// 魔法攻擊
        /// </summary>
        [GameDataAttribute("魔攻")]
        public int m_iMAtk;

        /// <summary>
        /// 物理防禦
        /// </summary>
        [GameDataAttribute("物防")]
        public int m_iDef;

        /// <summary>
        /// 魔法防禦
        /// </summary>
        [GameDataAttribute("魔防")]
        public int m_iMDef;

        /// <summary>
        /// 致命機率
        /// </summary>
        [GameDataAttribute("爆擊率")]
        public float m_fCritRate;

        /// <summary>
        /// 附加效果
        /// </summary>
        [GameDataAttribute("附加效果類型")]
        public int m_iAdditionType;

        /// <summary>
        /// 附加效果機率
        /// </summary>
        [GameDataAttribute("附加效果機率")]
        public float m_fAdditionRate;

        /// <summary>
        /// 附加效果持續時間
        /// </summary>
        [GameDataAttribute("附加效果持續時間")]
        public float m_fAdditionTime;

        [GameDataAttribute("附加效果參數")]
        public int m_iAdditionParam;

        /// <summary>
        /// 自身擊倒值扣分
        /// </summary>
        [GameDataAttribute("扣損自身擊倒值")]
        public int m_iKOMine;

        /// <summary>
        /// 對手擊倒值扣分
        /// </summary>
        [GameDataAttribute("扣損對方擊倒值")]
        public int m_iKOTraget;

        /// <summary>
        /// Cache behind m_strName; null means the name has not been looked up yet.
        /// </summary>
        public string _strName;
        public string m_strName
        {
            get
            {
                // m_strNameID must hold a number, because int.Parse throws on anything else; with
                // the default "0" the lookup uses string ID 0.
                if (_strName == null)
                {
                    _strName = Game.StringData.GetString((int)StringTableTypeEnum.SkillTitleData, int.Parse(m_strNameID));
                }

                return _strName;
            }
        }

        /// <summary>
        /// 子彈數
        /// </summary>
        [GameDataAttribute("子彈數")]
        public int m_iBulletCount = 1;
    }

    /// <summary>
    /// 技能控制
    /// </summary>
	public class SkillDataManager
	{
        /// <summary>
        /// 單例模式
        /// </summary>
        private static readonly SkillDataManager instance = new SkillDataManager();

        public static SkillDataManager Singleton
        {
            get { return instance; }
        }


        /// <summary>
        /// Rows of the skill table as they were when the singleton was built.
        /// </summary>
        private List<SkillDataNode> m_SkillDataNodeList;

        /// <summary>
        /// 建構子
        /// </summary>
		public SkillDataManager()
		{
            m_SkillDataNodeList = new List<SkillDataNode>();

			// The constructor runs only once, through the static instance field, so the skill
			// table must be loaded before the singleton is first touched; if it is null then, the
			// list stays empty.
			GameDataManager.Table Table = DataSingleton<GameDataManager>.Inst.GetTable<SkillDataNode>();
			if (Table == null)
				return;
			
			foreach (GameData gameData in Table.Rows.Values) {
				m_SkillDataNodeList.Add(gameData as SkillDataNode);
			}
		}

        /// <summary>
        /// 取得技能節點
        /// </summary>
        /// <param name="iID"> 技能ID </param>
        /// <returns></returns>
		public SkillDataNode GetSkillDataNode(int iID)
		{
            // Returns whatever GameDataManager holds for the ID; the callers below treat null as a
            // missing skill.
            return DataSingleton<GameDataManager>.Inst.GetData<SkillDataNode>(iID);
		}
       
        /// <summary>
        /// 取得技能名稱
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public string GetSkillName(int iID)
        {
            SkillDataNode skillDataNode = GetSkillDataNode(iID);
            // A missing skill gives an empty name rather than null.
            if (null == skillDataNode)
                return string.Empty;
            return skillDataNode.m_strName;
           
        }

        /// <summary>
        /// 取得技能耗損
        /// </summary>
        /// <param name="iID"></param>
        /// <returns></returns>
        public int GetConsumeMP(int iID)
        {
            SkillDataNode skillDataNode = GetSkillDataNode(iID);
            // A missing skill costs 0.
            if (null == skillDataNode)
                return 0;
            return skillDataNode.m_iConsumeMP;            
        }
    }

}
