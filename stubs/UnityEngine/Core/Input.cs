// Stand-in for UnityEngine.Input and Touch (Unity engine): reports no mouse button, and no key or touch unless a caller sets one (stand-in setters below).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public sealed class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_NextHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_NextDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_NextUp = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        /// <summary>
        /// Always the origin in this stub, while Unity reports the pointer's current position in
        /// pixels.
        /// </summary>
        public static Vector3 mousePosition
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        // Stand-in only: presses (true) or releases (false) a key. From the next frame GetKey follows it, and
        // GetKeyDown / GetKeyUp are true for exactly that one frame.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
            {
                if (s_NextHeld.Add(key))
                {
                    s_NextDown.Add(key);
                }
            }
            else if (s_NextHeld.Remove(key))
            {
                s_NextUp.Add(key);
            }
        }

        // Stand-in only: the touches reported from now on (none: no arguments).
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        internal static void BeginFrame()
        {
            Swap(s_Held, s_NextHeld, false);
            Swap(s_Down, s_NextDown, true);
            Swap(s_Up, s_NextUp, true);
        }

        static void Swap(HashSet<KeyCode> current, HashSet<KeyCode> next, bool clearNext)
        {
            current.Clear();
            current.UnionWith(next);
            if (clearNext)
            {
                next.Clear();
            }
        }

        internal static void ResetAll()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_NextHeld.Clear();
            s_NextDown.Clear();
            s_NextUp.Clear();
            s_Touches = new Touch[0];
        }
    }
}
