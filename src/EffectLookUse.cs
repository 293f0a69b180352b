/*
 * On Start, puts this object's Renderer and every descendant's Renderer on the "Character" sorting
 * layer with order 100. GetComponentsInChildren includes this object, so the root is set twice.
 */
using UnityEngine;

public class EffectLookUse : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        Renderer rder = gameObject.GetComponent<Renderer>();
        if (rder != null)
        {
            rder.sortingLayerName = "Character";
            rder.sortingOrder = 100;
        }

        Transform[] trans = gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        {
            Renderer r = trans[i].GetComponent<Renderer>();
            if (r != null)
            {
                r.sortingLayerName = "Character";
                r.sortingOrder = 100;
            }
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
