/*
 * Animator state hook. Once the clip has fully played (normalizedTime 1.0), it finds the object
 * tagged Player and calls PlayAnimationEnd(4) on its HeroControl. Without a Player it logs an
 * error.
 */
using UnityEngine;
using System;
using Math = CSMath;
using GameObject = UnityEngine.GameObject;
using OBRERIX.CW;
public class HammerAtkEnd : StateMachineBehaviour {

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 1.0f) {
            GameObject obj = GameObject.FindWithTag("Player");
            if(obj == null) {
                Debug.LogError("抓不到主角");
                return;
            }
            HeroControl controller = obj.GetComponent<HeroControl>();
            controller.PlayAnimationEnd(4);
        }
	}

}
