using UnityEngine;
using OBRERIX.CW;

public class BubbleData : MonoBehaviour {

	public float m_fMinTime = 6.0f;
	public float m_fMaxTime = 10.0f;
	
	public int m_iRestoreHp = 100;
	public int m_iRestoreMp = 20;
	
	private float m_fStartTime; // 開始時間
	private float m_fSurvivalTime; // 生存時間
	private bool m_bLive; // 判斷生存
	void Start () 
	{
		// 設定生存時間，並隨機產生消失時間
		m_fSurvivalTime = Random.Range(m_fMinTime, m_fMaxTime);
		m_fStartTime = Time.time;
		m_bLive = true;
	}

	/// <summary>
	/// The collider is disabled first so the next physics step cannot trigger the reward again
	/// before the destroy happens.
	/// </summary>
	void OnTriggerStay2D(Collider2D other){
		//玩家獲得加血量和能量
		if(other.CompareTag("Player")){ 
			// 關閉碰撞箱
			CircleCollider2D _CircleCollider2D = GetComponent<CircleCollider2D>();
			_CircleCollider2D.enabled = false;
			// 增加玩家資訊
			PlayerStatus.m_Instance.AddHp(m_iRestoreHp);
			PlayerStatus.m_Instance.AddMp(m_iRestoreMp);
			// 刪除自己
			DoDestroy(0f);
		}
	}

	/// <summary>
	/// 刪除自己
	/// </summary>
	/// <param name="fTime">延遲刪除的時間</param>
	public void DoDestroy(float fTime)
	{
		// Clearing m_bLive stops Update from queuing another destroy after a delayed one has been
		// requested.
		m_bLive = false;
		// 刪除物件
		Destroy(this.gameObject, fTime);
	}

	// Update is called once per frame
	void Update () 
	{
		// 如果活著
		if (m_bLive)
		{
			// 開始計時
			if (Time.time - m_fStartTime >= m_fSurvivalTime)
			{
				// 消失刪除泡泡物件
				DoDestroy(0f);
			}
		}
	}
}
