// Stand-in for UnityEngine.MonoBehaviour (Unity engine scripting base): coroutines, Invoke/InvokeRepeating.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<PlayerLoop.InvokeEntry> m_Invokes = new List<PlayerLoop.InvokeEntry>();

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (gameObject == null || !gameObject.activeInHierarchy || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            co.Step(PlayerLoop.Phase.Start);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = Messages.Invoke(this, methodName, value);
            return r is IEnumerator e ? StartCoroutine(e) : null;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) if (c.Root == routine) c.Stop();
        }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) if (c.MethodName == methodName) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop();
        }

        public void Invoke(string methodName, float time) { m_Invokes.Add(new PlayerLoop.InvokeEntry(methodName, Time.time + time, -1f)); }
        /// <summary>
        /// Unlike Unity, which throws a UnityException when repeatRate is not above a small
        /// positive minimum, this stub accepts any repeatRate, zero or negative included.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { m_Invokes.Add(new PlayerLoop.InvokeEntry(methodName, Time.time + time, repeatRate)); }
        public void CancelInvoke() { m_Invokes.Clear(); }
        public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.Method == methodName); }
        public bool IsInvoking() { return m_Invokes.Count > 0; }
        public bool IsInvoking(string methodName) { return m_Invokes.Exists(i => i.Method == methodName); }
    }
}
