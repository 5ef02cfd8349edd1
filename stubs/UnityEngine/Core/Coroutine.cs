// Stand-in for UnityEngine.Coroutine and the yield instructions (Unity engine scheduling): WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil, WaitWhile, CustomYieldInstruction.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_End;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; m_End = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_End; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Waiting;
        float m_WaitUntil;
        internal bool m_Done;
        internal IEnumerator Root { get; }
        internal string MethodName { get; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            Root = routine;
            MethodName = routine.GetType().Name;
            int lt = MethodName.IndexOf('<'), gt = MethodName.IndexOf('>');
            if (lt >= 0 && gt > lt) MethodName = MethodName.Substring(lt + 1, gt - lt - 1);
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        // Whether what the coroutine waits for lets it resume in this phase of the frame.
        bool Ready(PlayerLoop.Phase phase)
        {
            object w = m_Waiting;
            if (phase == PlayerLoop.Phase.Start) return true;
            if (w == null) return phase == PlayerLoop.Phase.Update;
            if (w is WaitForSeconds) return phase == PlayerLoop.Phase.Update && Time.time >= m_WaitUntil;
            if (w is WaitForEndOfFrame) return phase == PlayerLoop.Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == PlayerLoop.Phase.FixedUpdate;
            if (w is Coroutine c) return phase == PlayerLoop.Phase.Update && c.m_Done;
            if (w is AsyncOperation op) return phase == PlayerLoop.Phase.Update && op.isDone;
            return phase == PlayerLoop.Phase.Update;
        }

        internal void Step(PlayerLoop.Phase phase)
        {
            if (m_Done || !Ready(phase)) return;
            m_Waiting = null;
            while (m_Stack.Count > 0)
            {
                if (m_Done) return;
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done) return;
                if (!more) { m_Stack.Pop(); continue; }
                if (top is CustomYieldInstruction) return;
                object y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Waiting = y;
                if (y is WaitForSeconds ws) m_WaitUntil = Time.time + ws.m_Seconds;
                return;
            }
            Stop();
        }
    }
}
