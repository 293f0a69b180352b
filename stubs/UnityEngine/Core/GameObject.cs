// Stand-in for UnityEngine.GameObject (Unity engine): components, activation, tags, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal readonly Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        internal bool m_Destroying;
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineLoop.Register(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        /// <summary>
        /// Any string is accepted here and null becomes "Untagged", whereas Unity rejects a tag
        /// that is not defined in its tag manager.
        /// </summary>
        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value ?? "Untagged"; }
        }

        /// <summary>
        /// This is a plain string comparison, with none of the check Unity makes that the tag is
        /// defined.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public int layer
        {
            get { return m_Layer; }
            set
            {
                if (value < 0 || value > 31)
                {
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                    return;
                }
                m_Layer = value;
            }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed)
                {
                    return false;
                }
                Transform parent = m_Transform.m_Parent;
                return ReferenceEquals(parent, null) || parent.m_GameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            if (before != activeInHierarchy)
            {
                RefreshTree();
            }
        }

        // Brings every component of this object and its descendants in line with the current active state.
        internal void RefreshTree()
        {
            if (m_Destroyed)
            {
                return;
            }
            bool active = activeInHierarchy;
            foreach (Component c in m_Components.ToArray())
            {
                RefreshComponent(c);
                if (!active && c is MonoBehaviour)
                {
                    EngineLoop.StopCoroutines((MonoBehaviour)c, co => true);
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    child.m_GameObject.RefreshTree();
                }
            }
        }

        // Awake on first activation, then OnEnable/OnDisable as the wanted state changes.
        internal void RefreshComponent(Component c)
        {
            if (c.m_Destroyed || m_Destroying)
            {
                return;
            }
            if (!c.m_Awoken && activeInHierarchy)
            {
                c.m_Awoken = true;
                Messages.Send(c, "Awake");
                if (c.m_Destroyed)
                {
                    return;
                }
            }
            bool want = c.m_Awoken && c.WantsEnabled;
            if (want && !c.m_OnEnableCalled)
            {
                c.m_OnEnableCalled = true;
                Messages.Send(c, "OnEnable");
                if (!c.m_Started)
                {
                    EngineLoop.QueueStart(c);
                }
            }
            else if (!want && c.m_OnEnableCalled)
            {
                c.m_OnEnableCalled = false;
                Messages.Send(c, "OnDisable");
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (componentType == typeof(Transform))
            {
                return m_Transform;
            }
            // Only the first type of each RequireComponent attribute is read here, while Unity
            // adds every type, up to three, that the attribute names.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type t = req.m_Type0;
                if (t != null && !t.IsAbstract && GetComponent(t) == null)
                {
                    AddComponent(t);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Cloner.FillSerializedDefaults(c);
            Attach(c);
            RefreshComponent(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is Behaviour)
            {
                EngineLoop.RegisterBehaviour((Behaviour)c);
            }
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            CollectOwn(list);
            return list.ToArray();
        }

        void CollectOwn<T>(List<T> list)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T)
                {
                    list.Add((T)(object)c);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectOwn(list);
            foreach (Transform child in m_Transform.m_Children)
            {
                child.m_GameObject.CollectInChildren(list, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        // Calls the method of that name (0 or 1 parameter, private too) on every Behaviour of this object.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is Behaviour && !c.m_Destroyed && Messages.Find(c.GetType(), methodName) != null)
                {
                    received = true;
                    Messages.Call(c, methodName, value, value != null);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.m_Transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.m_Parent;
                    if (ReferenceEquals(t, null) || t.name != parts[i])
                    {
                        match = false;
                        break;
                    }
                }
                if (match && (!rooted || ReferenceEquals(t.m_Parent, null)))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        /// <summary>
        /// Here, and in FindGameObjectsWithTag, an unknown tag simply finds nothing, whereas Unity
        /// throws for a tag not defined in its tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        // Destroys this object and its children: OnDisable on the whole tree, then OnDestroy children first.
        internal void DestroyTree()
        {
            if (m_Destroyed || m_Destroying)
            {
                return;
            }
            DisableTree(this);
            DestroyNodes(this);
            Transform parent = m_Transform.m_Parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.m_Children.Remove(m_Transform);
                m_Transform.m_Parent = null;
            }
        }

        static void DisableTree(GameObject go)
        {
            go.m_Destroying = true;
            foreach (Component c in go.m_Components.ToArray())
            {
                EndComponentLife(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                DisableTree(child.m_GameObject);
            }
        }

        // Every OnDestroy of the tree runs before any of it compares equal to null, so a parent's
        // OnDestroy can still reach its children.
        static void DestroyNodes(GameObject go)
        {
            SendOnDestroy(go);
            MarkDestroyed(go);
        }

        static void SendOnDestroy(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                SendOnDestroy(child.m_GameObject);
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Awoken)
                {
                    Messages.Send(c, "OnDestroy");
                }
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                MarkDestroyed(child.m_GameObject);
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
        }

        static void EndComponentLife(Component c)
        {
            if (c.m_OnEnableCalled)
            {
                c.m_OnEnableCalled = false;
                Messages.Send(c, "OnDisable");
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null))
            {
                EngineLoop.StopCoroutines(mb, co => true);
                EngineLoop.CancelInvokes(mb, null);
            }
        }

        internal void DestroyComponent(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            EndComponentLife(c);
            if (c.m_Awoken)
            {
                Messages.Send(c, "OnDestroy");
            }
            c.m_Destroyed = true;
            m_Components.Remove(c);
        }
    }
}
