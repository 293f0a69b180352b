// Stand-in for the Unity engine's message dispatch (no Unity type): finds methods by name by reflection, cached per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        // Methods of that name with 0 or 1 parameter, most derived first; null when there are none.
        internal static MethodInfo[] Find(Type type, string name)
        {
            MethodInfo[] found;
            if (s_Cache.TryGetValue((type, name), out found))
            {
                return found;
            }
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1)
                    {
                        continue;
                    }
                    // An override is found once, on the most derived class.
                    if (list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() && x.GetParameters().Length == m.GetParameters().Length))
                    {
                        continue;
                    }
                    list.Add(m);
                }
            }
            found = list.Count > 0 ? list.ToArray() : null;
            s_Cache[(type, name)] = found;
            return found;
        }

        // A frame message (no argument) to a Behaviour; exceptions are logged.
        internal static void Send(Component target, string name)
        {
            if (target is Behaviour)
            {
                Call(target, name, null, false);
            }
        }

        internal static object Call(Component target, string name, object arg, bool hasArg)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods == null)
            {
                return null;
            }
            MethodInfo zero = null;
            MethodInfo one = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0 && zero == null)
                {
                    zero = m;
                }
                else if (ps.Length == 1 && one == null && (!hasArg || ps[0].ParameterType.IsInstanceOfType(arg)))
                {
                    one = m;
                }
            }
            MethodInfo chosen = hasArg ? (one ?? zero) : (zero ?? one);
            object[] args = null;
            if (chosen != null && chosen == one)
            {
                Type pt = one.GetParameters()[0].ParameterType;
                args = new object[] { !hasArg && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
            }
            if (chosen == null)
            {
                Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": wrong argument type " + (arg == null ? "null" : arg.GetType().Name));
                return null;
            }
            try
            {
                return chosen.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
                return null;
            }
        }
    }
}
