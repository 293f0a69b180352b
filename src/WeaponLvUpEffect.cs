/*
 * When the clip has fully played, it searches the objects tagged cForm for one named cFormWeapon
 * and calls ShowEffectEnd(0) on its UIWeapon. The loop stops at the first match, so any further
 * cFormWeapon is never reached.
 */
using UnityEngine;
using System;
using Math = CSMath;
using GameObject = UnityEngine.GameObject;
using OBRERIX.CW;
using OBRERIX.CW.UI;
using Acme.CW.UI;

public class WeaponLvUpEffect : StateMachineBehaviour {

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 1.0f) {
            GameObject[] objList = GameObject.FindGameObjectsWithTag("cForm");
            for(int index = 0; index < objList.Length; ++index) {
                if(objList[index].name.Equals("cFormWeapon")) {
                    UIWeapon window = objList[index].GetComponent<UIWeapon>();
                    window.ShowEffectEnd(0);
                    break;
                }
            }
        }
	}
}
