using UnityEngine;

/// <summary>
/// Holds a type and a level value set in the inspector.
/// </summary>
public class LevelBaseData : MonoBehaviour {
    public int m_iType = 0;
    public int m_iLevel = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
