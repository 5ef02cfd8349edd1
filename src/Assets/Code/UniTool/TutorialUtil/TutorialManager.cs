using UnityEngine;
using System;
using System.Collections.Generic;

// Runs the tutorial: steps 1 to 27, each the component TutorialItemN added to this object (which lives as long as
// the game) and started with Init(), one at a time, the lowest unfinished step first. No file holds the step order,
// the dialogs or the unlock rules; they are read off the TutorialItemN classes:
// - Order: the number order. A step that ends on the map chains the next itself (SelectTutorials); a step that
//   ends in a level leaves the next to be picked when the map is ready again (GlobalEvents.OnMainMenuReady).
//   A failed tutorial level deletes the map step before it (5 deletes 4, 8 deletes 7), which is then the lowest
//   unfinished step again and runs again (so TutorialItem5's CurrentStepId = 14 does not last).
//   1 first news report (LevelMenu hides the map while step < 2), 2 select 100101, 3 level 100101, 4 play,
//   5 the next level (new area banner), 6 unlock a level with coins, 7 play 100103, 8 Radar in 100103, 9-11 shop and helicopter,
//   12-14 missions, 16 InflatingZorbBall in 100105, 17-18 daily login, 19 news of zone 1002, 20-21 select a
//   zone and play, 22 HazardRepulsorUnit in 100204/100207, 24 ExtraGripHook in 100303, 26 ThrusterPack in
//   100306. Steps 9-15, 17-21, 23, 25 and 27 finish as soon as they start in the shipped code.
// - Dialogs: step N's dialog is N * 100 + 1, its second one (Dialog_ID + 1) N * 100 + 2; they never meet each
//   other nor the fixed dialogs 2 (step 3) and 502 (step 13).
// - Unlocks: a feature opens when the tutorial reaches the step that brings it in (every step before it is
//   finished): gadget slots and Radar 8 (the first gadget screen), InflatingZorbBall 16, HazardRepulsorUnit 22,
//   ExtraGripHook 24, ThrusterPack 26, shop and helicopters 9, challenge missions 12, daily login 17, news
//   reports 19 (steps 1 and 19 show the news themselves). The forced guide is steps 1-8, the unbroken chain up to
//   the first gadget level; it ends when step 8 is finished. What no step brings in (gifts, characters, the
//   gadget page, rewarded videos) opens when the forced guide ends.
// - Events: OnTutorialStepUpdate when CurrentStepId is set, OnAllTutorialFinished when the last step is finished,
//   OnRetryLevelInTutorial when a level is started again in the same scene (not a resurrection) before the end.
// - Progress: PlayerPrefs "tutorial_save_data", JSON of the finished steps and the analytics ids already sent.
public class TutorialManager : MonoBehaviour
{
	private const string SAVE_KEY = "tutorial_save_data";
	private const int STEP_COUNT = 27;

	private const int STEP_FORCE_GUIDE_LAST = 8;
	private const int STEP_GADGET_SLOTS = 8;
	private const int STEP_SHOP = 9;
	private const int STEP_HELICOPTER = 9;
	private const int STEP_MOUNTAIN_MISSION = 12;
	private const int STEP_DAILY_LOGIN = 17;
	private const int STEP_NEWS = 19;

	private static readonly Type[] s_StepTypes = new Type[]
	{
		null,
		typeof(TutorialItem1), typeof(TutorialItem2), typeof(TutorialItem3), typeof(TutorialItem4),
		typeof(TutorialItem5), typeof(TutorialItem6), typeof(TutorialItem7), typeof(TutorialItem8),
		typeof(TutorialItem9), typeof(TutorialItem10), typeof(TutorialItem11), typeof(TutorialItem12),
		typeof(TutorialItem13), typeof(TutorialItem14), typeof(TutorialItem15), typeof(TutorialItem16),
		typeof(TutorialItem17), typeof(TutorialItem18), typeof(TutorialItem19), typeof(TutorialItem20),
		typeof(TutorialItem21), typeof(TutorialItem22), typeof(TutorialItem23), typeof(TutorialItem24),
		typeof(TutorialItem25), typeof(TutorialItem26), typeof(TutorialItem27),
	};

	[Serializable]
	private class TutorialSaveData
	{
		public List<int> m_FinishedSteps = new List<int>();
		public List<string> m_AnalyticsIds = new List<string>();
	}

	private static TutorialManager _instance = null;
	public static TutorialManager Instance { get { return _instance; } }

	private TutorialSaveData m_SaveData;
	private int m_CurrentStepId;

	// Level restarts: the first OnPlayerStartingLevel after a level has loaded is its start, a later one a retry
	private bool m_LevelStarted;
	private bool m_Resurrecting;

