using UnityEngine;

/// <summary>
/// 跟隨在骨架骨頭的物件
/// </summary>
public class OnBodySpineBone : MonoBehaviour
{
    /// <summary>
    /// The parent is cached only to reach its SkeletonAnimation; the bone follows in the parent's
    /// local space, so it must stay the direct parent.
    /// </summary>
    private Transform m_trParent = null;
    private Spine.Bone m_bone = null;
    private SkeletonAnimation m_skeletonAnimation = null;
    private bool bGet = false;
    private float m_fBaseZ = 0f;

    public bool m_bGetOnStart = false;
    public string m_strAttachBone = string.Empty;

    public Vector3 m_vector3Offset = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        if (m_bGetOnStart)
        {
            ChangeAttachBone(m_strAttachBone, m_vector3Offset);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing is tracked until ChangeAttachBone has found a SkeletonAnimation on the parent.
        if (!bGet) return;

        // A bone at exactly (0,0) is treated as not yet posed and looked up again, so an offset is
        // never applied to an unposed bone.
        if (m_bone == null || (m_bone.WorldX == 0 && m_bone.WorldY == 0))
        {
            m_bone = m_skeletonAnimation.skeleton.FindBone(m_strAttachBone);
        }
        else
        {
            // X and Y follow the bone position plus the offset, and Z is held at the object's own z
            // (taken when it was first attached) plus the z offset.
            transform.localPosition = new Vector3(m_bone.WorldX + m_vector3Offset.x, m_bone.WorldY + m_vector3Offset.y, m_fBaseZ + m_vector3Offset.z);
        }
    }

    /// <summary>
    /// Fails with an error log and leaves tracking off when the parent is missing or has no
    /// SkeletonAnimation.
    /// </summary>
    public void ChangeAttachBone(string strAttachBone, Vector3 v3)
    {
        m_strAttachBone = strAttachBone;
        m_vector3Offset = v3;

        m_trParent = transform.parent;
        if (m_trParent == null)
        {
            Debug.LogError("沒有要依附的父物件", this);
            return;
        }

        SkeletonAnimation skeleton = m_trParent.GetComponent<SkeletonAnimation>();
        if (skeleton == null)
        {
            Debug.LogError("依附的父物件沒有SkeletonAnimation", this);
            return;
        }

        m_skeletonAnimation = skeleton;
        m_bone = m_skeletonAnimation.skeleton.FindBone(m_strAttachBone);
        if (!bGet)
        {
            m_fBaseZ = transform.localPosition.z;
        }
        bGet = true;
    }

    /// <summary>
    /// Call after the skeleton is rebuilt, because a cached Bone from the old skeleton stops
    /// moving.
    /// </summary>
    public void RefreshBone()
    {
        if (m_skeletonAnimation == null)
        {
            Debug.LogError("依附的父物件沒有SkeletonAnimation", this);
            return;
        }

        m_bone = m_skeletonAnimation.skeleton.FindBone(m_strAttachBone);
    }
}
