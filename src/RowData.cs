using UnityEngine;
using OBRERIX.CW;

/// <summary>
/// Index data only; this class holds no logic.
/// </summary>
public class RowData : MonoBehaviour {

    public int m_iRow;
    public int m_iIndex;
    public int m_iBackpack;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
