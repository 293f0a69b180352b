/*
 * When the clip has fully played and a Player exists, it rebinds the animator, sets its Rebind
 * bool and clears GameGlobal.m_bPlayerDead. With no Player, only an error is logged.
 */
using UnityEngine;
using System;
using Math = CSMath;
using GameObject = UnityEngine.GameObject;

public class Resurrection : StateMachineBehaviour {

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 1.0f)
        {
            GameObject obj = GameObject.FindWithTag("Player");
            if (obj == null)
            {
                Debug.LogError("抓不到主角");
                return;
            }

            animator.Rebind();
            animator.SetBool("Rebind", true);
            GameGlobal.m_bPlayerDead = false;
        }
	}

}
