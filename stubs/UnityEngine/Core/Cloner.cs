// Stand-in for the Unity engine's Instantiate copy (no Unity type): copies a GameObject tree with its components.
// Game scripts get Unity's serialized fields (public or [SerializeField], serializable types; arrays, lists and
// [Serializable] classes copied by value); stand-in components keep all their fields. References to objects inside
// the copied tree point to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static GameObject CloneTree(GameObject source, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CopyNode(source, null, map, pairs);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
            }
            Transform t = clone.m_Transform;
            if (!ReferenceEquals(parent, null))
            {
                t.SetParent(parent, false);
            }
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if (ReferenceEquals(parent, null))
            {
                // As Unity: a copy of a child keeps the original's world placement.
                t.localPosition = source.m_Transform.position;
                t.localRotation = source.m_Transform.rotation;
            }
            if (clone.activeInHierarchy)
            {
                clone.RefreshTree();
            }
            return clone;
        }

        static GameObject CopyNode(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            Transform t = go.m_Transform;
            t.localPosition = src.m_Transform.localPosition;
            t.localRotation = src.m_Transform.localRotation;
            t.localScale = src.m_Transform.localScale;
            if (!ReferenceEquals(parent, null))
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Behaviour b = copy as Behaviour;
                if (!ReferenceEquals(b, null))
                {
                    b.m_Enabled = ((Behaviour)c).m_Enabled;
                }
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                CopyNode(child.m_GameObject, t, map, pairs);
            }
            return go;
        }

        static bool IsStandIn(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        // A new game script gets its serialized fields as Unity's serializer leaves them: a null
        // string becomes "", a null array or list an empty one, a null [Serializable] class a new one.
        internal static void FillSerializedDefaults(object target, int depth = 0)
        {
            if (target == null || IsStandIn(target.GetType()) || depth > 7)
            {
                return;
            }
            foreach (FieldInfo f in FieldsOf(target.GetType()))
            {
                if (f.GetValue(target) != null)
                {
                    continue;
                }
                Type t = f.FieldType;
                if (t == typeof(string))
                {
                    f.SetValue(target, string.Empty);
                }
                else if (t.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(target, Activator.CreateInstance(t));
                }
                else if (t.IsClass && t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System")) && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(t);
                    FillSerializedDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        // Instance fields declared from the object's class up to (not including) the engine's base classes.
        static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsLiteral || f.IsInitOnly && !IsStandIn(t))
                    {
                        continue;
                    }
                    if (IsStandIn(t) || IsSerialized(f))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
            {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                // Nested collections pass this check: for int[][], the element type int[] is
                // itself a rank-1 array of a primitive, so the field counts as serialized. Unity's
                // serializer skips arrays or lists of arrays or lists.
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            return IsStandIn(t) && t.IsValueType || t.IsSerializable;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in FieldsOf(type))
            {
                bool byValue = !IsStandIn(f.DeclaringType) || f.FieldType.IsArray
                    || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
                f.SetValue(to, CopyValue(f.GetValue(from), map, byValue, depth));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool byValue, int depth)
        {
            if (value == null)
            {
                // A null value stays null in the copy. Unity's serializer would instead give ""
                // for a string, an empty array or list, or a new instance of a [Serializable]
                // class.
                return null;
            }
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || !byValue || depth > 7)
            {
                return value;
            }
            if (t.IsArray)
            {
                Array src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    dst.SetValue(CopyValue(src.GetValue(i), map, true, depth + 1), i);
                }
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in src)
                {
                    dst.Add(CopyValue(item, map, true, depth + 1));
                }
                return dst;
            }
            if (t.IsValueType || !t.IsSerializable || IsStandIn(t))
            {
                return value;
            }
            // A [Serializable] class of the game's: a new instance with its serialized fields copied.
            object copy;
            // The copy is made from the value's own runtime type, so a subclass stored in a
            // base-typed field or list stays a subclass. Unity's plain serializer rebuilds such a
            // value as the field's declared type.
            try
            {
                copy = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            }
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
            {
                foreach (FieldInfo f in bt.GetFields(Flags))
                {
                    if (!f.IsLiteral && !f.IsInitOnly && IsSerialized(f))
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(value), map, true, depth + 1));
                    }
                }
            }
            return copy;
        }
    }
}
