/*
 * On start, sets up the TweenPosition on the same object, which must exist, to run from the
 * current local position to a point 0.8 to the left for type 0 or 0.8 up for type 1, and plays it.
 * Any other type leaves the target equal to the start.
 */
using UnityEngine;

public class Direction : MonoBehaviour
{
    public int m_iType = 0;

    TweenPosition m_TweenPosition;

	// Use this for initialization
	void Start ()
    {
        m_TweenPosition = this.gameObject.GetComponent<TweenPosition>();

        m_TweenPosition.from = this.gameObject.transform.localPosition;

        Vector3 To = m_TweenPosition.from;

        if( 0 == m_iType )
        {
            To.x = To.x - 0.8f;
        }
        else if( 1 == m_iType )
        {
            To.y = To.y + 0.8f;
        }

        m_TweenPosition.to = To;
        m_TweenPosition.Play();
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
