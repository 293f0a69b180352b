/*
 * Starts a boss encounter or a stage-end event when a Player-tagged collider enters this trigger.
 * If the player's Animator reports JumpIng, the start is held until landing plus 0.3 s, with
 * control locked in the meantime. BeforeBoss either shows a movie event through UIMovieEvent or,
 * with no event ID, releases control and switches to this object's audio; AfterStage only shows
 * its movie event. OnEndTalk is the static step that clears the wait and control flags after the
 * talk, and keeps m_bFighting set only when UIControl.SetBossData returns true.
 */
using UnityEngine;
using OBRERIX.CW;

public class BossPoint : MonoBehaviour
{

	/// <summary>
	/// AfterStage is 3, so that is the number passed to UIMovieEvent.show, while BeforeBoss passes
	/// 1. BeforeStage gets no handling in StartEvent beyond the collider being disabled.
	/// </summary>
	public enum TriggerType //何時觸發對話
	{
        BeforeStage,
        BeforeBoss,
        AfterStage = 3
	}
    public TriggerType m_eTriggerType = TriggerType.BeforeBoss;
    public string m_sMovieEventID = string.Empty;
    public string m_sMovieEventIDKillBoss = string.Empty;
	private Animator m_animator;
    public int m_iAudioType = 0;
	private HeroControl m_HeroControl;
	private bool m_bJump;
	private float m_fTime;
	private bool m_bShowTalk;

    /// <summary>
    /// Names the clip loaded from the SoundPack bundle into this object's AudioSource at Start; if
    /// loading fails, the existing clip is kept.
    /// </summary>
    public string m_strAudioName = "BGM011";
    private AudioSource m_AudioSource_MainCamera;
    private AudioSource m_AudioSource_This;
    private bool m_bHadSetBossWaitTalk;

    public bool m_bTwoBoss = false;
    public int m_iSecondBossID = 0;


	void Start ()
	{
        m_AudioSource_MainCamera = Camera.main.GetComponent<AudioSource>();

        m_AudioSource_This = GetComponent<AudioSource>();
        AudioClip audioClip = Game.AssetBundle.Load("SoundPack", m_strAudioName) as AudioClip;
        if (audioClip != null)
        {
            m_AudioSource_This.clip = audioClip;
        }
	}
    void OnEnable ()
    {
        // Raises the global boss-wait flag once per object, even if the object is enabled again.
        if (!m_bHadSetBossWaitTalk && m_eTriggerType == TriggerType.BeforeBoss)
        {
            m_bHadSetBossWaitTalk = true;
            GameGlobal.m_bBossWaitTalk = true;
        }
    }

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.CompareTag ("Player")) {
			m_HeroControl = other.gameObject.GetComponent<HeroControl> ();
			m_animator = other.gameObject.GetComponent<Animator> ();
            if (m_bTwoBoss)
			{
				GameGlobal.m_bTwoBoss = m_bTwoBoss;
				GameGlobal.m_iSecondBossID = m_iSecondBossID;
                GameGlobal.m_iBossAmount = 2;
			}
			// Landing is watched in Update, which starts the event 0.3 s after JumpIng turns
			// false.
			if (m_animator.GetBool ("JumpIng")) {
				m_bJump = true;

				GameGlobal.m_bUncontrollable = true;
			} else {
				StartEvent ();
			}
		}
	}

	private void StartEvent ()
	{
		// Disabling the collider stops later entries from starting the event again.
		GetComponent<BoxCollider2D> ().enabled = false;
		if (m_eTriggerType == TriggerType.BeforeBoss) { 
			GameGlobal.m_bFighting = true;
            // A nonzero m_iAudioType silences the main camera's audio before the event plays.
            if (m_iAudioType != 0 && m_AudioSource_MainCamera != null)
            {
                m_AudioSource_MainCamera.volume = 0.0f;
            }
			if (m_sMovieEventID.Equals (string.Empty)) {
					
				GameGlobal.m_bBossWaitTalk = false;
				GameGlobal.m_bUncontrollable = false;
				GameGlobal.m_bUncontrollable = false;
				if (m_AudioSource_This == null) {
					if (m_AudioSource_MainCamera != null)
						m_AudioSource_MainCamera.volume = 1.0f;

				} else {
					m_AudioSource_This.Play ();
					if (m_AudioSource_MainCamera != null)
						m_AudioSource_MainCamera.volume = 0.0f;
				}

			} else {
				Game.UI.Get<OBRERIX.CW.UI.UIMovieEvent> ().show (m_sMovieEventID, (int)m_eTriggerType, m_AudioSource_This,m_iAudioType);
			}
			GameGlobal.m_sKillBossMovieEventID = m_sMovieEventIDKillBoss;
		} else if (m_eTriggerType == TriggerType.AfterStage) {
			Game.UI.Get<OBRERIX.CW.UI.UIMovieEvent> ().show (m_sMovieEventID, (int)m_eTriggerType);
		}
	}

    public static void OnEndTalk()
    {
        if (null != Game.UI.Get<OBRERIX.CW.UI.UIControl>())
        {
            if (Game.UI.Get<OBRERIX.CW.UI.UIControl>().SetBossData())
            { }
            else
                GameGlobal.m_bFighting = false;
        }
        else
            GameGlobal.m_bFighting = false;

        GameGlobal.m_bBossWaitTalk = false;
        GameGlobal.m_bUncontrollable = false;
    }

	void Update ()
	{
		if (m_bJump && !m_animator.GetBool ("JumpIng")) {
			m_bShowTalk = true;
			m_fTime = Time.time;
			m_bJump = false;
		}
		if (m_bShowTalk && Time.time - m_fTime > 0.3f) {
			m_bShowTalk = false;
			StartEvent ();
		}
			
	}
}
