/*
 * Hands HP restore settings to PlayerStatus instead of timing anything itself. On Player entry it
 * sets m_bCantLsee and m_bRestore and copies the start time, interval and HP amount. On exit it
 * clears both flags, zeroes the amount and records the exit time in m_fNowStageLessTime. Its
 * Update is empty, so any ticking is left to code that reads those fields.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using OBRERIX.CW;

/// <summary>
/// 安全區，設計為暗色的，會遮住描繪
/// </summary>
public class SafeShadow : MonoBehaviour 
{
	public int m_iRestoreHp;
	public float m_fRestoreTime;
	// Use this for initialization
	void Start () 
	{ 
	}

	void OnTriggerEnter2D(Collider2D other){
		
		if(other.CompareTag("Player")){
			
			PlayerStatus.m_Instance.m_bCantLsee = true;
			// 設定時間
			PlayerStatus.m_Instance.m_bRestore = true;
			PlayerStatus.m_Instance.m_fRestoreStartTime = Time.time;
			PlayerStatus.m_Instance.m_fRestoreTime = m_fRestoreTime;
			PlayerStatus.m_Instance.m_iRestoreHp = m_iRestoreHp;
		}
	}
	
	void OnTriggerExit2D(Collider2D other){
		
		if(other.CompareTag("Player")){ 
			
			PlayerStatus.m_Instance.m_bCantLsee = false;
			// 取消回血
			PlayerStatus.m_Instance.m_bRestore = false;
			PlayerStatus.m_Instance.m_fNowStageLessTime = Time.time;
			PlayerStatus.m_Instance.m_iRestoreHp = 0;
		}
	}
	
	void Update () 
	{
	}
}
