/*
 * Plays a movie event when the player enters the trigger, then runs a timed tutorial. The tutorial
 * highlights the down and big-skill buttons, changes the tip and finally removes the highlights.
 * OnTriggerEnter2D starts the movie and sets m_iNowStep to 0. Update then moves through RunStep1,
 * RunStep2 and RunStep3 as one timer passes cumulative thresholds. Because the timer runs only
 * while no movie is playing, the step times count movie-free time since the trigger.
 */
using UnityEngine;
using JsonFx.Json;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using static OBRERIX.CW.Game;

public class NewbiePoint_Illusion : MonoBehaviour
{
	private GameObject m_BtnBigSkillEffect = null;
	private GameObject m_BtnDownEffect = null;
	
	public string m_sMovieEventID = "50002";

	/// <summary>
	/// These are cumulative thresholds on m_fTimer. With 1.5, 3.5 and 5, the highlight appears
	/// after 1.5 s of movie-free time, the tip changes 2 s later, and everything clears 1.5 s after
	/// that.
	/// </summary>
	public float m_fStep_1_Time = 1.5f;
	public float m_fStep_2_Time = 3.5f;
	public float m_fStep_3_Time = 5f;
	public float m_fTimer = 0;
	public int m_iNowStep = -1;

	public bool m_bLock = false;

	private UINewbie _UINewbie;
	private HeroControl _HeroControl;

	// Use this for initialization
	void Start()
	{
		Transform trs = NewbieCommand.GetItemTransformFromUI(UI.Get<UIControl>(), "BtnBigSkillEffect");
		if (trs != null)
		{
			m_BtnBigSkillEffect = trs.gameObject;
		}

		trs = NewbieCommand.GetItemTransformFromUI(UI.Get<UIControl>(), "BtnDownEffect");
		if (trs != null)
		{
			m_BtnDownEffect = trs.gameObject;
		}

		_UINewbie = UI.Get<UINewbie>();
	}

	// Update is called once per frame
	void Update()
	{
		if (m_iNowStep == -1)
			return;
		// Returning before the timer update pauses the whole sequence while any movie plays,
		// including the one the trigger started.
		if (GameGlobal.m_bPlayMovie)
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
			if (m_fTimer >= m_fStep_2_Time)
			{
				RunStep2();
			}
		}
		else if (m_iNowStep == 2)
		{
			if (m_fTimer >= m_fStep_3_Time)
			{
				RunStep3();
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{		
		if (!other.gameObject.tag.Equals("Player"))
			return;
		if (m_iNowStep != -1)
			return;

		// Kept so that RunStep1 can stop the hero later, after the movie, rather than at trigger
		// time.
		_HeroControl = other.gameObject.GetComponent<HeroControl>();

		GetComponent<BoxCollider2D>().enabled = false;
		UI.Get<UIMovieEvent>().show(m_sMovieEventID, 3);
		m_iNowStep = 0;
	}

	void RunStep1()
	{
		// Repeats the movie check from Update, so a call made while a movie plays leaves the step
		// unchanged.
		if (GameGlobal.m_bPlayMovie)
			return;

		if(_HeroControl != null)
		{
			_HeroControl.StopAllAnimation();
		}

		m_iNowStep++;

		if (_UINewbie != null)
		{
			_UINewbie.SwitchNewbieTip(false, true, 15, 2008);
			_UINewbie.SwitchSpriteCover(true);
			// The lock flag is raised only together with the cover, so EndTeaching calls UnLock
			// only when a cover was shown.
			m_bLock = true;
		}

		if (m_BtnDownEffect != null)
		{
			m_BtnDownEffect.SetActive(true);

			if (_UINewbie != null)
			{
				_UINewbie.SwitchBtnFlicker(true, m_BtnDownEffect.transform);
			}

			UIWidget _UIWidget = m_BtnDownEffect.GetComponent<UIWidget>();
			if (_UIWidget != null)
			{
				// Both effects are drawn at depth 101 while highlighted, and EndTeaching drops
				// them back to 1.
				_UIWidget.depth = 101;
			}
		}

		if (m_BtnBigSkillEffect != null)
		{
			m_BtnBigSkillEffect.SetActive(true);

			if (_UINewbie != null)
			{
				_UINewbie.SwitchBtnFlicker(true, m_BtnBigSkillEffect.transform);
			}

			UIWidget _UIWidget = m_BtnBigSkillEffect.GetComponent<UIWidget>();
			if (_UIWidget != null)
			{
				_UIWidget.depth = 101;
			}
		}
	}

	void RunStep2()
	{
		m_iNowStep++;

		if (_UINewbie != null)
		{
			_UINewbie.SwitchNewbieTip(false, true, 15, 2010);
		}
	}

	void RunStep3()
	{
		m_iNowStep++;
		// EndTeaching removes the tip, both highlights and, if held, the lock.
		EndTeaching();
	}

	void EndTeaching()
	{
		if (_UINewbie != null)
		{
			_UINewbie.SwitchNewbieTip(false, false, 0, 0);
		}

		if (m_BtnDownEffect != null)
		{
			m_BtnDownEffect.SetActive(false);

			if (_UINewbie != null)
			{
				_UINewbie.SwitchBtnFlicker(false, m_BtnDownEffect.transform);
			}

			UIWidget _UIWidget = m_BtnDownEffect.GetComponent<UIWidget>();
			if (_UIWidget != null)
			{
				_UIWidget.depth = 1;
			}
		}

		if (m_BtnBigSkillEffect != null)
		{
			m_BtnBigSkillEffect.SetActive(false);

			if (_UINewbie != null)
			{
				_UINewbie.SwitchBtnFlicker(false, m_BtnBigSkillEffect.transform);
			}

			UIWidget _UIWidget = m_BtnBigSkillEffect.GetComponent<UIWidget>();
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

	void UnLock()
	{
		m_bLock = false;
		GameGlobal.m_bUncontrollable = false;
		if (_UINewbie != null)
		{
			_UINewbie.SwitchSpriteCover(false);
		}
	}
}
