// Stand-in for DOTween (DG.Tweening), the tween engine: the ease curves (the usual Penner formulas).
using System;

namespace DG.Tweening
{
    internal static class EaseManager
    {
        /// <summary>
        /// Overshoot is fixed here, whereas DOTween lets each tween set its own through SetEase.
        /// </summary>
        const float BackOvershoot = 1.70158f;
        const float HalfPi = (float)(Math.PI / 2);
        const float Pi = (float)Math.PI;

        // Eased fraction for a linear fraction t in [0, 1].
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Pi * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) * 0.5f;
                case Ease.InBack: return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
                case Ease.OutBack:
                {
                    float u = t - 1f;
                    return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f;
                }
                case Ease.OutElastic:
                {
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    const float period = 0.3f;
                    const float shift = period / 4f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - shift) * (2 * Math.PI) / period)) + 1f;
                }
                case Ease.OutBounce: return OutBounce(t);
                // Unlisted eases such as InCubic also get this curve here, unlike DOTween, which
                // gives each its own.
                default: return -t * (t - 2f); // Unset and OutQuad: DOTween's default ease
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
