/*
 * Configures the TweenPosition on the same object to move a platform from its starting local
 * position by an offset, then plays it once at Start.
 */
using UnityEngine;
using OBRERIX.CW;

public class MoveTerrace : MonoBehaviour {
    public float m_fX;
    public float m_fY;
    public int m_iType;           //0橫向 , 1縱向
    private TweenPosition m_Tween_Position;
	// Use this for initialization
	void Start () {
        m_Tween_Position = this.GetComponent<TweenPosition>();
        SetMovePlace();
	}

    private void SetMovePlace()
    {
        if (m_Tween_Position == null)
        {
            Debug.LogError("沒加入TweenPosition");

            return;
        }

        Vector3 vec =  this.gameObject.transform.localPosition;

        m_Tween_Position.from = vec;

        // Type 0 moves along x, type 1 along y and type 2 along both; an offset of 0 becomes 1.5.
        // Example: a type 0 platform at local x 2 with m_fX 0 tweens to x 3.5. Any other type
        // leaves the tween's target as set in the inspector.
        if (m_iType == 0)
        {
            if (m_fX == 0)
            {
                m_fX=1.5f;
            }
            m_Tween_Position.to = new Vector3(vec.x+m_fX,vec.y,vec.z);
        }
        else if (m_iType == 1)
        {
            if (m_fY == 0)
            {
                m_fY=1.5f;
            }
            m_Tween_Position.to = new Vector3(vec.x, vec.y+m_fY, vec.z);

        }
        else if (m_iType == 2)
        {
            if (m_fX == 0)
            {
                m_fX=1.5f;
            }
            if (m_fY == 0)
            {
                m_fY=1.5f;
            }
            m_Tween_Position.to = new Vector3(vec.x + m_fX, vec.y + m_fY, vec.z);
        }

        m_Tween_Position.Play();

    }

	
	// Update is called once per frame
	void Update () {
	
	}
}
