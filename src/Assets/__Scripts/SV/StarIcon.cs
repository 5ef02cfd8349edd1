/*
 * Shows one star of a rating as earned or grey, each an Image whose object is switched on or off.
 * Each state change first kills the tweens on the icon and both images, so an unfinished fade or
 * pop cannot run over the new state. ShowImage also sets alpha back to 1, undoing a fade cut
 * short. SetStarIconType picks the earned sprite ahead of showing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One star of a level's star rating: an earned star (a star on normal levels, a gem on bonus and endless levels)
/// over a grey one, shown at once or brought in with a fade, a pop in scale and a sound.
/// </summary>
public class StarIcon : MonoBehaviour
{
    [SerializeField] Image m_EarnedStar;
    [SerializeField] Image m_GreyStar;

    [SerializeField] Sprite m_EarnedSpriteNormalLevel;
    [SerializeField] Sprite m_EarnedSpriteBonusLevel;

    [SerializeField] float m_FadeInTime = 0.25f;
    [SerializeField] float m_ScaleAnimStartScale = 1.8f;
    [SerializeField] float m_ScaleAnimTime = 0.35f;

    // FMOD events, one for each star number (1 - n); the last one is used for any star beyond.
    [SerializeField] string[] m_SoundEventsEarnedStar;
    [SerializeField] string m_SoundEventGreyStar;

    public void SetStarState(bool earned)
    {
        KillTweens();
        // Resets the scale that a killed pop animation may have left above 1.
        transform.localScale = Vector3.one;
        ShowImage(m_EarnedStar, earned);
        ShowImage(m_GreyStar, !earned);
    }

    public void SetStarIconType(LevelType levelType)
    {
        // Every level type other than Normal gets the bonus sprite; a missing sprite keeps the one
        // already set.
        Sprite sprite = levelType == LevelType.Normal ? m_EarnedSpriteNormalLevel : m_EarnedSpriteBonusLevel;
        if (m_EarnedStar != null && sprite != null)
        {
            m_EarnedStar.sprite = sprite;
        }
    }

    public void MakeEarnedStarAppear(bool playAnimation, bool playSound)
    {
        // Plays as the first star, with the scale pop.
        MakeEarnedStarAppear(playAnimation, playSound, true, 1);
    }

    public void MakeEarnedStarAppear(bool playAnimation, bool playSound, bool playScaleAnim, int starNum)
    {
        KillTweens();
        ShowImage(m_GreyStar, false);
        ShowImage(m_EarnedStar, true);

        if (playAnimation)
        {
            FadeIn(m_EarnedStar);

            if (playScaleAnim)
            {
                // Starts at m_ScaleAnimStartScale (1.8 by default) and eases back to 1, with the
                // slight overshoot of OutBack.
                transform.localScale = Vector3.one * m_ScaleAnimStartScale;
                transform.DOScale(Vector3.one, m_ScaleAnimTime).SetEase(Ease.OutBack);
            }
        }

        if (playSound && m_SoundEventsEarnedStar != null && m_SoundEventsEarnedStar.Length > 0)
        {
            // Star numbers past the array reuse the last sound: with 3 events, starNum 5 gives
            // index 2; starNum 0 or below gives index 0.
            int index = Mathf.Clamp(starNum - 1, 0, m_SoundEventsEarnedStar.Length - 1);
            PlaySound(m_SoundEventsEarnedStar[index]);
        }
    }

    public void MakeGreyStarAppear(bool playAnimation, bool playSound)
    {
        KillTweens();
        transform.localScale = Vector3.one;
        ShowImage(m_EarnedStar, false);
        ShowImage(m_GreyStar, true);

        if (playAnimation)
        {
            FadeIn(m_GreyStar);
        }

        if (playSound)
        {
            PlaySound(m_SoundEventGreyStar);
        }
    }

    private void FadeIn(Image image)
    {
        if (image == null)
        {
            return;
        }
        // Starts from alpha 0, so the image stays invisible until the fade raises it over
        // m_FadeInTime.
        Color c = image.color;
        c.a = 0f;
        image.color = c;
        image.DOFade(1f, m_FadeInTime);
    }

    private void ShowImage(Image image, bool show)
    {
        if (image == null)
        {
            return;
        }
        image.gameObject.SetActive(show);
        Color c = image.color;
        c.a = 1f;
        image.color = c;
    }

    private void PlaySound(string eventPath)
    {
        if (!string.IsNullOrEmpty(eventPath))
        {
            SoundManager.Instance.PlayEvent(eventPath, transform);
        }
    }

    private void KillTweens()
    {
        // The DOScale and DOFade tweens take the transform and the images as their targets, so
        // killing by those targets stops them.
        DOTween.Kill(transform);
        if (m_EarnedStar != null)
        {
            DOTween.Kill(m_EarnedStar);
        }
        if (m_GreyStar != null)
        {
            DOTween.Kill(m_GreyStar);
        }
    }
}
