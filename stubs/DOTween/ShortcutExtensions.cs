// Stand-in for DOTween (DG.Tweening), the tween engine: the shortcut tweens on Transform that the game calls
// (DOScale, DOLocalMove/X/Y, DORotate, DOLocalRotate). Each tween's target is the Transform. No rendering.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerOf<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new TweenerOf<Vector3>(target, () => target.localPosition,
                v => target.localPosition = snapping ? Snap(v) : v, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerOf<float>(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = snapping ? Mathf.Round(x) : x;
                target.localPosition = p;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerOf<float>(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = snapping ? Mathf.Round(y) : y;
                target.localPosition = p;
            }, endValue, duration, Lerp);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        // Fast: the shortest way to the end rotation; FastBeyond360: the Euler angles as given, full turns kept;
        // WorldAxisAdd/LocalAxisAdd: endValue is added to the rotation around the world/local axes.
        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
            {
                Quaternion start = Quaternion.identity;
                return new TweenerOf<Vector3>(target, () =>
                {
                    start = local ? target.localRotation : target.rotation;
                    return Vector3.zero;
                }, v =>
                {
                    Quaternion q = mode == RotateMode.WorldAxisAdd ? Quaternion.Euler(v) * start : start * Quaternion.Euler(v);
                    if (local) target.localRotation = q; else target.rotation = q;
                }, endValue, duration, Lerp);
            }
            return new TweenerOf<Vector3>(target, () => local ? target.localEulerAngles : target.eulerAngles, v =>
            {
                if (local) target.localRotation = Quaternion.Euler(v); else target.rotation = Quaternion.Euler(v);
            }, endValue, duration, Lerp, mode == RotateMode.Fast ? ShortestEnd : (System.Func<Vector3, Vector3, Vector3>)null);
        }

        static Vector3 ShortestEnd(Vector3 start, Vector3 end)
        {
            return new Vector3(start.x + DeltaAngle(start.x, end.x), start.y + DeltaAngle(start.y, end.y), start.z + DeltaAngle(start.z, end.z));
        }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }

        static Vector3 Snap(Vector3 v) { return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)); }

        internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
    }
}
