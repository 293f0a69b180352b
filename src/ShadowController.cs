/*
 * Shrinks a shadow as the object rises above a ground height and keeps it on the ground. At or
 * below the ground it resets to full size at the parent origin.
 */
using UnityEngine;

/// <summary>
/// 影子的伸長與縮短
/// </summary>
public class ShadowController : MonoBehaviour
{
    public Transform m_Shadow = null;
    public bool m_bActive = false;
    public float m_fGround = 0;

    private float m_fRange = 0;

    // Use this for initialization
    void Start()
    {
        if (m_Shadow != null)
        {
            // The starting x scale becomes the full-size scale used at ground level.
            m_fRange = m_Shadow.localScale.x;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_bActive) return;

        float fHeight = transform.position.y - m_fGround;
        float fScale;
        if (fHeight > 0)
        {
            // Height 1 gives m_fRange/2 and height 3 gives m_fRange/4. The +1 avoids division by
            // zero just above the ground.
            fScale = m_fRange / (fHeight + 1);

            m_Shadow.position = new Vector3(m_Shadow.position.x, m_fGround, m_Shadow.position.z);
        }
        else 
        {
            fScale = m_fRange;
            m_Shadow.localPosition = Vector3.zero;
        }

        m_Shadow.localScale = new Vector3(fScale, fScale, fScale);
    }
}
