/*
 * Holds the game's shared notifications as static Action fields, grouped by area, which any code
 * can subscribe to with += and raise by invoking the field. Every field except OnSceneLoaded
 * starts with an empty delegate, so raising it with no subscribers runs nothing instead of
 * throwing. The fields are public delegates rather than events, so a plain assignment from
 * anywhere replaces all existing handlers, and subscribers that never remove themselves stay
 * attached for the life of the program.
 */
using System;
using UnityEngine;

public class GlobalEvents {

    /// <summary>
    /// With no initializer this stays null until something subscribes, so callers must check for
    /// null before invoking it.
    /// </summary>
    public static Action OnSceneLoaded;
	public static Action<String> OnLanguageChange = delegate(String languageCode) { };
	public static Action<GameData> OnGameDataSaved = delegate(GameData data) { };

	#region Zone select
	/// <summary>
	/// Zone handlers receive the zone id as their string.
	/// </summary>
	public static Action<String> OnZoneSelected = delegate(String zoneId) { };
	public static Action<String> OnZoneOpened = delegate(String zoneId) { };
	public static Action OnZoneClosed = delegate() { };
	public static Action<String> OnZoneUnlocked = delegate(String zoneId) { };
	#endregion

	#region Level select
	/// <summary>
	/// Level handlers receive the level id.
	/// </summary>
	public static Action<String> OnLevelSelect = delegate(String levelId) { };
	public static Action<String> OnLevelAnimationSelect = delegate(String levelId) { };
	public static Action<String> OnLevelUnlocked = delegate(String levelId) { };
	public static Action<String> OnLoadLevelRequest = delegate(String levelId) { };
	#endregion

	/// <summary>
	/// Handlers receive the gadget type and its new count.
	/// </summary>
	public static Action<GadgetType, int> OnGadgetCountChanged = delegate(GadgetType gadgetType, int count) { };

	#region Menu
	/// <summary>
	/// Handlers receive the menu type to show and an untyped parameter that they must cast
	/// themselves.
	/// </summary>
	public static Action<Type, object> OnShowSubMenuRequest = delegate (Type menuType, object param) { };
	public static Action<UIGroupSubMenu> OnSubMenuShown = delegate (UIGroupSubMenu subMenu) { };
	public static Action OnMenuClose = delegate() { };
	public static Action OnSubMenuCleard = delegate() { };
	public static Action OnMenuSizeChanged = delegate() { };
	#endregion

	#region MainMenu
	public static Action OnAboutToReturnToMenu = delegate () { };
	public static Action OnEnteringMainMenu = delegate () { };
	public static Action OnMainMenuReady = delegate () { };
	public static Action OnLeavingMainMenu = delegate () { };
	#endregion

	#region Gameplay
	public static Action OnLevelExitFromPauseMenu = delegate() { };
	public static Action OnLevelExitFromCompletion = delegate() { };

	
	public static Action OnLevelFailed = delegate() { };
	public static Action OnPlayerReachEndMark = delegate() { };

	public static Action OnPlayerResurrectByAD = delegate () { };

	public static Action<float> OnTimeChanged = delegate(float value) { };
	public static Action<float> OnHeightChanged = delegate(float value) { };

    public static Action OnPlayerStartingLevel = delegate() {};
    public static Action OnStartedClimbingMountain = delegate() {};
    

    #endregion

    #region PauseScreen
    public static Action<bool> OnLevelPause = delegate(bool pause) { };
	#endregion

	#region Results
	public static Action OnLevelFinished = delegate() { }; 
	#endregion

	#region Endless mode
	public static Action<int> OnEndlessSubLevelEnd = delegate(int value) { };
	public static Action<bool> OnEndlessNeedHelp = delegate(bool value) { };
    public static Action OnBannersOver = delegate () { };

    #endregion

    #region Grapple

    public static Action OnGrappleConnectedToSomething = delegate() {};
    public static Action OnGrappleDisconnectedFromPanelCollapsing = delegate() {};
    #endregion Grapple

    #region Missions
    /// <summary>
    /// Handlers receive an action type and a delta value.
    /// </summary>
    public static Action<ActionType, float> OnActionEvent = delegate(ActionType actionType, float deltaValue) { };
	public static Action<string, float> OnMissionUpdate = delegate(string missionId, float value) { };
	/// <summary>
	/// Handlers receive a mission id with its new status.
	/// </summary>
	public static Action<string, MissionStatus> OnMissionStatusChange = delegate(string missionId, MissionStatus status) { };
	public static Action OnMissionListUpdate = delegate() { };
	#endregion

	#region ShopPurchase
	public static Action<InGamePickup> OnPickupCollected = delegate (InGamePickup pickup) { };
	#endregion ShopPurchase

	#region Avalanche
	public static Action OnAvalencheStart = delegate() { };

	public static Action<CauseOfDeath> OnPlayerKilled = delegate(CauseOfDeath cause) { };
	#endregion Avalanche

	#region Tutorial
	///<param name="String">Trigger Id</param>
	public static Action<string> OnTutorialTriggerEnter = delegate(string triggerId) { };
	public static Action OnAllTutorialFinished = delegate() { };
	public static Action<int> OnTutorialStepUpdate = delegate(int step) { };
	#endregion

	#region Retry
	public static Action OnRetryLevelInTutorial = delegate() { };
	#endregion Retry

	public static Action OnBuySubsriptionSuccessBack = delegate() { };
	public static Action<NextPanelType> OnShowNext = delegate(NextPanelType type) { };
	public static Action OnGetGadgetComplete = delegate() { };
}
