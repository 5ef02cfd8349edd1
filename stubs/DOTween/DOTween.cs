// Stand-in for DOTween (DG.Tweening), the tween engine: the static DOTween class and its hidden runner. The runner
// is a GameObject kept with DontDestroyOnLoad, made on first use; its Update moves every playing tween by
// Time.deltaTime (Time.unscaledDeltaTime for SetUpdate(true)). No rendering.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static bool defaultAutoKill = true;
        public static Ease defaultEaseType = Ease.OutQuad;

        static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenRunner s_Runner;

        internal static void Register(Tween t)
        {
            if (!s_Runner)
            {
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideInHierarchy;
                Object.DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<DOTweenRunner>();
            }
            s_Tweens.Add(t);
        }

        internal static void Unregister(Tween t) { s_Tweens.Remove(t); }

        /// <summary>
        /// Every tween here moves once per Update. DOTween's LateUpdate, FixedUpdate and manual
        /// update timings are absent from this stub.
        /// </summary>
        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active || !t.m_Playing || t.m_Parent != null) continue;
                try { t.Step(t.m_Unscaled ? unscaledDeltaTime : deltaTime); }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween was killed after an error in it: " + e);
                    t.KillQuietly();
                }
            }
        }

        public static Sequence Sequence() { return new DG.Tweening.Sequence(); }

        // Kills the tweens whose target or id is targetOrId; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active || t.m_Parent != null) continue;
                if (!Equals(t.target, targetOrId) && !Equals(t.id, targetOrId)) continue;
                t.DoKill(complete);
                n++;
            }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active || t.m_Parent != null) continue;
                t.DoKill(complete);
                n++;
            }
            return n;
        }

        // Sends every tween to its end (OnComplete fires; a Sequence's own callbacks only withCallbacks).
        public static int CompleteAll(bool withCallbacks = false)
        {
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active || t.m_Parent != null || t.m_Complete || t.m_Loops < 0) continue;
                t.DoComplete(withCallbacks);
                n++;
            }
            return n;
        }

        // Kills every tween without callbacks and forgets them.
        public static void Clear(bool destroy = false)
        {
            foreach (Tween t in s_Tweens.ToArray()) t.KillQuietly();
            s_Tweens.Clear();
            if (destroy && s_Runner)
            {
                Object.Destroy(s_Runner.gameObject);
                s_Runner = null;
            }
        }

        // The stand-in pools no tweens: nothing to clear.
        public static void ClearCachedTweens() { }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
