/*
 * Tracks what the player does during a level, turns it into mission progress events, and keeps the
 * saved lists of challenge and story missions filled. Game events subscribed in Start, plus static
 * OnEvent* entry points called by gameplay objects, mostly lead to OnPlayerDoAction, which raises
 * GlobalEvents.OnActionEvent unless the player is dead. Challenge missions live in the saved
 * MissionData and are chosen by ChallengeMissionPicker. Empty slots are refilled either at once or
 * through the MissionRefill timer, and rewarded ads can add or replace a mission under their own
 * cooldown timers. No missions are handed out until m_TutorialUnlock is set, and level start, exit
 * and quit reset the per-run counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class P_MissionManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake and read through Instance. The static forwarders do nothing while it
	/// is null.
	/// </summary>
	private static P_MissionManager _instance;

	/// <summary>
	/// Enables the diagnostic Debug logging. Grapple and touch logs also need
	/// m_showGrappleEventLogging.
	/// </summary>
	[SerializeField]
	private bool m_fullLogging;

	[SerializeField]
	private bool m_showGrappleEventLogging;

	[SerializeField]
	private bool m_isDebugMode;

	/// <summary>
	/// Assigned in InitMissionConfigs. GetSelectionRule dereferences it, so OnGameDataLoaded must
	/// have run first.
	/// </summary>
	private MissionConfig m_missionConfig;

	private ChallengeMissionPicker m_challengePicker;

	/// <summary>
	/// True from OnClimbingBegin until level end, quit or the next level start. Update ticks the
	/// clocks only while it is set.
	/// </summary>
	private bool m_isGameRunning;

	private float m_timePassedby;

	private bool m_isEndlessMode;

	/// <summary>
	/// Set when climbing begins in Endless mode, so that Update polls the climb height.
	/// </summary>
	private bool m_isCheckingClimbHeight;

	private float m_currentHeight;

	/// <summary>
	/// Highest height reported so far this run. It is zeroed at level start, so EndlessClimbUp
	/// counts only new gains.
	/// </summary>
	private float m_maxHeight;

	private MissionSelectionRuleConfig m_pickupRule;

	private LevelConfigItem m_curLevelConfig;

	/// <summary>
	/// Incremented at each level start and set back to zero on level end, quit or completion exit.
	/// </summary>
	private int m_retryGameCount;

	/// <summary>
	/// Waterfalls already counted this run, so each raises its actions once. Cleared by
	/// CleanAllUnCompleteMissionCounts.
	/// </summary>
	private List<Waterfall> m_listWaterFall = new List<Waterfall>();

	/// <summary>
	/// Lava patches already counted for a falling pass this run. Cleared together with the
	/// waterfall list.
	/// </summary>
	private List<LavaPatch> m_listLavaPatch = new List<LavaPatch>();

	/// <summary>
	/// Set on death and cleared on level start. While it is true, OnPlayerDoAction drops every
	/// action routed through it.
	/// </summary>
	private bool m_isPlayerDead;

	private MissionHud m_missionHud;

	/// <summary>
	/// Gate for handing out missions. Refill, reload, top-up and list refresh do nothing until the
	/// tutorial reports mountain missions unlocked.
	/// </summary>
	private bool m_TutorialUnlock;

	/// <summary>
	/// Time accumulated since the last Time action event. Update flushes it once it passes 0.1
	/// seconds.
	/// </summary>
	private float m_timeAddition;

	public static string m_testMissionID = "0";

	private PlayerController m_player;

	/// <summary>
	/// Component on the player object that tracks falling, dizzy, lava and explosion state. It is
	/// found or added lazily.
	/// </summary>
	private MissionPlayerWatcher m_playerWatcher;

	/// <summary>
	/// Dynamic objects already touched this run, so each grants its grab actions once. Cleared at
	/// level start.
	/// </summary>
	private List<DynamicObject> m_TouchedDynamicObject = new List<DynamicObject>();

	public static P_MissionManager Instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Returns false, so the ad checks below depend only on ad availability and the live-ops
	/// switches.
	/// </summary>
	public static bool IsDebugMode
	{
		get
		{
			return false;
		}
	}

	public static bool IsReplaceAdsEnabled
	{
		get
		{
			return (P_AdManager.AreRewardedAdsAvailable && LiveOpsManager.AdMissionReplaceSwitch) || IsDebugMode;
		}
	}

	public static bool IsReloadAdsEnabled
	{
		get
		{
			return (P_AdManager.AreRewardedAdsAvailable && LiveOpsManager.AdMissionReloadSwitch) || IsDebugMode;
		}
	}

	/// <summary>
	/// A mission can be skipped when replacement ads are enabled and the replace cooldown timer is
	/// not running.
	/// </summary>
	public static bool IsSkipAvailable
	{
		get
		{
			return IsDebugMode || (IsReplaceAdsEnabled && !P_TimerManager.IsTimerRunning(TimerType.MissionReplace));
		}
	}

	/// <summary>
	/// Counts zones whose status is Playable or Completed, and returns 0 when game data has not
	/// loaded. The count drives the choice of selection rule.
	/// </summary>
	private int UnlockedZoneCount
	{
		get
		{
			if (P_GameManager.instance.m_GameData != null)
			{
				int count = 0;
				foreach (ZoneData value in P_GameManager.instance.m_GameData.m_Zones.Values)
				{
					switch (value.m_Status)
					{
					case ZoneStatus.Playable:
					case ZoneStatus.Completed:
						count++;
						break;
					}
				}
				return count;
			}
			return 0;
		}
	}

	/// <summary>
	/// Keeps the first instance as the singleton, and a later duplicate destroys its own
	/// GameObject. Unity defers Destroy to the end of the frame, so the field resets below still
	/// run on the duplicate.
	/// </summary>
	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		m_isEndlessMode = false;
		m_retryGameCount = 0;
	}

	/// <summary>
	/// Every subscription here is removed one for one in OnDestroy. A handler added here needs its
	/// matching removal there, or the static events will keep calling a destroyed manager.
	/// </summary>
	private void Start()
	{
		P_GameManager.OnGameDataInitialised += OnGameDataLoaded;
		GlobalEvents.OnEnteringMainMenu += OnEnteringMainMenu;
		LevelManager.OnLevelLoaded += OnLevelLoaded;
		GlobalEvents.OnPlayerStartingLevel += OnLevelStart;
		GlobalEvents.OnStartedClimbingMountain += OnClimbingBegin;
		GlobalEvents.OnPlayerKilled += OnEventPlayerKilled;
		GlobalEvents.OnPickupCollected += OnEventPickupCollected;
		LevelEnd.OnReachingEndMarker += OnLevelEnd;
		GlobalEvents.OnLevelExitFromPauseMenu += OnLevelQuit;
		GlobalEvents.OnLevelExitFromCompletion += OnLevelCompleteAndExit;
		PlayerController.OnPlayerInjuryCollision += OnPlayerGetCollision;
		GrappleHook.OnGrappleLaunchedOut += OnGrappleLaunchedOut;
		GrappleHook.OnGrappleConnectedToTarget += OnGrappleConnectedToTarget;
		GrappleHook.OnGrappleReturnedToPlayer += OnGrappleReturnedToPlayer;
		GlobalEvents.OnLevelUnlocked += OnLevelUnlocked;
		GlobalEvents.OnMissionStatusChange += OnMissionStatusChange;
		GlobalEvents.OnTutorialStepUpdate += OnTutorialStepUpdate;
		m_TutorialUnlock = false;
		m_isGameRunning = false;
		m_isCheckingClimbHeight = false;
	}

	private void OnEnable()
	{
	}

	private void OnDestroy()
	{
		P_GameManager.OnGameDataInitialised -= OnGameDataLoaded;
		GlobalEvents.OnEnteringMainMenu -= OnEnteringMainMenu;
		LevelManager.OnLevelLoaded -= OnLevelLoaded;
		GlobalEvents.OnStartedClimbingMountain -= OnClimbingBegin;
		GlobalEvents.OnPlayerStartingLevel -= OnLevelStart;
		GlobalEvents.OnPlayerKilled -= OnEventPlayerKilled;
		GlobalEvents.OnPickupCollected -= OnEventPickupCollected;
		LevelEnd.OnReachingEndMarker -= OnLevelEnd;
		GlobalEvents.OnLevelExitFromPauseMenu -= OnLevelQuit;
		GlobalEvents.OnLevelExitFromCompletion -= OnLevelCompleteAndExit;
		PlayerController.OnPlayerInjuryCollision -= OnPlayerGetCollision;
		GrappleHook.OnGrappleLaunchedOut -= OnGrappleLaunchedOut;
		GrappleHook.OnGrappleConnectedToTarget -= OnGrappleConnectedToTarget;
		GrappleHook.OnGrappleReturnedToPlayer -= OnGrappleReturnedToPlayer;
		GlobalEvents.OnLevelUnlocked -= OnLevelUnlocked;
		GlobalEvents.OnMissionStatusChange -= OnMissionStatusChange;
		GlobalEvents.OnTutorialStepUpdate -= OnTutorialStepUpdate;
	}

	/// <summary>
	/// Groups frame time into Time action events of just over 0.1 seconds instead of sending one
	/// per frame. Example: at 60 fps each frame adds about 0.0167, so the seventh frame reaches
	/// about 0.117. That amount is sent as one event and the accumulator returns to 0.
	/// </summary>
	private void Update()
	{
		if (m_isGameRunning)
		{
			m_timePassedby += Time.deltaTime;
			m_timeAddition += Time.deltaTime;
			if (m_timeAddition > 0.1f)
			{
				GlobalEvents.OnActionEvent(ActionType.Time, m_timeAddition);
				// Endless height is polled at the same 0.1-second rate, not every frame.
				if (m_isCheckingClimbHeight)
				{
					OnCheckEndlessHeight();
				}
				m_timeAddition = 0f;
			}
		}
	}

	/// <summary>
	/// Returns null when the game manager or its data is not ready. Callers that skip this check,
	/// such as GetStoryMission, need the data already loaded.
	/// </summary>
	public static MissionData GetMissionData()
	{
		if (P_GameManager.instance == null)
		{
			return null;
		}
		if (P_GameManager.instance.m_GameData == null)
		{
			return null;
		}
		return P_GameManager.instance.m_GameData.m_MissionData;
	}

	/// <summary>
	/// Takes the first rule, in list order, whose finishedZoneCount is at least the unlocked zone
	/// count. Example: with rules for counts 1, 3 and 5 and 2 unlocked zones, the rule with 3 is
	/// chosen. With no match the first rule is used and a log line is written.
	/// </summary>
	private void InitMissionConfigs()
	{
		m_missionConfig = Global.MissionConfig;
		int unlockedZoneCount = UnlockedZoneCount;
		foreach (MissionSelectionRuleConfig selectionRule in m_missionConfig.selectionRules)
		{
			if (unlockedZoneCount <= selectionRule.finishedZoneCount)
			{
				m_pickupRule = selectionRule;
				break;
			}
		}
		if (m_pickupRule == null)
		{
			m_pickupRule = m_missionConfig.selectionRules[0];
			Debug.LogFormat(">>>>> Can't find selection rules for unlock zone count: " + unlockedZoneCount);
		}
	}

	/// <summary>
	/// Runs when saved game data is initialised, and again from OnLevelStart if no challenge list
	/// exists. After setting up config and picker, it returns early while the tutorial gate is
	/// closed. Existing active challenges are kept and only topped up through CheckMissionCD.
	/// Otherwise a fresh set of activeChallengeCount missions replaces the list, per-run counts are
	/// cleared and listeners are told the list changed.
	/// </summary>
	private void OnGameDataLoaded()
	{
		if (m_fullLogging)
		{
			Debug.Log("<color=orange>===== LoadMissionsFromData =====</color>");
		}
		InitMissionConfigs();
		m_challengePicker = ChallengeMissionPicker.Instance;
		int activeChallengeCount = Global.MissionConfig.activeChallengeCount;
		m_TutorialUnlock = (TutorialManager.Instance != null && TutorialManager.Instance.IsMountainMissionUnlock());
		if (!m_TutorialUnlock)
		{
			return;
		}
		MissionData missionData = GetMissionData();
		if (missionData != null)
		{
			if (m_fullLogging)
			{
				Debug.LogFormat("<color=white>------ Has Challenge Data: {0}------</color>", missionData.HasActiveChallengeMission);
			}
			if (missionData.HasActiveChallengeMission)
			{
				CheckMissionCD();
				return;
			}
		}
		if (missionData == null)
		{
			return;
		}
		// This replaces the whole challenge list, and no save request is made here.
		missionData.m_ChallengeMission = m_challengePicker.PickupMission(activeChallengeCount);
		if (m_fullLogging)
		{
			foreach (UserMissionItem item in missionData.m_ChallengeMission)
			{
				Debug.LogFormat(">>> Mission: {0}", item.GetRuntimeInfo());
			}
		}
		CleanAllUnCompleteMissionCounts(true);
		GlobalEvents.OnMissionListUpdate();
	}

	/// <summary>
	/// Returns the zone's saved story missions, first creating the saved list if it is absent;
	/// missionData must not be null. When fewer than activeStoryCount match, every configured story
	/// mission for the zone that is not yet listed is added as an Easy item, both to the result and
	/// to the saved list. Example: activeStoryCount 2, four configured for the zone and one saved,
	/// so the other three are added and four are returned.
	/// </summary>
	public static List<UserMissionItem> GetStoryMission(string zoneId)
	{
		MissionData missionData = GetMissionData();
		if (missionData.m_StoryMission == null)
		{
			missionData.m_StoryMission = new List<UserMissionItem>();
		}
		List<UserMissionItem> list = new List<UserMissionItem>();
		foreach (UserMissionItem item in missionData.m_StoryMission)
		{
			if (item.Config.matchZoneId == zoneId)
			{
				list.Add(item);
			}
		}
		if (list.Count < Global.MissionConfig.activeStoryCount)
		{
			foreach (MissionConfigItem storyMission in Global.MissionConfig.StoryMissions)
			{
				if (storyMission.matchZoneId == zoneId)
				{
					bool alreadyListed = false;
					foreach (UserMissionItem item2 in list)
					{
						if (item2.id == storyMission.id)
						{
							alreadyListed = true;
							break;
						}
					}
					if (!alreadyListed)
					{
						UserMissionItem userMissionItem = new UserMissionItem(storyMission);
						userMissionItem.DifficultyLevel = MissionDifficultyLevel.Easy;
						missionData.m_StoryMission.Add(userMissionItem);
						list.Add(userMissionItem);
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Walks backwards so that removing an entry does not skip the next index. Completed and
	/// Balanced missions are removed from the returned list only, not from the saved data.
	/// </summary>
	public static List<UserMissionItem> GetUncompleteStoryMission(string zoneId)
	{
		List<UserMissionItem> list = GetStoryMission(zoneId);
		for (int i = list.Count - 1; i >= 0; i--)
		{
			switch (list[i].Status)
			{
			case MissionStatus.Completed:
			case MissionStatus.Balanced:
				list.Remove(list[i]);
				break;
			}
		}
		return list;
	}

	/// <summary>
	/// Chooses the rule with the largest finishedZoneCount that does not exceed the unlocked zone
	/// count; on equal counts the earlier rule wins. Example: counts 1, 3 and 5 with 4 unlocked
	/// zones give the rule with 3. If every rule needs more zones, the first rule is returned.
	/// </summary>
	public MissionSelectionRuleConfig GetSelectionRule()
	{
		MissionSelectionRuleConfig missionSelectionRuleConfig = null;
		int unlockedZoneCount = UnlockedZoneCount;
		foreach (MissionSelectionRuleConfig selectionRule in m_missionConfig.selectionRules)
		{
			if (unlockedZoneCount >= selectionRule.finishedZoneCount && (missionSelectionRuleConfig == null || missionSelectionRuleConfig.finishedZoneCount < selectionRule.finishedZoneCount))
			{
				missionSelectionRuleConfig = selectionRule;
			}
		}
		if (missionSelectionRuleConfig == null)
		{
			return m_missionConfig.selectionRules[0];
		}
		return missionSelectionRuleConfig;
	}

	/// <summary>
	/// Linear search of the current challenges by exact id. Returns null when nothing matches or no
	/// data is loaded.
	/// </summary>
	private UserMissionItem FindChallengeById(string id)
	{
		List<UserMissionItem> currentChallengeMissions = GetCurrentChallengeMissions();
		if (currentChallengeMissions != null)
		{
			foreach (UserMissionItem item in currentChallengeMissions)
			{
				if (item.id.Equals(id))
				{
					return item;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Caches the level config for the loaded scene. It stays null if the scene id is not in the
	/// level config, and pickup handling then skips the Endless-only action.
	/// </summary>
	public void OnLevelLoaded()
	{
		string currentSceneId = Util.GetCurrentSceneId();
		m_curLevelConfig = Global.LevelConfig.GetLevelById(currentSceneId);
		if (m_curLevelConfig == null && m_fullLogging)
		{
			Debug.LogFormat("<color=red>>>> Can't find level by name:{0}...</color>", currentSceneId);
		}
	}

	/// <summary>
	/// Brings the mission timers up to date on entering the menu. Completed timers are handled now,
	/// and running ones get OnTimerComplete attached for when they finish. For refill, the number
	/// of completions is read before the first OnTimerComplete resets the timer, and the extra
	/// fills are capped by the free slots left after that first fill. Example: 3 slots, empty list
	/// and 4 completions: the first call fills one, then min(3 - 1, 4 - 1) = 2 more fill the rest.
	/// </summary>
	private void CheckTimerStatus()
	{
		if (P_TimerManager.IsTimerCompleted(TimerType.MissionRefill))
		{
			int timerCompletedTimes = P_TimerManager.GetTimerCompletedTimes(TimerType.MissionRefill);
			OnTimerComplete(TimerType.MissionRefill.ToString());
			List<UserMissionItem> currentChallengeMissions = GetCurrentChallengeMissions();
			timerCompletedTimes = Mathf.Min(Global.MissionConfig.activeChallengeCount - ((currentChallengeMissions != null) ? currentChallengeMissions.Count : 0), timerCompletedTimes - 1);
			for (int i = 0; i < timerCompletedTimes; i++)
			{
				OnTimerComplete(TimerType.MissionRefill.ToString());
			}
		}
		else if (P_TimerManager.IsTimerRunning(TimerType.MissionRefill))
		{
			P_TimerManager.SetOnTimerComplete(TimerType.MissionRefill, OnTimerComplete);
		}
		if (P_TimerManager.IsTimerCompleted(TimerType.MissionReplace))
		{
			OnTimerComplete(TimerType.MissionReplace.ToString());
		}
		else if (P_TimerManager.IsTimerRunning(TimerType.MissionReplace))
		{
			P_TimerManager.SetOnTimerComplete(TimerType.MissionReplace, OnTimerComplete);
		}
		if (P_TimerManager.IsTimerCompleted(TimerType.MissionReload))
		{
			OnTimerComplete(TimerType.MissionReload.ToString());
		}
		else if (P_TimerManager.IsTimerRunning(TimerType.MissionReload))
		{
			P_TimerManager.SetOnTimerComplete(TimerType.MissionReload, OnTimerComplete);
		}
	}

	/// <summary>
	/// Returns true whenever the challenge list has free slots, and false when it is full or
	/// missing or the tutorial gate is closed. Until level 100203 is completed, the slots are
	/// filled at once and saved. After that a MissionRefill timer is started instead, if none is
	/// running, and slots come back one per timer completion.
	/// </summary>
	public bool CheckMissionCD()
	{
		if (!m_TutorialUnlock)
		{
			return false;
		}
		List<UserMissionItem> currentChallengeMissions = GetCurrentChallengeMissions();
		if (currentChallengeMissions != null && currentChallengeMissions.Count < Global.MissionConfig.activeChallengeCount)
		{
			LevelData levelData = P_GameManager.GetLevelData("100203");
			if (levelData == null || levelData.m_Status != LevelStatus.Completed)
			{
				List<UserMissionItem> collection = m_challengePicker.PickupMission(Global.MissionConfig.activeChallengeCount - currentChallengeMissions.Count);
				currentChallengeMissions.AddRange(collection);
				P_GameManager.instance.SaveAllDataRequest();
				GlobalEvents.OnMissionListUpdate();
			}
			else if (!P_TimerManager.IsTimerRunning(TimerType.MissionRefill))
			{
				P_TimerManager.StartTimer(TimerType.MissionRefill, OnTimerComplete);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each timer is identified by its enum name as a string. A refill that adds a mission raises
	/// the list update on the next frame from FillOneMissionItem, so the update here only covers a
	/// failed fill.
	/// </summary>
	private void OnTimerComplete(string timerType)
	{
		if (timerType == TimerType.MissionRefill.ToString())
		{
			P_TimerManager.ResetTimer(TimerType.MissionRefill);
			if (!FillOneMissionItem())
			{
				GlobalEvents.OnMissionListUpdate();
			}
		}
		else if (timerType == TimerType.MissionReplace.ToString())
		{
			// Ending the replace cooldown changes IsSkipAvailable, so listeners are notified.
			P_TimerManager.ResetTimer(TimerType.MissionReplace);
			GlobalEvents.OnMissionListUpdate();
		}
		else if (timerType == TimerType.MissionReload.ToString())
		{
			// The reload cooldown only needs resetting; nothing is filled or announced.
			P_TimerManager.ResetTimer(TimerType.MissionReload);
		}
	}

	/// <summary>
	/// Adds one picked challenge if a slot is free. It appends when index is negative or past the
	/// end, and otherwise inserts at index so that a replacement keeps its position. Returns true
	/// only when a mission was added. The follow-up CheckMissionCD runs on the next frame and may
	/// start the next refill timer or fill the remaining slots.
	/// </summary>
	public bool FillOneMissionItem(int index = -1)
	{
		if (!m_TutorialUnlock)
		{
			return false;
		}
		MissionData missionData = GetMissionData();
		if (missionData == null)
		{
			return false;
		}
		if (missionData.m_ChallengeMission == null)
		{
			missionData.m_ChallengeMission = new List<UserMissionItem>();
		}
		if (missionData.m_ChallengeMission.Count < Global.MissionConfig.activeChallengeCount)
		{
			List<UserMissionItem> list = m_challengePicker.PickupMission(1);
			if (list.Count > 0)
			{
				if (index < 0 || index >= missionData.m_ChallengeMission.Count)
				{
					missionData.m_ChallengeMission.Add(list[0]);
				}
				else
				{
					missionData.m_ChallengeMission.Insert(index, list[0]);
				}
				P_GameManager.instance.SaveAllDataRequest();
				UIRoot.CallAtNextFrame(delegate
				{
					CheckMissionCD();
					GlobalEvents.OnMissionListUpdate();
				}, null);
				return true;
			}
		}
		else if (m_fullLogging)
		{
			Debug.LogFormat("<color=yellow>>>> All mission has been filled: {0}</color>", missionData.m_ChallengeMission.Count);
		}
		return false;
	}

	/// <summary>
	/// Returns true as soon as an ad is requested, not when a mission arrives; the result comes
	/// later in the callback. It refuses when the list is full while the reload cooldown runs, or
	/// when reload ads are disabled. onSuccess is called only if the ad finished and a mission was
	/// added, and any other outcome just refreshes listeners.
	/// </summary>
	public bool ReloadMission(Action onSuccess = null)
	{
		if (GetCurrentChallengeMissions().Count >= Global.MissionConfig.activeChallengeCount && P_TimerManager.IsTimerRunning(TimerType.MissionReload))
		{
			return false;
		}
		if (!IsReloadAdsEnabled)
		{
			return false;
		}
		P_AnalyticsManager.instance.CustomEvent("AdsForGetNewMission");
		P_AdManager.instance.AttemptToPlayAd(delegate(AdResult result)
		{
			if (result == AdResult.Finished)
			{
				P_AnalyticsManager.instance.CustomEvent("AdsForGetNewMissionSuccess");
				if (OnAdsReloadMission())
				{
					if (onSuccess != null)
					{
						onSuccess();
					}
					return;
				}
			}
			GlobalEvents.OnMissionListUpdate();
		}, AdType.MissionGet);
		return true;
	}

	/// <summary>
	/// A successful fill after an ad resets the refill timer and starts the reload cooldown.
	/// </summary>
	private bool OnAdsReloadMission()
	{
		if (FillOneMissionItem())
		{
			P_TimerManager.ResetTimer(TimerType.MissionRefill);
			P_TimerManager.StartTimer(TimerType.MissionReload, OnTimerComplete);
			return true;
		}
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=#FF6040>>>> Ads is not available!!!</color>");
		}
		return false;
	}

	/// <summary>
	/// As with ReloadMission, true means an ad was requested. It refuses for a null item or while
	/// the replace cooldown is running.
	/// </summary>
	public bool ReplaceMission(UserMissionItem curItem)
	{
		if (curItem == null || P_TimerManager.IsTimerRunning(TimerType.MissionReplace))
		{
			return false;
		}
		if (!IsReplaceAdsEnabled)
		{
			return false;
		}
		P_AnalyticsManager.instance.CustomEvent("AdsForChangeMission");
		P_AdManager.instance.AttemptToPlayAd(delegate(AdResult result)
		{
			if (result == AdResult.Finished)
			{
				P_AnalyticsManager.instance.CustomEvent("AdsForChangeMissionSuccess");
				if (OnAdsReplaceMission(curItem))
				{
					return;
				}
			}
			GlobalEvents.OnMissionListUpdate();
		}, AdType.MissionRefresh);
		return true;
	}

	/// <summary>
	/// The new mission goes in at the removed item's index, so slot order is kept. Example:
	/// replacing B at index 1 in [A, B, C] gives [A, C], then [A, N, C]. The old item's action type
	/// is recorded in m_LastCompleteActionTypes before it is disposed. The cooldown starts only
	/// when the fill succeeds; if the fill fails, the old item stays removed.
	/// </summary>
	private bool OnAdsReplaceMission(UserMissionItem curItem)
	{
		MissionData missionData = GetMissionData();
		int index = missionData.m_ChallengeMission.IndexOf(curItem);
		if (index < 0)
		{
			Debug.LogWarning("Could find mission " + curItem.id + ", replace failed");
			return false;
		}
		missionData.m_LastCompleteActionTypes.Add(curItem.ActionType);
		curItem.Dispose();
		missionData.m_ChallengeMission.Remove(curItem);
		if (FillOneMissionItem(index))
		{
			P_TimerManager.StartTimer(TimerType.MissionReplace, OnTimerComplete);
			return true;
		}
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=#FF6040>>>> Ads is not available!!!</color>");
		}
		return false;
	}

	public static List<UserMissionItem> GetCurrentChallengeMissions()
	{
		MissionData missionData = GetMissionData();
		if (missionData != null)
		{
			return missionData.m_ChallengeMission;
		}
		return null;
	}

	public static List<UserMissionItem> GetAllStoryMissions()
	{
		MissionData missionData = GetMissionData();
		if (missionData != null)
		{
			return missionData.m_StoryMission;
		}
		return null;
	}

	/// <summary>
	/// Touching background snow or hard ice raises no mission action.
	/// </summary>
	public static void OnEventTouchBackgroundSnow()
	{
	}

	public static void OnEventTouchHardIce()
	{
	}

	/// <summary>
	/// These static entry points let gameplay objects report events without holding a reference.
	/// Each forwards to the instance and does nothing while no manager exists.
	/// </summary>
	public static void OnEventTouchDynamicObject(DynamicObject target)
	{
		if (Instance != null)
		{
			Instance.OnTouchDynamicObject(target);
		}
	}

	public static void OnEventCaughtByMountainCat()
	{
		if (Instance != null)
		{
			Instance.CaughtByMountaincat();
		}
	}

	public static void OnEventEscapedFromMountainCat()
	{
		if (Instance != null)
		{
			Instance.EscapedFromMountaincat();
		}
	}

	public static void OnEventKickedByGoat()
	{
		if (Instance != null)
		{
			Instance.OnKickedByGoat();
		}
	}

	public static void OnEventGoatBeenKicked()
	{
		if (Instance != null)
		{
			Instance.OnGoatBeenKicked();
		}
	}

	public static void OnEventEnterLava(LavaPatch lavaPatch)
	{
		if (Instance != null)
		{
			Instance.OnPlayerEnterLava(lavaPatch);
		}
	}

	public static void OnEventLeaveLave(LavaPatch lavaPatch)
	{
		if (Instance != null)
		{
			Instance.OnPlayerExitLava(lavaPatch);
		}
	}

	public static void OnEventEnterWaterfall(Waterfall waterfall)
	{
		if (Instance != null)
		{
			Instance.OnTouchWaterfall(waterfall);
		}
	}

	public static void OnEventAdResurrect()
	{
		if (Instance != null)
		{
			Instance.OnResurrectByAD();
		}
	}

	public static void OnEventDisasterBegin()
	{
		if (Instance != null)
		{
			Instance.OnLevelDisasterStart();
		}
	}

	public static void OnEventDisasterEnd()
	{
		if (Instance != null)
		{
			Instance.OnLevelDisasterEnd();
		}
	}

	/// <summary>
	/// Also subscribed directly to GlobalEvents.OnPlayerKilled in Start.
	/// </summary>
	public static void OnEventPlayerKilled(CauseOfDeath cause)
	{
		if (Instance != null)
		{
			Instance.OnPlayerKilledWithCause(cause);
		}
	}

	public static void OnEventPlayerBeingBiteByOtherAnimal()
	{
		if (Instance != null)
		{
			Instance.PlayerBitedByAnotherAnimal();
		}
	}

	public static void OnEventMountainCatLeapAndMiss()
	{
		if (Instance != null)
		{
			Instance.OnMountainCatMiss();
		}
	}

	public static void OnEventExplosiveHitPalyer()
	{
		if (Instance != null)
		{
			Instance.OnExplosiveHit();
		}
	}

	public static void OnEventGoatKilledByCrush()
	{
		if (Instance != null)
		{
			Instance.OnGoatKillByRock();
		}
	}

	/// <summary>
	/// Each object grants its actions once per run, because touched objects are remembered until
	/// the next level start. Null targets are ignored.
	/// </summary>
	private void OnTouchDynamicObject(DynamicObject target)
	{
		if (!(target == null) && !m_TouchedDynamicObject.Contains(target))
		{
			m_TouchedDynamicObject.Add(target);
			if (target is CollapsingPanel)
			{
				if (m_fullLogging && m_showGrappleEventLogging)
				{
					Debug.Log("<color=white>>>>>>>>>>>> Touch CollapsingPanel....</color>");
				}
				// A collapsing panel counts for both the plain grab action and the sequential grab
				// action.
				OnPlayerDoAction(ActionType.GrabCollapsingSnow, target.gameObject);
				OnPlayerDoAction(ActionType.GrabCollapsingSnowSequent, target.gameObject);
				if (m_isEndlessMode)
				{
					OnPlayerDoAction(ActionType.EndlessTouchCollapsingSnow, target.gameObject);
					// This call relies on the watcher created at level start.
					m_playerWatcher.StopEndlessHelp();
				}
			}
			else if (target is Collapser)
			{
				Collapser collapser = (Collapser)target;
				// The PolyMesh may sit on the collapser or on its parent. Its config name decides
				// the action, and any other name raises nothing.
				PolyMesh polyMesh = collapser.GetComponent<PolyMesh>();
				if (polyMesh == null && collapser.transform.parent != null)
				{
					polyMesh = collapser.transform.parent.GetComponent<PolyMesh>();
				}
				if (polyMesh != null)
				{
					switch (polyMesh.m_MeshConfigName)
					{
					case "CollapsingGrappleableBlock":
						OnPlayerDoAction(ActionType.GrabRock, target.gameObject);
						break;
					case "CollapsingStalactite":
						OnPlayerDoAction(ActionType.GrabStalactite, target.gameObject);
						break;
					}
				}
				else if (m_fullLogging && m_showGrappleEventLogging)
				{
					Debug.LogFormat("<color=yellow>>>>> Can't find PolyMesh from Collapser: {0} </color>", target.name);
				}
			}
			else if (target is Animal)
			{
				// Only goats and mountain cats raise grab actions. Grabbing a goat also tells the
				// watcher that a hook with a goat has started.
				if (target.GetComponent<Goat>() != null)
				{
					OnPlayerDoAction(ActionType.GrabGoat, target.gameObject);
					if (m_playerWatcher != null)
					{
						m_playerWatcher.StartHookWithGoat();
					}
				}
				else if (target.GetComponent<MountainCat>() != null)
				{
					OnPlayerDoAction(ActionType.GrabMountaincat, target.gameObject);
				}
			}
			else if (m_fullLogging && m_showGrappleEventLogging)
			{
				Debug.LogFormat(">>>> Touch other DynamicObject: {0}", target.name);
			}
		}
	}

	/// <summary>
	/// Central point for mission actions: each one raises OnActionEvent with amount 1 unless the
	/// player is dead. The zero value of ActionType is skipped, and the HUD receives the object
	/// only when a target is given.
	/// </summary>
	private void OnPlayerDoAction(ActionType type, GameObject target = null)
	{
		if (!m_isPlayerDead)
		{
			if (m_fullLogging)
			{
				Debug.LogFormat("<color=orange>>>>>>>>>>>> OnPlayerAction: <color=white>{0}</color></color>", type.ToString());
			}
			if (type != 0)
			{
				if (target != null && m_missionHud != null)
				{
					m_missionHud.PushActionObject(type, target);
				}
				GlobalEvents.OnActionEvent(type, 1f);
			}
		}
	}

	/// <summary>
	/// Survivor pickups raise the rescue action, plus the VIP action for a VIP member and the group
	/// action once the member's group is fully collected. Other pickups count as items, with extra
	/// actions in Endless levels and while falling.
	/// </summary>
	private void OnEventPickupCollected(InGamePickup pickup)
	{
		if (pickup != null)
		{
			if (pickup.vo.IsMember)
			{
				OnPlayerDoAction(ActionType.RescueSurvivor);
				if (pickup.vo.IsVIPMember)
				{
					OnPlayerDoAction(ActionType.RescueVIP);
				}
				MemberConfigItem memberInfo = Global.GetMemberInfo(pickup.vo.id);
				if (memberInfo != null && P_CollectionManager.IsMemberGroupCollected(memberInfo.m_group_id))
				{
					OnPlayerDoAction(ActionType.RescueSurvivorGroup);
				}
			}
			else
			{
				OnPlayerDoAction(ActionType.CollectItem);
				if (m_curLevelConfig != null && m_curLevelConfig.leveltype == LevelType.Endless)
				{
					OnPlayerDoAction(ActionType.EndlessCollectItem);
				}
				if (m_playerWatcher != null && m_playerWatcher.IsFalling)
				{
					OnPlayerDoAction(ActionType.FallingTouchItem);
				}
			}
		}
	}

	/// <summary>
	/// Runs each time a level starts, including restarts, and the game clock waits for
	/// OnClimbingBegin. Per-run state is reset here. Mission progress is cleared too, unless the
	/// level manager reports that a recovery was used for this reset, so progress survives a
	/// recovery.
	/// </summary>
	private void OnLevelStart()
	{
		m_isGameRunning = false;
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=cyan>=== Mission Event [OnPlayerStartingLevel] === </color>");
		}
		if (GetCurrentChallengeMissions() == null)
		{
			Debug.LogFormat("<color=red>===== Level start with no Challenge =====</color>");
			// Loading from data here covers a level started before any challenge list existed.
			OnGameDataLoaded();
		}
		m_missionHud = MissionHud.Setup();
		m_retryGameCount++;
		m_isPlayerDead = false;
		if (m_playerWatcher == null)
		{
			CreatePlayerWatcher();
		}
		m_playerWatcher.ResetWatcher();
		m_currentHeight = 0f;
		m_maxHeight = 0f;
		m_TouchedDynamicObject.Clear();
		if (!LevelManager.instance.m_RecoveryUsedLastTimePlayerReset)
		{
			CleanAllUnCompleteMissionCounts(true);
		}
	}

	/// <summary>
	/// Equipped gadgets are counted once per climb and reported together as a single UseGadget
	/// event, with the count as the amount.
	/// </summary>
	private void OnClimbingBegin()
	{
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=cyan>=== Mission Event [OnClimbingBegin] === </color>");
		}
		m_isGameRunning = true;
		m_isEndlessMode = LevelManager.instance.m_GameMode == GameMode.Endless;
		if (m_isEndlessMode)
		{
			m_isCheckingClimbHeight = true;
		}
		int equippedCount = 0;
		foreach (UserGadget gadget in P_GadgetManager.GetAllUserGadgets())
		{
			if (gadget.Equiped)
			{
				equippedCount++;
			}
		}
		if (equippedCount > 0)
		{
			GlobalEvents.OnActionEvent(ActionType.UseGadget, equippedCount);
		}
	}

	/// <summary>
	/// Stops the clock and announces the end marker, then sets the retry count back to zero.
	/// </summary>
	private void OnLevelEnd(Vector3 levelEndMarkerPos)
	{
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=cyan>=== Mission Event [OnEventReachingEndMarker] === </color>");
		}
		m_isGameRunning = false;
		if (m_fullLogging)
		{
			Debug.LogFormat(">>>>>>>>>>>>>>>> Single level play time: [<color=#00ff00>{0}</color>]", (int)m_timePassedby);
		}
		GlobalEvents.OnPlayerReachEndMark();
		m_retryGameCount = 0;
	}

	private void OnLevelCompleteAndExit()
	{
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=cyan>=== Mission Event [OnLevelEndOver] === </color>");
		}
		// Passes false, unlike level start and quit, so CleanUncompletedValue is told not to clear
		// temporary accumulative values.
		CleanAllUnCompleteMissionCounts(false);
		m_retryGameCount = 0;
	}

	/// <summary>
	/// Clears this run's waterfall and lava sets and asks each challenge and story mission to drop
	/// its uncompleted progress. Story missions are reached only when the challenge list exists.
	/// </summary>
	private void CleanAllUnCompleteMissionCounts(bool clearTempAccumulative)
	{
		m_listWaterFall.Clear();
		m_listLavaPatch.Clear();
		List<UserMissionItem> currentChallengeMissions = GetCurrentChallengeMissions();
		if (currentChallengeMissions != null)
		{
			foreach (UserMissionItem item in currentChallengeMissions)
			{
				item.CleanUncompletedValue(clearTempAccumulative);
			}
			currentChallengeMissions = GetAllStoryMissions();
			if (currentChallengeMissions != null)
			{
				foreach (UserMissionItem item2 in currentChallengeMissions)
				{
					item2.CleanUncompletedValue(clearTempAccumulative);
				}
			}
		}
	}

	private void OnResurrectByAD()
	{
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=yellow>>>>>>>> Player Resurrect</color>");
		}
		GlobalEvents.OnPlayerResurrectByAD();
	}

	/// <summary>
	/// Adds each Completed challenge's reward coins to the saved credits and balances it. A save is
	/// requested even when nothing changed.
	/// </summary>
	public void CheckBalance()
	{
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=cyan>--------- GameEndTotalBalance Start------------</color>");
		}
		List<UserMissionItem> currentChallengeMissions = GetCurrentChallengeMissions();
		if (currentChallengeMissions != null)
		{
			foreach (UserMissionItem item in currentChallengeMissions)
			{
				if (item != null && item.Status == MissionStatus.Completed)
				{
					P_GameManager.instance.m_GameData.m_NumCredits += item.rewardCoins;
					item.BalanceValue();
				}
			}
		}
		P_GameManager.instance.SaveAllDataRequest();
	}

	public void OnEnteringMainMenu()
	{
		RefreshList();
	}

	/// <summary>
	/// Runs only after the tutorial unlock, and settles timers first so that refills land before
	/// the list is rebuilt. Completed challenges are balanced, and any Balanced one is recorded,
	/// disposed and dropped; null entries are dropped too. CheckMissionCD then sees the shortened
	/// list and either fills it or starts the refill timer. Story missions are validated, which
	/// needs m_StoryMission to exist, and the data is saved.
	/// </summary>
	public void RefreshList()
	{
		if (m_TutorialUnlock)
		{
			if (m_fullLogging)
			{
				Debug.LogFormat("<color=cyan>--------- OnEnterLevelMenu -----------</color>");
			}
			CheckTimerStatus();
			MissionData missionData = GetMissionData();
			if (missionData != null)
			{
				List<UserMissionItem> list = new List<UserMissionItem>();
				if (missionData.m_ChallengeMission != null)
				{
					foreach (UserMissionItem item in missionData.m_ChallengeMission)
					{
						if (item != null)
						{
							if (item.Status == MissionStatus.Completed)
							{
								item.BalanceValue();
							}
							if (item.Status == MissionStatus.Balanced)
							{
								missionData.m_LastCompleteActionTypes.Add(item.ActionType);
								item.Dispose();
							}
							else
							{
								list.Add(item);
							}
						}
					}
				}
				missionData.m_ChallengeMission = list;
				CheckMissionCD();
				GlobalEvents.OnMissionListUpdate();
				foreach (UserMissionItem item2 in missionData.m_StoryMission)
				{
					item2.Validate();
				}
				P_GameManager.instance.SaveAllDataRequest();
			}
		}
	}

	/// <summary>
	/// Subscribed in Start, but a status change needs no handling here.
	/// </summary>
	private void OnMissionStatusChange(string missionId, MissionStatus status)
	{
	}

	/// <summary>
	/// Reads the height from the Endless manager and passes it to achievements and height
	/// listeners. EndlessClimbUp is raised only for gains above the best so far. Example: best 10
	/// and current 12.5 sends 2.5 and stores 12.5; a later drop to 11 sends nothing.
	/// </summary>
	private void OnCheckEndlessHeight()
	{
		if (EndlessModeManager.instance != null)
		{
			m_currentHeight = EndlessModeManager.instance.m_CurrentHeight;
			P_AchievementManager.instance.OnHeightChangedUnLockAchievement(m_currentHeight);
			if (GlobalEvents.OnHeightChanged != null)
			{
				GlobalEvents.OnHeightChanged(m_currentHeight);
			}
			if (m_maxHeight < m_currentHeight)
			{
				GlobalEvents.OnActionEvent(ActionType.EndlessClimbUp, m_currentHeight - m_maxHeight);
				m_maxHeight = m_currentHeight;
			}
		}
	}

	/// <summary>
	/// Quitting from pause stops the clock and clears per-run progress, including temporary values.
	/// </summary>
	private void OnLevelQuit()
	{
		m_isGameRunning = false;
		CleanAllUnCompleteMissionCounts(true);
		m_retryGameCount = 0;
		if (m_fullLogging)
		{
			Debug.Log("<color=orange> -------------- OnLevelQuit -------------- </color>");
		}
	}

	/// <summary>
	/// The fall is stopped before death is flagged. From then on, every action routed through
	/// OnPlayerDoAction is dropped until the next level start.
	/// </summary>
	private void OnPlayerKilledWithCause(CauseOfDeath cause)
	{
		if (m_fullLogging)
		{
			Debug.Log("<color=red> -------------- OnPlayerKilled -------------- </color>");
		}
		if (m_playerWatcher != null && m_playerWatcher.IsFalling)
		{
			StopPlayerWatcherFalling();
		}
		m_isPlayerDead = true;
	}

	/// <summary>
	/// A hit while falling counts as both a falling collision and a plain collision.
	/// </summary>
	private void OnPlayerGetCollision(float impactValue)
	{
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=red>==== OnPlayerGetCollision: {0} ====</color>", impactValue);
		}
		if (m_playerWatcher != null && m_playerWatcher.IsFalling)
		{
			OnPlayerDoAction(ActionType.FallingCollision);
		}
		OnPlayerDoAction(ActionType.Collision);
	}

	private void CaughtByMountaincat()
	{
		OnPlayerDoAction(ActionType.CaughtByMountaincat);
	}

	private void EscapedFromMountaincat()
	{
		OnPlayerDoAction(ActionType.EscapedFromMountaincat);
	}

	private void PlayerBitedByAnotherAnimal()
	{
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=orange>>>>>>> Player has been stolen by another cat!!!!</color>");
		}
		OnPlayerDoAction(ActionType.BittenByAnotherMountaincat);
	}

	/// <summary>
	/// A kick while dizzy raises both kick actions. Either way, the explosion flag set by
	/// OnExplosiveHit is cleared.
	/// </summary>
	private void OnKickedByGoat()
	{
		OnPlayerDoAction(ActionType.KickedByGoat);
		if (m_playerWatcher != null)
		{
			if (m_playerWatcher.IsDizzy)
			{
				OnPlayerDoAction(ActionType.KickedByGoatWhenDizzy);
			}
			m_playerWatcher.IsHitByExplosion = false;
		}
	}

	private void OnGoatBeenKicked()
	{
		OnPlayerDoAction(ActionType.GoatBeenKicked);
	}

	private void OnLevelDisasterStart()
	{
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=orange>================ Distaser Start =======================</color>");
		}
		GlobalEvents.OnAvalencheStart();
	}

	private void OnLevelDisasterEnd()
	{
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=#00ff00>================ Distaser End =======================</color>");
		}
		// Surviving counts only if the player is still alive when the disaster ends.
		if (!m_isPlayerDead)
		{
			OnPlayerDoAction(ActionType.SurviveAvalanches);
		}
	}

	private void OnGrappleLaunchedOut()
	{
		if (m_fullLogging && m_showGrappleEventLogging)
		{
			Debug.LogFormat("<color=white>--------------> Firing Grapple.......</color>");
		}
		// Firing the grapple also clears the explosion flag set by OnExplosiveHit.
		OnPlayerDoAction(ActionType.ShootGrapple);
		if (m_playerWatcher != null)
		{
			m_playerWatcher.IsHitByExplosion = false;
		}
	}

	/// <summary>
	/// The grapple returning to the player marks the start of a fall, and connecting to a target
	/// ends it.
	/// </summary>
	private void OnGrappleReturnedToPlayer()
	{
		if (m_fullLogging && m_showGrappleEventLogging)
		{
			Debug.LogFormat("<color=yellow>--------------> Grapple returned to player.......</color>");
		}
		if (m_playerWatcher != null)
		{
			StartPlayerWatcherFalling();
		}
	}

	private void OnGrappleConnectedToTarget(Vector2 pointConnectedTo)
	{
		if (m_fullLogging && m_showGrappleEventLogging)
		{
			Debug.LogFormat("<color=red>--------------> Grapple touch target.......</color>");
		}
		if (m_playerWatcher != null)
		{
			StopPlayerWatcherFalling();
		}
	}

	/// <summary>
	/// Finds the player and reuses its watcher component, adding one if absent. If no
	/// PlayerController exists, m_playerWatcher stays null.
	/// </summary>
	private void CreatePlayerWatcher()
	{
		PlayerController playerController = (PlayerController)UnityEngine.Object.FindObjectOfType(typeof(PlayerController));
		if (playerController != null)
		{
			m_playerWatcher = playerController.gameObject.GetComponent<MissionPlayerWatcher>();
			if (m_playerWatcher == null)
			{
				m_playerWatcher = playerController.gameObject.AddComponent<MissionPlayerWatcher>();
			}
		}
	}

	/// <summary>
	/// Ignored after death. Creates the watcher lazily, as CreatePlayerWatcher does, then marks the
	/// grapple returned and starts the fall.
	/// </summary>
	private void StartPlayerWatcherFalling()
	{
		if (!m_isPlayerDead)
		{
			if (m_playerWatcher == null)
			{
				PlayerController playerController = (PlayerController)UnityEngine.Object.FindObjectOfType(typeof(PlayerController));
				if (playerController != null)
				{
					Debug.LogFormat(">>>>> Player Watcher setup successful");
					m_playerWatcher = playerController.gameObject.GetComponent<MissionPlayerWatcher>();
					if (m_playerWatcher == null)
					{
						m_playerWatcher = playerController.gameObject.AddComponent<MissionPlayerWatcher>();
					}
				}
			}
			if (m_playerWatcher != null)
			{
				m_playerWatcher.GrappleReturned();
				m_playerWatcher.StartFalling();
			}
		}
	}

	private void StopPlayerWatcherFalling()
	{
		if (m_playerWatcher != null)
		{
			m_playerWatcher.StopFalling();
		}
	}

	/// <summary>
	/// Only an explosion that hits while the player is falling sets the flag.
	/// </summary>
	private void OnExplosiveHit()
	{
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=orange>-------------------  OnExplosiveHitPalyer  ---------------------</color>");
		}
		if (m_playerWatcher != null && m_playerWatcher.IsFalling)
		{
			m_playerWatcher.IsHitByExplosion = true;
		}
	}

	private void OnMountainCatMiss()
	{
		if (m_fullLogging)
		{
			Debug.LogFormat("<color=#FF6040>----- On MountainCat Miss !!! -----</color>");
		}
		OnPlayerDoAction(ActionType.DodgeFromMountaincat);
	}

	private void OnPlayerEnterLava(LavaPatch lavaPatch)
	{
		if (m_playerWatcher != null)
		{
			m_playerWatcher.EnterLava();
		}
	}

	/// <summary>
	/// Leaving lava while falling counts once per patch per run.
	/// </summary>
	private void OnPlayerExitLava(LavaPatch lavaPatch)
	{
		if (m_playerWatcher != null)
		{
			m_playerWatcher.ExitLava();
			if (m_playerWatcher.IsFalling && !m_listLavaPatch.Contains(lavaPatch))
			{
				OnPlayerDoAction(ActionType.FallingPassLavaPatch);
				m_listLavaPatch.Add(lavaPatch);
			}
		}
	}

	/// <summary>
	/// Each waterfall counts once per run, with an extra action when it is touched while falling.
	/// </summary>
	private void OnTouchWaterfall(Waterfall waterfall)
	{
		if (!m_listWaterFall.Contains(waterfall))
		{
			OnPlayerDoAction(ActionType.TouchWaterfall);
			if (m_playerWatcher != null && m_playerWatcher.IsFalling)
			{
				OnPlayerDoAction(ActionType.FallingTouchWaterfall);
			}
			m_listWaterFall.Add(waterfall);
		}
	}

	private void OnGoatKillByRock()
	{
		OnPlayerDoAction(ActionType.GoatKilledByRock);
	}

	private void OnLevelUnlocked(string levelId)
	{
		LevelConfigItem levelById = Global.LevelConfig.GetLevelById(levelId);
		MissionData missionData = GetMissionData();
	}

	/// <summary>
	/// Opens the tutorial gate once, when there is no tutorial manager or it reports the unlock. A
	/// full set of challenges is picked when data is missing, or when the tutorial mission index is
	/// 0 with no active challenge. With missing data, ReloadMissions itself does nothing.
	/// </summary>
	private void OnTutorialStepUpdate(int step)
	{
		if (!m_TutorialUnlock && (TutorialManager.Instance == null || TutorialManager.Instance.IsMountainMissionUnlock()))
		{
			m_TutorialUnlock = true;
			MissionData missionData = GetMissionData();
			if (missionData == null || (missionData.m_TutorialMissionIndex == 0 && !missionData.HasActiveChallengeMission))
			{
				ReloadMissions(Global.MissionConfig.activeChallengeCount);
			}
		}
	}

	/// <summary>
	/// Puts a mission at the top of the challenge list. A mission not in the list gets a new item
	/// with a random difficulty value from 1 to 3, raised until its targetValue is non-zero, and it
	/// replaces slot 0 after the old item is disposed. A mission found lower down is swapped into
	/// slot 0. Returns false when the manager or the config entry is missing.
	/// </summary>
	public static bool DebugerSetHeadMission(string id)
	{
		if (Instance != null)
		{
			MissionConfigItem missionConfigItem = Global.MissionConfig.FindItemById(id);
			if (missionConfigItem == null)
			{
				Debug.Log("------ Mission does not exsited! ----");
				return false;
			}
			MissionData missionData = GetMissionData();
			if (missionData != null)
			{
				int challengeIndex = missionData.GetChallengeIndex(id);
				if (challengeIndex == -1)
				{
					UserMissionItem userMissionItem = new UserMissionItem(id);
					userMissionItem.DifficultyLevel = (MissionDifficultyLevel)(UnityEngine.Random.Range(0, 3) + 1);
					while (userMissionItem.targetValue == 0f)
					{
						userMissionItem.DifficultyLevel++;
					}
					if (missionData.m_ChallengeMission.Count > 0 && missionData.m_ChallengeMission[0] != null)
					{
						missionData.m_ChallengeMission[0].Dispose();
					}
					missionData.m_ChallengeMission[0] = userMissionItem;
				}
				else if (challengeIndex > 0)
				{
					missionData.ExchangeMissionsOrder(0, challengeIndex);
				}
				else
				{
					Debug.Log("------ Already on the top:" + challengeIndex);
				}
				GlobalEvents.OnMissionListUpdate();
				return true;
			}
		}
		Debug.LogFormat("<color=cyan>--- MissionManager instance is null ---</color>");
		return false;
	}

	/// <summary>
	/// Disposes and discards every current challenge and picks count new ones. CheckMissionCD then
	/// fills any slots the picker left empty, listeners are notified and the data is saved. Does
	/// nothing while the tutorial gate is closed.
	/// </summary>
	public void ReloadMissions(int count)
	{
		if (!m_TutorialUnlock)
		{
			return;
		}
		MissionData missionData = GetMissionData();
		if (missionData != null)
		{
			if (missionData.m_ChallengeMission != null)
			{
				foreach (UserMissionItem item in missionData.m_ChallengeMission)
				{
					item.Dispose();
				}
				missionData.m_ChallengeMission.Clear();
			}
			missionData.m_ChallengeMission = m_challengePicker.PickupMission(count);
			CheckMissionCD();
			GlobalEvents.OnMissionListUpdate();
			P_GameManager.instance.SaveAllDataRequest();
		}
	}
}
