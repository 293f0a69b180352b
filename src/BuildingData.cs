/*
 * Carries a list index and a building ID on a building UI object.
 */
using UnityEngine.UI;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class BuildingData : MonoBehaviour {

    //列表index
    public int m_iIndex = 0;

    //建築Index
    public int m_iBuildingID = 0;

    void Start () {
	}

	void Update () {
	}
}
