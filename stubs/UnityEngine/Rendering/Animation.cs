// Stand-in for UnityEngine.Animation (Unity engine legacy animation): holds its clips as named AnimationStates and
// plays them in time only: a playing state's time advances with the game clock while the component is active and
// enabled, and a state that plays once stops at the end of its clip. The default clip plays automatically when the
// component is first seen active, if playAutomatically is set. Nothing is sampled onto objects and no animation
// events are sent.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

    public sealed class Animation : Behaviour, IEnumerable
    {
        AnimationClip m_Animation;
        List<AnimationState> m_States = new List<AnimationState>();
        bool m_PlayAutomatically = true;
        WrapMode m_WrapMode = WrapMode.Default;
        bool m_AnimatePhysics;
        AnimationCullingType m_CullingType = AnimationCullingType.AlwaysAnimate;
        Bounds m_LocalBounds;
        [NonSerialized] bool m_AutoPlayPending = true;
        [NonSerialized] bool m_Clocked;
        [NonSerialized] float m_LastClock;

        // The default clip; it is always one of the component's states (under its own name).
        public AnimationClip clip
        {
            get { return m_Animation; }
            set { m_Animation = value; EnsureDefaultState(); }
        }
        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
        // Setting it sets every state's wrap mode too.
        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; foreach (AnimationState s in States) s.wrapMode = value; }
        }
        public bool animatePhysics { get { return m_AnimatePhysics; } set { m_AnimatePhysics = value; } }
        public AnimationCullingType cullingType { get { return m_CullingType; } set { m_CullingType = value; } }
        public Bounds localBounds { get { return m_LocalBounds; } set { m_LocalBounds = value; } }

        public bool isPlaying
        {
            get
            {
                Sync();
                foreach (AnimationState s in States) if (s.m_Enabled) return true;
                return false;
            }
        }

        public AnimationState this[string name] { get { return Find(name); } }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return m_Animation != null && Play(m_Animation.name, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        // Stops the other states (of the same layer, or all) and plays this one; one already playing is not rewound.
        public bool Play(string animation, PlayMode mode)
        {
            Sync();
            m_AutoPlayPending = false;
            AnimationState state = Find(animation);
            if (state == null)
            {
                Debug.LogWarning("The AnimationClip '" + animation + "' used by the Animation component '" + name + "' must be marked as Legacy, or it could not be found.");
                return false;
            }
            foreach (AnimationState s in States)
            {
                if (s == state || (mode == PlayMode.StopSameLayer && s.layer != state.layer)) continue;
                s.m_Enabled = false;
                s.m_Time = 0f;
            }
            state.m_Enabled = true;
            state.weight = 1f;
            return true;
        }

        // No blending is computed: the state plays at full weight at once.
        public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            Sync();
            AnimationState state = Find(animation);
            if (state == null) return;
            state.m_Enabled = true;
            state.weight = targetWeight;
        }

        // Stopping rewinds.
        public void Stop()
        {
            Sync();
            m_AutoPlayPending = false;
            foreach (AnimationState s in States) { s.m_Enabled = false; s.m_Time = 0f; }
        }
        public void Stop(string name)
        {
            Sync();
            AnimationState s = Find(name);
            if (s != null) { s.m_Enabled = false; s.m_Time = 0f; }
        }

        public void Rewind() { Sync(); foreach (AnimationState s in States) s.m_Time = 0f; }
        public void Rewind(string name) { Sync(); AnimationState s = Find(name); if (s != null) s.m_Time = 0f; }

        // Would apply the current time of the playing states to the objects; no curves are applied here.
        public void Sample() { Sync(); }

        public bool IsPlaying(string name)
        {
            Sync();
            AnimationState s = Find(name);
            return s != null && s.m_Enabled;
        }

        public void SyncLayer(int layer) { }

        // A state of the same name is replaced.
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) { Debug.LogError("AddClip: clip is null"); return; }
            RemoveState(newName);
            m_States.Add(new AnimationState(this, clip, newName) { wrapMode = m_WrapMode });
        }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }

        public void RemoveClip(AnimationClip clip)
        {
            m_States.RemoveAll(s => s.clip == clip);
            if (m_Animation == clip) m_Animation = null;
        }
        public void RemoveClip(string clipName) { RemoveState(clipName); }

        public int GetClipCount() { return States.Count; }
        public AnimationClip GetClip(string name)
        {
            AnimationState s = Find(name);
            return s != null ? s.clip : null;
        }

        public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

        List<AnimationState> States
        {
            get
            {
                EnsureDefaultState();
                return m_States;
            }
        }

        void EnsureDefaultState()
        {
            if (m_Animation == null) return;
            foreach (AnimationState s in m_States) if (s.clip == m_Animation || s.name == m_Animation.name) return;
            m_States.Add(new AnimationState(this, m_Animation, m_Animation.name) { wrapMode = m_WrapMode });
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in States) if (s.name == name) return s;
            return null;
        }

        void RemoveState(string name) { m_States.RemoveAll(s => s.name == name); }

        // Brings the states up to the clock. While the component is inactive or disabled no time passes; when it
        // is next seen active it plays its default clip again if set to play automatically.
        internal void Sync()
        {
            float now = Time.time;
            float dt = m_Clocked ? now - m_LastClock : 0f;
            m_Clocked = true;
            m_LastClock = now;
            if (!isActiveAndEnabled)
            {
                if (gameObject == null || !gameObject.activeInHierarchy) m_AutoPlayPending = true;
                return;
            }
            if (dt > 0f) foreach (AnimationState s in States) s.Advance(dt);
            if (m_AutoPlayPending)
            {
                m_AutoPlayPending = false;
                if (m_PlayAutomatically && m_Animation != null)
                {
                    AnimationState d = Find(m_Animation.name);
                    if (d != null && !d.m_Enabled) { d.m_Enabled = true; d.weight = 1f; }
                }
            }
        }
    }
}
