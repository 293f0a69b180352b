/*
 * When the clip has fully played (normalizedTime 1.0), it gets the UIBuilding window from Game.UI
 * and calls ShowEffectEnd(1).
 */
using UnityEngine;
using System;
using Math = CSMath;
using GameObject = UnityEngine.GameObject;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class BuildingCreate : StateMachineBehaviour {

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 1.0f) {
            UIBuilding building = Game.UI.Get<UIBuilding>();
            building.ShowEffectEnd(1);
        }
	}
}
