// Stand-in for UnityEngine.ParticleSystem.MinMaxCurve and MinMaxGradient (Unity engine effects): a value given
// as a constant, two constants, a curve or two curves (a colour or two colours), made from a float (a Color)
// without a cast, and evaluated as Unity does.
using System;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }

    public sealed partial class ParticleSystem
    {
        [Serializable]
        public struct MinMaxCurve
        {
            ParticleSystemCurveMode m_Mode;
            float m_CurveMultiplier;
            AnimationCurve m_CurveMin;
            AnimationCurve m_CurveMax;
            float m_ConstantMin;
            float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_CurveMultiplier = 0f;
                m_CurveMin = null;
                m_CurveMax = null;
                m_ConstantMin = 0f;
                m_ConstantMax = constant;
            }
            public MinMaxCurve(float min, float max) : this(max)
            {
                m_Mode = ParticleSystemCurveMode.TwoConstants;
                m_ConstantMin = min;
            }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this(0f)
            {
                m_Mode = ParticleSystemCurveMode.Curve;
                m_CurveMultiplier = multiplier;
                m_CurveMax = curve;
            }
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this(0f)
            {
                m_Mode = ParticleSystemCurveMode.TwoCurves;
                m_CurveMultiplier = multiplier;
                m_CurveMin = min;
                m_CurveMax = max;
            }

            public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public float curveMultiplier { get { return m_CurveMultiplier; } set { m_CurveMultiplier = value; } }
            public AnimationCurve curveMax { get { return m_CurveMax; } set { m_CurveMax = value; } }
            public AnimationCurve curveMin { get { return m_CurveMin; } set { m_CurveMin = value; } }
            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }
            public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public AnimationCurve curve { get { return m_CurveMax; } set { m_CurveMax = value; } }

            public float Evaluate(float time) { return Evaluate(time, 1f); }
            // time: 0..1 through the particle's life or the system's duration; lerpFactor: 0..1 between min and max.
            public float Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemCurveMode.Constant:
                        return m_ConstantMax;
                    case ParticleSystemCurveMode.TwoConstants:
                        return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve:
                        return (m_CurveMax != null ? m_CurveMax.Evaluate(time) : 0f) * m_CurveMultiplier;
                    default:
                        // A curve that is null counts as 0 here, so TwoCurves with one curve
                        // missing lerps from or to 0 and Curve with no curve gives 0. Unity
                        // instead throws when it evaluates a missing curve.
                        float a = m_CurveMin != null ? m_CurveMin.Evaluate(time) : 0f;
                        float b = m_CurveMax != null ? m_CurveMax.Evaluate(time) : 0f;
                        return Mathf.Lerp(a, b, lerpFactor) * m_CurveMultiplier;
                }
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            ParticleSystemGradientMode m_Mode;
            Color m_ColorMin;
            Color m_ColorMax;

            public MinMaxGradient(Color color)
            {
                m_Mode = ParticleSystemGradientMode.Color;
                m_ColorMin = Color.black;
                m_ColorMax = color;
            }
            public MinMaxGradient(Color min, Color max)
            {
                m_Mode = ParticleSystemGradientMode.TwoColors;
                m_ColorMin = min;
                m_ColorMax = max;
            }

            public ParticleSystemGradientMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public Color colorMax { get { return m_ColorMax; } set { m_ColorMax = value; } }
            public Color colorMin { get { return m_ColorMin; } set { m_ColorMin = value; } }
            public Color color { get { return m_ColorMax; } set { m_ColorMax = value; } }

            public Color Evaluate(float time) { return Evaluate(time, 1f); }
            public Color Evaluate(float time, float lerpFactor)
            {
                // This stub keeps no gradients, so every mode other than TwoColors returns
                // colorMax. That includes Gradient, TwoGradients and RandomColor, for which Unity
                // evaluates the gradient or gradients at the given time instead.
                return m_Mode == ParticleSystemGradientMode.TwoColors ? Color.Lerp(m_ColorMin, m_ColorMax, lerpFactor) : m_ColorMax;
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }
}
