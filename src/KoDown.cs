/*
 * When the clip has fully played, it zeroes the Player's m_fX if the Player is found, then sets KO
 * to false and GetUp to true. Both bools change even without a Player.
 */
using UnityEngine;
using System;
using Math = CSMath;
using GameObject = UnityEngine.GameObject;
using OBRERIX.CW;

public class KoDown : StateMachineBehaviour {

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 1.0f) {
            GameObject obj = GameObject.FindWithTag("Player");
            if(obj == null) {
                Debug.LogError("抓不到主角");
            } else {
                obj.GetComponent<HeroControl>().m_fX = 0;
            }

            animator.SetBool("KO", false);
            animator.SetBool("GetUp", true);
        }
	}

}