	private Guide m_MapGuide;

	#region Setup

	public static void Setup(MonoBehaviour mono)
	{
		if (_instance == null)
		{
			mono.gameObject.AddComponent<TutorialManager>();
		}
	}

	/// <summary>
	/// Takes tutorial progress from elsewhere (a cloud snapshot) as the saved progress.
	/// </summary>
	public static void UpdateFromOuterSource(string data)
	{
		PlayerPrefs.SetString(SAVE_KEY, data);
		PlayerPrefs.Save();

		if (_instance != null)
		{
			_instance.Load();
			_instance.CurrentStepId = _instance.GetFirstUnfinishedStep();
		}
	}

	void Awake()
	{
		if (_instance == null)
			_instance = this;
		else if (_instance != this)
		{
			Destroy(this);
			return;
		}

		Load();
		m_CurrentStepId = GetFirstUnfinishedStep();

		GlobalEvents.OnMainMenuReady += OnMainMenuReady;
		GlobalEvents.OnPlayerStartingLevel += OnPlayerStartingLevel;
		LevelManager.OnLevelLoaded += OnLevelLoaded;
		LevelManager.OnResurrectSequenceStarting += OnResurrectSequenceStarting;
	}

	void OnDestroy()
	{
		if (_instance != this)
			return;

		GlobalEvents.OnMainMenuReady -= OnMainMenuReady;
		GlobalEvents.OnPlayerStartingLevel -= OnPlayerStartingLevel;
		LevelManager.OnLevelLoaded -= OnLevelLoaded;
		LevelManager.OnResurrectSequenceStarting -= OnResurrectSequenceStarting;
		GlobalEvents.OnZoneSelected -= OnMapGuideZoneSelected;
		_instance = null;
	}

	#endregion

	#region Steps

	/// <summary>
	/// The step running now (or last run); past the last step once all are finished.
	/// </summary>
	public int CurrentStepId
	{
		get { return m_CurrentStepId; }
		set
		{
			m_CurrentStepId = value;
			GlobalEvents.OnTutorialStepUpdate(m_CurrentStepId);
		}
	}

	public bool IsAllCompleted
	{
		get { return GetFirstUnfinishedStep() > STEP_COUNT; }
	}

	/// <summary>
	/// Runs the lowest unfinished step: adds its TutorialItemN (or takes the one already there) and starts it.
	/// </summary>
	public void SelectTutorials()
	{
		int step = GetFirstUnfinishedStep();
		CurrentStepId = step;
		if (step > STEP_COUNT)
		{
			return;
		}

		TutorialBase item = (TutorialBase)GetComponent(s_StepTypes[step]);
		if (item == null)
		{
			item = (TutorialBase)gameObject.AddComponent(s_StepTypes[step]);
		}
		item.Dialog_ID = step * 100 + 1;
		item.Init();
	}

	/// <summary>
	/// Marks the current step finished.
	/// </summary>
	public void FinishTutorial()
	{
		if (!m_SaveData.m_FinishedSteps.Contains(m_CurrentStepId))
		{
			m_SaveData.m_FinishedSteps.Add(m_CurrentStepId);
		}
		Save();

		if (IsAllCompleted)
		{
			GlobalEvents.OnAllTutorialFinished();
		}
	}

	/// <summary>
	/// Makes a finished step unfinished again; false if it was not finished.
	/// </summary>
	public bool DeleteStep(int step)
	{
		bool deleted = m_SaveData.m_FinishedSteps.Remove(step);
		if (deleted)
		{
			Save();
		}
		return deleted;
	}

	/// <summary>
	/// Finishes every step at once and stops the one running.
	/// </summary>
	public void FinishAllStep()
	{
		for (int step = 1; step <= STEP_COUNT; step++)
		{
			if (!m_SaveData.m_FinishedSteps.Contains(step))
			{
				m_SaveData.m_FinishedSteps.Add(step);
			}
		}
		Save();

		foreach (TutorialBase item in GetComponents<TutorialBase>())
		{
			Destroy(item);
		}

		CurrentStepId = GetFirstUnfinishedStep();
		GlobalEvents.OnAllTutorialFinished();
	}

	public TutorialObject GetTutorialObject(string key)
	{
		return TutorialObject.Find(key);
	}

	#endregion

	#region Analytics

	public bool HasAnalyticsData(string id)
	{
		return m_SaveData.m_AnalyticsIds.Contains(id);
	}

	public void SaveAnalyticsData(string id)
	{
		if (!m_SaveData.m_AnalyticsIds.Contains(id))
		{
			m_SaveData.m_AnalyticsIds.Add(id);
			Save();
		}
	}

