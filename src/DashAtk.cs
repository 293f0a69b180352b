/*
 * At 90% of the clip it reports code 5 to the Player's HeroControl through PlayAnimationEnd. The
 * report is skipped while the animator's DashAtk2 bool is true.
 */
using UnityEngine;
using System;
using Math = CSMath;
using GameObject = UnityEngine.GameObject;
using OBRERIX.CW;

public class DashAtk : StateMachineBehaviour {

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 0.9f) {
            GameObject obj = GameObject.FindWithTag("Player");
            if(obj == null) {
                Debug.LogError("抓不到主角");
                return;
            }

            // This check comes after the Player lookup, so a missing Player is still logged.
            if(animator.GetBool("DashAtk2")) {
                return;
            }


            HeroControl controller = obj.GetComponent<HeroControl>();
            controller.PlayAnimationEnd(5);
        }
	}	
}
