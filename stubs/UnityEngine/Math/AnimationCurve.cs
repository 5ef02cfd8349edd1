// Stand-in for UnityEngine.AnimationCurve, Keyframe, WrapMode and WeightedMode (Unity engine curve types).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>How time outside a curve's (or clip's) range is treated.</summary>
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1,
    }

    /// <summary>Which tangents of a key use their weight (Bezier) rather than the default Hermite shape.</summary>
    public enum WeightedMode
    {
        None = 0,
        In = 1,
        Out = 2,
        Both = 3,
    }

    /// <summary>One key of an AnimationCurve: a value at a time plus in/out tangents (slopes) and weights.</summary>
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct Keyframe
    {
        private float m_Time;
        private float m_Value;
        private float m_InTangent;
        private float m_OutTangent;
        private int m_WeightedMode;
        private float m_InWeight;
        private float m_OutWeight;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0f;
            m_OutTangent = 0f;
            m_WeightedMode = (int)WeightedMode.None;
            m_InWeight = 0f;
            m_OutWeight = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
            m_WeightedMode = (int)WeightedMode.None;
            m_InWeight = 0f;
            m_OutWeight = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
            m_WeightedMode = (int)WeightedMode.Both;
            m_InWeight = inWeight;
            m_OutWeight = outWeight;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
        public float inWeight { get { return m_InWeight; } set { m_InWeight = value; } }
        public float outWeight { get { return m_OutWeight; } set { m_OutWeight = value; } }
        public WeightedMode weightedMode { get { return (WeightedMode)m_WeightedMode; } set { m_WeightedMode = (int)value; } }
    }

    /// <summary>
    /// Curve through keyframes, evaluated like Unity: cubic Hermite segments using each key's
    /// tangents (weighted keys become Bezier segments), infinite tangents give steps, and
    /// times outside the keys follow preWrapMode / postWrapMode.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        private const float kDefaultWeight = 1f / 3f;

        private Keyframe[] m_Keys;
        private WrapMode m_PreWrapMode;
        private WrapMode m_PostWrapMode;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_PreWrapMode = WrapMode.ClampForever;
            m_PostWrapMode = WrapMode.ClampForever;
            SetKeys(keys);
        }

        public AnimationCurve()
        {
            m_PreWrapMode = WrapMode.ClampForever;
            m_PostWrapMode = WrapMode.ClampForever;
            m_Keys = new Keyframe[0];
        }

        private Keyframe[] Keys
        {
            get
            {
                if (m_Keys == null) m_Keys = new Keyframe[0];
                return m_Keys;
            }
        }

        private void SetKeys(Keyframe[] keys)
        {
            if (keys == null)
            {
                m_Keys = new Keyframe[0];
                return;
            }
            Keyframe[] copy = (Keyframe[])keys.Clone();
            // Stable sort by time.
            KeyValuePair<Keyframe, int>[] tagged = new KeyValuePair<Keyframe, int>[copy.Length];
            for (int i = 0; i < copy.Length; i++) tagged[i] = new KeyValuePair<Keyframe, int>(copy[i], i);
            Array.Sort(tagged, (p, q) =>
            {
                int c = p.Key.time.CompareTo(q.Key.time);
                return c != 0 ? c : p.Value.CompareTo(q.Value);
            });
            for (int i = 0; i < copy.Length; i++) copy[i] = tagged[i].Key;
            m_Keys = copy;
        }

        /// <summary>A copy of the keys, sorted by time; assigning replaces them all.</summary>
        public Keyframe[] keys
        {
            get { return (Keyframe[])Keys.Clone(); }
            set { SetKeys(value); }
        }

        public Keyframe this[int index] { get { return Keys[index]; } }

        public int length { get { return Keys.Length; } }

        public WrapMode preWrapMode { get { return m_PreWrapMode; } set { m_PreWrapMode = value; } }
        public WrapMode postWrapMode { get { return m_PostWrapMode; } set { m_PostWrapMode = value; } }

        // ---- editing ----
        /// <summary>Adds a key with automatically smoothed tangents. Returns its index, or -1 if a key already exists at time.</summary>
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index < 0) return index;
            float slope = AutoSlope(index);
            m_Keys[index].inTangent = slope;
            m_Keys[index].outTangent = slope;
            return index;
        }

        /// <summary>Adds key keeping its tangents. Returns its index, or -1 if a key already exists at that time.</summary>
        public int AddKey(Keyframe key)
        {
            Keyframe[] current = Keys;
            int insertAt = current.Length;
            for (int i = 0; i < current.Length; i++)
            {
                if (current[i].time == key.time) return -1;
                if (current[i].time > key.time)
                {
                    insertAt = i;
                    break;
                }
            }
            List<Keyframe> list = new List<Keyframe>(current);
            list.Insert(insertAt, key);
            m_Keys = list.ToArray();
            return insertAt;
        }

        /// <summary>Replaces the key at index and returns the key's new index (keys stay sorted).</summary>
        public int MoveKey(int index, Keyframe key)
        {
            Keyframe[] current = Keys;
            if (index < 0 || index >= current.Length) throw new ArgumentOutOfRangeException("index");
            for (int i = 0; i < current.Length; i++)
            {
                if (i != index && current[i].time == key.time)
                {
                    key.time = current[index].time; // time taken: keep the old time
                    break;
                }
            }
            List<Keyframe> list = new List<Keyframe>(current);
            list.RemoveAt(index);
            int insertAt = list.Count;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].time > key.time)
                {
                    insertAt = i;
                    break;
                }
            }
            list.Insert(insertAt, key);
            m_Keys = list.ToArray();
            return insertAt;
        }

        public void RemoveKey(int index)
        {
            Keyframe[] current = Keys;
            if (index < 0 || index >= current.Length) throw new ArgumentOutOfRangeException("index");
            List<Keyframe> list = new List<Keyframe>(current);
            list.RemoveAt(index);
            m_Keys = list.ToArray();
        }

        public void ClearKeys() { m_Keys = new Keyframe[0]; }

        /// <summary>
        /// Makes the key's in and out tangents equal. weight 0 uses the average of the two; positive
        /// weight leans towards the out tangent, negative towards the in tangent.
        /// </summary>
        public void SmoothTangents(int index, float weight)
        {
            Keyframe[] current = Keys;
            if (index < 0 || index >= current.Length) throw new ArgumentOutOfRangeException("index");
            float w = Mathf.Clamp(weight, -1f, 1f);
            Keyframe k = current[index];
            float slope = (k.inTangent * (1f - w) + k.outTangent * (1f + w)) * 0.5f;
            k.inTangent = slope;
            k.outTangent = slope;
            current[index] = k;
        }

        public void CopyFrom(AnimationCurve other)
        {
            if (other == null) throw new ArgumentNullException("other");
            m_Keys = other.keys;
            m_PreWrapMode = other.m_PreWrapMode;
            m_PostWrapMode = other.m_PostWrapMode;
        }

        // Spline slope for an automatically tangented key: slope to the neighbour at the ends,
        // average of the two neighbouring segment slopes inside.
        private float AutoSlope(int index)
        {
            Keyframe[] k = Keys;
            if (k.Length < 2) return 0f;
            bool hasPrev = index > 0;
            bool hasNext = index < k.Length - 1;
            float prevSlope = hasPrev ? SegmentSlope(k[index - 1], k[index]) : 0f;
            float nextSlope = hasNext ? SegmentSlope(k[index], k[index + 1]) : 0f;
            if (hasPrev && hasNext) return (prevSlope + nextSlope) * 0.5f;
            return hasPrev ? prevSlope : nextSlope;
        }

        private static float SegmentSlope(Keyframe a, Keyframe b)
        {
            float dt = b.time - a.time;
            if (dt == 0f) return 0f;
            return (b.value - a.value) / dt;
        }

        // ---- evaluation ----
        /// <summary>The curve's value at time.</summary>
        public float Evaluate(float time)
        {
            Keyframe[] k = Keys;
            int n = k.Length;
            if (n == 0) return 0f;
            if (n == 1) return k[0].value;

            float start = k[0].time;
            float end = k[n - 1].time;
            float span = end - start;

            if (time < start)
            {
                if (span > 0f && m_PreWrapMode == WrapMode.Loop) time = start + Mathf.Repeat(time - start, span);
                else if (span > 0f && m_PreWrapMode == WrapMode.PingPong) time = start + Mathf.PingPong(time - start, span);
                else return k[0].value;
            }
            else if (time > end)
            {
                if (span > 0f && m_PostWrapMode == WrapMode.Loop) time = start + Mathf.Repeat(time - start, span);
                else if (span > 0f && m_PostWrapMode == WrapMode.PingPong) time = start + Mathf.PingPong(time - start, span);
                else return k[n - 1].value;
            }

            // Last key whose time <= time, but never the final key (segments are i .. i+1).
            int lo = 0, hi = n - 2;
            while (lo < hi)
            {
                int mid = (lo + hi + 1) >> 1;
                if (k[mid].time <= time) lo = mid;
                else hi = mid - 1;
            }
            return EvaluateSegment(k[lo], k[lo + 1], time);
        }

        private static float EvaluateSegment(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;

            float m0 = k0.outTangent;
            float m1 = k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value; // stepped ("constant") tangent

            double s = (time - k0.time) / (double)dt;
            if (s < 0) s = 0;
            else if (s > 1) s = 1;

            bool outWeighted = (k0.weightedMode & WeightedMode.Out) != 0;
            bool inWeighted = (k1.weightedMode & WeightedMode.In) != 0;

            if (!outWeighted && !inWeighted)
            {
                double s2 = s * s, s3 = s2 * s;
                double h00 = 2 * s3 - 3 * s2 + 1;
                double h10 = s3 - 2 * s2 + s;
                double h01 = -2 * s3 + 3 * s2;
                double h11 = s3 - s2;
                return (float)(h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1);
            }

            // Weighted: cubic Bezier whose inner control points sit weight * dt away in time.
            double w0 = outWeighted ? Mathf.Clamp01(k0.outWeight) : kDefaultWeight;
            double w1 = inWeighted ? Mathf.Clamp01(k1.inWeight) : kDefaultWeight;
            double x1 = w0, x2 = 1 - w1;
            double y0 = k0.value;
            double y1 = k0.value + w0 * dt * m0;
            double y2 = k1.value - w1 * dt * m1;
            double y3 = k1.value;

            // Solve x(u) = s by bisection (x(u) is monotonic for weights in 0..1).
            double a = 0, b = 1, u = s;
            for (int i = 0; i < 48; i++)
            {
                u = (a + b) * 0.5;
                double x = Bezier(0, x1, x2, 1, u);
                if (x < s) a = u;
                else b = u;
            }
            u = (a + b) * 0.5;
            return (float)Bezier(y0, y1, y2, y3, u);
        }

        private static double Bezier(double p0, double p1, double p2, double p3, double u)
        {
            double v = 1 - u;
            return v * v * v * p0 + 3 * v * v * u * p1 + 3 * v * u * u * p2 + u * u * u * p3;
        }

        // ---- factories ----
        /// <summary>Straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope),
                                      new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        /// <summary>S-shaped curve with flat tangents at both ends.</summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f),
                                      new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        /// <summary>Flat curve of value between timeStart and timeEnd.</summary>
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return Linear(timeStart, value, timeEnd, value);
        }

        // ---- equality ----
        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_PreWrapMode != other.m_PreWrapMode || m_PostWrapMode != other.m_PostWrapMode) return false;
            Keyframe[] a = Keys, b = other.Keys;
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (!a[i].Equals(b[i])) return false;
            }
            return true;
        }

        public override bool Equals(object o) { return Equals(o as AnimationCurve); }

        /// <summary>
        /// The hash is built from the keys alone, so it changes whenever a key is edited and
        /// ignores the wrap modes; Unity's own AnimationCurve hashes its native object instead, so
        /// two separate curves with equal keys can hash differently there.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            foreach (Keyframe key in Keys) hash = hash * 31 + key.GetHashCode();
            return hash;
        }
    }
}
