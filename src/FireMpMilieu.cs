/*
 * Restores MP to a Player-tagged collider while it stays inside this trigger: entry sets
 * PlayerStatus.m_bCantLsee and starts a timer, Update adds m_iRestoreMp through PlayerStatus.AddMp
 * once per m_fRestoreTime seconds, and exit clears the flag, stops the timer and writes the exit
 * time into m_fNowStageLessTime.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using OBRERIX.CW;

public class FireMpMilieu : MonoBehaviour {

	public int m_iRestoreMp; // 每次要恢復的魔力值
	public float m_fRestoreTime; // 幾秒恢復魔力值
	
	private bool m_bRestore; // 是否正在恢復中
	private float m_fNowTime; // 累積現在時間
	
	// Use this for initialization
	void Start () 
	{
	}

	// 回魔區域
	void OnTriggerEnter2D(Collider2D other){
		
		if(other.CompareTag("Player")){ 
			
			PlayerStatus.m_Instance.m_bCantLsee = true;
			// 設定增加，並且記時
			m_bRestore = true;
			m_fNowTime = Time.time;
			
		}
	}
	
	void OnTriggerExit2D(Collider2D other){
		
		if(other.CompareTag("Player")){ 
			PlayerStatus.m_Instance.m_bCantLsee = false;
			// 停止恢復魔力
			m_bRestore = false;
			PlayerStatus.m_Instance.m_fNowStageLessTime = Time.time;
		}
	}
	
	/// 間隔增加MP值
	void Update () 
	{
		// 是否再恢復中
		if (m_bRestore)
		{
			// Entry resets m_fNowTime, so the first restore comes one full interval after entry;
			// with m_fRestoreTime 2 the ticks fall 2 s, 4 s, 6 s in. A zero interval restores on
			// every frame.
			if (Time.time - m_fNowTime >= m_fRestoreTime)
			{
				m_fNowTime = Time.time;
				// 恢復魔力
				PlayerStatus.m_Instance.AddMp(m_iRestoreMp);
			}
		}
	}
}
