// Stand-in for DOTween (DG.Tweening), the tween engine: Tween and Tweener. A tween reads its start value when it
// starts (after its delay), moves to its end value over its duration with its ease and loops, and fires its
// callbacks; the player loop drives it through DOTween's hidden runner. No rendering.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object id;
        public object target;
        public TweenCallback onComplete;
        public TweenCallback onKill;
        public TweenCallback onUpdate;
        internal TweenCallback onStart;

        internal bool m_Active = true;
        internal bool m_Playing = true;
        internal bool m_Complete;
        internal bool m_StartupDone;
        internal bool m_StartFired;
        internal bool m_AutoKill = DOTween.defaultAutoKill;
        internal bool m_Unscaled;
        internal Ease m_Ease;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;
        internal float m_Delay;
        internal float m_DelayElapsed;
        internal float m_Duration;   // one loop
        internal float m_Position;   // time played after the delay, all loops together
        internal Sequence m_Parent;

        internal Tween(Ease ease) { m_Ease = ease; }

        internal float FullDuration { get { return m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops; } }

        // The target is a Unity object that has been destroyed.
        internal bool TargetLost { get { return target is Object o && !o; } }

        // Reads the start values; false when the target is gone.
        internal abstract bool Startup();
        // Puts the tween at a time inside one loop; false when the target is gone.
        internal abstract bool Apply(int loop, float timeInLoop, bool fireCallbacks);

        // Moves the tween to a time after its delay. fireCallbacks: the tween's own and (for a sequence) its
        // children's callbacks; fireComplete: whether OnComplete fires when the end is reached.
        internal bool Goto(float position, bool fireCallbacks, bool fireComplete)
        {
            if (!m_StartupDone)
            {
                if (!Startup()) return false;
                m_StartupDone = true;
            }
            if (!m_StartFired)
            {
                m_StartFired = true;
                if (fireCallbacks) Fire(onStart);
                if (!m_Active) return true;
            }
            float full = FullDuration;
            if (position < 0f) position = 0f;
            if (position > full) position = full;
            m_Position = position;
            bool atEnd = m_Duration <= 0f || position >= full;
            int loop;
            float time;
            if (m_Duration <= 0f) { loop = m_Loops < 0 ? 0 : m_Loops - 1; time = 0f; }
            else if (atEnd) { loop = m_Loops - 1; time = m_Duration; }
            else
            {
                loop = (int)(position / m_Duration);
                time = position - loop * m_Duration;
            }
            if (!Apply(loop, time, fireCallbacks)) return false;
            if (!m_Active) return true;
            if (fireCallbacks) Fire(onUpdate);
            if (atEnd && !m_Complete && m_Active)
            {
                m_Complete = true;
                m_Playing = false;
                if (fireComplete) Fire(onComplete);
            }
            return true;
        }

        // One frame of the runner, dt seconds.
        internal void Step(float dt)
        {
            if (TargetLost) { KillQuietly(); return; }
            if (m_DelayElapsed < m_Delay)
            {
                m_DelayElapsed += dt;
                if (m_DelayElapsed < m_Delay) return;
                dt = m_DelayElapsed - m_Delay;
                m_DelayElapsed = m_Delay;
            }
            if (!Goto(m_Position + dt, true, true)) { KillQuietly(); return; }
            if (m_Active && m_Complete && m_AutoKill) DoKill(false);
        }

        // Back to the start values, not playing the callbacks; the delay is played again.
        internal virtual void ResetToStart()
        {
            m_Position = 0f;
            m_DelayElapsed = 0f;
            m_Complete = false;
        }

        internal void DoComplete(bool withCallbacks)
        {
            if (!m_Active || m_Complete || m_Loops < 0) return;
            m_DelayElapsed = m_Delay;
            if (!Goto(FullDuration, withCallbacks, true)) { KillQuietly(); return; }
            if (m_Active && m_Complete && m_AutoKill && m_Parent == null) DoKill(false);
        }

        internal void DoKill(bool complete)
        {
            if (!m_Active) return;
            if (m_Parent != null)
            {
                Debug.LogWarning("DOTween: a tween inside a Sequence can't be killed on its own");
                return;
            }
            if (complete && !m_Complete && m_Loops >= 0)
            {
                m_DelayElapsed = m_Delay;
                if (!Goto(FullDuration, false, true)) { KillQuietly(); return; }
                if (!m_Active) return;
            }
            Deactivate();
            Fire(onKill);
        }

        // Killed without callbacks (its target was destroyed, or DOTween.Clear).
        internal void KillQuietly()
        {
            if (m_Active) Deactivate();
        }

        internal virtual void Deactivate()
        {
            m_Active = false;
            m_Playing = false;
            DOTween.Unregister(this);
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() : base(DOTween.defaultEaseType) { }
    }

    // A tweener of one value type: getter/setter on the target, lerp for the type (unclamped: eases overshoot).
    internal sealed class TweenerOf<T> : Tweener
    {
        readonly Func<T> m_Getter;
        readonly Action<T> m_Setter;
        readonly Func<T, T, float, T> m_Lerp;
        readonly Func<T, T, T> m_EndFromStart;
        readonly T m_EndSet;
        T m_Start, m_End;

        internal TweenerOf(object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> endFromStart = null)
        {
            this.target = target;
            m_Getter = getter;
            m_Setter = setter;
            m_Lerp = lerp;
            m_EndSet = endValue;
            m_EndFromStart = endFromStart;
            m_Duration = duration < 0f ? 0f : duration;
            DOTween.Register(this);
        }

        internal override bool Startup()
        {
            if (TargetLost) return false;
            m_Start = m_Getter();
            m_End = m_EndFromStart != null ? m_EndFromStart(m_Start, m_EndSet) : m_EndSet;
            return true;
        }

        internal override bool Apply(int loop, float timeInLoop, bool fireCallbacks)
        {
            if (TargetLost) return false;
            float pct = m_Duration > 0f ? timeInLoop / m_Duration : 1f;
            if (m_LoopType == LoopType.Yoyo && (loop & 1) == 1) pct = 1f - pct;
            float eased = EaseManager.Evaluate(m_Ease, pct);
            if (m_LoopType == LoopType.Incremental) eased += loop;
            m_Setter(m_Lerp(m_Start, m_End, eased));
            return true;
        }

        internal override void ResetToStart()
        {
            if (m_StartupDone && !TargetLost) m_Setter(m_Start);
            base.ResetToStart();
        }
    }
}
