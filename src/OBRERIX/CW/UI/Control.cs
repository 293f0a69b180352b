/*
 * Lets screen code treat a found Transform as a Control: the implicit conversion wraps it, the
 * properties reach its NGUI label, sprite, texture or widget on each access, and the events
 * subscribe through UIEventListener. Only the Transform is kept, so a component added or removed
 * later is seen on the next access.
 */
using UnityEngine;

namespace OBRERIX.CW.UI
{
    /// <summary>
    /// A bound screen part: wraps the Transform that AssignControl found by name and reaches its
    /// NGUI widget and its UIEventListener. Handlers go to the object's UIEventListener, so two
    /// wrappers of one object share them.
    /// </summary>
    public class Control
    {
        private Transform m_Transform;

        /// <summary>
        /// Leaves m_Transform null, so GameObject gives null and every other member throws
        /// NullReferenceException.
        /// </summary>
        public Control()
        {
        }

        public Control(Transform sender)
        {
            m_Transform = sender;
        }

        public static implicit operator Control(Transform sender)
        {
            // A null Transform becomes a null Control rather than an empty wrapper, so callers
            // test the Control itself for null.
            return sender == null ? null : new Control(sender);
        }

        public GameObject GameObject
        {
            get
            {
                // Unity's == counts a destroyed Transform as null, so the wrapper of a destroyed
                // object also gives null here.
                return m_Transform == null ? null : m_Transform.gameObject;
            }
        }

        public T GetComponent<T>()
        {
            return GameObject.GetComponent<T>();
        }

        public string Text
        {
            get
            {
                // Throws NullReferenceException when the object has no UILabel, since GetComponent
                // then gives null; SpriteName and Texture behave the same way for UISprite and
                // UITexture.
                return GetComponent<UILabel>().text;
            }
            set
            {
                GetComponent<UILabel>().text = value;
            }
        }

        public string SpriteName
        {
            get
            {
                return GetComponent<UISprite>().spriteName;
            }
            set
            {
                GetComponent<UISprite>().spriteName = value;
            }
        }

        public Texture Texture
        {
            get
            {
                return GetComponent<UITexture>().mainTexture;
            }
            set
            {
                GetComponent<UITexture>().mainTexture = value;
            }
        }

        public int Height
        {
            get
            {
                // UILabel, UISprite and UITexture all derive from UIWidget, so this works on any
                // of them.
                return GetComponent<UIWidget>().height;
            }
        }

        public event UIEventListener.VoidDelegate OnClick
        {
            // UIEventListener.Get adds the listener component when the object has none, so
            // subscribing alone attaches it.
            add { UIEventListener.Get(GameObject).onClick += value; }
            remove { UIEventListener.Get(GameObject).onClick -= value; }
        }

        public event UIEventListener.VoidDelegate OnDoubleClick
        {
            add { UIEventListener.Get(GameObject).onDoubleClick += value; }
            remove { UIEventListener.Get(GameObject).onDoubleClick -= value; }
        }

        public event UIEventListener.BoolDelegate OnPress
        {
            add { UIEventListener.Get(GameObject).onPress += value; }
            remove { UIEventListener.Get(GameObject).onPress -= value; }
        }

        public event UIEventListener.VectorDelegate OnDrag
        {
            add { UIEventListener.Get(GameObject).onDrag += value; }
            remove { UIEventListener.Get(GameObject).onDrag -= value; }
        }
    }
}
