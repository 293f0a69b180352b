/*
 * Carries the list index of a backpack row UI object.
 */
using UnityEngine.UI;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class BackpackRowData : MonoBehaviour {

    //列表index
    public int m_iIndex = 0;

    void Start () {
	}

	void Update () {
	}
}
