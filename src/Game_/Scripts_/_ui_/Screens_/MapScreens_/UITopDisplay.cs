/*
 * Top bar of the map screens, holding the credits display and the settings button. Credits are
 * initialised from saved game data. Showing a submenu hides the settings button and hides credits
 * only for the share panel; clearing submenus restores both. The close button resets the credits
 * style and add button before raising the menu-close event.
 */
using UnityEngine;

//-------

public class UITopDisplay : UIGroup
{
	public CreditsDisplay m_CreditsDisplay;
	public UIGroup m_UIGroupButtonSetting;
	
	public UIStyler m_StylerCredits;

	//----

	protected override void Start()
	{
		base.Start();

		GlobalEvents.OnSubMenuShown += OnSubMenuShown;
		GlobalEvents.OnSubMenuCleard += OnSubMenuCleard;

		m_CreditsDisplay.Initialise(P_GameManager.instance.m_GameData.m_NumCredits);
	}

	//---------

	void OnDestroy()
	{
		GlobalEvents.OnSubMenuShown -= OnSubMenuShown;
		GlobalEvents.OnSubMenuCleard -= OnSubMenuCleard;
	}

	//--------

	public void ButtonClose()
	{
		m_StylerCredits.SetStyleSubType(StyleSubType.PanelBackground);
		m_CreditsDisplay.SetAddCreditsGroupActiveState(true);
		GlobalEvents.OnMenuClose();
	}

	public void CloseTop() { SetActiveState(false); }
	public void ShowTop() { SetActiveState(true); }

	//--------

	public void ButtonSettings()
	{
        // Analytics for this button are sent only while the forced tutorial guide hasn't ended;
        // the settings menu opens either way.
        if (!TutorialManager.Instance.IsForceGuideEnd())
        {
            P_AnalyticsManager.instance.CustomEvent("TutorialSettingButton");
            P_AnalyticsManager.ButtonClick("behavior.mainPage.SetUp");
        }

        UIRoot.ShowSubMenu<UISettingsMenuScreen>(null, false);
	}
	
	//------------
	
	public void ShowCredits(bool show, bool showAddButton = true)
	{
		if (show)
		{
			if (!m_CreditsDisplay.m_GroupActive)
			{
				m_CreditsDisplay.SetActiveStateWithDefaultFade(true);
			}
			
			m_CreditsDisplay.SetAddCreditsGroupActiveState(showAddButton);
		}
		else
		{
			m_CreditsDisplay.SetActiveState(false);
		}
	}

	void OnSubMenuShown(UIGroupSubMenu subMenu)
	{
		// An exact type match, so a subclass of the share panel would still get credits shown.
		if (subMenu.GetType() == typeof(UIMapScreenSharePanel))
		{
			m_CreditsDisplay.SetActiveState(false);
		}
		else
		{
			m_CreditsDisplay.SetActiveState(true);
		}

        m_UIGroupButtonSetting.SetActiveState(false);
	}

	void OnSubMenuCleard()
	{
		m_CreditsDisplay.SetActiveState(true);
        m_UIGroupButtonSetting.SetActiveState(true);
	}
}
