/*
 * When the clip has fully played, it calls EffectEnd on the UISkill window obtained from Game.UI.
 */
using UnityEngine;
using System;
using Math = CSMath;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class SkillEffectEnd : StateMachineBehaviour {

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 1.0f) {
            var skill = Game.UI.Get<UISkill>();
            skill.EffectEnd();
        }
	}

}
