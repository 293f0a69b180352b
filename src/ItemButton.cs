/*
 * Drives one slot button in an item list. Awake caches the count label, icon texture and frame
 * sprite from the assigned child objects. Callers then fill the button through its setters, which
 * show or hide those children, and empty it with Clear. Slot and count hold -1 while the button is
 * empty.
 */
using UnityEngine;
using OBRERIX.CW;

public class ItemButton : MonoBehaviour
{
    public GameObject goSpriteWearing;
    public GameObject goCount;
    public GameObject goTexIcon;
    public GameObject goSpriteFrame;
    public GameObject goBackground;
    public GameObject goLabelX;

    private bool m_bWearing;
    private int m_iCount;
    private int m_iSlot;
    private UILabel m_lbCount;
    private UITexture m_texIcon;
    private UISprite m_spFrame;

    public int Slot
    {
        get
        {
            return m_iSlot;
        }
    }

    public bool IsWearing
    {
        get
        {
            return m_bWearing;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Awake calls GetComponent on goCount, goTexIcon and goSpriteFrame, so those references
        // must be assigned before it runs.
        goSpriteWearing.SetActive(false);

        m_lbCount = goCount.GetComponent<UILabel>();
        m_texIcon = goTexIcon.GetComponent<UITexture>();
        m_spFrame = goSpriteFrame.GetComponent<UISprite>();

        m_bWearing = false;

        // -1 means no slot and no count.
        m_iCount = -1;
        m_iSlot = -1;
    }

    // Use this for initialization
    void Start()
    {

    }

    //清空button內有的資料
    public void Clear()
    {
        // Hides every part of the button, including the background that SetData turns on, and
        // returns the state fields to their Awake values.
        goSpriteWearing.SetActive(false);
        m_lbCount.gameObject.SetActive(false);
        m_texIcon.gameObject.SetActive(false);
        m_spFrame.gameObject.SetActive(false);
		goLabelX.SetActive(false);
		goBackground.SetActive(false);

        m_bWearing = false;

        m_iCount = -1;
        m_iSlot = -1;
    }

    /// <summary>
    /// An unknown item id leaves the button unchanged. The icon is loaded from the "Item" asset
    /// bundle by the record's icon id. The background is shown only when the texture loads; a
    /// failed load hides the icon but leaves the background as it was.
    /// </summary>
    public void SetData(int iDataID)
    {
        ItemDataNode data = Game.ItemData.GetItemDataNode(iDataID);

        if (data == null)
        {
            return;
        }

        if (m_texIcon != null)
        {
            Texture texIcon = Game.AssetBundle.Load("Item", data.m_strIConID) as Texture;
            if (texIcon != null)
            {
                m_texIcon.gameObject.SetActive(true);
                m_texIcon.mainTexture = texIcon;
				goBackground.SetActive(true);
            }
            else
            {
                m_texIcon.gameObject.SetActive(false);
            }
        }
    }

    public void SetSelect(bool bSelected)
    {
        if (m_spFrame == null)
            return;
        if (bSelected)
        {
            m_spFrame.gameObject.SetActive(true);
        }
        else
        {
            m_spFrame.gameObject.SetActive(false);
        }
    }

    public void SetSlot(int iSlot)
    {
        m_iSlot = iSlot;
    }

    public void SetCount(int iCount)
    {
        m_iCount = iCount;

        if (m_lbCount == null)
            return;
        // A count of 1 or less hides both the number and the "x" label, so a single item shows no
        // count. m_iCount is stored even when the label component is missing.
        if (m_iCount > 1)
        {
			goLabelX.SetActive(true);
            m_lbCount.gameObject.SetActive(true);
            m_lbCount.text = m_iCount.ToString();
        }
        else
        {
            m_lbCount.gameObject.SetActive(false);
			goLabelX.SetActive(false);
        }
    }

    public void SetWearing(bool bWearing)
    {
        // Only the flag and the wearing marker change; the icon and count are left as they are.
        m_bWearing = bWearing;
        if (m_bWearing)
        {
            goSpriteWearing.SetActive(true);

        }
        else
        {
            goSpriteWearing.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
