using UnityEngine;

/// <summary>
/// Index data only; this class holds no logic.
/// </summary>
public class SkillBaseImage : MonoBehaviour {

    public int m_iIndex;
    public int m_iSkillID;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
