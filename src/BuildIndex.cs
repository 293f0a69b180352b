/*
 * Carries a building ID, a list index and a level number on a building list UI object.
 */
using UnityEngine.UI;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class BuildIndex : MonoBehaviour {

    //建築資料
    public int m_iBuildingID = 0;

    //列表index
    public int m_iIndex = 0;

    //等級
    public int m_iLv = 0;

    void Awake () {
	}

	void Start () {

    }

	void Update () {
	}
}
