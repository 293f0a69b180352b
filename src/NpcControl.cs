/*
 * Makes a Spine character wander along its local x axis: it walks a random distance left or right
 * of its starting x, idles for a random time, then walks again. Walk and StopWalk switch between
 * the two states through m_bWalk and m_bIdle, and Update moves the object and decides when each
 * state ends. Targets are always measured from the x recorded in Start, so each one lies between
 * m_fMinWalk and m_fMaxWalk away from it.
 */
using UnityEngine;

public class NpcControl : MonoBehaviour {
	//設定走路速度
	public float m_fWalkVelocity = 0;
	
	//動畫名稱--待機
	[SpineAnimation("", "skeletonAnimation")]
	public string m_strIdleName = string.Empty;
	
	//動畫名稱--走路
	[SpineAnimation("", "skeletonAnimation")]
	public string m_strWalkName = string.Empty;
	
	//目前執行的動畫名稱
	private string m_strCurrentAnimName;
	
	//隨機走動最小值
	public float m_fMinWalk = 1.0f;
	
	//隨機走動最大值
	public float m_fMaxWalk = 3.0f;
	
	//初始位置.X
	private float m_fStartX = 0.0f;
	
	//走動最後位置.X
	private float m_fX = 0.0f;
	
	//停止走動距離值
	private float m_fStopRange = 0;
	
	//停止秒數
	private float m_fStopTtime = 0;
	
	//開始秒數
	private float m_fStartTime = 0;
	
	//老距離
	private float m_fOldDestinationDistance = 0;
	
	//是否走動中
	private bool m_bWalk = false;
	
	//是否停止中
	private bool m_bIdle = false;
	
	//Spine
	private SkeletonAnimation m_SkeletonAnimation;
	
	// Use this for initialization
	void Start () 
	{
		m_SkeletonAnimation = GetComponent<SkeletonAnimation>();
		m_strCurrentAnimName = string.Empty;
		m_fStartX = this.transform.localPosition.x;
		m_bWalk = false;
		m_fStopRange = 0.15f;
		
		//開始走路
		Walk();
	}
	
	//走路
	private void Walk()
	{
		// The int overload of Random.Range excludes its upper bound, so the direction is 0 or 1
		// with even odds; for example a start x of 0, direction 1 and a distance of 2.0 give a
		// target of -2.0 with the skeleton flipped.
		int iLeftOrRight = Random.Range(0, 2);
		float fRandWalk = Random.Range(m_fMinWalk, m_fMaxWalk);
		
		//忘記老距離
		m_fOldDestinationDistance = 0;
		
		//左右移動
		if(0 == iLeftOrRight)
		{
			//往右
			m_SkeletonAnimation.skeleton.FlipX = false;
			m_fX = m_fStartX + fRandWalk;
		}
		else
		{
			//往左
			m_SkeletonAnimation.skeleton.FlipX = true;
			m_fX = m_fStartX - fRandWalk;
		}
		
		//設為走路中
		m_bWalk = true;
		
		SetAnimation(m_strWalkName, true);
	}
	
	//停止走路
	private void StopWalk()
	{
		//設為停止中
		m_bWalk = false;
		
		SetAnimation(m_strIdleName, true);
		
		m_bIdle = true;
		
		//停止秒數
		m_fStopTtime = Random.Range(0.8f, 2.5f);
		
		//紀錄停下來時間
		m_fStartTime = Time.time;
	}
	
	//轉換動畫
	private void SetAnimation(string strAnimName, bool bLoop)
	{
		// Track 0 is only changed when the name differs, so calling Walk or StopWalk again does
		// not restart a looping animation.
		if(m_strCurrentAnimName != strAnimName)
		{
			m_SkeletonAnimation.state.SetAnimation(0, strAnimName, bLoop);
			
			//記錄當前執行動畫
			m_strCurrentAnimName = strAnimName;
		}
	}
	
	void Update () 
	{
		//走路中
		if(true == m_bWalk)
		{
			// Both points share the current y, so this is just the horizontal gap to the target.
			float fDestinationDistance = Vector2.Distance( new Vector2(m_fX, transform.localPosition.y), new Vector2(transform.localPosition.x, transform.localPosition.y));
			
			//如果大於想要停的距離就執行
			if(fDestinationDistance > m_fStopRange)
			{
				//如果走兩次還是一樣就直接停
				if(m_fOldDestinationDistance != fDestinationDistance)
				{
					//老距離 = 現在距離
					if(0 == m_fOldDestinationDistance)
					{
						
						// Walk resets the remembered gap to 0, so the first walking frame only
						// records the gap.
						m_fOldDestinationDistance = fDestinationDistance;
					}
					else if(m_fOldDestinationDistance < fDestinationDistance)
					{
						// A gap larger than last frame's means the character has passed the target
						// or is moving away from it, so the walk ends here.
						StopWalk();
					}
					else
					{
						m_fOldDestinationDistance = fDestinationDistance;
					}
				}
				
				// StopWalk may have run just above, in which case no movement happens this frame.
				if(true == m_bWalk)
				{
					//往左走
					if(m_SkeletonAnimation.skeleton.FlipX)
					{
						transform.Translate(Vector3.left * Time.deltaTime * m_fWalkVelocity);
					}
					else
					{
						transform.Translate(Vector3.right * Time.deltaTime * m_fWalkVelocity);
					}
				}
			}
			else
			{
				StopWalk();
			}
		}
		
		//停止中
		if(	true == m_bIdle)
		{
			// Idle lasts the 0.8 to 2.5 seconds drawn in StopWalk, measured with Time.time, before
			// a new walk is chosen.
			if( Time.time - m_fStartTime >= m_fStopTtime)
			{
				m_bIdle = false;
				Walk();
			}
		}
	}
}
