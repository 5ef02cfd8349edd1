// Stand-in for what UnityEngine.Object.Instantiate does (Unity engine): clones a GameObject tree with its
// components' serialized fields, pointing references inside the tree at the copies, then wakes the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                var map0 = new Dictionary<object, object>();
                CopyFields(so, copy, map0);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // Any other object, neither GameObject, component nor ScriptableObject, comes back as
            // the same instance rather than a copy, whereas Unity's Instantiate returns a new
            // object.
            if (srcGo == null) return original;

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
            Transform rt = root.transform, st = srcGo.transform;
            rt.localScale = st.localScale;
            if (parent != null)
            {
                rt.SetParent(parent, false, false);
                if (worldStays) { rt.position = st.position; rt.rotation = st.rotation; }
            }
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
            if (root.activeInHierarchy)
                foreach (GameObject go in root.Tree()) go.OnHierarchyActiveChanged(true);
            return original is GameObject ? (Object)root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true);
            go.SetActiveSilently(src.activeSelf);
            go.tag = src.tag; go.layer = src.layer; go.isStatic = src.isStatic;
            map[src] = go;
            Transform t = go.transform, s = src.transform;
            map[s] = t;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            if (s is RectTransform sr && t is RectTransform tr)
            {
                tr.anchorMin = sr.anchorMin; tr.anchorMax = sr.anchorMax; tr.pivot = sr.pivot; tr.sizeDelta = sr.sizeDelta;
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in s.m_Children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(t, false, false);
            }
            return go;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Serialization.Fields(src.GetType()))
                f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, 0));
        }

        static object CloneValue(object v, Type declared, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), t.GetElementType(), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list) copy.Add(CloneValue(e, t.GetGenericArguments()[0], map, depth + 1));
                return copy;
            }
            if (depth > 10 || v is Delegate) return null;
            if (!t.IsSerializable && !t.IsValueType && !(v is Events.UnityEventBase)) return v;
            object clone = t.IsValueType ? v : Activator.CreateInstance(t, true);
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
            foreach (FieldInfo f in Serialization.Fields(t)) f.SetValue(clone, CloneValue(f.GetValue(v), f.FieldType, map, depth + 1));
            return clone;
        }
    }
}
