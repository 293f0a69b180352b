/*
 * Carries a list index and a time value for a buff.
 */
using OBRERIX.CW;
using UnityEngine;

public class BuffData : MonoBehaviour {

    //列表index
    public int m_iIndex = 0;
    public float m_fTime = 0;

    void Start () {
	}

	void Update () {
	}
}
