/*
 * When the clip has fully played (normalizedTime 1.0), it calls PlayEnd on the UICutIn window
 * obtained from Game.UI.
 */
using UnityEngine;
using System;
using Math = CSMath;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class CutInEnd : StateMachineBehaviour {

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 1.0f) {
            var cutin = Game.UI.Get<UICutIn>();
            cutin.PlayEnd();
        }
	}

}
