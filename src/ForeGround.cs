/*
 * Leapfrogs two foreground pieces. MoveCheck is given the name of the piece that moved and places
 * the other piece m_fX to its right (Left type) or left (Right type), keeping y and z. strName
 * must match one of the two objects' names.
 */
using UnityEngine;

public class ForeGround : MonoBehaviour
{
	private Renderer _Renderer;

    public float scrollSpeed = 0.5f;
	//背景左側
	public GameObject _ForeGround1;
	//背景右側
	public GameObject _ForeGround2;
	//移動距離
	public float m_fX;

	void Awake ()
    {

	}

	// Use this for initialization
	void Start ()
    {
        
	}

    public void MoveCheck(int iType, string strName)
    {
        Transform tranBase = null;
        Transform tranMove = null;
        if(strName.Equals(_ForeGround1.name))
        {
            tranBase = _ForeGround2.transform;
            tranMove = _ForeGround1.transform;
        }
        else if (strName.Equals(_ForeGround2.name))
        {
            tranBase = _ForeGround1.transform;
            tranMove = _ForeGround2.transform;
        }

        if (iType == (int)ForeAniType.Left)//向左滑
        {
            // Example: the moving piece at x 0 with m_fX 20 puts the other piece at x 20.
            tranBase.localPosition = new Vector3(tranMove.localPosition.x + m_fX, tranMove.localPosition.y, tranMove.localPosition.z);
        }
        else if (iType == (int)ForeAniType.Right)//向右滑
        { 
            tranBase.localPosition = new Vector3(tranMove.localPosition.x - m_fX, tranMove.localPosition.y, tranMove.localPosition.z);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {

	}
}
