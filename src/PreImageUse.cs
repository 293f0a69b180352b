using UnityEngine;

/// <summary>
/// Holds only tween flags; this class reads them nowhere.
/// </summary>
public class PreImageUse : MonoBehaviour {

    public bool m_bTweenPosition;
    public bool m_bTweenRotation;
    public bool m_bTweenScale;
    public bool m_bTweenAlpha;
    

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