	#endregion

	#region Unlock rules

	public bool IsForceGuideEnd()
	{
		return IsStepReached(STEP_FORCE_GUIDE_LAST + 1);
	}

	public bool IsGadgetSlotUnlock()
	{
		return IsStepReached(STEP_GADGET_SLOTS);
	}

	public bool IsGadgetSlotUnlock(GadgetType type)
	{
		switch (type)
		{
			case GadgetType.Radar:
				return IsStepReached(8);
			case GadgetType.InflatingZorbBall:
				return IsStepReached(16);
			case GadgetType.HazardRepulsorUnit:
				return IsStepReached(22);
			case GadgetType.ExtraGripHook:
				return IsStepReached(24);
			case GadgetType.ThrusterPack:
				return IsStepReached(26);
			default:
				return IsGadgetSlotUnlock();
		}
	}

	public bool IsShopUnlock()
	{
		return IsStepReached(STEP_SHOP);
	}

	public bool IsHelicopterUnlcok()
	{
		return IsStepReached(STEP_HELICOPTER);
	}

	public bool IsMountainMissionUnlock()
	{
		return IsStepReached(STEP_MOUNTAIN_MISSION);
	}

	public bool IsMountainMissionShow()
	{
		return IsStepReached(STEP_MOUNTAIN_MISSION);
	}

	public bool IsDailyLoginUnlock()
	{
		return IsStepReached(STEP_DAILY_LOGIN);
	}

	public bool IsShowNews()
	{
		return IsStepReached(STEP_NEWS);
	}

	public bool IsGiftUnlock()
	{
		return IsForceGuideEnd();
	}

	public bool IsCharacterUnlcok()
	{
		return IsForceGuideEnd();
	}

	public bool IsGadgetPageUnlock()
	{
		return IsForceGuideEnd();
	}

	public bool IsMovieUnlock()
	{
		return IsForceGuideEnd();
	}

	// Every step before this one is finished.
	private bool IsStepReached(int step)
	{
		return GetFirstUnfinishedStep() >= step;
	}

	private int GetFirstUnfinishedStep()
	{
		int step = 1;
		while (step <= STEP_COUNT && m_SaveData.m_FinishedSteps.Contains(step))
		{
			step++;
		}
		return step;
	}

	#endregion

	#region Map guide

	/// <summary>
	/// Points the guide's finger at the next zone on the map once the selected zone is done; it goes away when
	/// a zone is selected.
	/// </summary>
	public void SetMapGuide()
	{
		ZoneData zone = P_GameManager.instance.m_GameData.GetZoneData(MapZoneManager.instance.m_currentSelectedZone);
		ZoneData nextZone = zone.GetNextZone();
		if (nextZone == null)
		{
			return;
		}

		MapZone mapZone = MapZoneManager.instance.GetMapZone(nextZone.m_ZoneId);
		m_MapGuide = UIRoot.Instance.transform.Find("UICommon/UITutorialPanel").GetComponent<Guide>();
		m_MapGuide.SetGameObjectTarget(mapZone.transform.position);

		GlobalEvents.OnZoneSelected -= OnMapGuideZoneSelected;
		GlobalEvents.OnZoneSelected += OnMapGuideZoneSelected;
	}

	private void OnMapGuideZoneSelected(string zoneId)
	{
		GlobalEvents.OnZoneSelected -= OnMapGuideZoneSelected;
		if (m_MapGuide != null)
		{
			m_MapGuide.Close();
		}
	}

	#endregion

	#region Event handlers

	private void OnMainMenuReady()
	{
		if (!IsAllCompleted)
		{
			SelectTutorials();
		}
	}

	private void OnLevelLoaded()
	{
		m_LevelStarted = false;
		m_Resurrecting = false;
	}

	private void OnResurrectSequenceStarting()
	{
		m_Resurrecting = true;
	}

	// A level started again in the same scene (not from a resurrection) while a step is going on is a retry.
	private void OnPlayerStartingLevel()
	{
		bool retry = m_LevelStarted && !m_Resurrecting;
		m_LevelStarted = true;
		m_Resurrecting = false;

		if (retry && !IsAllCompleted)
		{
			GlobalEvents.OnRetryLevelInTutorial();
		}
	}

	#endregion

	#region Save

	private void Load()
	{
		string json = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
		m_SaveData = string.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<TutorialSaveData>(json);
		if (m_SaveData == null)
		{
			m_SaveData = new TutorialSaveData();
		}
	}

	private void Save()
	{
		PlayerPrefs.SetString(SAVE_KEY, JsonUtility.ToJson(m_SaveData));
		PlayerPrefs.Save();
	}

	#endregion
}
