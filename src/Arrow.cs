/*
 * Holds tuning values for an arrow (turn and move speed, attack, a background object, an end flag)
 * and records its world position at Start.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {

    private Vector3 m_CurrentPosition;
    //面向方向
    private Vector3 m_MoveDirection;
    public float m_fTurnSpeed;
    public float m_fMoveSpeed;
    public GameObject m_goBackground;
    public bool m_bEnd = false;
    public int m_iAtk = 0;

	void Start () {
        m_CurrentPosition = transform.position;
    }

    void CheckOutsidet() {


    }


	void Update () {

    }
}
