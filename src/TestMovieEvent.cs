/*
 * Debug helper that logs the Spine animations of m_go. GetAnimInfo activates the object if needed,
 * reports whether an animation named AN001_idles exists, and logs every animation's name and
 * duration plus a combined list.
 */
using UnityEngine;
using OBRERIX.CW.UI;

public class TestMovieEvent : MonoBehaviour {

    public string m_sMovieEventId;
    public int m_iTriggerType;

    private GameObject m_go;

    // Use this for initialization
    void Start () {
		
	}

    private void GetAnimInfo()
    {
        bool isTrue = false;
        var s = string.Empty;
        if (null != m_go)
        {
            SkeletonAnimation skelet = m_go.GetComponent<SkeletonAnimation>();

            Debug.Log( "true or false:" + m_go.activeInHierarchy);
            // The starting active state is remembered so the object is switched off again at the
            // end if it started inactive.
            isTrue = m_go.activeInHierarchy;
            if(!isTrue)
            { 
                m_go.SetActive(true);
            }

            if (null == skelet.skeleton.Data.FindAnimation("AN001_idles"))
            {
                Debug.Log("FindAnimation is null");
            }
            else
            {
                Debug.Log("FindAnimation is not null");
            }
            Spine.ExposedList<Spine.Animation> animationLogic=skelet.skeleton.Data.Animations;

            foreach (Spine.Animation l in animationLogic)
            {
                Debug.Log("ani name:" + l.Name + " ani dur:" + l.Duration);
                s = s + l.Name+",\n";
            }
            Debug.Log(s);
            if (!isTrue)
            {
                m_go.SetActive(false);
            }
        }
    }
}
