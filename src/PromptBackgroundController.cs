/*
 * Places four edge panels that frame a rectangle. Left and right are moved along local x, top and
 * down along local y, and their other coordinates are kept. A one-width overload builds a
 * symmetric frame. SwitchBoxCollider turns all four panels' colliders on or off together.
 */
using UnityEngine;
using OBRERIX;

public class PromptBackgroundController : MonoBehaviour {

    public Transform m_trsLeft;
    public Transform m_trsRight;
    public Transform m_trsTop;
    public Transform m_trsDown;

    /// <summary>
    /// 設置四面板偏移座標
    /// </summary>
    public void SetOffsetPosition(float fOffsetLeft, float fOffsetRight, float fOffsetTop, float fOffsetDown)
    {
        // Only the axis facing the opening changes; for example, left keeps its y and z and takes
        // fOffsetLeft as x.
        Vector3 v3_left = m_trsLeft.localPosition;
        m_trsLeft.localPosition =  new Vector3(fOffsetLeft, v3_left.y, v3_left.z);

        Vector3 v3_right = m_trsRight.localPosition;
        m_trsRight.localPosition = new Vector3(fOffsetRight, v3_right.y, v3_right.z);

        Vector3 v3_top = m_trsTop.localPosition;
        m_trsTop.localPosition = new Vector3(v3_top.x, fOffsetTop, v3_top.z);

        Vector3 v3_down = m_trsDown.localPosition;
        m_trsDown.localPosition = new Vector3(v3_down.x, fOffsetDown, v3_down.z);
    }

    public void SetOffsetPosition(float fOffsetWidth)
    {
        // Width 50 gives left -50, right 50, top 50, down -50. A negative width swaps the sides.
        SetOffsetPosition(-fOffsetWidth, fOffsetWidth, fOffsetWidth, -fOffsetWidth);
    }

    /// <summary>
    /// 四面板BoxCollider開關
    /// </summary>
    public void SwitchBoxCollider(bool bOpen)
    {
        // Each panel must carry a BoxCollider, since the GetComponent results are used without
        // null checks.
        m_trsLeft.GetComponent<BoxCollider>().enabled = bOpen;
        m_trsRight.GetComponent<BoxCollider>().enabled = bOpen;
        m_trsTop.GetComponent<BoxCollider>().enabled = bOpen;
        m_trsDown.GetComponent<BoxCollider>().enabled = bOpen;
    }
}
