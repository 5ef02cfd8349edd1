// Stand-in for UnityEngine.GameObject (Unity engine object model): name, tag, layer, active state, scene,
// components and their messages (Awake/OnEnable/OnDisable/OnDestroy), Find/FindWithTag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal Scene m_Scene;
        bool m_ActiveSelf = true;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            // Every object gets a RectTransform here, so any is-RectTransform check passes for all
            // objects, unlike Unity, where only UI objects carry one.
            m_Transform = new RectTransform();
            m_Transform.AttachTo(this);
            m_Components.Add(m_Transform);
            m_Scene = SceneManager.GetActiveScene();
            if (register) s_All.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is taken as a tag and CompareTag below is a plain string comparison, whereas
        /// Unity rejects setting a tag that is not defined in the project and logs an error when
        /// comparing with one.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public Scene scene { get { return transform.root.gameObject.m_Scene; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf) return false;
                Transform p = transform.parent;
                return p == null ? !m_Scene.IsPrefabHolder : p.gameObject.activeInHierarchy;
            }
        }
        [Obsolete("use activeSelf/activeInHierarchy")]
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool before = activeInHierarchy;
            var tree = Tree();
            m_ActiveSelf = value;
            bool after = activeInHierarchy;
            if (before == after) return;
            foreach (GameObject go in tree) go.OnHierarchyActiveChanged(after);
        }

        // The object and its descendants, depth first.
        internal List<GameObject> Tree()
        {
            var list = new List<GameObject>();
            CollectTree(list);
            return list;
        }
        void CollectTree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform c in transform.m_Children.ToArray()) c.gameObject.CollectTree(list);
        }

        // Called on each object of a tree whose active-in-hierarchy state changed.
        internal void OnHierarchyActiveChanged(bool nowActive)
        {
            if (nowActive && !activeInHierarchy) return;
            foreach (Component c in m_Components.ToArray())
            {
                var b = c as Behaviour;
                if (b == null) continue;
                if (nowActive)
                {
                    b.EnsureAwake();
                    if (b.enabled && !b.m_EnabledCalled && !b.m_Destroyed) b.CallOnEnable();
                }
                else
                {
                    if (b.m_EnabledCalled) b.CallOnDisable();
                    (b as MonoBehaviour)?.StopAllCoroutines();
                }
            }
        }

        internal void MoveToScene(Scene s) { m_Scene = s; }
        internal void SetActiveSilently(bool value) { m_ActiveSelf = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(c);
            AttachComponent(c);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (activeInHierarchy && c is Behaviour b)
            {
                b.EnsureAwake();
                if (b.enabled && !b.m_Destroyed && activeInHierarchy && !b.m_EnabledCalled) b.CallOnEnable();
            }
            return c;
        }
        internal void AttachComponent(Component c)
        {
            c.AttachTo(this);
            m_Components.Add(c);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            return m_Components.FirstOrDefault(c => !c.m_Destroyed && c.GetType().Name == type);
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            foreach (GameObject go in Tree())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                list.AddRange(go.GetComponents(type));
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            return GetComponentsInParent(type, includeInactive).FirstOrDefault();
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                list.AddRange(t.gameObject.GetComponents(type));
            }
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && Messages.Send(mb, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            // The options argument is ignored and each object gets the message without requiring a
            // receiver, so nothing is logged when no component handles it, unlike Unity with
            // RequireReceiver.
            foreach (GameObject go in Tree()) if (go.activeInHierarchy) go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored here too, so a missing receiver is never reported,
            // whereas Unity logs an error for it under RequireReceiver.
            for (Transform t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            var tree = Tree();
            foreach (GameObject go in tree)
                foreach (Component c in go.m_Components.ToArray())
                    if (c is Behaviour b && b.m_EnabledCalled) b.CallOnDisable();
            foreach (GameObject go in tree)
                foreach (Component c in go.m_Components.ToArray())
                    c.DestroyComponentNow(true);
            transform.SetParent(null, true, false);
            foreach (GameObject go in tree)
            {
                go.m_Destroyed = true;
                s_All.Remove(go);
            }
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in s_All.ToArray())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parent;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag simply yields an empty array here, whereas Unity throws an
            // exception for a tag that is not defined in the project.
            return s_All.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Only a mesh filter and renderer are added, with no collider, whereas Unity also adds
            // a collider that matches the shape.
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }
}
