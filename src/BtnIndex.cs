/*
 * Carries a list index and a text string on a UI button.
 */
using UnityEngine.UI;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class BtnIndex : MonoBehaviour {

    //列表index
    public int m_iIndex = 0;
    //文字
    public string m_strMsg;

    void Start () {
	}

	void Update () {
	}
}
