/*
 * Keeps an effect object on a named Spine bone of its parent. Start looks up the bone through the
 * parent's monster, hero, skill or skeleton component, chosen by the parent's tag or name. Update
 * copies the bone's position into the effect every frame. bGet records that one of those parent
 * kinds matched.
 */
using UnityEngine;
using OBRERIX.CW;

public class OnBodyEffect : MonoBehaviour
{
    public string m_strAttachBone = string.Empty;   //設定此特效要貼附在哪一個骨架上 "rthand3"
    //---- Cache -----
    private Transform m_trParent;
    private Spine.Bone m_bone;
    private bool bGet = false;


	void Start () {
        m_trParent = this.transform.parent;
        if (m_trParent == null)
        {
            Debug.LogError("沒有要依附的父物件", this);
            return;
        }
        // Monster, boss, player and weapon-named parents set bGet.
        if (m_trParent.CompareTag("Monster") || m_trParent.CompareTag("Boss"))
        {
            // These effect names on monsters and bosses get no bone, so they stay where placed and
            // log no bone error.
            if (this.gameObject.name.Equals("FX_Dot01") || this.gameObject.name.Equals("FX_Dot02")
                || this.gameObject.name.Equals("FX_Dot04") || this.gameObject.name.Equals("FX_Dot05")
                || this.gameObject.name.Equals("FX_Dot06") || this.gameObject.name.Equals("FX_Dot07")
                || this.gameObject.name.Equals("FX_Dot08"))
            {
                return;
            }

            NewMonsterControl monster = m_trParent.GetComponent<NewMonsterControl>();
            m_bone = monster.FindBone(m_strAttachBone);
            bGet = true;
        }
        else if (m_trParent.CompareTag("Player"))
        {
            HeroControl hero = m_trParent.GetComponent<HeroControl>();
            if (hero != null)
            {
                // A Player-tagged parent without HeroControl must carry SkillControl instead.
                m_bone = m_trParent.GetComponent<HeroControl>().FindBone(m_strAttachBone);
            }
            else
            {
                m_bone = m_trParent.GetComponent<SkillControl>().FindBone(m_strAttachBone);
            }
            bGet = true;
        }
        else if (m_trParent.name.Equals("weapon0") || m_trParent.name.Equals("waepon") || m_trParent.name.Equals("waepon2") || m_trParent.name.Equals("waepon3") || m_trParent.name.Equals("waepon4"))
        {
            // For the listed weapon names, the bone comes from the nearest SkeletonAnimation above
            // the parent. If there is none, m_bone stays null and an error is logged below, though
            // bGet is still set.
            SkeletonAnimation skeltonAnim = m_trParent.GetComponentInParent<SkeletonAnimation>();
            if (skeltonAnim != null)
            {
                m_bone = skeltonAnim.skeleton.FindBone(m_strAttachBone);
            }
            bGet = true;
        }

        if (m_bone == null)
        {
            Debug.LogError(name + " 無法找到指定的骨架：" + m_strAttachBone, m_trParent);
        }
	}
	
	// Update is called once per frame
    void Update()
    {
        if (bGet && m_bone != null)
        {
            // At exactly (0, 0), the bone is looked up again from the parent instead of being
            // copied, and the effect keeps its last position for that frame. Weapon parents have
            // no re-lookup branch.
            if (m_bone.WorldX == 0 && m_bone.WorldY == 0)
            {
                //座標在(0,0,0)時有機會是骨架因為出現在螢幕範圍前所有骨架位置都設置為(0,0,0)。
                if (m_trParent.tag.Equals("Monster") || m_trParent.tag.Equals("Boss"))
                {
                    NewMonsterControl monster = m_trParent.GetComponent<NewMonsterControl>();
                    m_bone = monster.FindBone(m_strAttachBone);
                }
                else if (m_trParent.tag.Equals("Player"))
                {
                    HeroControl hero = m_trParent.GetComponent<HeroControl>();
                    m_bone = hero != null ? hero.FindBone(m_strAttachBone) : m_trParent.GetComponent<SkillControl>().FindBone(m_strAttachBone);
                }
            }
            else
            {
                // The bone's skeleton-space coordinates become the effect's position relative to
                // its parent; z keeps its current value.
                this.transform.localPosition = new Vector3(m_bone.WorldX, m_bone.WorldY, this.transform.localPosition.z);
            }
        }
    }
}
