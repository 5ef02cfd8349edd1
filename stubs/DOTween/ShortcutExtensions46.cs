// Stand-in for DOTween (DG.Tweening), the tween engine: the shortcut tweens on the UI types that the game calls
// (RectTransform.DOSizeDelta/DOAnchorPosY, Image.DOFade, CanvasGroup.DOFade). Each tween's target is the
// component. No rendering: the values change, nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerOf<Vector2>(target, () => target.sizeDelta,
                v => target.sizeDelta = snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerOf<float>(target, () => target.anchoredPosition.y, y =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = snapping ? Mathf.Round(y) : y;
                target.anchoredPosition = p;
            }, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new TweenerOf<float>(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new TweenerOf<float>(target, () => target.alpha, a => target.alpha = a, endValue, duration, ShortcutExtensions.Lerp);
        }
    }
}
