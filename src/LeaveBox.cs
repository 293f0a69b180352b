using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.UI;

/// <summary>
/// Trigger area that sends the player back to town on entry.
/// </summary>
public class LeaveBox : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        //回到城鎮
        if (other.CompareTag("Player"))
        {
            Game.UI.Get<UISystem>().GoBreakMap();
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
