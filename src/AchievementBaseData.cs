using UnityEngine;

/// <summary>
/// Reward data for one achievement entry: item and amount.
/// </summary>
public class AchievementBaseData : MonoBehaviour {

    /// <summary>
    /// 起始顯示的index
    /// </summary>
    public int m_iIndex;

    public int m_iAchievementIndex;

    /// <summary>
    /// 道具ID
    /// </summary>
    public int m_iItemID;

    /// <summary>
    /// 道具數量
    /// </summary>
    public int m_iAmount;



	void Start () {
	
	}
	

	void Update () {
	
	}
}
