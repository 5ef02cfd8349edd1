// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine object model).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject m_GameObject;

        internal void AttachTo(GameObject go) { m_GameObject = go; }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public new string name { get { return gameObject != null ? gameObject.name : base.name; } set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return gameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
        public void GetComponents<T>(List<T> results) { gameObject.GetComponents(results); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return gameObject.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { gameObject.GetComponentsInChildren(results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { gameObject.GetComponentsInChildren(includeInactive, results); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T GetComponentInParent<T>(bool includeInactive) { return gameObject.GetComponentInParent<T>(includeInactive); }
        public Component GetComponentInParent(Type type) { return gameObject.GetComponentInParent(type); }
        public T[] GetComponentsInParent<T>() { return gameObject.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return gameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, parameter, options); }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses to
            // destroy a Transform component and logs an error saying to destroy the GameObject
            // instead.
            if (this is Transform) { gameObject.DestroyNow(); return; }
            if (this is Behaviour b && b.m_EnabledCalled) b.CallOnDisable();
            DestroyComponentNow(false);
        }

        // OnDestroy (only for components that woke up), then detach from the GameObject.
        internal void DestroyComponentNow(bool withObject)
        {
            if (m_Destroyed) return;
            if (this is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
            }
            if (this is Behaviour b && b.m_Awoken) Messages.Call(b, "OnDestroy");
            m_Destroyed = true;
            if (!withObject) gameObject.m_Components.Remove(this);
            PlayerLoop.Unregister(this);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_EnabledCalled;
        internal bool m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject == null || m_Destroyed || !gameObject.activeInHierarchy) return;
                if (value && !m_EnabledCalled) { EnsureAwake(); CallOnEnable(); }
                else if (!value && m_EnabledCalled) CallOnDisable();
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && gameObject != null && gameObject.activeInHierarchy; } }

        internal void EnsureAwake()
        {
            if (m_Awoken || m_Destroyed) return;
            m_Awoken = true;
            PlayerLoop.Register(this);
            Messages.Call(this, "Awake");
        }
        internal void CallOnEnable() { m_EnabledCalled = true; Messages.Call(this, "OnEnable"); }
        internal void CallOnDisable() { m_EnabledCalled = false; Messages.Call(this, "OnDisable"); }
    }
}
