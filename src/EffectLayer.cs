/*
 * Assigns one sorting layer and order to every Renderer under this object, on Start and again
 * whenever m_bReSet is ticked; Update clears the flag after each reset. Inside a SkillControl
 * hierarchy, the values are forced to UI with order 5.
 */
using UnityEngine;

public class EffectLayer : MonoBehaviour
{
    /// <summary>
    /// The enum member names are used as sorting layer names through ToString, so they must match
    /// the project's layer names.
    /// </summary>
    public enum SortingLayer
    {
        Default		= 0,
		Background	= 1,
		Character	= 2,
		Foreground	= 3,
		UI			= 4
    }

	public SortingLayer m_strLayerName;
	public int			m_iOrder;
    public bool         m_bReSet = false;

	// Use this for initialization
	void Start ()
    {
        ReSetSortingLayer();
	}

    void ReSetSortingLayer()
    {
        SkillControl ctrl = GetComponentInParent<SkillControl>();
        if (ctrl != null)
        {
            // The override is written into the fields, so later resets keep UI and 5.
            m_strLayerName = SortingLayer.UI;//ui上面
            m_iOrder = 5;
        }

        Transform[] trans = GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        {
            Renderer r = trans[i].GetComponent<Renderer>();
            if (r != null)
            {
                r.sortingLayerName = m_strLayerName.ToString();
                r.sortingOrder = m_iOrder;
            }
            else
            {
                SpriteRenderer spr = trans[i].GetComponent<SpriteRenderer>();
                if (spr != null)
                {
                    spr.sortingLayerName = m_strLayerName.ToString();
                    spr.sortingOrder = m_iOrder;
                }
            }
        }
    }

	// Update is called once per frame
	void Update ()
    {
        if (m_bReSet)
        {
            m_bReSet = false;
            ReSetSortingLayer();
        }
	}
}
