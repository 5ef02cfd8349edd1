// Stand-in for UnityEngine.AnimationState and UnityEngine.TrackedReference (Unity engine legacy animation): one
// clip of an Animation under a name, with its playback time, speed, weight and wrap mode; nothing is animated.
using System;

namespace UnityEngine
{
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public class TrackedReference
    {
        protected TrackedReference() { }

        public static implicit operator bool(TrackedReference exists) { return exists != null; }
    }

    [Serializable]
    public sealed class AnimationState : TrackedReference
    {
        internal Animation m_Animation;
        internal string m_Name;
        internal AnimationClip m_Clip;
        WrapMode m_WrapMode = WrapMode.Default;
        float m_Speed = 1f;
        float m_Weight;
        int m_Layer;
        AnimationBlendMode m_BlendMode = AnimationBlendMode.Blend;
        // Playback, which an instantiated copy does not inherit.
        [NonSerialized] internal bool m_Enabled;
        [NonSerialized] internal float m_Time;

        AnimationState() { }
        internal AnimationState(Animation animation, AnimationClip clip, string name)
        {
            m_Animation = animation;
            m_Clip = clip;
            m_Name = name;
        }

        public bool enabled
        {
            get { Sync(); return m_Enabled; }
            set { Sync(); m_Enabled = value; }
        }
        public float weight { get { return m_Weight; } set { m_Weight = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public float time
        {
            get { Sync(); return m_Time; }
            set { Sync(); m_Time = value; }
        }
        public float normalizedTime
        {
            get { float l = length; return l > 0f ? time / l : 0f; }
            set { time = value * length; }
        }
        public float speed { get { return m_Speed; } set { Sync(); m_Speed = value; } }
        public float normalizedSpeed
        {
            get { float l = length; return l > 0f ? m_Speed / l : 0f; }
            set { Sync(); m_Speed = value * length; }
        }
        public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public AnimationClip clip { get { return m_Clip; } }
        public string name { get { return m_Name; } set { m_Name = value; } }
        public AnimationBlendMode blendMode { get { return m_BlendMode; } set { m_BlendMode = value; } }

        public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }
        public void AddMixingTransform(Transform mix, bool recursive) { }
        public void RemoveMixingTransform(Transform mix) { }

        void Sync() { if (m_Animation != null) m_Animation.Sync(); }

        // The wrap mode in force: the state's own, else the Animation's, else the clip's; Default means Once.
        internal WrapMode EffectiveWrapMode
        {
            get
            {
                WrapMode w = m_WrapMode;
                if (w == WrapMode.Default && m_Animation != null) w = m_Animation.wrapMode;
                if (w == WrapMode.Default && m_Clip != null) w = m_Clip.wrapMode;
                return w == WrapMode.Default ? WrapMode.Once : w;
            }
        }

        // Moves time on; a state that plays once stops and rewinds when it runs off its clip, as in Unity.
        internal void Advance(float dt)
        {
            if (!m_Enabled) return;
            m_Time += dt * m_Speed;
            WrapMode w = EffectiveWrapMode;
            if (w != WrapMode.Once) return;
            float l = length;
            if ((m_Speed >= 0f && m_Time >= l) || (m_Speed < 0f && m_Time <= 0f))
            {
                m_Enabled = false;
                m_Time = 0f;
            }
        }
    }
}
