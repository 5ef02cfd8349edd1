/*
 * Sound and music toggles in the settings menu. Each counts as on unless the game manager's volume
 * is exactly 0. A toggle sets the volume to 1 or 0 and logs a click, then the on/off image pair is
 * refreshed from the stored volume.
 */
using UnityEngine;
using UnityEngine.UI;

//~~~~~~~~~~

public class SoundOptions : UIGroup
{
	[SerializeField] Image m_ImageSoundOn;
	[SerializeField] Image m_ImageSoundOff;
	[SerializeField] Image m_ImageMusicOn;
	[SerializeField] Image m_ImageMusicOff;
    #region

    //------
    
	protected override void Awake()
	{
		base.Awake();
		
		Util.WarnIfObjectNull(() => m_ImageSoundOn);
		Util.WarnIfObjectNull(() => m_ImageSoundOff);
		Util.WarnIfObjectNull(() => m_ImageMusicOn);
		Util.WarnIfObjectNull(() => m_ImageMusicOff);
	}
	
	//----------
	
	protected override void Start()
	{
		base.Start();

		UpdateSoundVisuals();
		UpdateMusicVisuals();
	}
    
	//----------
	
	void UpdateSoundVisuals()
	{
		bool isOn = true;
		// Only exactly 0 counts as off; any other volume, such as 0.5, shows the on image.
		if (P_GameManager.instance.m_VolumeSound == 0.0f)
		{
			isOn = false;
		}
		
		m_ImageSoundOn.enabled = isOn;
		m_ImageSoundOff.enabled = !isOn;
	}

    //-----------

    void UpdateMusicVisuals()
	{
		bool isOn = true;
		if (P_GameManager.instance.m_VolumeMusic == 0.0f)
		{
			isOn = false;
		}
		
		m_ImageMusicOn.enabled = isOn;
		m_ImageMusicOff.enabled = !isOn;
	}

	//-----------
	
	public void ToggleSound()
	{
		// Toggling on always restores full volume 1, not any earlier level.
		if (P_GameManager.instance.m_VolumeSound == 0.0f)
		{
			P_AnalyticsManager.ButtonClick("behavior.mainPage.VolumeOn");
			P_GameManager.instance.SetSoundVolume(1.0f);
		}
		else
		{
			P_AnalyticsManager.ButtonClick("behavior.mainPage.VolumeOff");
			P_GameManager.instance.SetSoundVolume(0.0f);
		}
		
		UpdateSoundVisuals();
	}

	//-----------
	
	public void ToggleMusic()
	{
		if (P_GameManager.instance.m_VolumeMusic == 0.0f)
		{
			P_AnalyticsManager.ButtonClick("behavior.mainPage.SfxOn");
			P_GameManager.instance.SetMusicVolume(1.0f);
		}
		else
		{
			P_AnalyticsManager.ButtonClick("behavior.mainPage.SfxOff");
			P_GameManager.instance.SetMusicVolume(0.0f);
		}
		
		UpdateMusicVisuals();
	}

    #endregion
}
