using System.Collections.Generic;


namespace OBRERIX.CW
{
	public class AchievementDataNode
	{
		public int m_iID;										//活動ID
		public string m_strIconID;								//成就IconID
		public string m_strName;								//成就名稱
		public string m_stTip;									//成就info
		/// <summary>
		/// The values 1 to 6 decide which condition updates progress. m_strTypeValue and
		/// m_iCheckValue are compared according to this type.
		/// </summary>
		public int m_iType;										//更新條件
        																				//1.等級  
        																				//2.培育度 
        																				//3.攻略關卡 
        																				//4.淨化地方關卡 
        																				//5.探索獎勵
        																				//6.使用次數 
        public string m_strTypeValue;							//條件值
		/// <summary>
		/// The prerequisite type and id lists are created empty so callers can add to them without
		/// null checks.
		/// </summary>
		public List<int>  m_FrontTypeList;						//前置條件type集合
		public List<int>  m_FrontIDList;						//前置條件id集合
		public int m_iItemID;									//獎勵物品id
		public int m_iAmount;									//獎勵物品數量
		public int m_iShowSchedule;								//是否顯示進度
		public int m_iCheckValue;								//條件比較值

		public AchievementDataNode()
		{
	
			this.m_FrontTypeList = new List<int>();
			this.m_FrontIDList = new List<int>();

		}



	}
}
