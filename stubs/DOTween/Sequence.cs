// Stand-in for DOTween (DG.Tweening), the tween engine: Sequence. Its tweens, intervals and callbacks sit on one
// timeline; as the sequence plays, each tween starts when the timeline reaches it (reading its start values then)
// and each callback fires once per loop, in timeline order. On a Restart loop the tweens go back to their start
// values. No rendering.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Done;      // reached going forward in this loop
            public bool BackDone;  // reached going backward in this (Yoyo) loop
            public float End { get { return Tween != null ? At + Tween.FullDuration : At; } }
        }

        readonly List<Item> m_Items = new List<Item>();
        float m_LastInsertAt;
        float m_Cur;      // timeline position reached in the current loop
        int m_CurLoop;
        bool m_Back;

        internal Sequence() : base(Ease.Linear)
        {
            DOTween.Register(this);
        }

        bool CanBuild(string what)
        {
            if (m_Active && m_Parent == null && !m_StartupDone) return true;
            Debug.LogWarning("DOTween: " + what + " ignored, the Sequence has started, is nested or was killed");
            return false;
        }

        void AddItem(Item item)
        {
            int i = m_Items.Count;
            while (i > 0 && m_Items[i - 1].At > item.At) i--;
            m_Items.Insert(i, item);
            if (item.End > m_Duration) m_Duration = item.End;
        }

        internal void DoInsert(float at, Tween t)
        {
            if (!CanBuild("Insert")) return;
            if (t == null || !t.m_Active || t.m_Parent != null || t.m_StartupDone || t == this)
            {
                Debug.LogWarning("DOTween: only a new tween that is in no Sequence can be added to a Sequence");
                return;
            }
            DOTween.Unregister(t);
            t.m_Parent = this;
            if (t.m_Loops < 0) t.m_Loops = 1;
            float start = at + t.m_Delay;
            t.m_Delay = 0f;
            t.m_DelayElapsed = 0f;
            m_LastInsertAt = at;
            AddItem(new Item { At = start, Tween = t });
        }

        internal void DoAppend(Tween t) { DoInsert(m_Duration, t); }
        internal void DoJoin(Tween t) { DoInsert(m_LastInsertAt, t); }

        internal void DoAppendInterval(float interval)
        {
            if (!CanBuild("AppendInterval")) return;
            m_LastInsertAt = m_Duration;
            m_Duration += interval;
        }

        internal void DoPrependInterval(float interval)
        {
            if (!CanBuild("PrependInterval")) return;
            foreach (Item item in m_Items) item.At += interval;
            m_Duration += interval;
            m_LastInsertAt = 0f;
        }

        internal void DoInsertCallback(float at, TweenCallback callback)
        {
            if (!CanBuild("InsertCallback")) return;
            m_LastInsertAt = at;
            AddItem(new Item { At = at, Callback = callback });
        }

        internal override bool Startup() { return true; }

        internal override bool Apply(int loop, float timeInLoop, bool fireCallbacks)
        {
            while (m_CurLoop < loop)
            {
                // Finish the loop being played, then begin the next one.
                if (!Run(m_Back ? 0f : m_Duration, fireCallbacks)) return false;
                if (!m_Active) return true;
                m_CurLoop = loop - m_CurLoop > 2 ? loop - 1 : m_CurLoop + 1;
                ResetFlags();
                if (m_LoopType == LoopType.Yoyo) m_Back = (m_CurLoop & 1) == 1;
                else
                {
                    RewindChildren();
                    m_Cur = 0f;
                }
            }
            float pct = m_Duration > 0f ? timeInLoop / m_Duration : 1f;
            if (m_LoopType == LoopType.Yoyo && (loop & 1) == 1) pct = 1f - pct;
            float eased = Mathf.Clamp01(EaseManager.Evaluate(m_Ease, pct));
            return Run(eased * m_Duration, fireCallbacks);
        }

        // Moves the timeline to time, forward or (in a Yoyo loop) backward, playing what it passes in order.
        bool Run(float time, bool fireCallbacks)
        {
            if (!m_Back)
            {
                if (time < m_Cur) time = m_Cur;
                m_Cur = time;
                for (int i = 0; i < m_Items.Count; i++)
                {
                    Item item = m_Items[i];
                    if (item.At > time) break;
                    if (item.Done) continue;
                    if (item.Callback != null)
                    {
                        item.Done = true;
                        if (fireCallbacks) Fire(item.Callback);
                    }
                    else
                    {
                        float local = time - item.At;
                        if (local >= item.Tween.FullDuration) item.Done = true;
                        if (!item.Tween.Goto(local, fireCallbacks, fireCallbacks)) return false;
                    }
                    if (!m_Active) return true;
                }
            }
            else
            {
                if (time > m_Cur) time = m_Cur;
                m_Cur = time;
                for (int i = m_Items.Count - 1; i >= 0; i--)
                {
                    Item item = m_Items[i];
                    if (item.BackDone || item.End < time) continue;
                    if (item.Callback != null)
                    {
                        item.BackDone = true;
                        if (fireCallbacks) Fire(item.Callback);
                    }
                    else
                    {
                        if (time <= item.At) item.BackDone = true;
                        if (!item.Tween.Goto(time - item.At, fireCallbacks, false)) return false;
                    }
                    if (!m_Active) return true;
                }
            }
            return true;
        }

        void ResetFlags()
        {
            foreach (Item item in m_Items) { item.Done = false; item.BackDone = false; }
        }

        void RewindChildren()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
                if (m_Items[i].Tween != null) m_Items[i].Tween.ResetToStart();
        }

        internal override void ResetToStart()
        {
            RewindChildren();
            ResetFlags();
            m_Cur = 0f;
            m_CurLoop = 0;
            m_Back = false;
            base.ResetToStart();
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Item item in m_Items)
                if (item.Tween != null) item.Tween.Deactivate();
        }
    }
}
