/*
 * Animator state hook. Once normalizedTime reaches 0.9, meaning 90% of the first play, it finds
 * the object tagged Player and calls PlayAnimationEnd(6) on its HeroControl. Without a Player it
 * logs an error.
 */
using UnityEngine;
using System;
using Math = CSMath;
using GameObject = UnityEngine.GameObject;
using OBRERIX.CW;

public class GatherAtk : StateMachineBehaviour {

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 0.9f) {
            GameObject obj = GameObject.FindWithTag("Player");
            if(obj == null) {
                Debug.LogError("抓不到主角");
                return;
            }
            HeroControl controller = obj.GetComponent<HeroControl>();
            controller.PlayAnimationEnd(6);
        }
	}
}
