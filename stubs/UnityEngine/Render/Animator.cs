// Stand-in for UnityEngine.Animator, AnimatorStateInfo and StateMachineBehaviour (Unity engine): holds the parameters; with no animator controller (engine content) no state runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // The bool parameters that are true (a list, so Instantiate gives the copy its own).
        List<string> m_TrueBools = new List<string>();

        public bool GetBool(string name)
        {
            return m_TrueBools.Contains(name);
        }

        public void SetBool(string name, bool value)
        {
            if (!value)
            {
                m_TrueBools.Remove(name);
            }
            else if (!m_TrueBools.Contains(name))
            {
                m_TrueBools.Add(name);
            }
        }

        // Puts every parameter back to its default (false: there is no controller to give others).
        public void Rebind()
        {
            m_TrueBools.Clear();
        }
    }

    public struct AnimatorStateInfo
    {
        float m_NormalizedTime;

        // Stand-in only: the state a test hands to a StateMachineBehaviour.
        public AnimatorStateInfo(float normalizedTime)
        {
            m_NormalizedTime = normalizedTime;
        }

        public float normalizedTime { get { return m_NormalizedTime; } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
