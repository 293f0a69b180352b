using UnityEngine;

/// <summary>
/// Holds only a zone id for other code to read.
/// </summary>
public class ZoneIndex : MonoBehaviour {

    public int m_iZoneID;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
