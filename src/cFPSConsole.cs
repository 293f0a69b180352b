using UnityEngine;

// 畫面FPS顯示
public class cFPSConsole : MonoBehaviour
{
    // FPS is recounted every half second
    const float k_fInterval = 0.5f;

    private float m_fTime;
    private int m_iFrames;
    private float m_fFps;

    void Update()
    {
        m_fTime += Time.deltaTime;
        ++m_iFrames;
        if (m_fTime >= k_fInterval)
        {
            m_fFps = m_iFrames / m_fTime;
            m_fTime = 0;
            m_iFrames = 0;
        }
    }

    void OnGUI()
    {
        GUILayout.Label("FPS: " + m_fFps.ToString("F1"), GUILayout.Width(200));
    }

    public void show(bool bShow)
    {
        // Like cPureConsole, visibility is the enabled flag, which turns Update and OnGUI on or off.
        this.enabled = bShow;
    }
}
