// Stand-in for the Unity player loop (Unity engine runtime). PlayerLoop.Step is the one member Unity itself
// doesn't have: the host calls it once a frame. Order as in Unity: Start, FixedUpdate, Update, coroutines,
// Invoke, LateUpdate, end of frame, then destruction of what was destroyed during the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal enum Phase { Start, FixedUpdate, Update, EndOfFrame }

        internal sealed class InvokeEntry
        {
            public readonly string Method;
            public float Due;
            public readonly float Repeat;
            public InvokeEntry(string method, float due, float repeat) { Method = method; Due = due; Repeat = repeat; }
        }

        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static event Action s_OnFrameEnd;

        internal static void Register(Behaviour b) { s_Behaviours.Add(b); }
        internal static void Unregister(Component c) { if (c is Behaviour b) s_Behaviours.Remove(b); }
        internal static void ScheduleDestroy(Object obj, float delay) { s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }
        internal static void AddFrameEndHook(Action a) { s_OnFrameEnd += a; }
        internal static void RemoveFrameEndHook(Action a) { s_OnFrameEnd -= a; }

        // Runs one frame of the player loop, deltaTime seconds after the last one.
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            var live = s_Behaviours.ToArray();
            foreach (Behaviour b in live)
            {
                if (b.m_Started || !b.isActiveAndEnabled || !(b is MonoBehaviour mb)) continue;
                b.m_Started = true;
                object r = Messages.Call(b, "Start");
                if (r is System.Collections.IEnumerator e && b.isActiveAndEnabled) mb.StartCoroutine(e);
            }
            // FixedUpdate runs exactly once per Step, whatever deltaTime is. Unity runs it zero or
            // more times a frame, in fixed time steps.
            foreach (Behaviour b in live) if (b.m_Started && b.isActiveAndEnabled) Messages.Call(b, "FixedUpdate");
            RunCoroutines(live, Phase.FixedUpdate);
            foreach (Behaviour b in live) if (b.m_Started && b.isActiveAndEnabled) Messages.Call(b, "Update");
            RunCoroutines(live, Phase.Update);
            RunInvokes(live);
            foreach (Behaviour b in live) if (b.m_Started && b.isActiveAndEnabled) Messages.Call(b, "LateUpdate");
            RunCoroutines(live, Phase.EndOfFrame);
            s_OnFrameEnd?.Invoke();
            var due = s_PendingDestroy.Where(p => p.Value <= Time.time).ToList();
            foreach (var p in due)
            {
                s_PendingDestroy.Remove(p);
                if (p.Key) p.Key.DestroyNow();
            }
        }

        static void RunCoroutines(Behaviour[] live, Phase phase)
        {
            foreach (Behaviour b in live)
            {
                if (!(b is MonoBehaviour mb) || mb.m_Destroyed || mb.m_Coroutines.Count == 0) continue;
                foreach (Coroutine c in mb.m_Coroutines.ToArray()) c.Step(phase);
            }
        }

        static void RunInvokes(Behaviour[] live)
        {
            foreach (Behaviour b in live)
            {
                if (!(b is MonoBehaviour mb) || mb.m_Destroyed || mb.m_Invokes.Count == 0) continue;
                foreach (InvokeEntry i in mb.m_Invokes.ToArray())
                {
                    if (i.Due > Time.time || !mb.m_Invokes.Contains(i)) continue;
                    if (i.Repeat > 0f) i.Due += i.Repeat; else mb.m_Invokes.Remove(i);
                    Messages.Invoke(mb, i.Method, null);
                }
            }
        }

        // Tests only: forgets every object, scene and timer and the screen size set, as a fresh start of the player
        // would.
        internal static void ResetAll()
        {
            foreach (GameObject go in GameObject.s_All.ToArray()) if (go && go.transform.parent == null) go.DestroyNow();
            GameObject.s_All.Clear();
            s_Behaviours.Clear();
            s_PendingDestroy.Clear();
            s_OnFrameEnd = null;
            SceneManagement.SceneManager.ResetAll();
            Time.ResetAll();
            Screen.ResetAll();
            PlayerPrefs.Reload();
        }
    }
}
