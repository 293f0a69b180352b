/*
 * Runs a timed tutorial once the player enters this trigger. It highlights the attack button and
 * starts a fight, then moves the highlight to the big-skill button, and finally clears everything.
 * OnTriggerEnter2D arms the sequence by setting m_iNowStep to 0. Update then calls RunStep1,
 * RunStep2 and RunStep3 in that order as one running timer passes three cumulative thresholds.
 * Button presses feed back into the same state: the attack press pulls the timer forward, and the
 * big-skill press calls UnLock. UnLock and EndTeaching both undo what the steps set up, so either
 * may run first.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using static OBRERIX.CW.Game;

public class NewbiePoint_Fighting : MonoBehaviour
{
	private GameObject m_BtnAtkEffect = null;
	private GameObject m_BtnBigSkillEffect = null;
	public List<GameObject> m_SpawnPointGoList = null;

	private GameObject m_BtnAtk = null;
	private GameObject m_BtnBigSkill = null;

	/// <summary>
	/// All three step times are measured on one timer that starts at the trigger and is never
	/// reset. With 0, 3 and 6, the steps fire at 0 s, 3 s and 6 s after entry.
	/// </summary>
	public float m_fStep_1_Time = 0;
	public float m_fStep_2_Time = 3;
	public float m_fStep_3_Time = 6;
	public float m_fTimer = 0;
	/// <summary>
	/// -1 means not yet triggered, and Update ignores everything until the trigger sets 0. Each
	/// RunStep increments it.
	/// </summary>
	public int m_iNowStep = -1;

	/// <summary>
	/// Set only when the cover is shown, so EndTeaching knows whether UnLock still has something to
	/// undo.
	/// </summary>
	public bool m_bLock = false;

	private UINewbie _UINewbie;

	// Use this for initialization
	void Start()
	{
		// Looks up the buttons and their highlight effects in the control UI. Any that are not
		// found stay null, and every later use checks for that.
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

		trs = NewbieCommand.GetItemTransformFromUI(UI.Get<UIControl>(), "BtnBigSkillEffect");
		if (trs != null)
		{
			m_BtnBigSkillEffect = trs.gameObject;
		}

		trs = NewbieCommand.GetItemTransformFromUI(UI.Get<UIControl>(), "BtnBigSkill");
		if (trs != null)
		{
			m_BtnBigSkill = trs.gameObject;
		}

		_UINewbie = UI.Get<UINewbie>();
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
			// Reasserted every frame while on step 1, so the block on player control stays on even
			// if it is cleared elsewhere in between.
			GameGlobal.m_bUncontrollable = true;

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

		HeroControl _HeroControl = other.gameObject.GetComponent<HeroControl>();
		Animator _Player_Animator = other.gameObject.GetComponent<Animator>();
		// A jumping hero keeps its animation; otherwise all animation is stopped so the hero halts
		// at the trigger.
		if (_Player_Animator.GetBool("JumpIng"))
		{
		}
		else
		{
			_HeroControl.StopAllAnimation();
		}

		// Disabling the collider together with the step check above means the sequence starts only
		// once.
		GetComponent<BoxCollider2D>().enabled = false;
		m_iNowStep = 0;
	}

	void RunStep1()
	{
		m_iNowStep++;
		if (_UINewbie != null)
		{
			_UINewbie.SwitchNewbieTip(false, true, 15, 2004);
			_UINewbie.SwitchSpriteCover(true);
			m_bLock = true;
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
				// The effect gets depth 101 and the button 100, so the effect draws over its
				// button. Both depths are lowered again later.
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

		UIWarning _uiWarning = UI.Get<UIWarning>();
		// Positions are copied as values at this moment and replace whatever the warning UI held.
		// EndTeaching clears the list again.
		if (_uiWarning != null && m_SpawnPointGoList.Count > 0)
		{
			_uiWarning.m_SpawnPointList.Clear();
			for (int i = 0; i < m_SpawnPointGoList.Count; i++)
			{
				_uiWarning.m_SpawnPointList.Add(m_SpawnPointGoList[i].transform.position);
			}
		}

		//fighting
		MonsterPoint.StartFighting(50001, false);
	}

	void RunStep2()
	{
		m_iNowStep++;
		if (_UINewbie != null)
		{
			_UINewbie.SwitchNewbieTip(false, true, 15, 2005);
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

		if (m_BtnBigSkill != null)
		{
			UIEventListener.Get(m_BtnBigSkill).onPress += BtnDefenseOnPress;

			UIWidget _UIWidget = m_BtnBigSkill.GetComponent<UIWidget>();
			if (_UIWidget != null)
			{
				_UIWidget.depth = 100;
			}
		}
	}

	void RunStep3()
	{
		m_iNowStep++;
		EndTeaching();
	}

	void EndTeaching()
	{
		if (_UINewbie != null)
		{
			_UINewbie.SwitchNewbieTip(false, false, 0, 0);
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

		UIWarning _uiWarning = UI.Get<UIWarning>();
		if (_uiWarning != null)
		{
			_uiWarning.m_SpawnPointList.Clear();
		}

		if (m_bLock)
		{
			UnLock();
		}
	}

	void BtnAtkOnPress(GameObject go, bool bState)
	{
		Debug.Log("BtnAtkOnPress");
		UIEventListener.Get(m_BtnAtk).onPress -= BtnAtkOnPress;
		// Raising the timer to the step-2 threshold makes Update run RunStep2 on the next frame.
		// For example, a press at 1.2 s sets the timer to 3, and the end still follows at 6. A
		// later press leaves the timer alone, and the handler removes itself so only the first
		// press counts.
		if (m_fTimer < m_fStep_2_Time)
		{
			m_fTimer = m_fStep_2_Time;
		}
	}

	void BtnDefenseOnPress(GameObject go, bool bState)
	{
		UnLock();
	}

	/// <summary>
	/// Lifts the input block and cover, detaches both press handlers and resets both buttons to
	/// depth 0. Removing a handler that is not attached has no effect, so a second call only sets
	/// the same values again.
	/// </summary>
	void UnLock()
	{
		m_bLock = false;
		GameGlobal.m_bUncontrollable = false;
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

		if (m_BtnBigSkill != null)
		{
			UIEventListener.Get(m_BtnBigSkill).onPress -= BtnDefenseOnPress;

			UIWidget _UIWidget = m_BtnBigSkill.GetComponent<UIWidget>();
			if (_UIWidget != null)
			{
				_UIWidget.depth = 0;
			}
		}
	}
}
