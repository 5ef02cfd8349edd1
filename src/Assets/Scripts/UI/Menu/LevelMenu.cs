/*
 * Drives the level-select map screen. Once game data is ready, it builds the scrolling map mover,
 * one goal panel per zone and one info panel per level marker, each pinned to its world object. It
 * then picks the zone or level to focus. Global events reach it through handlers subscribed in
 * Start and removed in OnDestroy. Opening and closing a zone flip the shared isScaleWolrd flag,
 * which scales the map, chooses between the zone goal popups and the level popups, and hides the
 * other zones. Cutscene coroutines block input, pan or select, then restore the UI and run a
 * callback. Loading a level waits for map motion to stop, logs analytics, then hands off to the
 * game manager.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;
using System.Linq.Expressions;
using DG.Tweening;
using I2.Loc;

public class LevelMenu : MonoBehaviour
{
	#region variable

	public delegate void LevelMenuCustomPanAction(Vector3 location, float duration, AnimationCurve transitionSpeedX, AnimationCurve transitionSpeedY);

	public delegate void LevelMenuPanAction(Vector3 location, float duration);

	#region PUBLIC

	/// <summary>
	/// True while one zone is opened and the map is zoomed in. OnZoneOpened sets it and
	/// OnZoneClosed clears it. While it is set, zone-selection pans are ignored, level popups are
	/// shown instead of zone goal popups, and scrolling stays off after a scale finishes.
	/// </summary>
	public bool isScaleWolrd;

	[SerializeField] private Vector3 m_OffsetForCameraForCenteredUnlock = new Vector3(0.0f, 13f, 0.0f);

	/// <summary>
	/// Used by MoveMapToObject whenever its caller passes a negative duration.
	/// </summary>
	[SerializeField] private float m_PanningTransitionDurationStandard = 0.8f;
	[SerializeField] private float m_PanningTransitionDurationLonger = 1.6f;
	[SerializeField] private Vector3 m_IntroPanInitialPosOffset = new Vector3(0, 30f, 0);

	#endregion

	#region SERIALIZED

	[SerializeField]
	private UIGroup m_UIGroupSpawnedUIGoalPopups;

	[SerializeField]
	private UIGroup m_UIGroupSpawnedUIPopups;

	[SerializeField]
	private UITopDisplay m_TopDisplay;

	[SerializeField]
	private UILevelLauncher m_UIGroupLevelLauncher;

	[SerializeField]
	private UIGroup m_UIGroupMapMenuButtons;

	private ScrollRectMover m_ScrollRect_Map;

	[SerializeField]
	private CanvasGroup m_blockGroup;

	[SerializeField]
	private AnimationCurve m_InitialLongPanSpeedX;

	[SerializeField]
	private AnimationCurve m_InitialLongPanSpeedY;

	[SerializeField]
	private AnimationCurve m_PanSpeedStart;

	[SerializeField]
	private AnimationCurve m_PanSpeedMiddle;

	[SerializeField]
	private AnimationCurve m_PanSpeedEnd;

	[SerializeField]
	private UIGroup m_SettingButton;

	#endregion

	#region PRIVATE

	private List<UIGroup> beforeShopActiveGroup;

	/// <summary>
	/// Maps each zone id to the level info panels spawned for it. OnZoneOpened uses it to show only
	/// the opened zone's panels.
	/// </summary>
	private Dictionary<string, List<GameObject>> m_SpawnedUIPopups = new Dictionary<string, List<GameObject>>();
	private Camera m_currentCamera;

	#endregion

	#endregion

	#region function

	#region MonoBehaviour

	void Awake()
	{
		Util.WarnIfObjectNull(() => m_TopDisplay);
	}

	void Start()
	{
		// Every handler added here must be removed in OnDestroy, or the static events keep calling
		// this destroyed component.
		GlobalEvents.OnZoneSelected += OnZoneSelected;
		GlobalEvents.OnZoneOpened += OnZoneOpened;
		GlobalEvents.OnLoadLevelRequest += HandleEventLoadLevelRequest;
		GlobalEvents.OnSubMenuShown += OnSubMenuShown;
		GlobalEvents.OnZoneClosed += OnZoneClosed;
		GlobalEvents.OnSubMenuCleard += OnSubMenuCleard;
		GlobalEvents.OnMenuSizeChanged += OnMenuSizeChanged;
		GlobalEvents.OnTutorialStepUpdate += OnTutorialStepUpdate;
		beforeShopActiveGroup = new List<UIGroup>();

		Util.RemoveChildren(m_UIGroupSpawnedUIGoalPopups); //delete dummy buttons present in scene
		Util.RemoveChildren(m_UIGroupSpawnedUIPopups); //delete dummy buttons present in scene

		// Puts the popup groups into the non-submenu state before any map exists. The null check
		// in SubMenuDeActivated covers the scroll mover not being created yet.
		SubMenuDeActivated();

		m_currentCamera = UIRoot.CurrentCamera;
		// Scene setup waits in this coroutine until the game manager reports its data is
		// initialised.
		StartCoroutine(CR_InitialiseOnceGameDataSetup());
	}

	#endregion

	#region MonoBehaviour callbacks

	void OnDestroy()
	{
		GlobalEvents.OnZoneSelected -= OnZoneSelected;
		GlobalEvents.OnZoneOpened -= OnZoneOpened;
		GlobalEvents.OnLoadLevelRequest -= HandleEventLoadLevelRequest;
		GlobalEvents.OnSubMenuShown -= OnSubMenuShown;
		GlobalEvents.OnZoneClosed -= OnZoneClosed;
		GlobalEvents.OnSubMenuCleard -= OnSubMenuCleard;
		GlobalEvents.OnMenuSizeChanged -= OnMenuSizeChanged;
		GlobalEvents.OnTutorialStepUpdate -= OnTutorialStepUpdate;
	}

	#endregion

	#region initialisation

	/// <summary>
	/// Polls once per frame until game data is ready. It then spawns map panels, resolves which
	/// zone or level to focus, runs any pending submenu jump or the news and rate checks, and fires
	/// OnMainMenuReady only after loading has finished.
	/// </summary>
	IEnumerator CR_InitialiseOnceGameDataSetup()
	{
		while (P_GameManager.instance.m_GameDataInitialised == false)
		{
			yield return new WaitForEndOfFrame();
		}

		EventConfigItem eventConfig = null;
		eventConfig = Global.EventConfig.GetCurrentEven();
		
		eventConfig = Global.EventConfig.GetEvent(EventConfig.EventType.SpringEvent);
		
		// The event UI is created only when the spring event exists, its switch is on and endless
		// mode is unlocked.
		if (eventConfig != null && eventConfig.Switch && P_GameManager.instance.m_GameData.IsEndlessUnlocked())
		{
			UIRoot.CurrentSceneMenu.CreateInstance<UIEvent>(transform);
		}

		GlobalEvents.OnEnteringMainMenu();

		//ScrollRect
		m_ScrollRect_Map = UIRoot.CurrentSceneMenu.CreateInstance<ScrollRectMover>();
		// Making the mover the first sibling places it before every other child of this menu, so
		// the map renders behind the menu UI.
		m_ScrollRect_Map.transform.SetParent(transform, false);
		m_ScrollRect_Map.transform.SetAsFirstSibling();

		// The tutorial step and size handlers are invoked directly here because their events may
		// have fired while the mover was still null, when both handlers do nothing.
		OnTutorialStepUpdate(TutorialManager.Instance.CurrentStepId);
		OnMenuSizeChanged();

		//GO FORTH AND SPAWN STUFF!
		GameData gameData = P_GameManager.instance.m_GameData;
		gameData.VerifyStatus();

		string peakAvailableZoneId = "NoZone";
		m_SpawnedUIPopups.Clear();

		LevelInfoPanel aniLevelPanel = null;
		for (int i = 0; i < MapZoneManager.instance.m_MapZones.Length; i++)
		{
			MapZone mapZone = MapZoneManager.instance.m_MapZones[i];
			// Indexing assumes every map zone already has an entry in the game data's zone table.
			ZoneData zoneData = gameData.m_Zones[mapZone.ZoneID];
			zoneData.m_EnviroType = mapZone.m_EnviroType;

			if (zoneData.m_Status == ZoneStatus.Locked)
			{
				peakAvailableZoneId = zoneData.m_ZoneId;
			}

			mapZone.UpdateZoneVisualsBasedOnZoneStatus();
			mapZone.RedrawLines();
			mapZone.ShowLevelMarker(false);

			// Zones with status None still get their visuals and lines refreshed but spawn no
			// panels.
			if (zoneData.m_Status == ZoneStatus.None)
			{
				continue;
			}

			List<GameObject> spawnedUIPopups = new List<GameObject>();
			ZoneInfoGoalPanel spawnedZoneInfoPanel = UIRoot.CurrentSceneMenu.CreateInstance<ZoneInfoGoalPanel>();
			spawnedZoneInfoPanel.transform.SetParent(m_UIGroupSpawnedUIGoalPopups.transform, false);
			spawnedZoneInfoPanel.InitialisePanel(mapZone.ZoneID);
			UIFollowWorldObject zoneFollowObj = spawnedZoneInfoPanel.GetComponent<UIFollowWorldObject>();
			zoneFollowObj.m_WorldObjToFollow = mapZone.gameObject;

			foreach (LevelMarker levelMarker in mapZone.m_LevelMarkers)
			{
				LevelInfoPanel spawnedLevelInfoPanel =
					UIRoot.CurrentSceneMenu.CreateInstance<LevelInfoPanel>();
				spawnedLevelInfoPanel.transform.SetParent(m_UIGroupSpawnedUIPopups.transform, false);
				UIFollowWorldObject levelFollowObj = spawnedLevelInfoPanel.GetComponent<UIFollowWorldObject>();
				levelFollowObj.m_WorldObjToFollow = levelMarker.gameObject;
				LevelData levelData = gameData.GetLevelData(levelMarker.LevelID);

				if (levelData == null)
				{
					Debug.LogError(
						"Level not found in DB - this should be impossible as we should have already setup DB entries from missing levels");
				}
				else
				{
					spawnedLevelInfoPanel.IntialisePanel(levelData.m_LevelId);
					// The panel for the last played level is remembered so that it can later be
					// switched to play the completion animation.
					if (levelMarker.LevelID == gameData.m_LastPlayedLevelId)
					{
						aniLevelPanel = spawnedLevelInfoPanel;
						aniLevelPanel.PreparePlayLevelCompletedAnim(false);
					}

					switch (levelData.m_Status)
					{
						case LevelStatus.Completed:
							// Completed level panels are moved to the front of the sibling list,
							// so uncompleted panels draw on top of them.
							spawnedLevelInfoPanel.transform.SetAsFirstSibling();
							break;

						default:
							break;
					}
				}

				spawnedUIPopups.Add(spawnedLevelInfoPanel.gameObject);
			}

			// If two map zones share an id, only the first zone's panel list is recorded.
			if (!m_SpawnedUIPopups.ContainsKey(zoneData.m_ZoneId))
			{
				m_SpawnedUIPopups.Add(zoneData.m_ZoneId, spawnedUIPopups);
			}
		}

		while (UIRoot.CurrentSceneMenu == null)
		{
			yield return null;
		}

		UIRoot.CurrentSceneMenu.ClearSubMenuStack();
		gameData.m_LastPlayedLevelIsFirstPlay = false;

		yield return new WaitForSeconds(0.3f);

		// LEVEL SELECTION ON START WHEN NOT RETURNING FROM GAME
		string levelId = UIRoot.m_JumpToLevelId;
		string zoneId = UIRoot.m_JumpToZoneId;

		// This loop runs at most once, since every path ends in break. It only runs when no jump
		// target was set, and derives one from the last played level.
		while (string.IsNullOrEmpty(levelId) && string.IsNullOrEmpty(zoneId))
		{
			string lastPlayedLevelId = gameData.m_LastPlayedLevelId;
			//user hasn't played anything? first huge cloud
			if (string.IsNullOrEmpty(lastPlayedLevelId) || lastPlayedLevelId == "NoPlayedLevel")
			{
				ZoneData zoneData = gameData.GetLastPlayableZoneData();
				zoneId = zoneData.m_ZoneId;
				break;
			}

//			user has just played a level? select NEXT level and zone
			LevelData levelData = gameData.GetLevelData(lastPlayedLevelId);

            // Event levels are mapped back to the last playable zone. Clearing lastPlayedLevelId
            // keeps an event level from being used as the fallback level id below.
            if (levelData.Config().isEvent)
            {
                ZoneData zoneData = gameData.GetLastPlayableZoneData();
                zoneId = zoneData.m_ZoneId;
                lastPlayedLevelId = null;
            }
            else
            {
                //select correct zone for last played level
                ZoneData zoneData = gameData.GetZoneData(levelData.Config().zoneId);
                if (zoneData == null)
                {
                    zoneData = gameData.GetLastPlayableZoneData();
                }
                zoneId = zoneData.m_ZoneId;
            }


			//find the next level to jump to that is playable
			LevelData lastLevelData = gameData.GetLastSelectableLevelData(zoneId);
            // Falls back to the last played level when the zone has no selectable level. For an
            // event level this leaves levelId null, so only the zone gets selected.
            levelId = (lastLevelData == null) ? lastPlayedLevelId : lastLevelData.m_LevelId;
			
			break;
		}

		bool checkNews = false;
		// With no level id, the zone is selected and news may be shown. With a level id, the level
		// is selected instead and news is never checked.
		if (string.IsNullOrEmpty(levelId))
		{
			if (!string.IsNullOrEmpty(zoneId))
			{
				MapZoneManager.instance.SelectZone(zoneId, false);
                checkNews = true;
			}
		}
		else
		{
			if (aniLevelPanel != null)
			{
				LevelData levelData = P_GameManager.GetLevelData(levelId);
				if (levelData != null)
				{
					if(levelData.m_Status == LevelStatus.Playable)
					{
						// The completion animation is switched on only when the target level is
						// playable and has a negative previous star rating.
						if(levelData.m_PreviousStarRating < 0)
							aniLevelPanel.PreparePlayLevelCompletedAnim(true);
					}
				}
			}
			MapZoneManager.instance.SelectLevel(levelId);
		}

		// Jump targets are cleared after use, so the next return to this menu falls back to
		// last-played logic.
		UIRoot.m_JumpToLevelId = null;
		UIRoot.m_JumpToZoneId = null;

		// 处理大本营场景的跳转
		if (UIRoot.m_JumpToSubMenuType != null)
		{
			GlobalEvents.OnShowSubMenuRequest(UIRoot.m_JumpToSubMenuType, UIRoot.m_JumpToMenuParam);
		}
		else
		{
            if(checkNews)
            {
                CheckNews();
            }

            if (LiveOpsManager.RateSwitch)
            {
                CheckRateUs();
            }
		}

		UIRoot.m_JumpToSubMenuType = null;
		UIRoot.m_JumpToMenuParam = null;

		// OnMainMenuReady is held back until the loading screen is gone.
		while (UIRoot.IsInLoading)
		{
			yield return null;
		}

		GlobalEvents.OnMainMenuReady();
	}

	#endregion

	#region C        Map

	IEnumerator CR_MakeMapMoveToNewLocation(Vector3 location, float duration)
	{
		m_ScrollRect_Map.MoveMap(location, duration);
		yield return null;
	}

	/// <summary>
	/// Waits for the mover to stop, then enables scrolling only if the map is not zoomed into a
	/// zone.
	/// </summary>
	IEnumerator CR_MakeMapScaleToNewScale(Vector3 scale, float duration)
	{
		m_ScrollRect_Map.ScaleMap(scale, duration);
		while (ScrollRectMover.IsMoving)
		{
			yield return null;
		}
		m_ScrollRect_Map.SetScrollEnable(!isScaleWolrd);
	}

	#endregion


	#region load level

	/// <summary>
	/// Waits for any map motion to stop first. Analytics run before CleanAllGadgets, so the
	/// equipped gadget list is read before the gadgets are cleaned up.
	/// </summary>
	IEnumerator CR_SkipToEndOfMapUpdateAndLoadLevel(string levelId)
	{
		while (ScrollRectMover.IsMoving)
		{
			yield return new WaitForEndOfFrame();
		}

		AnalyticsEvent_LoadLevel(levelId);

		P_GadgetManager.Instance.CleanAllGadgets(false);

		P_GameManager.instance.LoadNormalGameLevel(levelId);
		yield return null;
	}

	private void AnalyticsEvent_LoadLevel(string levelId)
	{
		string zoneId;
		// "NoUnlockedZone" is passed through as is. Any other id is replaced by its localized
		// text.
		if (P_GameManager.instance.m_GameData.m_LastUnlockedZoneId == "NoUnlockedZone")
		{
			zoneId = "NoUnlockedZone";
		}
		else
		{
			zoneId = ScriptLocalization.Get(P_GameManager.instance.m_GameData.m_LastUnlockedZoneId);
		}

		var useGadgetList = P_GadgetManager.Instance.GetEquipedGadgetList();
		if (useGadgetList.Count > 0)
		{
			for (int i = 0; i < useGadgetList.Count; ++i)
			{
				P_AnalyticsManager.UseGadget(useGadgetList[i].Type);
			}
		}

		// A null result is treated as the endless mountain. Its attempt counter replaces the
		// per-level completed-plus-failed count, and LevelEnter is not logged.
		LevelData levelData = P_GameManager.instance.m_GameData.GetLevelData(levelId);
		if (levelData != null)
		{
			P_AnalyticsManager.instance.MiscEvent("StartedLevelNormal", new Dictionary<string, object>()
			{
				{
					"LevelName", levelData.m_LevelId
				}
				,
				{
					"NumTimesCompletedLevelBefore", levelData.m_NumTimesCompletedLevel + levelData.m_NumTimesFailed
				}
			});

			// A level counts as a first entry when completions plus failures is zero or less, for
			// example 0 completed and 0 failed.
			if (levelData.m_NumTimesCompletedLevel + levelData.m_NumTimesFailed <= 0)
			{
				P_AnalyticsManager.FirstEnterLevel(levelData.m_LevelId);
			}
			P_AnalyticsManager.LevelEnter(levelData.m_LevelId);
		}
		else
		{
			P_AnalyticsManager.instance.MiscEvent("StartedLevelNormal", new Dictionary<string, object>()
			{
				{
					"LevelName", levelId
				}
				,
				{
					"NumTimesCompletedLevelBefore",
					P_GameManager.instance.m_GameData.m_NumTimesAttemptedEndlessMountain
				}
			});

			if (P_GameManager.instance.m_GameData.m_NumTimesAttemptedEndlessMountain <= 0)
			{
				P_AnalyticsManager.FirstEnterLevel(levelId);
			}
		}
	}

	#endregion




	#region BUTTON CALLBACKS

	public void ButtonClose()
	{
		GlobalEvents.OnZoneClosed();
	}

	#endregion

	#region SUBMENU

	/// <summary>
	/// Hides the map popups, the launcher and the map buttons while a submenu is up. It is a no-op
	/// for the mover if the mover is still null.
	/// </summary>
	public void SubMenuActivated()
	{
		m_UIGroupSpawnedUIPopups.SetActiveState(false);
		m_UIGroupSpawnedUIGoalPopups.SetActiveState(false);
		m_UIGroupLevelLauncher.SetActiveState(false);
		m_UIGroupMapMenuButtons.SetActiveState(false);
		if (m_ScrollRect_Map != null)
		{
			m_ScrollRect_Map.SetAttachObjectsActive(false);
		}
	}

	public void SubMenuDeActivated()
	{
		// When zoomed, the level popups show and the zone goal popups stay hidden. When not
		// zoomed, it is the other way around.
		m_UIGroupSpawnedUIPopups.SetActiveState(isScaleWolrd);
		m_UIGroupSpawnedUIGoalPopups.SetActiveState(!isScaleWolrd);
		m_UIGroupLevelLauncher.SetActiveState(true);
		m_UIGroupMapMenuButtons.SetActiveState(true);
		if (m_ScrollRect_Map != null)
		{
			m_ScrollRect_Map.SetAttachObjectsActive(true);
		}
	}

	public void ShowPanel() { SubMenuDeActivated(); }

	#endregion

	#region CLOUD CUTSCENES

	#region FADE_IN_CLOUDS

	public void StartFirstGameFadeIn(Action onComplete = null)
	{
		// Stops every coroutine on this component, including any running pan, scale or popup fade,
		// before the cutscene starts.
		StopAllCoroutines();
		StartCoroutine(CR_FirstGameFadeIn(onComplete));
	}

	IEnumerator CR_FirstGameFadeIn(Action onComplete = null)
	{
		// Raycast blocking on this group is turned off for the whole cutscene and turned back on
		// just before the callback runs.
		m_blockGroup.blocksRaycasts = false;

		// Leaves any zoomed zone first, so the cutscene starts from the full map.
		OnZoneClosed();
		m_ScrollRect_Map.SetScrollEnable(false);
		SubMenuActivated();

		m_TopDisplay.SetActiveState(false);
		m_UIGroupMapMenuButtons.SetActiveState(false);

		MapZoneManager.instance.SelectZone(Global.ZoneConfig.GetFirstZone().id, true);

		yield return new WaitForSeconds(2f);

		yield return new WaitForSeconds(1f);

		m_UIGroupMapMenuButtons.SetActiveState(true);
		m_TopDisplay.SetActiveState(true);

		SubMenuDeActivated();
		// Unlike the other cutscenes, this one leaves the level launcher hidden at the end.
		m_UIGroupLevelLauncher.SetActiveState(false);
		m_ScrollRect_Map.SetScrollEnable(true);

		m_blockGroup.blocksRaycasts = true;

		if (onComplete != null)
		{
			onComplete();
		}
	}

	#endregion

	public void SelectMountainView(string zoneid, Action onComplete = null)
	{
		StopAllCoroutines();
		StartCoroutine(CR_SelectMountainFadeIn(zoneid, onComplete));
	}

	IEnumerator CR_SelectMountainFadeIn(string zoneid, Action onComplete = null)
	{
		m_blockGroup.blocksRaycasts = false;

		OnZoneClosed();
		m_ScrollRect_Map.SetScrollEnable(false);
		SubMenuActivated();

		m_TopDisplay.SetActiveState(false);
		m_UIGroupMapMenuButtons.SetActiveState(false);

		MapZoneManager.instance.SelectZone(zoneid, true);

		yield return new WaitForSeconds(2f);

		// The launcher fades in with its tip two seconds in, one second before the rest of the UI
		// comes back.
		m_UIGroupLevelLauncher.SetActiveState(true);
		m_UIGroupLevelLauncher.FadeIn();
		m_UIGroupLevelLauncher.ShowTip();

		yield return new WaitForSeconds(1f);

		m_UIGroupMapMenuButtons.SetActiveState(true);
		m_TopDisplay.SetActiveState(true);
		m_TopDisplay.ShowCredits(true, true);

		SubMenuDeActivated();
		m_ScrollRect_Map.SetScrollEnable(true);

		m_blockGroup.blocksRaycasts = true;

		if (onComplete != null)
		{
			onComplete();
		}
	}

	#region START_VIEW_MOUNTAINS	

	public void StartViewMountains(Action onComplete = null)
	{
		StopAllCoroutines();
		StartCoroutine(CR_ViewMountains(onComplete));
	}

	public void EnterTheSelectZone()
	{
		StopCoroutine(CR_MakeMapUIGoalPopupsHide());
		StartCoroutine(CR_MakeMapUIGoalPopupsHide());
	}

	IEnumerator CR_ViewMountains(Action onComplete)
	{
		m_blockGroup.blocksRaycasts = false;

		OnZoneClosed();
		m_ScrollRect_Map.SetScrollEnable(false);
		SubMenuActivated();

		m_TopDisplay.SetActiveState(false);
		m_UIGroupMapMenuButtons.SetActiveState(false);

		// All zones are shown as completed for the fly-over.
		MapZoneManager.instance.OverrideAllZoneVisuals(ZoneStatus.Completed);

		Transform lastTrans = null;
		float totalLength = 0f;
		// Sums the straight-line distances between consecutive path points. Each segment's share
		// of this total sets its pan time.
		foreach (Transform trans in MapZoneManager.instance.m_TransViewPath)
		{
			if (lastTrans != null)
			{
				totalLength += Vector3.Distance(trans.position, lastTrans.position);
			}
			lastTrans = trans;
		}
		lastTrans = null;

		//set first location without pan so camera always starts at first spot on screen to smoothly transition in
		StartCoroutine(CR_MakeMapMoveToNewLocation(MapZoneManager.instance.m_TransViewPath[0].position, 0));
		yield return null;

		int listSize = MapZoneManager.instance.m_TransViewPath.Length;
		for (int i = 0; i < listSize; ++i)
		{
			Transform trans = MapZoneManager.instance.m_TransViewPath[i];

			if (lastTrans != null)
			{
				float length = Vector3.Distance(trans.position, lastTrans.position);
				// The segment times add up to 2 seconds. For example, segments of 3 and 1 units
				// give a total of 4, so t is 1.5 s and then 0.5 s.
				float t = 2 * length / totalLength;
				if (listSize == 1)
				{
					m_ScrollRect_Map.MoveMap(trans.position, t);
				}
				else if (i == 1)
				{
					// The first segment uses the start easing curve, the last uses the end curve
					// and the others use the middle curve.
					m_ScrollRect_Map.CenterOnItem(trans.position, t, m_PanSpeedStart, m_PanSpeedStart);
				}
				else if (i == listSize - 1)
				{
					m_ScrollRect_Map.CenterOnItem(trans.position, t, m_PanSpeedEnd, m_PanSpeedEnd);
				}
				else
				{
					m_ScrollRect_Map.CenterOnItem(trans.position, t, m_PanSpeedMiddle, m_PanSpeedMiddle);
				}
				// Waiting exactly t keeps the next pan from starting before the current one
				// finishes.
				yield return new WaitForSeconds(t);
			}

			lastTrans = trans;
		}

		MapZoneManager.instance.SelectZone("1001", false);
		m_UIGroupMapMenuButtons.SetActiveState(true);
		m_TopDisplay.SetActiveState(true);
		m_TopDisplay.ShowCredits(true, true);

		SubMenuDeActivated();
		m_ScrollRect_Map.SetScrollEnable(true);

		m_blockGroup.blocksRaycasts = true;

		if (onComplete != null)
		{
			onComplete();
		}
	}

	#endregion

	#endregion

	#region COROUTINES_FOR_MAP_PANS_AND_ZOOM

	/// <summary>
	/// A negative duration selects the standard panning duration. A null target is ignored.
	/// </summary>
	public void MoveMapToObject(MonoBehaviour mono, float duration = -1)
	{
		if (mono != null)
		{
			StartCoroutine(CR_MakeMapMoveToNewLocation(mono.transform.position,
				duration < 0 ? m_PanningTransitionDurationStandard : duration));
		}
	}

	#endregion

	#region event Handler

	#region map stuff

	private void OnZoneSelected(string zoneId)
	{
		if (isScaleWolrd)
		{
			return;
		}
		ZoneData zoneData = P_GameManager.instance.m_GameData.GetZoneData(zoneId);
		// Follows each zone's requireZoneId chain until it reaches one that is neither Locked nor
		// None, then pans there. If the chain reaches a missing zone, nothing moves.
		while (zoneData != null && (zoneData.m_Status == ZoneStatus.Locked || zoneData.m_Status == ZoneStatus.None))
		{
			zoneData = P_GameManager.instance.m_GameData.GetZoneData(zoneData.Config.requireZoneId);
		}

		if (zoneData != null)
		{
			MapZone mapZone = MapZoneManager.instance.GetMapZone(zoneData.m_ZoneId);
			MoveMapToObject(mapZone);
		}

	}

	private void OnZoneOpened(string zoneId)
	{
		if (isScaleWolrd)
		{
			return;
		}
		ZoneData zoneData = P_GameManager.instance.m_GameData.GetZoneData(zoneId);
		// Only unlocked zones can be opened. Locked and None zones return without changing the
		// flag or the scale.
		if (zoneData.m_Status == ZoneStatus.None || zoneData.m_Status == ZoneStatus.Locked)
		{
			return;
		}
		MapZone mapZone = MapZoneManager.instance.GetMapZone(zoneId);
		isScaleWolrd = true;
		float longDimScale = 1.35f;
		// Zooms to 1.35x over 0.8 s. Because the flag is already set, scrolling stays disabled
		// when the scale finishes.
		StartCoroutine(CR_MakeMapScaleToNewScale(new Vector3(longDimScale, longDimScale, longDimScale), 0.8f));
		MoveMapToObject(mapZone);
		m_UIGroupSpawnedUIGoalPopups.SetActiveState(false);
		m_UIGroupSpawnedUIPopups.SetActiveStateWithFade(true, 0.8f);

		foreach (MapZone child in MapZoneManager.instance.m_MapZones)
		{
			// Every other zone is deactivated, and each zone's level markers are switched on.
			child.gameObject.SetActive(child.ZoneID == zoneId);
			child.ShowLevelMarker(true);
		}

		foreach (var kvp in m_SpawnedUIPopups)
		{
			foreach (var popup in kvp.Value)
			{
				// Only the level panels that belong to the opened zone stay active.
				popup.SetActive(kvp.Key == zoneId);
			}
		}
	}


	#endregion

	#region level info portrait close level select popup

	private void HandleEventLoadLevelRequest(string levelId)
	{
		// The coroutine is started by its name with the level id as its single argument.
		StartCoroutine("CR_SkipToEndOfMapUpdateAndLoadLevel", levelId);
	}

	#endregion

	#region dialogue to disable input so help menu click does not correlate

	private void HandleEventDialogueDisplayed()
	{
		SubMenuActivated();
	}

	private void HandleEventDialogueClosedAutomatically()
	{
		SubMenuDeActivated();
	}

	#endregion

	#region map handler ui goal

	IEnumerator CR_MakeMapUIGoalPopupsShow()
	{
		// Hides the goal popups at once, then fades them back in after 0.4 s, once the zoom-out
		// has had time to start.
		m_UIGroupSpawnedUIGoalPopups.SetActiveState(false);
		yield return new WaitForSeconds(0.4f);

		m_UIGroupSpawnedUIGoalPopups.SetActiveStateWithFade(true, 0.8f);
	}

	IEnumerator CR_MakeMapUIGoalPopupsHide()
	{
		yield return new WaitForSeconds(0.4f);

		m_UIGroupSpawnedUIGoalPopups.SetActiveState(false);
	}

	#endregion

	#region rateus
	bool CheckRateUs()
	{
		// Only a last played level id of exactly "100203" opens the rate window.
		if (P_GameManager.instance.m_GameData.m_LastPlayedLevelId == "100203")
		{
			P_Yodo1SDKManager.GetInstance().ShowRateWindow();
			return true;
		}
		return false;
	}
	#endregion

	#region check news
	bool CheckNews()
	{
        if(TutorialManager.Instance != null)
        {
            // If a tutorial manager exists and says news is not allowed, nothing is shown.
            if (!TutorialManager.Instance.IsShowNews())
            {
                return false;
            }
        }

		// Stops at the first Completed or Playable zone whose news has not been shown. It selects
		// that zone, opens the share panel and pans to the zone only when the map is not zoomed.
		// Which zone counts as first depends on the dictionary's enumeration order.
		foreach (ZoneData zoneData in P_GameManager.instance.m_GameData.m_Zones.Values)
		{
			switch (zoneData.m_Status)
			{
				case ZoneStatus.Completed:
				case ZoneStatus.Playable:
				{
					if (!zoneData.m_ShowNews)
					{
						MapZoneManager.instance.SelectZone(zoneData.m_ZoneId, false);
						UIRoot.ShowSubMenu<UIMapScreenSharePanel>(zoneData.Config.id, false);

						if (!isScaleWolrd)
						{
							this.MoveMapToObject(MapZoneManager.instance.GetMapZone(zoneData.m_ZoneId));
						}
						
						return true;
					}

					break;
				}
			}
		}
		
		return false;
	}
	#endregion

	#region submenu

	private void OnSubMenuShown(UIGroupSubMenu subMenu)
	{
		SubMenuActivated();
	}

	private void OnZoneClosed()
	{
		// Does nothing unless a zone is open. It resets the flag before restoring the UI, so
		// SubMenuDeActivated picks the goal-popup layout.
		if (!isScaleWolrd)
		{
			return;
		}
		isScaleWolrd = false;
		SubMenuDeActivated();
		// Scales back to 1x over 0.8 s, then re-enables scrolling, reactivates all zones and hides
		// their level markers.
		StartCoroutine(CR_MakeMapScaleToNewScale(new Vector3(1, 1, 1), 0.8f));
		StartCoroutine(CR_MakeMapUIGoalPopupsShow());

		foreach (MapZone child in MapZoneManager.instance.m_MapZones)
		{
			child.gameObject.SetActive(true);
			child.ShowLevelMarker(false);
		}

		CheckNews();
	}

	private void OnSubMenuCleard()
	{
		SubMenuDeActivated();
	}
	#endregion

	#region menu size changed
	void OnMenuSizeChanged()
	{
		if (m_ScrollRect_Map != null)
		{
			RectTransform rect = m_ScrollRect_Map.m_ScrollTransform;
			// The launcher height minus 230 sets how much the map shrinks. For a launcher 530
			// high, height is 300, so the size delta becomes (0, -300) and the anchor y becomes
			// 150, both tweened over 0.6 s.
			float height = m_UIGroupLevelLauncher.GetHeight();
			height -= 230f;
			float duration = 0.6f;
			rect.DOSizeDelta(new Vector2(0, -height), duration, true);
			rect.DOAnchorPosY(height / 2, duration, true);
		}
	}

	void OnTutorialStepUpdate(int step)
	{
		if (m_ScrollRect_Map != null)
		{
			// The map is hidden while the tutorial step is below 2. From step 2 on, it is
			// reactivated if it is inactive.
			if (step < 2)
			{
				m_ScrollRect_Map.gameObject.SetActive(false);
			}
			else if (!m_ScrollRect_Map.gameObject.activeSelf)
			{
				m_ScrollRect_Map.gameObject.SetActive(true);
			}
		}
	}
	#endregion

    public UIGroup GetSettingButton()
    {
        return m_SettingButton;
    }
	#endregion

	#endregion


}
