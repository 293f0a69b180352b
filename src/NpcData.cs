/*
 * Acts as an NPC trigger. When the player enters, it shows the talk marker and tells UIControl
 * which NPC and first talk id are in reach; on exit it clears both. GameGlobal.m_bOneTalk and
 * m_strNpcName keep one NPC active at a time. While the marker is shown, a touch that begins on
 * this NPC's collider opens a random talk from the NPC's table through TouchOpen.
 */
using UnityEngine;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class NpcData : MonoBehaviour {
    //---- 設定值 ----
    public int m_iNpcID;
    public int m_iOpenStage;
    public int m_iFristTalkID;

    //---- Cache ----
    public GameObject m_goTalkImage;


	void Awake ()
    {
        // A non-zero m_iOpenStage hides the NPC unless CheckFrontStage returns true for it; 0
        // leaves the NPC shown.
        if (m_iOpenStage != 0)
        {
            if (!PlayerStatus.m_Instance.CheckFrontStage(m_iOpenStage))
            {
                this.gameObject.SetActive(false);
            }
        }
	}

    // Use this for initialization
	void Start ()
    {
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (GameGlobal.m_bOneTalk)
            {
                return;
            }

            if (!this.gameObject.activeSelf)
            {
                return;
            }

            GameGlobal.m_bOneTalk = true;
            GameGlobal.m_strNpcName = this.gameObject.name;
            m_goTalkImage.SetActive(true);

            Game.UI.Get<UIControl>().CheckTalk(true, m_iNpcID, m_iFristTalkID);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Matched by object name, so leaving another NPC's trigger does not clear the active one;
        // NPCs that share a name would clear each other.
        if (other.CompareTag("Player") && GameGlobal.m_strNpcName.Equals(this.gameObject.name))
        {
            GameGlobal.m_bOneTalk = false;
            m_goTalkImage.SetActive(false);
            Game.UI.Get<UIControl>().CheckTalk(false, 0, 0);
        }
    }

    public void TouchOpen()
    {
        NpcDataNode dataNode = Game.NpcData.GetNpcDataNode( m_iNpcID );
		// m_strTalkID is a comma-separated id list, and one entry is picked at random. For
		// example, "12,15,20" yields 15 when Random.Range returns 1. Every entry must parse as an
		// int.
		string[] strTalkID = dataNode.m_strTalkID.Split(new char[] { ',' });
		int iTalkID = Random.Range(0, strTalkID.Length);

        Game.UI.Get<UITalk>().Show( int.Parse(strTalkID[iTalkID]), 0, m_iNpcID, m_iFristTalkID );
    }

    // Update is called once per frame
    void Update()
    {
        if (GameGlobal.m_bCantTouchOpenUI || PlayerStatus.m_Instance.m_bNpcTalk)
        {
            return;
        }

        if (Input.touchCount > 0 && m_goTalkImage.activeSelf)
        {
            for (int i = 0; i < Input.touches.Length; i++)
            {
                if (Input.touches[i].phase != TouchPhase.Began)
                {
                    continue;
                }

                //取得觸碰位置  
                var ray3 = Camera.main.ScreenPointToRay(Input.touches[i].position);

                RaycastHit hit;
                // The ray reaches 50 units and hits only the Touch layer, and the hit collider's
                // name must match this object. The NPC names listed below never open a talk by
                // touch.
                if ( Physics.Raycast(ray3, out hit, 50f, 1 << LayerMask.NameToLayer("Touch")) )
                {
                    //檢查 raycast 的點有沒有物件
                    if (hit.collider != null && this.gameObject.name.Equals(hit.collider.name) )
                    {
                        if (hit.collider.name.Equals("N029") || hit.collider.name.Equals("N030") || hit.collider.name.Equals("N031")
                            || hit.collider.name.Equals("N032") || hit.collider.name.Equals("N033") || hit.collider.name.Equals("N034")
                            || hit.collider.name.Equals("N035") || hit.collider.name.Equals("N036"))
                        {
                            return;
                        }
                        // While this flag stays set, Update skips touch handling on every NPC.
                        PlayerStatus.m_Instance.m_bNpcTalk = true;
                        TouchOpen();
                    }
                }
            }
        }
    }
}
