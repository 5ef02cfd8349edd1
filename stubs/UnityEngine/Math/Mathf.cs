// Stand-in for UnityEngine.Mathf (Unity engine math helper type).
using System;

namespace UnityEngine
{
    /// <summary>Float math helpers with Unity's semantics (single precision, degrees where Unity uses degrees).</summary>
    public struct Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float NegativeInfinity = float.NegativeInfinity;
        public const float Deg2Rad = PI * 2f / 360f;
        public const float Rad2Deg = 1f / Deg2Rad;
        /// <summary>Smallest positive float (denormal), as on platforms without flush-to-zero.</summary>
        public static readonly float Epsilon = float.Epsilon;

        // ---- trigonometry / powers ----
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }
        public static float Asin(float f) { return (float)Math.Asin(f); }
        public static float Acos(float f) { return (float)Math.Acos(f); }
        public static float Atan(float f) { return (float)Math.Atan(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Exp(float power) { return (float)Math.Exp(power); }
        public static float Log(float f, float p) { return (float)Math.Log(f, p); }
        public static float Log(float f) { return (float)Math.Log(f); }
        public static float Log10(float f) { return (float)Math.Log10(f); }

        // ---- abs / min / max / sign ----
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int value) { return Math.Abs(value); }

        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Min(params float[] values)
        {
            // A null array gives 0 in this stub. Unity reads values.Length first, so it throws
            // NullReferenceException on null and returns 0 only for an empty array.
            if (values == null || values.Length == 0) return 0f;
            float m = values[0];
            for (int i = 1; i < values.Length; i++) if (values[i] < m) m = values[i];
            return m;
        }
        public static int Min(params int[] values)
        {
            // A null array gives 0 in this stub, unlike Unity, which throws NullReferenceException
            // on null and returns 0 only for an empty array.
            if (values == null || values.Length == 0) return 0;
            int m = values[0];
            for (int i = 1; i < values.Length; i++) if (values[i] < m) m = values[i];
            return m;
        }

        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Max(params float[] values)
        {
            // A null array gives 0 in this stub, unlike Unity, which throws NullReferenceException
            // on null and returns 0 only for an empty array.
            if (values == null || values.Length == 0) return 0f;
            float m = values[0];
            for (int i = 1; i < values.Length; i++) if (values[i] > m) m = values[i];
            return m;
        }
        public static int Max(params int[] values)
        {
            // A null array gives 0 in this stub, unlike Unity, which throws NullReferenceException
            // on null and returns 0 only for an empty array.
            if (values == null || values.Length == 0) return 0;
            int m = values[0];
            for (int i = 1; i < values.Length; i++) if (values[i] > m) m = values[i];
            return m;
        }

        /// <summary>1 when f is positive or zero, -1 when negative.</summary>
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

        // ---- rounding ----
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        /// <summary>Rounds to nearest; halves go to the even number (like Unity / System.Math.Round).</summary>
        public static float Round(float f) { return (float)Math.Round(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }

        // ---- clamping / interpolation ----
        public static float Clamp(float value, float min, float max)
        {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }

        public static float Clamp01(float value)
        {
            if (value < 0f) return 0f;
            if (value > 1f) return 1f;
            return value;
        }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }

        public static float LerpAngle(float a, float b, float t)
        {
            float delta = Repeat(b - a, 360f);
            if (delta > 180f) delta -= 360f;
            return a + delta * Clamp01(t);
        }

        public static float InverseLerp(float a, float b, float value)
        {
            if (a != b) return Clamp01((value - a) / (b - a));
            return 0f;
        }

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Abs(target - current) <= maxDelta) return target;
            return current + Sign(target - current) * maxDelta;
        }

        public static float MoveTowardsAngle(float current, float target, float maxDelta)
        {
            float delta = DeltaAngle(current, target);
            if (-maxDelta < delta && delta < maxDelta) return target;
            return MoveTowards(current, current + delta, maxDelta);
        }

        /// <summary>Hermite smoothing between from and to (t clamped to 0..1).</summary>
        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            t = t * t * (3f - 2f * t);
            return to * t + from * (1f - t);
        }

        public static float Gamma(float value, float absmax, float gamma)
        {
            bool negative = value < 0f;
            float abs = Abs(value);
            if (abs > absmax) return negative ? -abs : abs;
            float result = Pow(abs / absmax, gamma) * absmax;
            return negative ? -result : result;
        }

        public static bool Approximately(float a, float b)
        {
            return Abs(b - a) < Max(0.000001f * Max(Abs(a), Abs(b)), Epsilon * 8f);
        }

        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        }

        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
        }

        /// <summary>Critically damped spring towards target (never overshoots).</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            smoothTime = Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * deltaTime;
            // Cheap, accurate approximation of exp(-x).
            float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);

            float goal = target;
            float maxOffset = maxSpeed * smoothTime;
            float offset = Clamp(current - target, -maxOffset, maxOffset);
            float limitedTarget = current - offset;

            float temp = (currentVelocity + omega * offset) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float result = limitedTarget + (offset + temp) * decay;

            // Stop at the goal instead of passing it.
            if ((goal - current > 0f) == (result > goal))
            {
                result = goal;
                // With deltaTime 0 and current already equal to target, x is 0, decay is 1 and
                // result equals current, so this branch runs. The stub then sets the velocity to
                // 0, while Unity divides 0 by deltaTime with no guard and leaves NaN in
                // currentVelocity.
                currentVelocity = deltaTime > 0f ? (result - goal) / deltaTime : 0f;
            }
            return result;
        }

        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDampAngle(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        }

        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
        {
            return SmoothDampAngle(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
        }

        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            target = current + DeltaAngle(current, target);
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, deltaTime);
        }

        /// <summary>Wraps t into [0, length).</summary>
        public static float Repeat(float t, float length)
        {
            return Clamp(t - Floor(t / length) * length, 0f, length);
        }

        /// <summary>Bounces t back and forth between 0 and length.</summary>
        public static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - Abs(t - length);
        }

        /// <summary>Shortest signed difference between two angles in degrees, in (-180, 180].</summary>
        public static float DeltaAngle(float current, float target)
        {
            float delta = Repeat(target - current, 360f);
            if (delta > 180f) delta -= 360f;
            return delta;
        }

        // ---- powers of two ----
        public static bool IsPowerOfTwo(int value) { return (value & (value - 1)) == 0; }

        public static int NextPowerOfTwo(int value)
        {
            value -= 1;
            value |= value >> 16;
            value |= value >> 8;
            value |= value >> 4;
            value |= value >> 2;
            value |= value >> 1;
            return value + 1;
        }

        public static int ClosestPowerOfTwo(int value)
        {
            if (value <= 0) return 0;
            int next = NextPowerOfTwo(value);
            int prev = next >> 1;
            return (value - prev) < (next - value) ? prev : next;
        }

        // ---- colour space ----
        public static float GammaToLinearSpace(float value)
        {
            if (value <= 0.04045f) return value / 12.92f;
            if (value < 1f) return Pow((value + 0.055f) / 1.055f, 2.4f);
            return Pow(value, 2.2f);
        }

        public static float LinearToGammaSpace(float value)
        {
            if (value <= 0f) return 0f;
            if (value <= 0.0031308f) return value * 12.92f;
            if (value < 1f) return 1.055f * Pow(value, 0.4166667f) - 0.055f;
            return Pow(value, 0.45454545f);
        }

        // ---- Perlin noise ----
        private static readonly int[] s_Perm = BuildPermutation();

        private static int[] BuildPermutation()
        {
            // Fixed pseudo-random shuffle of 0..255 so the noise field is the same on every run.
            int[] p = new int[256];
            for (int i = 0; i < 256; i++) p[i] = i;
            uint state = 0x9E3779B9u;
            for (int i = 255; i > 0; i--)
            {
                state ^= state << 13;
                state ^= state >> 17;
                state ^= state << 5;
                int j = (int)(state % (uint)(i + 1));
                int tmp = p[i]; p[i] = p[j]; p[j] = tmp;
            }
            int[] perm = new int[512];
            for (int i = 0; i < 512; i++) perm[i] = p[i & 255];
            return perm;
        }

        private static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

        private static float Grad(int hash, float x, float y)
        {
            // Eight unit-ish gradient directions.
            const float d = 0.70710678f;
            switch (hash & 7)
            {
                case 0: return x;
                case 1: return -x;
                case 2: return y;
                case 3: return -y;
                case 4: return (x + y) * d;
                case 5: return (-x + y) * d;
                case 6: return (x - y) * d;
                default: return (-x - y) * d;
            }
        }

        /// <summary>2D gradient (Perlin) noise, roughly in 0..1 (may slightly leave that range, like Unity's).</summary>
        public static float PerlinNoise(float x, float y)
        {
            float fx = Floor(x), fy = Floor(y);
            int xi = (int)((long)fx & 255);
            int yi = (int)((long)fy & 255);
            float xf = x - fx, yf = y - fy;
            float u = Fade(xf), v = Fade(yf);

            int aa = s_Perm[s_Perm[xi] + yi];
            int ab = s_Perm[s_Perm[xi] + yi + 1];
            int ba = s_Perm[s_Perm[xi + 1] + yi];
            int bb = s_Perm[s_Perm[xi + 1] + yi + 1];

            float x1 = LerpUnclamped(Grad(aa, xf, yf), Grad(ba, xf - 1f, yf), u);
            float x2 = LerpUnclamped(Grad(ab, xf, yf - 1f), Grad(bb, xf - 1f, yf - 1f), u);
            float n = LerpUnclamped(x1, x2, v); // about -0.71 .. 0.71
            return 0.5f + n * 0.70710678f;
        }

        /// <summary>1D Perlin noise (Unity 2023+ companion).</summary>
        public static float PerlinNoise1D(float x) { return PerlinNoise(x, 0f); }
    }
}
