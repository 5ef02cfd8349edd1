/*
 * News panel for one zone. InitSubMenu takes the zone id as its parameter, looks up the zone's
 * unlock news, shows its icon, title and text, and marks the news as seen in the saved game data.
 * ButtonShare sends a localized share text with an image name built from the zone id. ButtonGo
 * closes the menus and selects the zone on the map with celebration effects.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;


public class UIMapScreenSharePanel: UIGroupSubMenu {

	public Image m_ImagePicture;
	public Localize m_TextTitle;
	public Localize m_TextMessage;
	public Animation m_AniShow;
	public UIGroup m_UIGroupToolbar;

	private string m_zoneId;

	protected override void InitSubMenu (object param)
	{
		// Any exception in this block is swallowed, such as a non-string param or a null config
		// lookup. The toolbar hide, show animation and sound below still run in that case.
		try{
			m_zoneId = (string)param;
			ZoneConfigItem zoneConfig = Global.ZoneConfig.GetZoneById( m_zoneId );
			NewsConfigItem news = Global.NewsConfig.GetItemWithID (zoneConfig.unlockNewsId);

			m_ImagePicture.sprite = news.Icon;
			m_TextTitle.SetTerm(news.name);
			m_TextMessage.SetTerm(news.describe);


            ZoneData zoneD = P_GameManager.instance.m_GameData.GetZoneData(m_zoneId);
            // The flags are only set the first time the news is shown for this zone.
            if(!zoneD.m_ShowNews)
            {
                zoneD.m_ShowNews = true;
                P_GameManager.instance.SaveAllDataRequest();
                zoneD.m_ShowNewMission = true;
            }
		}catch( System.Exception ){
		}

		m_UIGroupToolbar.SetActiveState (false);
		m_AniShow.Play ();
		SoundManager.Instance.PlayOneShotSound(SFXLib.FX.NewsReportArrives, transform);
	}

	public void ButtonShare()
	{
        P_AnalyticsManager.instance.CustomEvent( "NewsShowShare" );
        string shareZoneContent = I2.Loc.ScriptLocalization.Get("NewsShareContent_1");
        P_Yodo1SDKManager.GetInstance().Yodo1Share(shareZoneContent, m_zoneId + ".png", null);
	}

	public void ButtonGo()
	{
		UIRoot.CurrentSceneMenu.ClearSubMenuStack ();
		GlobalEvents.OnMenuClose ();
		// The zone is selected on the next frame, after the menu close has been raised.
		UIRoot.CallAtNextFrame (()=>{
			GlobalEvents.OnMenuClose ();
			if (MapZoneManager.instance != null) {
				MapZoneManager.instance.SelectZone (m_zoneId, false);
				MapZone mapZone = MapZoneManager.instance.GetMapZone (m_zoneId);
				if (mapZone != null) {
					mapZone.PlayCelebrationEffects ();
				}
			}
		});
	}

	public void AniReady() {
		m_UIGroupToolbar.SetActiveStateWithDefaultFade (true);
	}
}
