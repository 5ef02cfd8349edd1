/*
 * Pause-menu settings control with two layouts. The collapsed layout shows only the settings
 * button; the expanded one shows the return, music and sound buttons over a background.
 * ButtonSetting expands and ButtonReturn collapses, each sliding the buttons and resizing the
 * background with unscaled-time tweens. ToggleSound and ToggleMusic switch the game manager's
 * volume between 0 and 1 and refresh the icons.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIPauseSetting : MonoBehaviour 
{

	[SerializeField] Transform m_setting;
	[SerializeField] Transform m_return;
	[SerializeField] Transform m_music;
	[SerializeField] Transform m_voice;
	[SerializeField] Transform m_bg;

    [SerializeField] private Image m_ImageSoundOn;
    [SerializeField] private Image m_ImageSoundOff;
    [SerializeField] private Image m_ImageMusicOn;
    [SerializeField] private Image m_ImageMusicOff;

    private RectTransform m_bgRect;

    private void Start()
    {
        m_bgRect = m_bg.GetComponent<RectTransform>();

        // Puts the panel into the collapsed layout at startup, whatever state its objects had in
        // the scene.
        ButtonReturn();

        UpdateSoundVisuals();
        UpdateMusicVisuals();
    }

    public void ButtonSetting()
    {
        P_AnalyticsManager.ButtonClick("behavior.inGame.PauseSetup");
        // Only acts while the settings button is visible, that is while collapsed; a call while
        // expanded does nothing.
        if (m_setting.gameObject.activeSelf)
        {
            m_setting.gameObject.SetActive(false);
            m_return.gameObject.SetActive(true);
            m_music.gameObject.SetActive(true);
            m_voice.gameObject.SetActive(true);
            m_bg.gameObject.SetActive(true);

            // Music slides to x=0 and sound to x=-108 while the background widens from 70 to 285.
            // SetUpdate(true) makes these tweens independent of Time.timeScale.
            m_music.DOLocalMoveX(0, 0.1f).SetUpdate(true);
            m_voice.DOLocalMoveX(-108, 0.2f).SetUpdate(true);
            m_bgRect.DOSizeDelta(new Vector2(285, 70), 0.2f).SetUpdate(true);
        }
    }

    public void ButtonReturn()
    {
        m_setting.gameObject.SetActive(true);
        m_return.gameObject.SetActive(false);
        m_music.gameObject.SetActive(false);
        m_voice.gameObject.SetActive(false);
        m_bg.gameObject.SetActive(false);

        // Both buttons slide back to x=108 and the background shrinks to 70x70.
        m_music.DOLocalMoveX(108, 0.1f).SetUpdate(true);
        m_voice.DOLocalMoveX(108, 0.2f).SetUpdate(true);
        m_bgRect.DOSizeDelta(new Vector2(70, 70), 0.2f).SetUpdate(true);
    }

    private void UpdateSoundVisuals()
    {
        bool isOn = true;
        // Any nonzero volume counts as on; only exactly 0 shows the off icon.
        if (P_GameManager.instance.m_VolumeSound == 0)
        {
            isOn = false;
        }
        m_ImageSoundOn.enabled = isOn;
        m_ImageSoundOff.enabled = !isOn;
    }

    private void UpdateMusicVisuals()
    {
        bool isOn = true;
        if (P_GameManager.instance.m_VolumeMusic == 0)
        {
            isOn = false;
        }
        m_ImageMusicOn.enabled = isOn;
        m_ImageMusicOff.enabled = !isOn;
    }

    public void ToggleSound()
    {
        // Volume is treated as on/off: from 0 it becomes 1, and any other value becomes 0.
        if(P_GameManager.instance.m_VolumeSound == 0)
        {
            P_AnalyticsManager.ButtonClick("behavior.inGame.VolumeOn");
            P_GameManager.instance.SetSoundVolume(1);
        }
        else
        {
            P_AnalyticsManager.ButtonClick("behavior.inGame.VolumeOff");
            P_GameManager.instance.SetSoundVolume(0);
        }

        UpdateSoundVisuals();
    }

    public void ToggleMusic()
    {
        if (P_GameManager.instance.m_VolumeMusic == 0)
        {
            P_AnalyticsManager.ButtonClick("behavior.inGame.VolumeOn");
            P_GameManager.instance.SetMusicVolume(1);
        }
        else
        {
            P_AnalyticsManager.ButtonClick("behavior.inGame.SfxOff");
            P_GameManager.instance.SetMusicVolume(0);
        }

        UpdateMusicVisuals();
    }
}
