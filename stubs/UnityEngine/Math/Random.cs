// Stand-in for UnityEngine.Random (Unity engine random number generator).
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Global pseudo random generator (xorshift128, like Unity's). Seeded from the clock at start;
    /// InitState(seed) makes sequences repeatable.
    /// </summary>
    public static class Random
    {
        /// <summary>Complete generator state, to save and restore a sequence.</summary>
        [Serializable]
        [JsonObject(MemberSerialization.Fields)]
        public struct State
        {
            internal uint s0;
            internal uint s1;
            internal uint s2;
            internal uint s3;
        }

        private static readonly object s_Lock = new object();
        private static State s_State;
        private static int s_Seed;

        static Random()
        {
            InitState(unchecked(Environment.TickCount ^ Guid.NewGuid().GetHashCode()));
        }

        public static void InitState(int seed)
        {
            lock (s_Lock)
            {
                s_Seed = seed;
                unchecked
                {
                    s_State.s0 = (uint)seed;
                    s_State.s1 = s_State.s0 * 1812433253u + 1u;
                    s_State.s2 = s_State.s1 * 1812433253u + 1u;
                    s_State.s3 = s_State.s2 * 1812433253u + 1u;
                }
                if ((s_State.s0 | s_State.s1 | s_State.s2 | s_State.s3) == 0u) s_State.s3 = 1u;
            }
        }

        [Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
        public static int seed
        {
            get { lock (s_Lock) return s_Seed; }
            set { InitState(value); }
        }

        public static State state
        {
            get { lock (s_Lock) return s_State; }
            set
            {
                lock (s_Lock)
                {
                    s_State = value;
                    if ((s_State.s0 | s_State.s1 | s_State.s2 | s_State.s3) == 0u) s_State.s3 = 1u;
                }
            }
        }

        private static uint NextUInt()
        {
            lock (s_Lock)
            {
                uint t = s_State.s0 ^ (s_State.s0 << 11);
                s_State.s0 = s_State.s1;
                s_State.s1 = s_State.s2;
                s_State.s2 = s_State.s3;
                s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
                return s_State.s3;
            }
        }

        /// <summary>Random float in [0, 1], both ends inclusive.</summary>
        public static float value { get { return (NextUInt() & 0x7FFFFFu) / 8388607f; } }

        /// <summary>Random float in [minInclusive, maxInclusive].</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive * (1f - t) + maxInclusive * t;
        }

        /// <summary>
        /// Random int in [minInclusive, maxExclusive). Equal bounds return minInclusive; when
        /// minInclusive is the larger one the result lies in (maxExclusive, minInclusive].
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                ulong span = (ulong)((long)maxExclusive - minInclusive);
                return (int)(minInclusive + (long)(NextUInt() % span));
            }
            if (minInclusive > maxExclusive)
            {
                ulong span = (ulong)((long)minInclusive - maxExclusive);
                return (int)(minInclusive - (long)(NextUInt() % span));
            }
            return minInclusive;
        }

        /// <summary>Random point inside (or on) the unit circle, uniformly distributed.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                float r = Mathf.Sqrt(value);
                float angle = value * 2f * Mathf.PI;
                return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
            }
        }

        /// <summary>Random point on the surface of the unit sphere.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = value * 2f - 1f;
                float angle = value * 2f * Mathf.PI;
                float r = Mathf.Sqrt(Mathf.Max(0f, 1f - z * z));
                return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
            }
        }

        /// <summary>Random point inside (or on) the unit sphere, uniformly distributed.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 dir = onUnitSphere;
                return dir * (float)Math.Pow(value, 1.0 / 3.0);
            }
        }

        /// <summary>Uniformly distributed random rotation.</summary>
        public static Quaternion rotationUniform
        {
            get
            {
                float u1 = value, u2 = value * 2f * Mathf.PI, u3 = value * 2f * Mathf.PI;
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }

        /// <summary>Random rotation.</summary>
        public static Quaternion rotation { get { return rotationUniform; } }
    }
}
