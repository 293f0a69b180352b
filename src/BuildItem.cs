/*
 * Shows one required item in a building's cost list. SetData looks up the item and its icon, and
 * SetCount shows the needed amount plus a shortfall label when the player holds too few. Clear
 * hides everything and resets the ID to 0.
 */
using UnityEngine.UI;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using UnityEngine;

public class BuildItem : MonoBehaviour {
    private int m_iDataID;
    public int ItemID { get { return m_iDataID; } }

    public GameObject goLack;
    public UILabel m_labelCount;
    public UILabel m_labelLack;
    public UILabel m_labelX;
    public UITexture m_texIcon;

    void Awake () {
        m_iDataID = 0;
	}

	void Start () {
	}

	void Update () {

    }
    
    public void Clear()
    {
        m_iDataID = 0;
        goLack.SetActive(false);
        m_labelCount.gameObject.SetActive(false);
        m_texIcon.gameObject.SetActive(false);
        m_labelX.gameObject.SetActive(false);
    }

    public void SetData(int iDataID)
    {
        // An unknown ID returns early and leaves the previous ID and icon in place.
        ItemDataNode itemData = Game.ItemData.GetItemDataNode(iDataID);
        if (itemData == null)
            return;
        m_iDataID = iDataID;

        Texture tex = Game.AssetBundle.Load("Item", itemData.m_strIConID) as Texture;
        if (tex != null)
        {
            m_texIcon.gameObject.SetActive(true);
            m_texIcon.mainTexture = tex;
        }
        else
        {
            m_texIcon.gameObject.SetActive(false);
        }
    }

    public void SetCount(int iNeedCount, int iPlayerCount)
    {
        // For example, needing 5 while holding 3 gives a shortfall of 2, which is written through
        // the format string; holding 5 or more hides the shortfall marker.
        int iLack = iNeedCount - iPlayerCount;
        m_labelCount.text = iNeedCount.ToString();
        m_labelCount.gameObject.SetActive(true);
        m_labelX.gameObject.SetActive(true);

        if (iLack > 0)
        {
            goLack.SetActive(true);
            m_labelLack.text = string.Format(Game.StringData.GetString(15, 7), iLack);
        }
        else
        {
            goLack.SetActive(false);
        }
    }
}
