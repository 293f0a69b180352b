/*
 * When the clip has fully played, it asks the UISkill window from Game.UI to show a skill, passing
 * the inspector-set end event name and m_iType unchanged.
 */
using UnityEngine;
using System;
using Math = CSMath;
using OBRERIX.CW;
using OBRERIX.CW.UI;

public class ShowSkill : StateMachineBehaviour {

    public int m_iType = 0;                 // 技能类型(0:地面/1:空中；2：狙击
    public string m_strEndEvent = string.Empty;
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.normalizedTime >= 1.0f) {
            var skill = Game.UI.Get<UISkill>();
            skill.ShowSkill(m_strEndEvent, m_iType);
        }
    }
}
