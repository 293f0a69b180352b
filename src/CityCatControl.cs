/*
 * Shows a cat only after the player has collected it, and plays its call when it is touched. Start
 * loads the matching Cat sound onto this object's AudioSource. Update raycasts each new touch from
 * the main camera against the Touch layer.
 */
using UnityEngine;
using OBRERIX.CW;

/// <summary>
/// City cat control.
/// </summary>
public class CityCatControl : MonoBehaviour
{
	public int m_iIndex;

	private AudioSource m_AudioSource;

	// Use this for initialization
	private void Start()
	{
		if( PlayerStatus.m_Instance.CheckGetCat( m_iIndex ) )
		{
			string strName = "Cat" + m_iIndex.ToString();

			AudioClip audioClip = Game.AssetBundle.Load( "SoundPack", strName ) as AudioClip;

			m_AudioSource = GetComponent<AudioSource>();
			m_AudioSource.clip = audioClip;

			gameObject.SetActive( true );
		}
		else
		{
			gameObject.SetActive( false );
		}
	}

	//Play Cat Call
	private void PlayCatCall()
	{
		m_AudioSource.Play();
	}
	
	// Update is called once per frame
	private void Update()
	{
		if( GameGlobal.m_bCantTouchOpenUI || PlayerStatus.m_Instance.m_bNpcTalk )
			return;

		if( Input.touchCount > 0 )
		{
			for( int i = 0; i < Input.touches.Length; ++i )
			{
				if( Input.touches[i].phase == TouchPhase.Began )
				{
					Ray ray = Camera.main.ScreenPointToRay( Input.touches[i].position );

					RaycastHit hit ;

					if( Physics.Raycast( ray, out hit, 50.0f, ( 1 << LayerMask.NameToLayer( "Touch" ) ) ) )
					{
						if( hit.collider != null )
						{
							// The hit is matched by name, so any collider on the Touch layer with
							// this object's name plays the call.
							if( hit.collider.name.Equals( gameObject.name ) )
							{
								PlayCatCall();
							}
						}
					}
				}
			}
		}
	}
}
