/*
 * When the clip has fully played, it clears the animator's GetWp bool and sets
 * GameGlobal.m_bUncontrollable to false.
 */
using UnityEngine;
using System;
using Math = CSMath;
using GameObject = UnityEngine.GameObject;

public class GetWp : StateMachineBehaviour {

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 1.0f) {
            animator.SetBool("GetWp", false);
            GameGlobal.m_bUncontrollable = false; 
        }
	}
}
