using UnityEngine;

/// <summary>
/// Holds an index and an id set in the inspector.
/// </summary>
public class MaterialData : MonoBehaviour {
    public int m_iIndex = 0;
    public int m_iID = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
