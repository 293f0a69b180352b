/*
 * Holds a Spine skeleton's horizontal flip: the SkeletonAnimator is fetched in Awake so Start can
 * set FlipX to true, and SetDir overwrites it later.
 */
using UnityEngine;
using Spine.Unity;

public class TalkControl : MonoBehaviour {

    private SkeletonAnimator m_SkeletonAnimator = null;

    void Awake ()
    {
        m_SkeletonAnimator = GetComponent<SkeletonAnimator>();
    }

	void Start ()
    {
        //預設值朝向右邊
        m_SkeletonAnimator.skeleton.FlipX = true;
    }

    public void SetDir(bool bDir)
    {
        m_SkeletonAnimator.skeleton.FlipX = bDir;
    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
