// Stand-in for Unity's message dispatch (Unity engine runtime): finds Awake, Start, Update... by name on the
// script's class or its bases, private ones too, and logs an exception without stopping the loop.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name, bool withArg)
        {
            var key = (type, withArg ? name + "/1" : name);
            if (s_Cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 || (withArg && n == 1)) { found = m; break; }
                }
                if (found != null) break;
            }
            s_Cache[key] = found;
            return found;
        }

        // Calls a message with no argument; returns what it returned (an IEnumerator for a coroutine Start).
        internal static object Call(Behaviour target, string name)
        {
            if (!(target is MonoBehaviour)) return null;
            MethodInfo m = Find(target.GetType(), name, false);
            if (m == null) return null;
            return Run(target, m, null);
        }

        internal static object CallOnObject(Object target, string name)
        {
            for (Type t = target.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length == 0) return Run(target, m, null);
            return null;
        }

        internal static object Invoke(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, true);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called."); return null; }
            return Run(target, m, arg);
        }

        internal static bool Send(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, true);
            if (m == null) return false;
            Run(target, m, arg);
            return true;
        }

        static object Run(object target, MethodInfo m, object arg)
        {
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
