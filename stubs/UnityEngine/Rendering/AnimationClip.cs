// Stand-in for UnityEngine.AnimationClip and UnityEngine.Motion (Unity engine animation assets): holds its
// curves, events and settings; its length is the time of the last key of its curves. Nothing is sampled onto
// objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Motion : Object
    {
        protected Motion() { }

        public bool isLooping { get { return IsLooping(); } }
        internal virtual bool IsLooping() { return false; }
    }

    public sealed class AnimationClip : Motion
    {
        [Serializable]
        internal struct Binding
        {
            public string path;
            public Type type;
            public string property;
            public AnimationCurve curve;
        }

        readonly List<Binding> m_Curves = new List<Binding>();
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        // Length of a clip that has no curves of its own here (its art is not shipped); the stand-in's tests may set it.
        internal float m_Length;
        float m_FrameRate = 60f;
        WrapMode m_WrapMode = WrapMode.Default;
        bool m_Legacy;
        Bounds m_LocalBounds;

        public AnimationClip() { }

        public float length
        {
            get
            {
                float l = m_Length;
                foreach (Binding b in m_Curves)
                    if (b.curve != null && b.curve.length > 0) l = Mathf.Max(l, b.curve[b.curve.length - 1].time);
                return l;
            }
        }
        public float frameRate { get { return m_FrameRate; } set { m_FrameRate = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public bool legacy { get { return m_Legacy; } set { m_Legacy = value; } }
        public Bounds localBounds { get { return m_LocalBounds; } set { m_LocalBounds = value; } }
        public bool empty { get { return m_Curves.Count == 0; } }
        /// <summary>
        /// humanMotion is fixed false in this stub, while Unity reports true for a clip with
        /// humanoid muscle curves.
        /// </summary>
        public bool humanMotion { get { return false; } }
        internal override bool IsLooping() { return m_WrapMode == WrapMode.Loop || m_WrapMode == WrapMode.PingPong; }

        // A copy of the events, in time order; assigning replaces them.
        public AnimationEvent[] events
        {
            get { return m_Events.OrderBy(e => e.time).ToArray(); }
            set { m_Events.Clear(); if (value != null) m_Events.AddRange(value.Where(e => e != null)); }
        }
        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null) throw new ArgumentNullException("evt");
            m_Events.Add(evt);
        }

        // A null curve removes the binding.
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            m_Curves.RemoveAll(b => b.path == relativePath && b.type == type && b.property == propertyName);
            if (curve != null) m_Curves.Add(new Binding { path = relativePath, type = type, property = propertyName, curve = curve });
        }
        public void ClearCurves() { m_Curves.Clear(); }
        /// <summary>
        /// The body is empty in this stub, so rotation curves are left as set; Unity's call
        /// rewrites their keys so that consecutive quaternions take the shorter path.
        /// </summary>
        public void EnsureQuaternionContinuity() { }
        public void SampleAnimation(GameObject go, float time) { }
    }

    public sealed class AnimationEvent
    {
        public AnimationEvent() { }

        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public SendMessageOptions messageOptions { get; set; } = SendMessageOptions.RequireReceiver;
        public bool isFiredByLegacy { get { return animationState != null; } }
        /// <summary>
        /// This stub never reports an event as fired by an Animator, and animatorStateInfo stays
        /// default, whereas Unity fills both for events an Animator sends.
        /// </summary>
        public bool isFiredByAnimator { get { return false; } }
        public AnimationState animationState { get; internal set; }
        public AnimatorStateInfo animatorStateInfo { get { return default(AnimatorStateInfo); } }
    }
}
