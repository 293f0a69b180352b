/*
 * Teaches the basic attack on an interactive object. Entering the trigger blocks the way with a
 * wall group, then the attack button is highlighted and the object's collider is turned on. Update
 * moves m_iNowStep through RunStep1 and RunStep2 on one timer, and at step 2 it periodically shows
 * the direction arrow if the player has not moved. Hitting the object, reported through
 * onHurtByPlayer, removes the walls and arrow. A coroutine then waits 1.5 s, shows a final tip and
 * destroys this object three seconds later. OnDestroy runs EndTeaching, so the highlight, tip and
 * cover are also cleared when the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using static OBRERIX.CW.Game; 

public class NewbiePoint_InteractiveContact : MonoBehaviour
{
    public GameObject m_DirectionArrow = null;
    public GameObject m_InteractiveObj = null;
	public GameObject m_WallGroup = null;
	private GameObject m_BtnAtkEffect = null;
	private GameObject m_BtnAtk = null;

	public float m_fStep_1_Time = 0;
	public float m_fStep_2_Time = 3;
	public float m_fTimer = 0;
	private float m_fStandbyTimer = 0;
    /// <summary>
    /// The player's x from the last standby check, compared with the current x to detect a player
    /// standing still.
    /// </summary>
    private float m_fPlayerPosX;
    private Transform m_trsPlayer;
	public int m_iNowStep = -1;

	private bool m_bLock = false;

	private UINewbie _UINewbie;
	private PolygonCollider2D _PolygonCollider2D;
	private InteractiveControl _InteractiveControl;

	/// <summary>
	/// Seconds between standby checks at step 2.
	/// </summary>
	private float m_fStandbyCheck = 2;

	// Use this for initialization
	void Start()
	{
		Transform trs = NewbieCommand.GetItemTransformFromUI(UI.Get<UIControl>(), "BtnAtkEffect");
		if (trs != null)
		{
			m_BtnAtkEffect = trs.gameObject;
		}

		trs = NewbieCommand.GetItemTransformFromUI(UI.Get<UIControl>(), "BtnAtk");
		if (trs != null)
		{
			m_BtnAtk = trs.gameObject;
		}

        _UINewbie = UI.Get<UINewbie>();

        GameObject goTmp = UnityEngine.GameObject.FindGameObjectWithTag("Player");
        if (goTmp != null)
        {
            m_trsPlayer = goTmp.transform;
            m_fPlayerPosX = m_trsPlayer.position.x;
        }

        if (m_InteractiveObj != null)
        {
            _InteractiveControl = m_InteractiveObj.GetComponent<InteractiveControl>();
            if (_InteractiveControl != null)
            {
                _InteractiveControl.onHurtByPlayer += CheckInteractive;
            }
            _PolygonCollider2D = m_InteractiveObj.GetComponent<PolygonCollider2D>();
            // The object's collider stays disabled until RunStep1 enables it.
            _PolygonCollider2D.enabled = false;
        }
	}

	// Update is called once per frame
	void Update()
	{
		if (m_iNowStep == -1)
			return;

		m_fTimer += Time.deltaTime;
		if (m_iNowStep == 0)
		{
			if (m_fTimer >= m_fStep_1_Time)
			{               
				RunStep1();
			}
		}
		else if (m_iNowStep == 1)
		{
			// Cleared every frame on step 1, so the uncontrollable flag stays off while the attack
			// tip is shown.
			GameGlobal.m_bUncontrollable = false;

			if (m_fTimer >= m_fStep_2_Time)
			{
				RunStep2();
			}
		}
        else if (m_iNowStep == 2)
        {
            CheckStandby();
        }
	}

	void OnTriggerEnter2D(Collider2D other)
	{		
		if (!other.gameObject.tag.Equals("Player"))
			return;
		if (m_iNowStep != -1)
			return;

		HeroControl _HeroControl = other.gameObject.GetComponent<HeroControl>();
		Animator _Player_Animator = other.gameObject.GetComponent<Animator>();
		if (_Player_Animator.GetBool("JumpIng"))
		{
			
		}
		else
		{
			_HeroControl.StopAllAnimation();
		}

		m_iNowStep = 0;
		GetComponent<BoxCollider2D>().enabled = false;
		m_WallGroup.SetActive(true);
	}

	void OnTriggerExit2D(Collider2D other)
	{
		Debug.Log("OnTriggerExit2D");
		if (!other.gameObject.tag.Equals("Player"))
			return;
		// Destroys this point only while the sequence has not yet started.
		if (m_iNowStep != -1)
			return;

		Destroy(gameObject);
	}

	void RunStep1()
	{
		m_iNowStep++;
		if (_UINewbie != null)
		{
			//普通攻击
			_UINewbie.SwitchNewbieTip(false, true, 15, 2002);
			_UINewbie.SwitchSpriteCover(true);
			// The lock is raised only together with the cover, so EndTeaching and UnLock only undo
			// a cover that was shown.
			m_bLock = true;
		}

        if (m_DirectionArrow != null)
        {
            m_DirectionArrow.SetActive(true);
        }

		if (m_BtnAtkEffect != null)
		{
			m_BtnAtkEffect.SetActive(true);

			if (_UINewbie != null)
			{
				_UINewbie.SwitchBtnFlicker(true, m_BtnAtkEffect.transform);
			}

			UIWidget _UIWidget = m_BtnAtkEffect.GetComponent<UIWidget>();
			if (_UIWidget != null)
			{
				// The effect at 101 draws over the button at 100. EndTeaching drops the effect to
				// 1, and UnLock drops the button to 0.
				_UIWidget.depth = 101;
			}
		}

		if (m_BtnAtk != null)
		{
			UIEventListener.Get(m_BtnAtk).onPress += BtnAtkOnPress;

			UIWidget _UIWidget = m_BtnAtk.GetComponent<UIWidget>();
			if (_UIWidget != null)
			{
				_UIWidget.depth = 100;
			}
		}

		_PolygonCollider2D.enabled = true;
	}

	void RunStep2()
	{
		m_iNowStep++;
		EndTeaching();
	}

	void EndTeaching()
	{
        if (m_DirectionArrow != null)
        {
            m_DirectionArrow.SetActive(false);
        }

		if (_UINewbie != null)
		{
			_UINewbie.SwitchNewbieTip(false, false, 0, 0);
		}

		if (m_BtnAtkEffect != null)
		{
			m_BtnAtkEffect.SetActive(false);

			if (_UINewbie != null)
			{
				_UINewbie.SwitchBtnFlicker(false, m_BtnAtkEffect.transform);
			}

			UIWidget _UIWidget = m_BtnAtkEffect.GetComponent<UIWidget>();
			if (_UIWidget != null)
			{
				_UIWidget.depth = 1;
			}
		}

		if (m_bLock)
		{
			UnLock();
		}
	}

    void CheckStandby()
    {
        m_fStandbyTimer += Time.deltaTime;
        if (m_fStandbyTimer < m_fStandbyCheck)
        {
            return;
        }

        m_fStandbyTimer = 0;

        // This is an exact float comparison. With a reading of 4.0 both times the arrow shows, but
        // 4.0 then 4.01 hides it. The check needs the player found in Start.
        if (m_fPlayerPosX == m_trsPlayer.position.x)
        {
            if (m_DirectionArrow != null)
            {
                m_DirectionArrow.SetActive(true);
            }
        }
        else
        {
            if (m_DirectionArrow != null)
            {
                m_DirectionArrow.SetActive(false);
            }
        }

        m_fPlayerPosX = m_trsPlayer.position.x;
    }

    void CheckInteractive(InteractiveControl obj, SkillDataNode skillNode)
    {
        if (_InteractiveControl != null)
        {
            _InteractiveControl.onHurtByPlayer -= CheckInteractive;
        }

        if (_UINewbie != null)
        {
            _UINewbie.SwitchNewbieTip(false, false, 0, 0);
        }

        // The hit can arrive at step 1 or step 2 once the collider is on. From step 2 this makes
        // 3, and ShowNewbieTip later makes 4. Update has no branch for either value, so the timed
        // logic stops.
        m_iNowStep++;
        GameGlobal.m_bUncontrollable = false;
        m_WallGroup.SetActive(false);
        m_DirectionArrow.SetActive(false);

        // With this 1.5 s delay and the 3 s destroy in ShowNewbieTip, the object disappears about
        // 4.5 s after the hit.
        StartCoroutine(TimeDelay(1.5f));
    }

    IEnumerator TimeDelay(float iTimeDelay)
    {
        yield return new WaitForSeconds(iTimeDelay);
        ShowNewbieTip();
    }

    void ShowNewbieTip()
    {
        m_iNowStep++;
        if (_UINewbie != null)
        {
            _UINewbie.SwitchNewbieTip(false, true, 15, 2003);
        }

        Destroy(gameObject, 3);
    }

	void OnDestroy()
	{
		// This runs even if RunStep2 already called EndTeaching. Each of its steps sets the same
		// end state again, and UnLock runs only if the lock is still held.
		EndTeaching();
	}

	void BtnAtkOnPress(GameObject go, bool bState)
	{
		// Any press on the attack button lifts the cover, whatever the step timer shows.
		UnLock();
	}

	void UnLock()
	{
		m_bLock = false;
		if (_UINewbie != null)
		{
			_UINewbie.SwitchSpriteCover(false);
		}

		if (m_BtnAtk != null)
		{
            UIEventListener.Get(m_BtnAtk).onPress -= BtnAtkOnPress;

            UIWidget _UIWidget = m_BtnAtk.GetComponent<UIWidget>();
            if (_UIWidget != null)
            {
                _UIWidget.depth = 0;
            }
		}
	}
}
