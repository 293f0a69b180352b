/*
 * When the death clip ends, it zeroes the Player's m_fX, shows the cFormDead window and hides
 * cFormSystem among the objects tagged cForm.
 */
using UnityEngine;
using System;
using Math = CSMath;
using GameObject = UnityEngine.GameObject;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class Dead : StateMachineBehaviour {

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 1.0f) {
            // UIDead is set to true before the work, so later updates of this state return here
            // and the windows are switched only once.
            if(animator.GetBool("UIDead")) {
                return;
            }
            animator.SetBool("UIDead", true);
            GameObject obj = GameObject.FindWithTag("Player");
            if(obj == null) {
                Debug.LogError("抓不到主角");
            } else {
                obj.GetComponent<HeroControl>().m_fX = 0;
            }

            GameObject[] objList = GameObject.FindGameObjectsWithTag("cForm");
            for (int index = 0; index < objList.Length;++index ) {
                if(objList[index].name.Equals("cFormDead")) {
                    objList[index].GetComponent<UIDead>().Show();
                }

                if(objList[index].name.Equals("cFormSystem")) {
                    objList[index].GetComponent<UISystem>().Hide();
                }

            }
        }
	}

}
