// Stand-in for UnityEngine.Events (Unity engine events): UnityAction delegates and UnityEvent with the calls that a
// prefab wires (its persistent calls: a method of a component in the prefab, with at most one argument), invoked
// first, then its runtime listeners, in the order they were added.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    internal sealed class PersistentCall
    {
        internal Object m_Target;
        internal string m_MethodName;
        internal object m_Argument;

        /// <summary>
        /// This takes the first method with this name and argument count, searching from the
        /// target's class upward and ignoring parameter types. Unity also matches the call's
        /// argument type.
        /// </summary>
        internal MethodInfo Method()
        {
            int count = m_Argument == null ? 0 : 1;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = m_Target.GetType(); t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == m_MethodName && m.GetParameters().Length == count) return m;
            return null;
        }

        internal void Invoke()
        {
            if (!m_Target) return;
            MethodInfo m = Method();
            object[] args = m_Argument == null ? null : new[] { Convert.ChangeType(m_Argument, m.GetParameters()[0].ParameterType) };
            try { m.Invoke(m.IsStatic ? null : m_Target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }

        internal void AddPersistentCall(Object target, string methodName, object argument)
        {
            var call = new PersistentCall { m_Target = target, m_MethodName = methodName, m_Argument = argument };
            if (!target || call.Method() == null)
                throw new InvalidOperationException("UnityEvent: no method " + methodName + (argument == null ? "()" : "(" + argument.GetType().Name + ")") + " on " + (target ? target.GetType().Name : "a missing target"));
            m_PersistentCalls.Add(call);
        }

        protected void InvokePersistentCalls() { foreach (PersistentCall c in m_PersistentCalls.ToArray()) c.Invoke(); }
    }

    public abstract class UnityEventBase<TDelegate> : UnityEventBase where TDelegate : Delegate
    {
        [NonSerialized] readonly List<TDelegate> m_Listeners = new List<TDelegate>();
        public void AddListener(TDelegate call) { m_Listeners.Add(call); }
        /// <summary>
        /// This removes only the first matching delegate, whereas Unity removes every listener that
        /// matches.
        /// </summary>
        public void RemoveListener(TDelegate call) { m_Listeners.Remove(call); }
        public void RemoveAllListeners() { m_Listeners.Clear(); }
        protected TDelegate[] Listeners { get { return m_Listeners.ToArray(); } }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { InvokePersistentCalls(); foreach (UnityAction a in Listeners) a(); }
    }
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { InvokePersistentCalls(); foreach (UnityAction<T0> a in Listeners) a(arg0); }
    }
    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1) { InvokePersistentCalls(); foreach (UnityAction<T0, T1> a in Listeners) a(arg0, arg1); }
    }
    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>>
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokePersistentCalls(); foreach (UnityAction<T0, T1, T2> a in Listeners) a(arg0, arg1, arg2); }
    }
}
