// Stand-in for UnityEngine.Events (Unity engine events): UnityAction delegates and UnityEvent with its
// runtime listeners, invoked in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        public int GetPersistentEventCount() { return 0; }
    }

    public abstract class UnityEventBase<TDelegate> : UnityEventBase where TDelegate : Delegate
    {
        [NonSerialized] readonly List<TDelegate> m_Listeners = new List<TDelegate>();
        public void AddListener(TDelegate call) { m_Listeners.Add(call); }
        public void RemoveListener(TDelegate call) { m_Listeners.Remove(call); }
        public void RemoveAllListeners() { m_Listeners.Clear(); }
        protected TDelegate[] Listeners { get { return m_Listeners.ToArray(); } }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (UnityAction a in Listeners) a(); }
    }
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Listeners) a(arg0); }
    }
    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Listeners) a(arg0, arg1); }
    }
    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>>
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> a in Listeners) a(arg0, arg1, arg2); }
    }
}
