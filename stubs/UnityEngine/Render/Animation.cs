// Stand-in for UnityEngine.Animation, AnimationState and AnimationClip (Unity engine): plays its clips' time forward each frame; animates nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_States = new List<AnimationState>();

        // Instantiate gives a copy a new list holding the original's states: the copy takes its own.
        List<AnimationState> States
        {
            get
            {
                for (int i = 0; i < m_States.Count; i++)
                {
                    if (m_States[i].m_Owner != GetInstanceID())
                    {
                        m_States[i] = m_States[i].CopyFor(GetInstanceID());
                    }
                }
                return m_States;
            }
        }

        // The default clip, played by Play().
        public AnimationClip clip { get; set; }

        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States)
                {
                    if (s.m_Playing)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            foreach (AnimationState s in States)
            {
                if (s.clip == clip)
                {
                    return Play(s.name);
                }
            }
            AnimationState state = Find(clip.name);
            if (state == null)
            {
                state = new AnimationState(clip.name, GetInstanceID());
                States.Add(state);
            }
            state.clip = clip;
            return Play(clip.name);
        }

        // Stops the others; a state already playing carries on without rewinding, as in Unity.
        public bool Play(string animation)
        {
            AnimationState state = Find(animation);
            if (state == null)
            {
                return false;
            }
            // Every other state is halted and rewound to 0, whatever its layer: this stub has no
            // layers, while Unity's Play, with its default PlayMode.StopSameLayer, stops only the
            // animations in the played one's layer.
            foreach (AnimationState s in States)
            {
                if (s != state)
                {
                    s.Halt();
                }
            }
            if (!state.m_Playing)
            {
                state.time = 0f;
                state.m_Playing = true;
            }
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in States)
            {
                s.Halt();
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(States).GetEnumerator();
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in States)
            {
                if (s.name == name)
                {
                    return s;
                }
            }
            return null;
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (AnimationState s in States)
            {
                if (!s.m_Playing)
                {
                    continue;
                }
                s.time += dt * s.speed;
                // Clips play once: the state stops when its time passes the clip's end.
                float length = s.length;
                if (s.time >= length || (s.time < 0f && s.speed < 0f))
                {
                    s.Halt();
                }
            }
        }
    }

    public class AnimationState
    {
        internal bool m_Playing;

        internal int m_Owner;

        internal AnimationState(string name, int owner)
        {
            this.name = name;
            m_Owner = owner;
            speed = 1f;
        }

        internal AnimationState CopyFor(int owner)
        {
            AnimationState copy = (AnimationState)MemberwiseClone();
            copy.m_Owner = owner;
            return copy;
        }

        public string name { get; set; }
        public float speed { get; set; }
        public float time { get; set; }
        public AnimationClip clip { get; internal set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        internal void Halt()
        {
            m_Playing = false;
            time = 0f;
        }
    }

    public class AnimationClip : Object
    {
        // Settable in the stand-in: the clip data (engine content) is not here.
        public float length { get; set; }
    }
}
