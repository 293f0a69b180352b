/*
 * Guides the player through an interaction. The first entry into the trigger activates the wall
 * group and the interactive object and starts timed tips. The trigger then moves to a second spot,
 * and reaching it shows another tip. Update drives the timed steps on m_iNowStep, but at step 2 it
 * only repeats a reminder tip until the player reaches the moved trigger. Hitting the interactive
 * object, reported through onHurtByPlayer, removes the walls, shows the direction arrow and
 * destroys this object two seconds later. OnDestroy then hides the tip and the skip button.
 */
using UnityEngine;
using JsonFx.Json;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using static OBRERIX.CW.Game; 

public class NewbiePoint_InteractiveAndTelephort : MonoBehaviour
{
	public GameObject m_DirectionArrow = null;
	public GameObject m_InteractiveObj = null;
	public GameObject m_InteractiveWall = null;
	public GameObject m_WallGroup = null;
	public Transform m_InteractiveTrigger = null;

	public float m_fStep_1_Time = 0;
	public float m_fStep_2_Time = 3;
	/// <summary>
	/// There is no step-3 time. CheckTriggerPoint sets the timer to m_fStep_2_Time, so RunStep4
	/// fires m_fStep_4_Time minus that value later, which is 3 s with the defaults.
	/// </summary>
	public float m_fStep_4_Time = 6;
	public float m_fTimer = 0;
	private float m_fStandbyTimer = 0;
	public int m_iNowStep = -1;

	private UINewbie _UINewbie;
	private PolygonCollider2D _PolygonCollider2D;
	private InteractiveControl _InteractiveControl;

	/// <summary>
	/// Seconds between repeats of the reminder tip while waiting at step 2.
	/// </summary>
	private float m_fStandbyCheck = 5;

	// Use this for initialization
	void Start()
	{
		_UINewbie = UI.Get<UINewbie>();

		m_InteractiveObj.SetActive(false);

		if (m_InteractiveObj != null)
		{
			_InteractiveControl = m_InteractiveObj.GetComponent<InteractiveControl>();
			if (_InteractiveControl != null)
			{
				_InteractiveControl.onHurtByPlayer += CheckInteractive;
			}
			_PolygonCollider2D = m_InteractiveObj.GetComponent<PolygonCollider2D>();
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (m_iNowStep == -1)
			return;

		// Step 2 waits for the player to reach the moved trigger, so the step timer is frozen and
		// only the reminder runs.
		if(m_iNowStep == 2)
		{
			CheckStandby();
			return;
		}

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
		else if (m_iNowStep == 3)
		{
			if (m_fTimer >= m_fStep_4_Time)
			{
				RunStep4();
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{		
		if (!other.gameObject.tag.Equals("Player"))
			return;

		// Both the first entry and the step-2 entry fall through to disable the collider and
		// activate the walls and the interactive object. Any other step returns here.
		if (m_iNowStep == -1)
		{
			m_iNowStep = 0;
		}
		else
		if (m_iNowStep == 2)
		{
			CheckTriggerPoint();
		}
		else
		{
			return;
		}

		HeroControl _HeroControl = other.gameObject.GetComponent<HeroControl>();
		Animator _Player_Animator = other.gameObject.GetComponent<Animator>();
		if (_Player_Animator.GetBool("JumpIng"))
		{

		}
		else
		{
		}

		GetComponent<BoxCollider2D>().enabled = false;
		m_WallGroup.SetActive(true);
		m_InteractiveObj.SetActive(true);
	}

	void RunStep1()
	{
		m_iNowStep++;

		if (_UINewbie != null)
		{
			_UINewbie.SwitchNewbieTip(false, true, 15, 2006);
		}
	}

	void RunStep2()
	{
		m_iNowStep++;
		if (_UINewbie != null)
		{
			_UINewbie.SwitchNewbieTip(false, false, 0, 0);
		}

		// Moving to the second trigger's local position and re-enabling the collider makes the
		// player's next entry run CheckTriggerPoint.
		transform.localPosition = m_InteractiveTrigger.localPosition;
		GetComponent<BoxCollider2D>().enabled = true;
	}

	void CheckTriggerPoint()
	{
		m_iNowStep++;
		if (_UINewbie != null)
		{
			_UINewbie.SwitchNewbieTip(false, true, 15, 2007);
		}

		m_fTimer = m_fStep_2_Time;
	}

	void RunStep4()
	{
		m_iNowStep++;
		if (_UINewbie != null)
			_UINewbie.SwitchNewbieTip(false, false, 0, 0);
	}

	void CheckInteractive(InteractiveControl obj, SkillDataNode skillNode)
	{
		if (_InteractiveControl != null)
		{
			_InteractiveControl.onHurtByPlayer -= CheckInteractive;
		}

		m_iNowStep++;
		m_WallGroup.SetActive(false);
		m_InteractiveWall.SetActive(false);
		if (m_DirectionArrow != null)
		{
			m_DirectionArrow.SetActive(true);
		}

		// The delayed destroy triggers OnDestroy, which hides any tip still shown along with the
		// skip button.
		Destroy(gameObject, 2);
	}

	void CheckStandby()
	{
		m_fStandbyTimer += Time.deltaTime;
		if (m_fStandbyTimer < m_fStandbyCheck)
		{
			return;
		}

		// Resetting the timer makes the reminder tip reappear every 5 s for as long as step 2
		// lasts.
		m_fStandbyTimer = 0;

		if (_UINewbie != null)
		{
			_UINewbie.SwitchNewbieTip(false, true, 15, 2009);
		}
	}

	void OnDestroy()
	{
		if(_UINewbie != null)
		{
			_UINewbie.SwitchNewbieTip(false, false, 0, 0);
			_UINewbie.SwitchBtnSkip(false);
		}
	}
}
