/*
 * Applies a speed factor to the tagged player while it is inside this trigger, and cycles the zone
 * through show, shrink, hidden and regrow phases. Entering writes m_iSpeedValue as a fraction into
 * the shared PlayerStatus instance, and leaving restores 1. Update runs a chain of timed phases
 * that share one start time and are switched by flags. After m_fShowTime the collider turns off
 * and the tweens play forward. After the longest tween duration the hidden wait begins, and after
 * m_fStop the collider turns back on and the tweens play in reverse. An empty m_gosControl list
 * never cycles.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlowDown : MonoBehaviour 
{
	private float m_fStartTime;
	public int m_iSpeedValue = 100;
	public float m_fShowTime = 2f;
	public float m_fStop = 1f;
	private float m_fTweenTime;

	private bool m_bShow;
	private bool m_bHide;
	private bool m_bTween;
	private bool m_bTween2;
	
	public List<GameObject> m_gosControl = new List<GameObject>();
	
	void Start () 
	{
		m_fStartTime = Time.time;
		m_bShow = true;
		
		for(int i = 0; i < m_gosControl.Count; i++)
		{
			TweenScale tween = m_gosControl[i].GetComponent<TweenScale>();
			
			// Keeps the longest TweenScale duration so each phase waits for every tween to finish.
			// Every listed object needs a TweenScale.
			if(m_fTweenTime < tween.duration)
				m_fTweenTime = tween.duration;
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.CompareTag("Player"))
		{
			OBRERIX.CW.PlayerStatus.m_Instance.m_bSlowDown = true;
			
			// The percent becomes a factor: 50 gives 0.5, and 100 gives 1.
			OBRERIX.CW.PlayerStatus.m_Instance.m_fSpeedValue = m_iSpeedValue / 100f;
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if(other.CompareTag("Player"))
		{
			OBRERIX.CW.PlayerStatus.m_Instance.m_bSlowDown = false;
			
			OBRERIX.CW.PlayerStatus.m_Instance.m_fSpeedValue = 1f;
		}
	}
	
	void Update () 
	{
		if(m_gosControl.Count > 0)
		{
			if(m_bShow && Time.time - m_fStartTime >= m_fShowTime)
			{
				m_bShow = false;
				
				GetComponent<BoxCollider2D>().enabled = false;

				// The zone switches off while the player may still be inside, so the slow state is
				// cleared here as well as on exit.
				if(OBRERIX.CW.PlayerStatus.m_Instance.m_bSlowDown)
				{
					OBRERIX.CW.PlayerStatus.m_Instance.m_bSlowDown = false;
					
					OBRERIX.CW.PlayerStatus.m_Instance.m_fSpeedValue = 1f;
				}
				
				for(int i = 0; i < m_gosControl.Count; i++)
				{
					m_gosControl[i].GetComponent<TweenScale>().Play();
				}
				
				m_bTween = true;
				
				m_fStartTime = Time.time;
			}
			
			if(m_bTween && Time.time - m_fStartTime >= m_fTweenTime)
			{
				m_bTween = false;
				
				m_bHide = true;
				
				m_fStartTime = Time.time;
			}
			
			if(m_bHide && Time.time - m_fStartTime >= m_fStop)
			{
				m_bHide = false;
				
				GetComponent<BoxCollider2D>().enabled = true;
				
				for(int i = 0; i < m_gosControl.Count; i++)
				{
					m_gosControl[i].GetComponent<TweenScale>().Play(false);
				}
				
				m_bTween2 = true;
			}
			
			// m_fStartTime is not reset at the reverse step, so this wait is measured from the
			// start of the hidden phase.
			if(m_bTween2 && Time.time - m_fStartTime >= m_fTweenTime)
			{
				m_bTween2 = false;
				m_bShow = true;
				
				m_fStartTime = Time.time;
			}
		}
	}
}
