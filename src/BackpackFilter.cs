/*
 * Carries a list index and a filter number on a backpack UI object.
 */
using UnityEngine.UI;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class BackpackFilter : MonoBehaviour {

    //列表index
    public int m_iIndex = 0;
    public int m_iFilter = 0;

    void Start () {
	}

	void Update () {
	}
}
