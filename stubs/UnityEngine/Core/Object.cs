// Stand-in for UnityEngine.Object (Unity engine object model): names, instance ids, Instantiate, Destroy,
// DontDestroyOnLoad, FindObjectOfType(s), and the "destroyed object equals null" rule.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int s_NextId;
        readonly int m_InstanceId = --s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;

        public string name { get { return m_Name; } set { m_Name = value ?? ""; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return m_InstanceId; }
        public override int GetHashCode() { return m_InstanceId; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && !IsAlive(this)); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }
        public static implicit operator bool(Object o) { return IsAlive(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = IsAlive(a), aliveB = IsAlive(b);
            if (!aliveA && !aliveB) return true;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, false, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, false, position, rotation); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            PlayerLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored, so any live object is destroyed at once. Unity refuses
        /// to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsAlive(obj)) obj.DestroyNow();
        }
        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj) { Destroy(obj); }
        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        internal virtual void DestroyNow() { m_Destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                // When the type is GameObject or a base of it such as Object, only GameObjects are
                // collected and their components are skipped. Unity also returns matching
                // components for such a base type.
                if (type.IsAssignableFrom(typeof(GameObject))) { found.Add(go); continue; }
                foreach (Component c in go.m_Components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
