/*
 * While shown, steps an Animator through four states every three seconds: Show sets idle and
 * queues getwp next, then FixedUpdate rebinds the animator, sets the queued bool and advances the
 * index; Hide only stops the cycle.
 */
using UnityEngine;

public class StatusControl : MonoBehaviour
{
    private int m_iIndex = 0;
    private float m_fTime = 0.0f;
    private bool m_bShow = false;
    private Animator m_animator = null; //需要有動畫所以使用Animator，不使用SpineAnimation

    void Start ()
    {
        m_iIndex = 0;
        m_fTime = 0.0f;
    }
    public void Show()
    {
        m_bShow = true;
        m_animator = GetComponent<Animator>();
        m_animator.SetBool("idle", true);
        m_iIndex = 1;
        m_fTime = 0.0f;
    }

    public void Hide()
    {
        m_bShow = false;
    }
    void FixedUpdate()
    {
        if (m_bShow)
        {
            // A zero start time marks the first tick after Show, so the wait is measured from
            // there.
            if(m_fTime == 0.0f)
            {
                m_fTime = Time.time;
            }
            if (Time.time - m_fTime > 3.0f)
            {
                m_animator.Rebind();
                if(m_iIndex == 0)
                {
                    m_animator.SetBool("idle", true);
                }else if(m_iIndex == 1)
                {
                    m_animator.SetBool("getwp", true);
                }
                else if (m_iIndex == 2)
                {
                    m_animator.SetBool("sweepwp", true);
                }
                else if (m_iIndex == 3)
                {
                    m_animator.SetBool("walk", true);
                }

                m_fTime = Time.time;
                // Index 3 wraps to 0, so the order repeats idle, getwp, sweepwp, walk.
                m_iIndex = (m_iIndex + 1) > 3 ? 0 : m_iIndex + 1;
            }
        }
    }
}
