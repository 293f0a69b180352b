/*
 * Disables the sibling TweenPosition while Time.timeScale is exactly 0.000001 and re-enables it
 * once the scale is exactly 1 again; m_bClose keeps each switch from repeating every frame.
 */
using UnityEngine;

public class MoveTerraceData : MonoBehaviour
{
    private bool m_bClose;

	// Use this for initialization
	void Start () {
        m_bClose = false;
	}
	
	// Update is called once per frame
	void Update () {
        if (Time.timeScale == 0.000001f && !m_bClose)
        {
            m_bClose = true;
            TweenPosition component_Position = this.GetComponent<TweenPosition>();
            component_Position.enabled = false;
        }

        if (m_bClose && Time.timeScale == 1)
        {
            m_bClose = false;
            TweenPosition component_Position = this.GetComponent<TweenPosition>();
            component_Position.enabled = true;
        }
	
	}
}
