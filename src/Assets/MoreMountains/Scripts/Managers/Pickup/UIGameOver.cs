/*
 * Drives the end-of-level screen for both completed and failed runs. InitSubMenu reads the game
 * mode and saved credits, picks the normal or endless result view, and calls Open. Open fades the
 * panel in, then CR_Open waits briefly and runs either the completion flow (Endless mode or a
 * Complete state) or the failure flow. The completion flow updates level and lifetime stats and
 * hands the pickups gathered this round to the result view. The view reports coins through
 * OnGetRewards, which animates the counter, and ends through OnBalanceOver, which reveals the
 * buttons. Button handlers cancel any running balance before restarting the level or leaving to
 * the map.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using OMGUtilityScripts;
using UnityEngine;

public class UIGameOver : UIGroupSubMenu
{
	[SerializeField] private UIUserCoins m_userCoins;
	[SerializeField] private UILevelEndNormal m_levelend_normal;
	[SerializeField] private UILevelEndEndless m_levelend_endless;
	[SerializeField] private UILevelEndFail m_levelFail;
	[SerializeField] private UIGroup m_controlGroup;
	[SerializeField] private UIGroup m_controlGroup_Endless;
	/// <summary>
	/// Shown only while the result view is counting up, and StartCoinAnim does nothing while it is
	/// hidden.
	/// </summary>
	[SerializeField] private GameObject m_skipGroup;

	/// <summary>
	/// Chosen by game mode in InitSubMenu and cleared in Dispose; a mode other than Normal or
	/// Endless leaves whatever view was set before.
	/// </summary>
	private UILevelEndBase m_levelend;

	private GameData m_gameData;
	private GameMode m_gameMode;
	private LevelData m_currentLevelData;

	/// <summary>
	/// Summed from OnGetRewards and set back to zero on init, ResetUI and ReturnToStartScene.
	/// </summary>
	private int m_NumCreditsEarnedThisLevel;
	private CauseOfDeath m_playerDeathCause;

	/// <summary>
	/// Defaults to Fail; only Complete sends a Normal-mode run into the completion flow.
	/// </summary>
	private UIGameOverState m_state;
	/// <summary>
	/// Created on the first pickup event and handed to the result view by reference, so the view
	/// sees pickups added later as well.
	/// </summary>
	private List<InGamePickup> m_curRoundPickups;

	public AnimCoinTag m_AnimCoinTag;
	public RectTransform m_CoinAnimEnd;

	protected override void Awake()
	{
		base.Awake();
		m_playerDeathCause = CauseOfDeath.SelfExploded;
		m_state            = UIGameOverState.Fail;
		// These subscriptions are removed again in OnDestroy through RemoveEvents.
		AddEvents();
		// Pre-creates the pooled coin sprites that CR_StartCoinAnim takes and returns.
		PoolManager.InitPool(m_AnimCoinTag, 20, 20);
	}

	void AddEvents()
	{
		DebugHud.OnSkipToEndScreen   += HandleEventEndScreenSkippedTo;
		DebugHud.OnAutoPressContinue += HandleEventAutoPressContinue;
		GlobalEvents.OnPickupCollected += OnPickupCollected;
	}

	void RemoveEvents()
	{
		PlayerController.OnPlayerKilled -= OnPlayerDead;
		DebugHud.OnSkipToEndScreen      -= HandleEventEndScreenSkippedTo;
		DebugHud.OnAutoPressContinue    -= HandleEventAutoPressContinue;
		GlobalEvents.OnPickupCollected  -= OnPickupCollected;
	}

	protected override void OnDestroy()
	{
		// Handlers are removed first so no global event reaches this object while Dispose detaches
		// the result view's callbacks.
		RemoveEvents();
		Dispose();
		base.OnDestroy();
	}

	protected override void InitSubMenu(object param)
	{
		// A null parameter means Fail; any other value must be a boxed UIGameOverState or the cast
		// throws InvalidCastException.
		m_state      = param == null ? UIGameOverState.Fail : (UIGameOverState)param;
		m_NumCreditsEarnedThisLevel = 0;
		m_gameMode                  = LevelManager.instance.m_GameMode;
		// GetLevelData never returns null, so later code reads this field without a check.
		m_currentLevelData          = GetLevelData();
		// Credits are loaded before the views change so the counter starts at the saved balance.
		OnGameDataLoaded();
		HideAllViews();
		switch (m_gameMode)
		{
			case GameMode.Normal:
				m_levelend = m_levelend_normal;
				break;
			case GameMode.Endless:
				m_levelend = m_levelend_endless;
				break;
		}

		if (m_levelend != null)
		{
			m_levelend.m_gameMode = m_gameMode;
			m_levelend.Active     = true;
		}
		Open();
	}

	void HideAllViews()
	{
		m_levelend_normal.Active   = false;
		m_levelend_endless.Active  = false;
		m_levelFail.Active         = false;
	}
	//-----------------
	void OnGameDataLoaded()
	{
		// Display and target are both set to the saved credits so CR_CoinUpdate starts at rest and
		// only moves once rewards arrive.
		m_gameData = P_GameManager.instance.m_GameData;
		if (m_gameData != null)
		{
			m_userCoins.SetCoin(m_gameData.m_NumCredits);
			m_displayCoins = m_gameData.m_NumCredits;
			m_targetDisplayCoins = m_gameData.m_NumCredits;
		}
		else
		{
			Debug.LogError("---> User GameData is Null");
		}
	}

	public void StartCoinAnim(int rewards, RectTransform coinAnimStart)
	{
		// No animation for zero or negative rewards, or once the counting phase has ended and the
		// skip group is hidden.
		if (rewards <= 0 || !m_skipGroup.activeSelf)
		{
			return;
		}
		StartCoroutine(CR_StartCoinAnim(rewards, coinAnimStart));
	}

	private void PlayCreditsSound()
	{
		// Plays at most one coin sound per 0.1 s of unscaled time, and each sound is stopped after
		// one real second so many coins don't pile up long tails.
		if (Time.unscaledTime - m_TimePlaySound > .1f)
		{
			var handle = SoundManager.Instance.PlayEvent(SFXLib.FX.AwardCoins, transform);
			m_TimePlaySound = Time.unscaledTime;
			UIRoot.CallAtNextFrame(() => SoundManager.Instance.StopEvent(handle, false), new WaitForSecondsRealtime(1f));
		}
	}
	
	/// <summary>
	/// Each spawned sprite stands for 5 coins, one every 0.02 s: rewards 12 runs the loop at 12, 7
	/// and 2, spawning three sprites.
	/// </summary>
	IEnumerator CR_StartCoinAnim(int rewards, RectTransform coinAnimStart)
	{
		PlayCreditsSound();
		float scale = 50;
		List<AnimCoinTag> animTags = new List<AnimCoinTag>();
		while (rewards > 0)
		{
			var tag = PoolManager.GetPoolObject(m_AnimCoinTag, transform);
			if (tag != null)
			{
				// Offsets the first waypoint by up to 50 units on x and y around the start point
				// so the coins spread out.
				Vector3 randPos = new Vector3(Random.Range(-scale, scale), Random.Range(-scale, scale), Random.Range(-scale, -scale));
				tag.transform.localScale = Vector3.one;
				tag.GetComponent<RectTransform>().position = coinAnimStart.position;
				// Both waypoints are turned into this transform's local space; the callback plays
				// the coin sound and returns the sprite to the pool when its animation ends.
				tag.StartAnimRand(transform.InverseTransformPoint(coinAnimStart.position) + randPos, .1f ,transform.InverseTransformPoint(m_CoinAnimEnd.position), .9f, () =>
				{
					PlayCreditsSound();
					PoolManager.RepoolObject(m_AnimCoinTag, ref tag);
				});
				animTags.Add(tag);
			}
			rewards -= 5;
			yield return new WaitForSeconds(.02f);
		}
	}
	
	/// <summary>
	/// Null pickups are ignored, but the list is still created.
	/// </summary>
	void OnPickupCollected(InGamePickup pickup)
	{
		if (m_curRoundPickups == null)
		{
			m_curRoundPickups = new List<InGamePickup>();
		}
		if (pickup != null)
		{
			m_curRoundPickups.Add(pickup);
		}
	}

	void OnPlayerDead(CauseOfDeath cause, float climbedMeter)
	{
		m_playerDeathCause = cause;
		Debug.LogFormat("<color=#40FF60>--- Player Dead: {0}</color>", m_playerDeathCause);
	}

	/// <summary>
	/// Hides both result views and every control while the panel fades in over 0.26 s; CR_Open and
	/// the result view reveal them again.
	/// </summary>
	public void Open()
	{
		if (m_levelend_normal != null)
		{
			m_levelend_normal.Active = false;
		}
		if (m_levelend_endless != null)
		{
			m_levelend_endless.Active = false;
		}
		SetActiveStateWithFade(true, .26f);

		m_controlGroup.SetActiveState(false);
		m_controlGroup_Endless.SetActiveState(false);
		m_skipGroup.SetActive(false);

		StartCoroutine(CR_Open());
	}

	IEnumerator CR_Open()
	{
		// Endless deaths are logged under different events depending on whether a recovery was
		// used at the last reset.
		if (m_gameMode == GameMode.Endless && m_currentLevelData != null)
		{
			if(LevelManager.instance.m_RecoveryUsedLastTimePlayerReset)
				P_AnalyticsManager.EndlessEventDeadWithAds(m_currentLevelData.m_LevelId);
			else
				P_AnalyticsManager.EndlessEventDeadWithOutAds(m_currentLevelData.m_LevelId);
		}
		
		// Realtime wait, so the delay still ends while the game's time scale is zero.
		yield return new WaitForSecondsRealtime(.3f);
		m_controlGroup.SetActiveState(false);
		m_controlGroup_Endless.SetActiveState(false);
		m_skipGroup.SetActive(true);
		// Endless always takes the completion flow whatever the state, because its result view
		// handles the run's outcome.
		if (m_gameMode == GameMode.Endless || m_state == UIGameOverState.Complete)
		{
			StartGameOverFlow();
		}
		else
		{
			StartGameFailFlow();
		}

		// These two mission-end events are sent after either flow has started.
		P_AnalyticsManager.TDChallengeMissionEnd("UnFinished");
		P_AnalyticsManager.TDStoryMissionEnd(m_currentLevelData.m_ZoneId,"StoryMissionsUnfinished");
	}

	void StartGameFailFlow()
	{
		// Fail flow: challenge missions drop their unfinished progress with true, whereas the
		// completion flow uses false on story missions.
		var lst = P_MissionManager.GetCurrentChallengeMissions();
		foreach (var m in lst)
		{
			m.CleanUncompletedValue(true);
		}
		if (m_levelend != null)
		{
			m_levelend.Active = false;
		}
		if (m_levelFail != null)
		{
			m_levelFail.Init();
			m_levelFail.Active         = true;
			m_levelFail.m_uiGameOver   = this;
			// The fail screen reuses the endless control group for its buttons, and there is no
			// counting to skip.
			m_controlGroup_Endless.SetActiveStateWithFade(true, .5f);
			m_skipGroup.SetActive(false);
			GlobalEvents.OnLevelFailed.Invoke();
			if (m_currentLevelData != null)
			{
				AnalyticsEvent_FailedLevel(m_currentLevelData);
			}
		}
	}

	public void CheckShowBestShare()
	{
		if (LevelManager.instance.m_GameMode == GameMode.Endless)
		{
			// Height is rounded to a whole number, e.g. 123.6 becomes "124".
			string bestClimbHeight = LevelManager.CurrentBestClimbMaxHeight.ToString("F0");
			if (m_levelend_endless.isNewRecord && LiveOpsManager.ShareSwitch)
			{
				// Offered only when the endless view reports a new record and the live share
				// switch is on.
				UIRoot.ShowSubMenu<UIMessageBox>(new UIMessageBox.MessageParam()
				{
					type = UIMessageBox.MessageType.ShareContent,
					button1 = ScriptLocalization.Get("Endless_HighScore_Share"),
					button1Callback = () =>
					{
						string highScoreName = P_ShareContentManager.Instance.highScoreTexturesNames[0];
						// The zh-CN language code uses the first capture name, any other language
						// the second.
						if (P_GameManager.instance.m_LanguageCode == "zh-CN")
						{
							highScoreName = P_ShareContentManager.Instance.highScoreTexturesNames[0];	
						}
						else
						{
							highScoreName = P_ShareContentManager.Instance.highScoreTexturesNames[1];							
						}
						
						string highScoreCapturePath = System.IO.Path.Combine(Application.persistentDataPath, highScoreName);

						// The translated text receives the rounded height as its format argument,
						// and the capture file is read from persistentDataPath.
						P_Yodo1SDKManager.GetInstance().Yodo1Share(string.Format(Global.Translate("GamePause_BestHeightClimbed"), bestClimbHeight), highScoreCapturePath, null);
					}
				}, false);
			}

		}
	}

	void StartGameOverFlow()
	{
		LevelData curLevelData = GetLevelData();
		if (LevelManager.instance.m_GameMode == GameMode.Endless)
		{
			// The previous fail sound is stopped before a new one starts, and the handle is kept
			// so RestartLevel and ReturnToStartScene can stop it.
			SoundManager.Instance.StopEvent(m_failSound, true);
			m_failSound = SoundManager.Instance.PlayEvent(SFXLib.FX.LevelFailed, transform);
			AnalyticsEvent_FailedLevel();
			if (m_currentLevelData.m_NumTimesFailed <= 1)
			{
				P_AnalyticsManager.TDLevelFirstPssed(m_currentLevelData.m_LevelId);
				P_AnalyticsManager.LevelProgress(m_currentLevelData.m_LevelName);
			}
		}
		else
		{
			// Only the first completion sets the status, flags first play and raises
			// CompleteNewLevel; CompleteLevel is raised on every completion.
			if (curLevelData.m_Status != LevelStatus.Completed)
			{
				curLevelData.m_Status = LevelStatus.Completed;
				P_GameManager.instance.m_GameData.m_LastPlayedLevelIsFirstPlay = true;
				GlobalEvents.OnActionEvent.Invoke(ActionType.CompleteNewLevel, 1);
			}
			GlobalEvents.OnActionEvent.Invoke(ActionType.CompleteLevel, 1);
			// Incremented before the completion count is read below and in RecordPickups.
			curLevelData.m_NumTimesCompletedLevel++;
			SoundManager.Instance.PlayEvent(SFXLib.Music.FinishLevel, transform);
			SoundManager.Instance.PlayEvent(SFXLib.FX.HeliFlying, transform).setVolume(0.02f);
			if (m_currentLevelData.m_NumTimesCompletedLevel<=1)
			{
				P_AnalyticsManager.TDLevelFirstPssed(m_currentLevelData.m_LevelId);
				P_AnalyticsManager.LevelProgress(m_currentLevelData.m_LevelName);
			}
		}

		GlobalEvents.OnLevelFinished.Invoke();
		if (m_currentLevelData != null)
		{
			
			RecordPickups();
		}else
		{
			Debug.LogFormat("<color=red>===> m_currentLevelData is NULL !!!!!</color>");
		}

		// Callbacks and pickups are wired before StartTotalBalance so rewards given during the
		// balance reach this screen.
		if (m_levelend != null)
		{
			m_levelend.Init();
			m_levelend.m_uiGameOver = this;
			m_levelend.onGetRewards = OnGetRewards;
			m_levelend.onBalanceOver = OnBalanceOver;
			m_levelend.m_curRoundPickups = m_curRoundPickups;
			m_levelend.StartTotalBalance();
		}
		var lst = P_MissionManager.GetStoryMission(curLevelData.m_ZoneId);
		foreach (var m in lst)
		{
			m.CleanUncompletedValue(false);
		}
	}

	/// <summary>
	/// Cancels the counting phase; it logs a Skip click even when called from the Retry or Next
	/// buttons.
	/// </summary>
	public void StopUIFlow()
	{
		if (m_levelend != null)
		{
			P_AnalyticsManager.ButtonClick("behavior.settlement.Skip");
			m_levelend.CancelBalance();
		}
	}
	

	private int m_displayCoins;
	private int m_targetDisplayCoins;
	private FMOD.Studio.EventInstance m_failSound;
	private float m_TimePlaySound;
	/// <summary>
	/// Raises the target and restarts the counter; the string forms are used because StopCoroutine
	/// by name only stops a coroutine started by name.
	/// </summary>
	void OnGetRewards(int count)
	{
		m_NumCreditsEarnedThisLevel += count;

		m_targetDisplayCoins += count;
		if (count > 0)
		{
			PlayCreditsSound();
		}

		StopCoroutine("CR_CoinUpdate");
		StartCoroutine("CR_CoinUpdate");
	}

	/// <summary>
	/// Moves 2 coins per frame toward the target: from 100 to 105 it shows 102, 104, then snaps to
	/// 105 once the gap is below 2.
	/// </summary>
	IEnumerator CR_CoinUpdate()
	{
		int applyCoinsPerFrame = 2;
		while (m_displayCoins != m_targetDisplayCoins)
		{
			int delta = m_targetDisplayCoins - m_displayCoins;
			if (Mathf.Abs(delta) < applyCoinsPerFrame)
			{
				m_displayCoins = m_targetDisplayCoins;
			}else if (delta > 0)
			{
				m_displayCoins += applyCoinsPerFrame;
			}else
			{
				m_displayCoins -= applyCoinsPerFrame;
			}

			m_userCoins.SetCoin(m_displayCoins);
			yield return null;
		}
	}

	void OnBalanceOver()
	{
		// The final number comes from saved game data, replacing whatever the animated counter
		// reached.
		m_userCoins.SetCoin(m_gameData.m_NumCredits);

		if (LevelManager.instance.m_GameMode == GameMode.Endless)
		{
			m_controlGroup_Endless.SetActiveStateWithFade(true, .5f);
		}
		else
		{
			m_controlGroup.SetActiveStateWithFade(true, .5f);
		}
		m_skipGroup.SetActive(false);
		
		GlobalEvents.OnBannersOver.Invoke();
		
		CheckShowBestShare();
	}

	void OnInterstitialAdFinished(AdResult res)
	{
		Debug.Log("------ Interstitial play over: " + res);
	}

	LevelData GetLevelData()
	{
		// The current scene id is the key; when no level matches, a default LevelData is made and
		// is not added to the game data here.
		string levelName = Util.GetCurrentSceneId();
		LevelData curLevelData = P_GameManager.instance.m_GameData.GetLevelData(levelName);
		if (curLevelData == null)
		{
			Debug.LogWarning("Not saving stats for level as it doesn't exist in the level list. Not in editor so this is very bad!!");
			curLevelData = new LevelData();
			curLevelData.SetDefaultSaveData();
		}
		return curLevelData;
	}
	
	void RecordPickups()
	{
		int numPicksupPreviousCollected = 0;
		int numPicksUpDiffCollected = 0;
		if (LevelManager.instance.m_GameMode != GameMode.Endless)
		{
			// Compares PickupManager's ever-collected count with the count stored in the level
			// data: with 5 and 3, the difference 2 goes to the permanent total and per-slot states
			// are copied.
			numPicksupPreviousCollected = PickupManager.instance.m_NumLevelPickupsCollectedEver - m_currentLevelData.GetNumPickupsCollected();
			numPicksUpDiffCollected = m_currentLevelData.GetNumPickupsCollected();
			if (numPicksupPreviousCollected > 0)
			{
				P_GameManager.instance.m_GameData.m_NumPermanentPickupsCollected += numPicksupPreviousCollected;
				for (int i = 0; i < PickupManager.instance.m_LevelPickups.Length; ++i)
				{
					// Null slots are skipped but keep their index, so slot i in the level data
					// still matches pickup i.
					if (PickupManager.instance.m_LevelPickups[i] == null) continue; // no survivor at this place
					bool collected = PickupManager.instance.m_LevelPickups[i].m_PickupState == PickupState.Collected ? true : false;
					m_currentLevelData.SetPickupCollected(i, collected);
				}
			}
		}
		else
		{
			// Endless runs take the whole count and change neither the permanent total nor
			// per-slot states.
			numPicksupPreviousCollected = PickupManager.instance.m_NumLevelPickupsCollectedEver;
		}
		
		// Recovery counts for this level are added to lifetime totals, which grow on every
		// completion flow.
		P_GameManager.instance.m_GameData.m_NumRecoveriesOfferedEver += LevelManager.instance.m_NumRecoveriesOfferedThisLevel;
		P_GameManager.instance.m_GameData.m_NumRecoveriesTakenEver += LevelManager.instance.m_NumRecoveriesTakenThisLevel;

		P_AchievementManager.instance.UnLockLevelsUnLockAchievement(P_GameManager.instance.m_GameData.GetCompletedLevels().Count);
		P_AchievementManager.instance.SendUnLockLevelLeadboard(P_GameManager.instance.m_GameData.GetCompletedNormalLevels().Count);
		P_AchievementManager.instance.SendCollectMemberLeadboard(LevelManager.instance.GetCollectMemberInAllLevel());
		
		if (LevelManager.instance.m_GameMode != GameMode.Endless)
		{
			AnalyticsEvent_CompletedLevel(m_currentLevelData, numPicksUpDiffCollected, numPicksupPreviousCollected);
			LevelData nextLevel = m_currentLevelData.GetNextLevelData();
			// The zone-complete event fires only when this is the zone's last level and it has
			// just been completed for the first time.
			if (nextLevel == null && m_currentLevelData.m_NumTimesCompletedLevel == 1)
			{
				AnalyticsEvent_ZoneComplete(m_currentLevelData);
			}
		}

		P_AnalyticsManager.LevelCompelete(m_currentLevelData.m_LevelId);
	}

	/// <summary>
	/// Counts a completion, stores the last completed id (scene id in Endless, level id otherwise)
	/// and asks the game manager to save.
	/// </summary>
	void SaveData()
	{
		m_currentLevelData.m_NumTimesCompletedLevel++;
		if (LevelManager.instance.m_GameMode == GameMode.Endless)
		{
			P_GameManager.instance.m_GameData.m_LastCompletedLevelId = Util.GetCurrentSceneId();
		}else
		{
			P_GameManager.instance.m_GameData.m_LastCompletedLevelId = m_currentLevelData.m_LevelId;
		}
		P_GameManager.instance.SaveAllDataRequest();
	}

	void ResetUI()
	{
		if (m_levelend != null)
		{
			m_levelend.Reset();
		}
		m_NumCreditsEarnedThisLevel = 0;
		HideAllViews();
	}

	public void MapButton()
	{
		P_AnalyticsManager.ButtonClick("behavior.settlement.Map");
		// Records the zone to open on the start scene before leaving this screen.
		string zoneName = LevelManager.instance.m_LevelConfig.zoneId;
		UIRoot.SetStartSceneJumpTo(null, zoneName);
		ReturnToStartScene();
		GlobalEvents.OnMenuClose.Invoke();
	}

	/// <summary>
	/// Cancels the balance and resets the views before the restart, then stops the fail sound last.
	/// </summary>
	public void RestartLevel()
	{
		P_AnalyticsManager.ButtonClick("behavior.settlement.Retry");
		P_MissionManager.Instance.RefreshList();
		StopUIFlow();
		ResetUI();
		LevelManager.instance.ReturnToDefaultTimeScale();
		ButtonClose();
		Debug.Log("End screen not showing interstitial on restarting since it wasn't requested");
		LevelManager.instance.ReStartLevel();
		SoundManager.Instance.StopEvent(m_failSound, false);
	}

	public void ReturnToStartScene()
	{
		P_AnalyticsManager.ButtonClick("behavior.settlement.Next");
		P_MissionManager.Instance.RefreshList();
		StopUIFlow();
		LevelManager.instance.ReturnToDefaultTimeScale();
		if (m_levelend != null)
		{
			m_levelend.BeforeReturnToStartScene();
		}
		m_NumCreditsEarnedThisLevel = 0;

		GlobalEvents.OnLevelExitFromCompletion.Invoke();
		SoundManager.Instance.StopEvent(m_failSound, false);
	}

	/// <summary>
	/// Detaches the callbacks wired in StartGameOverFlow and nulls the references, so a second call
	/// skips the result view.
	/// </summary>
	void Dispose()
	{
		if (m_levelend != null)
		{
			m_levelend.onGetRewards -= OnGetRewards;
			m_levelend.onBalanceOver -= OnBalanceOver;
			m_levelend.Dispose();
		}
		m_levelend = null;
		m_levelFail = null;
	}

	#region Analytic

	private void AnalyticsEvent_ZoneComplete(LevelData levelData)
	{
		if (levelData != null)
		{
			P_AnalyticsManager.instance.MiscEvent("ZoneComplete",
				new Dictionary<string, object>() { { "ZoneId", levelData.m_ZoneId } });
			
			P_AnalyticsManager.FirstPassZone(levelData.m_ZoneId);
			
			// Indexing m_Zones throws KeyNotFoundException if the zone id is missing.
			ZoneData nextZone = P_GameManager.instance.m_GameData.m_Zones[levelData.m_ZoneId].GetNextZone();
			if (nextZone != null)
			{
				string nextZoneId = P_GameManager.instance.m_GameData.m_Zones[levelData.m_ZoneId].GetNextZone().m_ZoneId;
				P_AnalyticsManager.instance.MiscEvent("ZoneUnlock",
					new Dictionary<string, object>() { { "ZoneId", nextZoneId } });
			}
		}
	}
	
	/// <summary>
	/// With level data it logs a normal-mode fail and any equipped gadgets; without it, only
	/// Endless is logged, with best and current heights.
	/// </summary>
	private void AnalyticsEvent_FailedLevel(LevelData levelData = null)
	{
		if (levelData != null)
		{
			P_AnalyticsManager.instance.LevelEvent("FailedLevelNormal",
				new Dictionary<string, object>()
				{
					{"NumTimesFailedTheLevel", levelData.m_NumTimesFailed},
				}, levelData);

			Dictionary<string, object> logParameters = new Dictionary<string, object>()
			{
				{"LevelName", LevelManager.CurrentLevelId}
			};
			
			var lst = P_GadgetManager.Instance.GetEquipedGadgetList();
			if (lst.Count > 0)
			{
				P_AnalyticsManager.instance.MiscEvent("UseGadgetFailedLevel", new Dictionary<string, object>()
				{
					{"LevelName", LevelManager.CurrentLevelId}
				});
			}
			if (lst.Count > 0)
			{
				for (int i = 0; i < lst.Count; i++)
				{
					// One key per equipped gadget type, each with value 1.
					logParameters.Add("EquipedGadget_" + lst[i].Type, 1);
				}
				P_AnalyticsManager.instance.MiscEvent("UseGadgetForLevel", logParameters);
			}
		}
		else
		{
			if (LevelManager.instance.m_GameMode == GameMode.Endless)
			{
				P_AnalyticsManager.instance.MiscEvent("FailedLevelEndless",
					new Dictionary<string, object>()
					{
						{"LevelName", LevelManager.CurrentLevelId},
						{"BestClimbMaxHeight", LevelManager.CurrentBestClimbMaxHeight},
						{"CurrentClimbHeight", EndlessModeManager.instance.m_MaxHeightReachedThisAttempt}
					});
			}
			else
			{
				Debug.LogError("Trying to log analytics event on completing level yet it's not in the level dict and it's also not endless.");
			}
		}
	}
	
	void AnalyticsEvent_CompletedLevel(LevelData levelData, int numPickupsPreviouslyCollectedOnLevel, int numPickupsCollectedThisPlaythrough)
	{
		if (levelData != null)
		{
			// Picks the first bucket whose limit the play time is under: 75 s logs "within90", 600
			// s or more logs "over600".
			if (LevelManager.instance.GetTimeBeenPlayingLevel() < 20)
			{
				P_AnalyticsManager.CompleteLevelWithPlayTime(levelData.m_LevelId, "within20");
			}
			else if (LevelManager.instance.GetTimeBeenPlayingLevel() < 40)
			{
				P_AnalyticsManager.CompleteLevelWithPlayTime(levelData.m_LevelId, "within40");
			}
			else if (LevelManager.instance.GetTimeBeenPlayingLevel() < 60)
			{
				P_AnalyticsManager.CompleteLevelWithPlayTime(levelData.m_LevelId, "within60");
			}
			else if (LevelManager.instance.GetTimeBeenPlayingLevel() < 90)
			{
				P_AnalyticsManager.CompleteLevelWithPlayTime(levelData.m_LevelId, "within90");
			}
			else if (LevelManager.instance.GetTimeBeenPlayingLevel() < 120)
			{
				P_AnalyticsManager.CompleteLevelWithPlayTime(levelData.m_LevelId, "within120");
			}
			else if (LevelManager.instance.GetTimeBeenPlayingLevel() < 240)
			{
				P_AnalyticsManager.CompleteLevelWithPlayTime(levelData.m_LevelId, "within240");
			}
			else if (LevelManager.instance.GetTimeBeenPlayingLevel() < 300)
			{
				P_AnalyticsManager.CompleteLevelWithPlayTime(levelData.m_LevelId, "within300");
			}
			else if (LevelManager.instance.GetTimeBeenPlayingLevel() < 420)
			{
				P_AnalyticsManager.CompleteLevelWithPlayTime(levelData.m_LevelId, "within420");
			}
			else if (LevelManager.instance.GetTimeBeenPlayingLevel() < 600)
			{
				P_AnalyticsManager.CompleteLevelWithPlayTime(levelData.m_LevelId, "within600");
			}
			else
			{
				P_AnalyticsManager.CompleteLevelWithPlayTime(levelData.m_LevelId, "over600");
			}

			Dictionary<string, object> logParameters = new Dictionary<string, object>()
			{
				{ "NumTimesCompletedLevel", levelData.m_NumTimesCompletedLevel}
			};
			// The star total is added only when the last argument is positive, and it is the sum
			// of both arguments.
			if (numPickupsCollectedThisPlaythrough > 0)
			{
				logParameters.Add("NumStarsCollectedThisLevel", numPickupsPreviouslyCollectedOnLevel + numPickupsCollectedThisPlaythrough);
			}
			P_AnalyticsManager.instance.LevelEvent("CompletedLevelNormal",logParameters, levelData);
			
			// Fires only on the first attempt ever, when completions plus fails come to at most 1.
			if (levelData.m_NumTimesCompletedLevel + levelData.m_NumTimesFailed <= 1)
			{
				P_AnalyticsManager.FirstCompleteLevelWithStars(levelData.m_LevelId, numPickupsCollectedThisPlaythrough);
			}
			
			//isAllHelperCollect
			if (P_GameManager.instance.m_GameData.m_Zones.ContainsKey(levelData.m_ZoneId) && P_GameManager.instance.m_GameData.m_Zones[levelData.m_ZoneId].IsAllHelperCollect(levelData.m_ZoneId))
			{
				// A per-zone PlayerPrefs flag sends the all-helpers event only once per zone on
				// this device.
				int isCompeleted = PlayerPrefs.GetInt("CompleteWithAllHelper_" + levelData.m_ZoneId, 0);
				if (isCompeleted <= 0)
				{
					P_AnalyticsManager.instance.MiscEvent("PeakCompleteWithAllHelper",
						new Dictionary<string, object>()
						{
							{"PeakName", levelData.m_ZoneId}
						});
					PlayerPrefs.SetInt("CompleteWithAllHelper_" + levelData.m_ZoneId, 1);
					PlayerPrefs.Save();
				}
			}
			
			logParameters = new Dictionary<string, object>()
			{
				{"LevelName", LevelManager.CurrentLevelId}
			};
			
			var lst = P_GadgetManager.Instance.GetEquipedGadgetList();
			if (lst.Count > 0)
			{
				P_AnalyticsManager.instance.MiscEvent("UseGadgetCompletedLevel", new Dictionary<string, object>()
				{
					{"LevelName", LevelManager.CurrentLevelId}
				});
			}

			if (lst.Count > 0)
			{
				for (int i = 0; i < lst.Count; i++)
				{
					logParameters.Add("EquipedGadget_" + lst[i].Type, 1);
				}
				P_AnalyticsManager.instance.MiscEvent("UseGadgetForLevel", logParameters);
			}
		}
	}
	#endregion

	/// <summary>
	/// Debug skip: stops all sounds, raises the end-mark event and opens the screen directly.
	/// </summary>
	private void HandleEventEndScreenSkippedTo()
	{
		Debug.LogFormat("----------------------- HandleEventEndScreenSkippedTo --------------------------");
		SoundManager.Instance.StopAllEvents(false);
		GlobalEvents.OnPlayerReachEndMark.Invoke();
		Open();
	}
	
	private void HandleEventAutoPressContinue()
	{

	}

	public void OnPusingGadgets()
	{
		switch (m_gameMode)
		{
			case GameMode.Normal:
				break;
			case GameMode.Endless:
				break;
		}
	}
}
