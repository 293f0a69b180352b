/*
 * Carries a list index and a reward ID for a reward button.
 */
using UnityEngine.UI;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class BtnReward : MonoBehaviour {

    //列表index
    public int m_iIndex = 0;

    //基礎資料
    public int m_iRewardID = 0;

    void Start () {
	}

	void Update () {
	}
}
