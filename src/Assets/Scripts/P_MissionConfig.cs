/*
 * Defines missions and the rules that decide whether a mission can be completed on a level.
 * MissionConfig exposes story, challenge and tutorial subsets of missions as cached lists. Each
 * MissionConfigItem derives requiredElements from its actionType in UpdateRequiredElement.
 * IsElementsUnlocked and CanComplete then read that list. CanComplete resolves a level config (the
 * current level, or one by id) and checks it in turn against required elements, zone match, the
 * endless requirement and per-level-type action limits.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MissionConfig {

	[Header("-[同时激活的挑战任务上限]-")]
	public int activeChallengeCount;
	[Header("-[每个山脉主线任务个数]-")]
	public int activeStoryCount;
	public List<MissionSelectionRuleConfig> selectionRules;
	public List<MissionConfigItem> missions;

	private List<MissionConfigItem> m_storyMissions;
	public List<MissionConfigItem> StoryMissions {
		get { 
			if (null == m_storyMissions)
				m_storyMissions = new List<MissionConfigItem>();
			// The subset is built only while the cache is empty. Once filled, missions added later
			// are not picked up; if no mission has this type, the full list is rescanned on every
			// read.
			if (m_storyMissions.Count == 0) {
				foreach (var item in missions) {
					if (item.type == MissionType.Story)
						m_storyMissions.Add (item);
				}
			}
			return m_storyMissions;
		}
	}

	private List<MissionConfigItem> m_challengeMissions;
	public List<MissionConfigItem> ChallengeMissions {
		get { 
			if (null == m_challengeMissions)
				m_challengeMissions = new List<MissionConfigItem>();
			if (m_challengeMissions.Count == 0) {
				foreach (var item in missions) {
					if (item.type == MissionType.Challenge)
						m_challengeMissions.Add (item);
				}
			}
			return m_challengeMissions;
		}
	}
	
	private List<MissionConfigItem> m_tutorialMissions;
	public List<MissionConfigItem> TutorialMissions {
		get { 
			if (null == m_tutorialMissions)
				m_tutorialMissions = new List<MissionConfigItem>();
			if (m_tutorialMissions.Count == 0) {
				foreach (var item in missions) {
					if (item.type == MissionType.Tutorial)
						m_tutorialMissions.Add (item);
				}
			}
			return m_tutorialMissions;
		}
	}

    /// <summary>
    /// An empty or omitted id becomes "new_mission". Duplicate ids are not checked, so FindItemById
    /// returns the earliest one.
    /// </summary>
    public void AddNewMission(string mid = "")
    {
        if(null == missions)
        {
            missions = new List<MissionConfigItem>();
        }

        if(string.IsNullOrEmpty(mid))
        {
            mid = "new_mission";
        }
        missions.Add(new MissionConfigItem() { id = mid });
    }

    public MissionConfigItem FindItemById(string id)
    {
        // Linear scan: returns the first mission whose id equals id, or null.
        foreach (MissionConfigItem item in missions)
        {
            if (item.id.Equals(id))
            {
                return item;
            }
        }
        return null;
    }
}

[System.Serializable]
public class MissionConfigItem {
	public string id;
	public MissionType type;
	public MissionCatalog catalog;
	public MissionPoolType poolType;
	public bool limit_value;
    public string descKey;
	public string matchZoneId;
	public float easyValue;
	public float mediumValue;
	public float hardValue;
	public int easyReward;
	public int mediumReward;
	public int hardReward;
	public ActionType actionType;
	public List<LevelElementType> requiredElements;

	/// <summary>
	/// Rebuilds the list from scratch, so it must be called again after actionType changes. An
	/// action can add more than one element: GoatKilledByRock appears under both Goat and Rock, so
	/// it requires both.
	/// </summary>
	public void UpdateRequiredElement() {
		requiredElements = new List<LevelElementType>();

		foreach (var item in System.Enum.GetValues(typeof(LevelElementType))) {
			switch ((LevelElementType)item) {
			case LevelElementType.CollapsingSnow:
				switch(actionType) {
				case ActionType.EndlessTouchCollapsingSnow:
				case ActionType.GrabCollapsingSnow:
				case ActionType.GrabCollapsingSnowSequent:
					requiredElements.Add((LevelElementType)item);
					break;
				}
				break;
			case LevelElementType.Mountaincat:
				switch(actionType) {
				case ActionType.EscapedFromMountaincat:
				case ActionType.DodgeFromMountaincat:
				case ActionType.BittenByAnotherMountaincat:
				case ActionType.StandForMountaincatBitten:
				case ActionType.GrabMountaincat:
					requiredElements.Add((LevelElementType)item);
					break;
				}
				break;
			case LevelElementType.Goat:
				switch(actionType) {
				case ActionType.HookWithGoat:
				case ActionType.KickedByGoat:
				case ActionType.GoatBeenKicked:
				case ActionType.KickedByGoatWhenDizzy:
				case ActionType.GrabGoat:
				case ActionType.GoatKilledByRock:
					requiredElements.Add((LevelElementType)item);
					break;
				}
				break;
			case LevelElementType.Dynamite:
				switch(actionType) {
				case ActionType.SurviveAvalanches:
				case ActionType.BlewUpwards:
					requiredElements.Add((LevelElementType)item);
					break;
				}
				break;
			case LevelElementType.LavaPatch:
				switch(actionType) {
				case ActionType.FallingPassLavaPatch:
				case ActionType.SurviveInLavaPatch:
					requiredElements.Add((LevelElementType)item);
					break;
				}
				break;
			case LevelElementType.Rock:
				switch(actionType) {
				case ActionType.GrabRock:
				case ActionType.GoatKilledByRock:
					requiredElements.Add((LevelElementType)item);
					break;
				}
				break;
			case LevelElementType.Stalactite:
				switch(actionType) {
				case ActionType.GrabStalactite:
					requiredElements.Add((LevelElementType)item);
					break;
				}
				break;
			case LevelElementType.Waterfall:
				switch(actionType) {
				case ActionType.TouchWaterfall:
				case ActionType.FallingTouchWaterfall:
					requiredElements.Add((LevelElementType)item);
					break;
				}
				break;
			}
		}
	}

	public bool IsElementsUnlocked(List<LevelElementType> unlocked) {
		// A null unlocked list always fails. An empty requiredElements list passes against any
		// non-null list.
		if (unlocked == null)
			return false;
		
		foreach (var item in requiredElements) {
			if (!unlocked.Contains(item))
			return false;
		}
		return true;
	}

	public bool IsRequireEndless() {
		// Endless-only actions are recognised by name: any ActionType whose name contains
		// "endless" in any case, such as EndlessTouchCollapsingSnow.
		return actionType.ToString ().ToLower ().Contains("endless");
	}

	public bool CanComplete(string levelid = "") {
		LevelConfigItem levelConfig = null;
		// An empty levelid means the level currently being played.
		if (string.IsNullOrEmpty (levelid)) {
			levelConfig = Util.GetCurrentLevelConfigItem();
		} else {
			levelConfig = Global.LevelConfig.GetLevelById (levelid);
		}
		
		// When no level config resolves, every check is skipped and the mission counts as
		// completable.
		if (levelConfig != null) {
			if (!IsElementsUnlocked (levelConfig.ExistedElements))
				return false;
			// The zone must match only when matchZoneId is set to something other than "0";
			// CompleteChallenge missions ignore the zone.
			if (!string.IsNullOrEmpty (matchZoneId) && matchZoneId != "0" && matchZoneId != levelConfig.zoneId) {
				if (actionType != ActionType.CompleteChallenge)
					return false;
			}
			
			if (levelConfig.leveltype != LevelType.Endless && IsRequireEndless())
				return false;
			
			switch (levelConfig.leveltype) {
			case LevelType.Normal:
				switch (actionType) {
				// On Normal levels, rescue missions are excluded once every pickup is collected
				// and the previous star rating equals the pickup count.
				case ActionType.RescueSurvivor:
				case ActionType.RescueVIP:
					LevelData normalData = P_GameManager.GetLevelData (levelConfig.id);
					if (normalData != null && normalData.IsAllPickupCollected () && normalData.m_PreviousStarRating == normalData.PickupsCount) {
						return false;
					}
					break;
				// Item-collecting actions are never completable on Normal levels.
				case ActionType.CollectItem:
				case ActionType.FallingTouchItem:
					return false;
				}
				break;
			case LevelType.Bonus:
				// Bonus levels mirror Normal with the roles swapped: item actions are limited by
				// the full-collection check, and rescue actions are always excluded.
				switch (actionType) {
				case ActionType.CollectItem:
				case ActionType.FallingTouchItem:
					LevelData bonusData = P_GameManager.GetLevelData (levelConfig.id);
					if (bonusData != null && bonusData.IsAllPickupCollected () && bonusData.m_PreviousStarRating == bonusData.PickupsCount) {
						return false;
					}
					break;
				case ActionType.RescueSurvivor:
				case ActionType.RescueVIP:
					return false;
				}
				break;
			case LevelType.Endless:
				// Endless levels reject the listed actions outright; any other action is rejected
				// when limit_value is set.
				switch (actionType) {
				case ActionType.RescueSurvivor:
				case ActionType.RescueVIP:
				case ActionType.CompleteLevel:
				case ActionType.UseGadget:
				case ActionType.Time:
					return false;
				default:
					if (limit_value)
						return false;
					break;
				}
				break;
			}
		}
		
		return true;
	}
}
