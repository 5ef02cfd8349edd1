/*
 * Moves a coin tag through one or two local-space hops with DOTween, then fades its image to
 * transparent and calls onComplete when the fade ends. Every tween uses SetUpdate(true), so the
 * animation runs on unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AnimCoinTag : MonoBehaviour
{

    [SerializeField] Image coinTag;

    public void Init()
    {

    }

    public void StartAnimRand(Vector3 endValue , float duration , Vector3 targetValue , float durationt , TweenCallback onComplete) {
        Sequence seq = DOTween.Sequence();
        // Order: hop to endValue, pause 0.02 s, hop to targetValue, pause 0.1 s, then a 0.3 s
        // fade. onComplete runs only after that fade finishes.
        seq.Append(transform.DOLocalMove(endValue, duration).SetUpdate(true)).AppendInterval(0.02f).Append(transform.DOLocalMove(targetValue, durationt).SetUpdate(true)).AppendInterval(0.1f).AppendCallback(() =>
        {
            coinTag.DOFade(0, 0.3f).SetUpdate(true).OnComplete(onComplete);
        });
        seq.SetEase(Ease.InSine).SetUpdate(true);
        seq.Play();
    }

    public void StartAnim(Vector3 endValue , float duration, TweenCallback onComplete)
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOLocalMove(endValue, duration).SetUpdate(true)).AppendInterval(0.1f).AppendCallback(() =>
        {
            coinTag.DOFade(0, 0.3f).SetUpdate(true).OnComplete(onComplete);
        });
        seq.SetEase(Ease.InSine).SetUpdate(true);
        seq.Play();
    }

}
