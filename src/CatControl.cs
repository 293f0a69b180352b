/*
 * Runs a collectible cat that wanders around where it was placed and disappears when the player
 * touches it. Start uses PlayerStatus to decide whether the cat shows at all. Walk then picks a
 * random direction and target, and Update moves the cat toward it. Update calls StopWalk on
 * arrival or when the cat is pushed away, and calls Walk again after a random idle period. Every
 * Spine animation change goes through SetAnimation, which skips repeats.
 */
using UnityEngine;
using Spine;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class CatControl : MonoBehaviour
{
	public int m_iNumber;
	public float m_fMinWalk = 1f;
	public float m_fMaxWalk = 3f;
	public float m_fWalkVelocity;
	[SpineAnimation( "", "skeletonAnimation" )]
	public string m_strIdleName = string.Empty;
	[SpineAnimation( "", "skeletonAnimation" )]
	public string m_strSitIdleName = string.Empty;
	[SpineAnimation( "", "skeletonAnimation" )]
	public string m_strWalkName = string.Empty;

	private string m_strCurrentAnimName;

	private float m_fStartX;
	private float m_fX;
	
	private float m_fStopRange;
	private float m_fStopTtime;
	private float m_fStartTime;
	private float m_fOldDestinationDistance;
	
	private bool m_bWalk;
	private bool m_bIdle;

	private AudioClip m_AudioClip;
	private SkeletonAnimation m_SkeletonAnimation;
	private Rigidbody2D m_PlayRigidbody2D;

	// Use this for initialization
	private void Start()
	{
		m_SkeletonAnimation = GetComponent<SkeletonAnimation>();
		m_PlayRigidbody2D = GetComponent<Rigidbody2D>();
		
		m_strCurrentAnimName = string.Empty;

		// Each walk target is offset from this starting X, not from where the cat last stopped, so
		// the cat stays within m_fMaxWalk of its placed position.
		m_fStartX = transform.localPosition.x;
		
		m_bWalk = false;

		// The cat counts as arrived once it is within 0.15 units of its target.
		m_fStopRange = 0.15f;

		m_AudioClip = Game.AssetBundle.Load( "SoundPack", "Cat" + m_iNumber.ToString() ) as AudioClip;

		// A cat that is already collected stays hidden. Otherwise it appears in the tower only at
		// tower level 60, and it always appears outside the tower.
		if( PlayerStatus.m_Instance.CheckGetCat( m_iNumber ) )
		{
			gameObject.SetActive( false );
		}
		else
		{
			if( GameGlobal.m_bInTower )
			{
				if( PlayerStatus.m_Instance.m_iTowerLevel == 60 )
				{
					gameObject.SetActive( true );
					Walk();
				}
				else
				{
					gameObject.SetActive( false );
				}
			}
			else
			{
				gameObject.SetActive( true );
				Walk();
			}
		}
	}

	// Called when the specified collider enters the trigger.
	private void OnTriggerEnter2D( Collider2D other )
	{
		if( other.CompareTag( "Player" ) )
		{
			AudioSource audioSource = other.gameObject.GetComponent<AudioSource>();
			// The clip plays on the player's AudioSource, which keeps sounding after this object
			// is deactivated below.
			audioSource.clip = m_AudioClip;
			audioSource.Play();

			gameObject.SetActive( false );

			Game.UI.Get<UIControl>().SetGetCatPoint();

			PlayerStatus.m_Instance.m_iGetCatNumber = m_iNumber;
		}
	}

	//走路
	private void Walk()
	{
		//第一次先隨機出去..再計算停下來的地方
		int iRandom = Random.Range( 0, 2 );
		
		// Integer Random.Range excludes its max, so the direction roll above is 0 or 1. The float
		// distance lies between m_fMinWalk and m_fMaxWalk; for example, start X 0 and a value of 2
		// give a target of 2 going right or -2 going left.
		float fWalkValue = Random.Range( m_fMinWalk, m_fMaxWalk );
		
		// Zero marks the first measurement, which Update stores instead of comparing.
		m_fOldDestinationDistance = 0f;
		
		//往右
		if( iRandom == 0 )
		{
			m_SkeletonAnimation.skeleton.FlipX = false;
			
			//計算出停止位置
			m_fX = m_fStartX + fWalkValue;
		}
		//往左
		else
		{
			m_SkeletonAnimation.skeleton.FlipX = true;
			
			//計算出停止位置
			m_fX = m_fStartX - fWalkValue;
		}
		
		//開始走囉!
		m_bWalk = true;
		
		SetAnimation( m_strWalkName, true );
	}
	
	//停下來
	private void StopWalk()
	{
		m_bWalk = false;
		
		// Picks standing or sitting idle with equal chance.
		int iRandom = Random.Range( 0, 2 );
		
		if( iRandom == 0 )
		{
			SetAnimation( m_strIdleName, true );
		}
		else
		{
			SetAnimation( m_strSitIdleName, true );
		}
		
		m_bIdle = true;
		
		// Idle lasts 0.8 to 2.5 seconds, timed against m_fStartTime in Update.
		m_fStopTtime = Random.Range( 0.8f, 2.5f );
		
		m_fStartTime = Time.time;
	}
	
	//設定動畫
	private void SetAnimation( string strAnimName, bool bLoop )
	{
		// Skipping an unchanged name keeps a looping animation from being set on track 0 again and
		// restarted.
		if( m_strCurrentAnimName != strAnimName )
		{
			m_SkeletonAnimation.state.SetAnimation( 0, strAnimName, bLoop );
			
			m_strCurrentAnimName = strAnimName;
		}
	}
	
	// Update is called once per frame
	private void Update()
	{
		if( m_bWalk )
		{
			// Both points use the current y, so this is only the horizontal gap to m_fX.
			float fNewDestinationDistance = Vector2.Distance( new Vector2( m_fX, transform.localPosition.y ), new Vector2( transform.localPosition.x, transform.localPosition.y ) );
			
			// Above the stop range, the distance is compared with last frame's. The first value is
			// stored, a larger one means the cat was pushed away and it stops, and a smaller one
			// is stored. An unchanged one skips all branches and the cat keeps moving.
			if( fNewDestinationDistance > m_fStopRange )
			{
				//還沒碰到牆壁還是被小怪打到而反彈
				if( m_fOldDestinationDistance != fNewDestinationDistance )
				{
					//第一次跑，指定數值，以便做比較用
					if( m_fOldDestinationDistance == 0f )
					{
						m_fOldDestinationDistance = fNewDestinationDistance;
					}
					//被小怪打到反彈
					else if( m_fOldDestinationDistance < fNewDestinationDistance )
					{
						StopWalk();
					}
					//還沒碰到牆壁
					else
					{
						m_fOldDestinationDistance = fNewDestinationDistance;
					}
				}
				
				// Checked again because StopWalk may have just cleared m_bWalk, so the cat does
				// not move on the frame it stops.
				if( m_bWalk )
				{
					//往左
					if( m_SkeletonAnimation.skeleton.FlipX )
					{
						// FlipX, set in Walk, decides both the facing and the direction of travel,
						// at m_fWalkVelocity units per second.
						transform.Translate( Vector3.left * Time.deltaTime * m_fWalkVelocity );
					}
					//往右
					else
					{
						transform.Translate( Vector3.right * Time.deltaTime * m_fWalkVelocity );
					}
				}
			}
			else
			{
				StopWalk();
			}
		}
		
		//回到行走
		if( m_bIdle )
		{
			// When the idle time is up, Walk picks a new target measured from the start position.
			if( Time.time - m_fStartTime >= m_fStopTtime )
			{
				m_bIdle = false;
				
				Walk();
			}
		}
	}
}
