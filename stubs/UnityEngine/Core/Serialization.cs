// Stand-in for Unity's serialization rules (Unity engine): which fields of a script Unity serializes, used by
// Instantiate's copy, JsonUtility and the Resources data loader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> s_Cache = new Dictionary<Type, List<FieldInfo>>();
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        // Fields Unity would serialize: public or [SerializeField], not static, readonly, const or [NonSerialized],
        // of a type Unity can serialize. The stand-in's own engine classes keep all their state.
        internal static List<FieldInfo> Fields(Type type)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(type, out List<FieldInfo> list)) return list;
                list = new List<FieldInfo>();
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType) chain.Insert(0, t);
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(Flags))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                        if (t.Assembly == s_Engine)
                        {
                            if (t == typeof(Behaviour) && f.Name != "m_Enabled") continue;
                            if (t == typeof(MonoBehaviour)) continue;
                            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                            list.Add(f);
                            continue;
                        }
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (!IsSerializableType(f.FieldType)) continue;
                        list.Add(f);
                    }
                }
                s_Cache[type] = list;
                return list;
            }
        }

        // As Unity's serializer leaves them on a new script: strings empty, arrays and lists empty, serializable
        // classes constructed, never null.
        internal static void FillDefaults(object target)
        {
            if (target.GetType().Assembly == s_Engine) return;
            // Only the target's own fields get defaults here. An object created below keeps
            // whatever its constructor sets, so a string inside it can stay null. Unity's
            // serializer gives nested serializable classes the same defaults as the script itself.
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (!t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    f.SetValue(target, Activator.CreateInstance(t, true));
            }
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableLeaf(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableLeaf(t.GetGenericArguments()[0]);
            return IsSerializableLeaf(t);
        }
        static bool IsSerializableLeaf(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return false;
            if (t.IsAbstract || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == s_Engine) return t.IsSerializable || t.IsValueType || t.Namespace == "UnityEngine.Events";
            return t.IsSerializable && !(t.IsGenericType && !t.IsValueType && t.GetGenericTypeDefinition() != typeof(List<>) && typeof(IDictionary).IsAssignableFrom(t));
        }
    }
}
