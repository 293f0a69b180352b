using UnityEngine;

/// <summary>
/// Holds an index set in the inspector for the object it sits on.
/// </summary>
public class LabelData : MonoBehaviour {
    public int m_iIndex = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
