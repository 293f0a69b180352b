/*
 * Carries a button index and the level ID it refers to.
 */
using UnityEngine.UI;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class BtnLevelData : MonoBehaviour {

    //按鈕index
    public int m_iIndex = 0;

    //基礎Level資訊
    public int m_iLevelID = 0;

    void Start () {
	}

	void Update () {
	}
}
