/*
 * Settings submenu opened from the map. It shows a power-saving indicator, and shows build text
 * and the debug button only outside full release builds. Its buttons lead to external links,
 * language, credits, contact, shop and debug screens, with analytics clicks logged along the way.
 * After each power-saving toggle the icon is refreshed from the game manager's stored value.
 */
using UnityEngine;
using UnityEngine.UI;

//~~~~~~~~~~~

public class UISettingsMenuScreen : UIGroupSubMenu
{
    //--------

    [SerializeField] Image m_BatterySavingIcon;
    [SerializeField] Button m_ButtonOptionalRestorePurchases;

    [SerializeField] Text m_TextBuildAndVersionNumber;
    [SerializeField] Button m_ButtonDebugMenu;

    //----

    protected override void Awake()
    {
        base.Awake();

        Util.WarnIfObjectNull(() => m_TextBuildAndVersionNumber);
    }

    //----------

    protected override void Start()
    {
        base.Start();

        // The restore-purchases button starts hidden, and nothing in this class shows it again.
        m_ButtonOptionalRestorePurchases.gameObject.SetActive(false);

        UpdateBatterySavingIndicator();

        // The build text is visible only in non-release builds, but it is filled in either way.
        m_TextBuildAndVersionNumber.gameObject.SetActive(!P_GameManager.instance.IsFullReleaseBuild());
        m_TextBuildAndVersionNumber.text = P_GameManager.instance.GetBuildAndVersionNumber();

        if (P_GameManager.instance == null ||  P_GameManager.instance.IsFullReleaseBuild())
        {
            // Destroyed rather than hidden, so this instance cannot show the debug button again.
            GameObject.Destroy(m_ButtonDebugMenu.gameObject);
        }
    }

    //----------

    public void OpenUpExternalLink(string externalLink)
    {
        AnalyticsEvent_OpenedExternalLink(externalLink);
        Application.OpenURL(externalLink);
    }

    //-----------

    void AnalyticsEvent_OpenedExternalLink(string externalLink)
    {
        // Attaches lifetime counters from saved game data to the link event, so each link open
        // records the player's play counts at that moment.
        P_AnalyticsManager.instance.MiscEvent("OpenedExternalLink", new System.Collections.Generic.Dictionary<string, object>()
        {
            {"OpenExternalLink", externalLink},
            {"NumTimesAttemptedEndlessMountain", P_GameManager.instance.m_GameData.m_NumTimesAttemptedEndlessMountain},
            {"NumPermanentStarsCollected", P_GameManager.instance.m_GameData.m_NumPermanentPickupsCollected},
            {"NumCoinEarningAdsWatched", P_GameManager.instance.m_GameData.m_NumCoinEarningAdsWatched},
            {"NumTimesLoadedChallengeLevel", P_GameManager.instance.m_GameData.m_NumTimesLoadedAnyChallengeLevel},
            {"NumRecoveriesOfferedEver", P_GameManager.instance.m_GameData.m_NumRecoveriesOfferedEver},
            {"NumRecoveriesTakenEver", P_GameManager.instance.m_GameData.m_NumRecoveriesTakenEver},
            {"NumTimesOpenedShopScreen", P_GameManager.instance.m_GameData.m_NumTimesOpenedShopScreen}
        });
    }

    //---------

    public void ToggleBatterySavingMode()
    {
        // A power-saving value of 0 means off and any other value means on, so this branch turns
        // it on.
        if (P_GameManager.instance.m_PowerSavingMode == 0) 
        {
            P_AnalyticsManager.ButtonClick("behavior.mainPage.LowPowerOff");

            P_GameManager.instance.SetPowerSavingMode(true);
        }
        else
        {
            P_AnalyticsManager.ButtonClick("behavior.mainPage.LowPowerOn");

            P_GameManager.instance.SetPowerSavingMode(false);
        }

        UpdateBatterySavingIndicator();
    }

    /// <summary>
    /// The icon is visible exactly when the stored mode value is non-zero.
    /// </summary>
    void UpdateBatterySavingIndicator()
    {
        if (P_GameManager.instance.m_PowerSavingMode == 0) 
        {
            m_BatterySavingIcon.enabled = false;
        }
        else 
        {
            m_BatterySavingIcon.enabled = true;
        }
    }

    public void Button_RestorePurchases()
    {
        P_PurchaseManager.instance.RestorePurchases();
    }

    //------

    public void ButtonLanguage()
    {
        P_AnalyticsManager.ButtonClick("behavior.mainPage.Language");
        UIRoot.ShowSubMenu<UILanguageScreen>(null,false);
    }
    //--------

    public void ButtonCredits()
    {
        P_AnalyticsManager.ButtonClick("behavior.mainPage.ProductionTeam");
        UIRoot.ShowSubMenu<UICreditsScreen>(null,false);
    }

	//-------

	public void ButtonAboutUs()
	{
		P_AnalyticsManager.ButtonClick("behavior.mainPage.ContactUs");
		UIRoot.ShowSubMenu<UIAboutUsScreen>(null,false);
	}

    //--------

    public void ButtonShop()
    {
        // Shop opens the collection screen on its package tab.
        UIRoot.ShowSubMenu<UICollectionScreen>(CollectionTabPanelState.Package,false);
    }

    //--------

    public void ButtonShowDebugMenu()
    {
        UIRoot.ShowDebugMenu();
    }
}
