/*
 * Developer debug panel and its actions. The panel hides itself in full release builds or when no
 * game manager exists. While it is open, the current scene menu is hidden and either the main-menu
 * or the in-game sub-menu is shown, depending on whether a level manager exists. Static actions
 * change saved game data, unlock content, trigger ads or flip debug flags. Flags are ints stored
 * in PlayerPrefs under the DebugKey name, are ignored in release builds, and count as on when
 * nonzero.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMenu : UIGroup
{
	// PRIVATE
	[SerializeField]
	private GameObject m_MenuMain;
	[SerializeField]
	private GameObject m_MenuInGame;

	// SET UP - - - - - - - - - - - - - - -

	protected override void Start ()
	{
		base.Start ();

		// Release builds, or a missing game manager, close the menu at once.
		if (P_GameManager.instance == null || P_GameManager.instance.IsFullReleaseBuild ()) {
			SetActiveState(false);
			return;
		}
	}

	public override void SetActiveState(bool switchOn)
	{
		// Without a scene menu the panel cannot open; otherwise the scene menu is visible exactly
		// when this panel is hidden.
		if (UIRoot.CurrentSceneMenu == null) {
			switchOn = false;
		} else {
			UIRoot.CurrentSceneMenu.gameObject.SetActive(!switchOn);
		}
		base.SetActiveState(switchOn);

		if (switchOn) {
			// Both sub-menus are cleared first so that exactly one ends up active.
			m_MenuMain.SetActive (false);
			m_MenuInGame.SetActive (false);

			if (LevelManager.instance == null) {
				m_MenuMain.SetActive (true);
			} else {
				m_MenuInGame.SetActive (true);
			}
		}
	}

	// - - - - - - - - - - - - - - - - - - - 
	public static void GiveExtraFunds()
	{
		P_EconomyManager.instance.AwardCredits (100);
	}

	public static void ResetAllProgress()
	{
		P_GameManager.instance.DebugClearAllLevelProgress ();
		P_GameManager.instance.DebugLoadStartSceneNoFade ();
	}

	public static void UnlockAllLevels()
	{
		Debug.Log ("Unlocking all levels and setting them to complete");
		GameData gameData = P_GameManager.instance.m_GameData;
		// Every level and zone is marked completed, every element type is unlocked and every story
		// mission is completed, then the start scene reloads so its menus read the new data.
		foreach (LevelData data in gameData.m_LevelDataDict.Values)
		{
			data.m_Status = LevelStatus.Completed;
		}

		foreach (ZoneData data in gameData.m_Zones.Values)
		{
			data.m_Status = ZoneStatus.Completed;
			
			data.m_ShowNews = true;
			data.m_ShowComplete = false;
		}
		foreach (LevelElementType type in System.Enum.GetValues(typeof(LevelElementType)))
		{
			gameData.UnlockElement (type);
		}
		
		foreach(UserMissionItem user in gameData.m_MissionData.m_StoryMission){
			user.SetValueCompleted();
		}
		
		P_GameManager.instance.DebugLoadStartSceneNoFade ();
	}
	
	public static void DoubleClickToUnlock()
	{
		SwitchDebug (DebugKey.DoubleClickToUnlock);
	}
	
	public static void UnlockNextZone()
	{
		GameData gameData = P_GameManager.instance.m_GameData;
		foreach (ZoneData data in gameData.m_Zones.Values)
		{
			// Only the first locked zone met in the dictionary's enumeration becomes playable per
			// call; the method returns right after VerifyStatus.
			if (data.m_Status == ZoneStatus.Locked)
			{
				data.m_Status = ZoneStatus.Playable;
				gameData.VerifyStatus ();
				return;
			}
		}
	}

	public static void UnlockAllMembers()
	{
		Debug.Log ("Attempting to unlock all members");
		foreach (LevelConfigItem item in Global.LevelConfig.levels)
		{
			// Only Normal levels are touched here; UnlockAllItems does the same for Bonus levels.
			if (item.leveltype == LevelType.Normal)
			{
				SetAllPickupStateForLevel (item.id, true);
			}
		}
	}

	public static void UnlockAllItems()
	{
		Debug.Log ("Attempting to unlock all items");
		foreach (LevelConfigItem item in Global.LevelConfig.levels)
		{
			if (item.leveltype == LevelType.Bonus)
			{
				SetAllPickupStateForLevel (item.id, true);
			}
		}
	}

	private static bool SetAllPickupStateForLevel(string levelId, bool isCollected = true)
	{
		LevelData data = P_GameManager.GetLevelData (levelId);
		if (data != null)
		{
			// Every pickup index is marked, and the previous star rating is set to the pickup
			// count, e.g. 3 pickups give a rating of 3. Unknown level ids are skipped.
			for (int i = 0; i < data.PickupsCount; i++)
			{
				data.SetPickupCollected (i, isCollected);
			}
			data.m_PreviousStarRating = data.PickupsCount;
		}
		return false;
	}

	public static void AddAllGadgets()
	{
		P_GadgetManager.DebugAddAllGadgets (10);
	}
	
	public static void DisableShadow()
	{
		SwitchDebug (DebugKey.DisableShadow);
		// The optimization follows the flag's value as just toggled, so the two stay in step.
		OptimizeManager.SetOptimize (OptimizeKey.DisableShadow, GetDebugSwitch (DebugKey.DisableShadow));		
	}
	
	public static void DisablePostProcessing()
	{
		SwitchDebug (DebugKey.DisablePostProcessing);
		OptimizeManager.SetOptimize (OptimizeKey.DisablePostProcessing, GetDebugSwitch (DebugKey.DisablePostProcessing));
	}

	public static void ReloadMenu()
	{
		UIRoot.LoadNewScene ("StartScene", true);
	}

	public static void ShowRewardedVideoAd()
	{
		Debug.Log ("Attempting to fake coins added ad");
		// The result arrives at DelegateOnDebugAdFinished, which only logs it.
		P_AdManager.instance.AttemptToPlayAd (DelegateOnDebugAdFinished, AdType.CoinsAdded);
	}
	
	public static void PrepareInterstitialAd()
	{
		Debug.Log ("Attempting to prepare interstitial ad");
		P_AdManager.instance.PrepareInterstitialAd ();
	}
	
	public static void ShowInterstitial()
	{
		Debug.Log ("Attempting to fake interstitial ad");
		P_AdManager.instance.AttemptToPlayAd (DelegateOnDebugAdFinished, AdType.Interstitial);
	}
	
	// DELEGATES
	private static void DelegateOnDebugAdFinished(AdResult result)
	{
		switch (result)
		{
		case AdResult.Watched:
		{
			Debug.Log ("DelegateOnDebugAdFinished: Player finished watching ad");
			break;
		}
		case AdResult.Skipped:
		{
			Debug.Log ("DelegateOnDebugAdFinished: Player skipped ad");
			break;
		}
		case AdResult.FailedAdAlreadyPlaying:
		case AdResult.FailedNoAdsAvailable:
		case AdResult.FailedNoInternet:
		case AdResult.FailedServerResponseFailed:
		case AdResult.FailedPlacementLimitReached:
		// All failure reasons share one log line, which names the enum value.
		case AdResult.FailedUnknownReason:
		{
			Debug.Log ("DelegateOnDebugAdFinished: Ad failed to display. Reason: " + result);
			break;
		}
		}
	}

	public static void EndlessGadget()
	{
		SwitchDebug (DebugKey.EndlessGadgets);
	}

	public static void EndlessPickupBomb()
	{
		SwitchDebug (DebugKey.EndlessPickupBomb);
	}

	public static void DeleteTuturial ()
	{
		PlayerPrefs.DeleteKey ("tutorial_save_data");
	}
	
	public static void TutorialFinish ()
	{
		TutorialManager.Instance.FinishAllStep ();
		// The flag is toggled, not set, so calling this while the flag is on turns it off.
		SwitchDebug (DebugKey.FinishTutorial);
	}

	public static void FillOneMission()
	{
		// Does nothing when there is no mission manager.
		if (P_MissionManager.Instance != null)
			P_MissionManager.Instance.FillOneMissionItem (-1);
	}

	public void Button_Close()
	{
		SetActiveState (false);
	}

	// STATIC - - - - - - - - - - - - - - - 
	public static int GetDebugValue(DebugKey key)
	{
		// In release builds, or without a game manager, every flag reads as 0 (off), whatever is
		// stored.
		if (P_GameManager.instance == null || P_GameManager.instance.IsFullReleaseBuild()) {
			return 0;
		}

		string debugKey = key.ToString ();
		if (PlayerPrefs.HasKey (debugKey))
		{
			int debugValue = PlayerPrefs.GetInt (debugKey);
			return debugValue;
		}
		return 0;
	}

	public static void SetDebugValue(DebugKey key, int value)
	{
		if (P_GameManager.instance == null || P_GameManager.instance.IsFullReleaseBuild()) {
			return;
		}

		string debugKey = key.ToString ();
		PlayerPrefs.SetInt (debugKey, value);
	}

	public static bool GetDebugSwitch(DebugKey key)
	{
		int debugValue = GetDebugValue (key);
		return debugValue != 0;
	}

	public static void SwitchDebug(DebugKey key)
	{
		// Any nonzero value becomes 0 and 0 becomes 1, e.g. a stored 5 toggles to 0.
		SetDebugValue(key, GetDebugValue (key) == 0 ? 1 : 0);
	}
	// - - - - - - - - - - - - - - - - - - - 
}
