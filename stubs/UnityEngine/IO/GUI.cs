// Stand-in for Unity's immediate-mode GUI (UnityEngine.GUI, GUILayout, GUILayoutOption, GUIStyle,
// GUIStyleState, GUISkin, GUIContent): nothing is drawn. Input reaches OnGUI through a stand-in-only
// API, the way Unity's events would:
//   GUI.PressButton(label)        the next Button (or Toggle) drawn with that label is clicked, once.
//   GUI.SetTextField(key, text)   the next TextField whose current text equals key, or that follows
//                                 a Label with text key, returns text instead (once): typing.
//   GUI.ClearInput()              drops input not yet consumed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        private static readonly List<string> PendingPresses = new List<string>();
        private static readonly List<KeyValuePair<string, string>> PendingTexts = new List<KeyValuePair<string, string>>();
        private static string _lastLabel;
        private static GUISkin _skin;

        /// <summary>
        /// Unity's GUI.skin can also be set; here it is get-only and starts as a blank skin with
        /// default styles.
        /// </summary>
        public static GUISkin skin
        {
            get
            {
                if (_skin == null)
                {
                    _skin = new GUISkin();
                }
                return _skin;
            }
        }

        /// <summary>
        /// Empty here; in Unity this makes the window draggable by the given area, so windows never
        /// move in this stub.
        /// </summary>
        public static void DragWindow(Rect position)
        {
        }

        public static void PressButton(string label)
        {
            PendingPresses.Add(label ?? string.Empty);
        }

        public static void SetTextField(string key, string text)
        {
            PendingTexts.Add(new KeyValuePair<string, string>(key ?? string.Empty, text));
        }

        public static void ClearInput()
        {
            PendingPresses.Clear();
            PendingTexts.Clear();
            _lastLabel = null;
        }

        internal static void NoteLabel(string text)
        {
            _lastLabel = text;
        }

        internal static bool TakePress(string label)
        {
            return PendingPresses.Remove(label ?? string.Empty);
        }

        internal static string TakeText(string current)
        {
            string cur = current ?? string.Empty;
            string label = _lastLabel;
            _lastLabel = null;
            for (int i = 0; i < PendingTexts.Count; i++)
            {
                string key = PendingTexts[i].Key;
                if (key == cur || (label != null && key == label))
                {
                    string text = PendingTexts[i].Value;
                    PendingTexts.RemoveAt(i);
                    return text;
                }
            }
            return current;
        }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string Kind;
        internal readonly float Value;

        internal GUILayoutOption(string kind, float value)
        {
            Kind = kind;
            Value = value;
        }
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption("Width", width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption("Height", height);
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            // The position comes back unchanged; Unity returns it updated by the user's scrolling.
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void Space(float pixels)
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUI.NoteLabel(text);
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.NoteLabel(text);
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return GUI.TakeText(text);
        }

        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.TakeText(text);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUI.TakePress(text);
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.TakePress(text);
        }

        public static bool Button(GUIContent content, params GUILayoutOption[] options)
        {
            return GUI.TakePress(content == null ? null : content.text);
        }

        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.TakePress(text) ? !value : value;
        }

        // The window's contents are laid out by calling its function, as Unity does each OnGUI.
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            if (func != null)
            {
                func(id);
            }
            // Always the rect passed in, whereas Unity returns the rect as the user has moved or
            // resized it.
            return screenRect;
        }
    }

    public class GUIContent
    {
        public string text;
        public string tooltip;

        public GUIContent(string text, string tooltip)
        {
            this.text = text;
            this.tooltip = tooltip;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public bool wordWrap;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle()
        {
        }

        /// <summary>
        /// Copies only font size, word wrap and normal text colour; Unity's copy constructor copies
        /// every property of the style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            if (other != null)
            {
                fontSize = other.fontSize;
                wordWrap = other.wordWrap;
                normal.textColor = other.normal.textColor;
            }
        }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle button = new GUIStyle();
        public GUIStyle label = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
        public GUIStyle toggle = new GUIStyle();
    }
}
