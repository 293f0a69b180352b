/*
 * Switches the GameObject's SkeletonAnimation off when its renderer is seen by no camera, and back
 * on when it becomes visible again.
 */
using UnityEngine;

public class CheckSkeletonAnimationHaveToDisable : MonoBehaviour {

	void OnBecameInvisible() {
		SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
		// With no SkeletonAnimation component, the callback does nothing.
		if (skeletonAnimation != null)
		{
			skeletonAnimation.enabled=false;
		}
    }
	
	void OnBecameVisible() {
		SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
		if (skeletonAnimation != null)
		{
			skeletonAnimation.enabled=true;
		}
    }
}
