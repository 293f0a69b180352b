/*
 * On leaving the state, it clears the animator's sweepwp bool.
 */
using UnityEngine;
using System;
using Math = CSMath;
using GameObject = UnityEngine.GameObject;

public class StatusSweepWp : StateMachineBehaviour {

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetBool("sweepwp", false);
	}
}
