using UnityEngine;

/// <summary>
/// Holds a map index set in the inspector.
/// </summary>
public class MapIndex : MonoBehaviour {
    public int m_iIndex=0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
