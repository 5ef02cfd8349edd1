/*
 * Picks new challenge missions for the player and writes its progress into the saved mission data.
 * Tutorial missions come first, in order. After that, missions are drawn at random from pools
 * built by UpdateAvailablePools. A pool is filtered by the current challenges, the most recently
 * completed action types, unlocked level elements, endless access and zone status. PickupMission
 * modifies the saved data in two ways: it advances the tutorial index and it consumes entries of
 * the last-completed action list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
//5.0 初始挑战任务.
public class ChallengeMissionPicker
{
    /// <summary>
    /// Creates the shared picker on first use and calls Init on every access, so the selection rule
    /// is fetched again from P_MissionManager each time Instance is read.
    /// </summary>
    public static ChallengeMissionPicker Instance 
    {
        get 
        {
            if (_instance == null)
            {
                _instance = new ChallengeMissionPicker();
            }
            _instance.Init();
            return _instance;
        }
    }
    
    private static ChallengeMissionPicker _instance = null;
    /// <summary>
    /// Supplies the weighted pool type and difficulty; when it is null, PickupMission uses the
    /// Normal pool and Normal difficulty.
    /// </summary>
    private MissionSelectionRuleConfig m_selectRule;
    
    public ChallengeMissionPicker()
    {
    }

    public void Init()
    {
        m_selectRule = P_MissionManager.Instance.GetSelectionRule();
    }

    /// <summary>
    /// Returns the eligible challenge configs grouped by pool type, leaving out any pool type with
    /// no candidates; ignoreActionTypes must not be null because AddRange is called on it.
    /// </summary>
    public Dictionary<MissionPoolType, List<MissionConfigItem>> UpdateAvailablePools(List<UserMissionItem> currentChallenges, List<LevelElementType> unlockled, List<ActionType> ignoreActionTypes)
    {
        List<MissionCatalog> lastCatalog = new List<MissionCatalog>();
        List<ActionType> lastActionType = new List<ActionType>();
        if (currentChallenges != null)
        {
            foreach (UserMissionItem userMissionCfg in currentChallenges)
            {
                // must ignore same simply catalog in a batch.
                // same actiontype also are ignored.
                switch (userMissionCfg.catalog)
                {
                    case MissionCatalog.Time:
                    case MissionCatalog.Operation:
                        lastCatalog.Add(userMissionCfg.catalog);
                        break;
                }
                
                lastActionType.Add(userMissionCfg.ActionType);
            }
        }
        
        lastActionType.AddRange(ignoreActionTypes);
        bool endlessUnlocked = P_GameManager.instance.m_GameData.IsEndlessUnlocked();
        Dictionary<MissionPoolType, List<MissionConfigItem>> pool = new Dictionary<MissionPoolType, List<MissionConfigItem>>();
        foreach (MissionConfigItem cfg in Global.MissionConfig.ChallengeMissions)
        {
            // Example: if a current challenge has catalog Time and action type X, every config
            // whose catalog is Time or whose action is X is skipped, even when its elements are
            // unlocked.
            if (!lastCatalog.Contains(cfg.catalog) && !lastActionType.Contains(cfg.actionType) && cfg.IsElementsUnlocked(unlockled))
            {
                if (endlessUnlocked || !cfg.IsRequireEndless())
                {
                    ZoneData zone = P_GameManager.instance.m_GameData.GetZoneData(cfg.matchZoneId);
                    // A null zone keeps the config; only a known zone whose status is neither
                    // Completed nor Playable removes it.
                    if (zone != null && zone.m_Status != ZoneStatus.Completed && zone.m_Status != ZoneStatus.Playable)
                    {
                        continue;
                    }
                    if (!pool.ContainsKey(cfg.poolType))
                    {
                        pool[cfg.poolType] = new List<MissionConfigItem>();
                    }
                    pool[cfg.poolType].Add(cfg);
                }
            }
        }
        return pool;
    }

    /// <summary>
    /// Returns up to fillCount missions: tutorial missions first, then random challenges. It may
    /// return fewer, and logs a warning when it does.
    /// </summary>
    public List<UserMissionItem> PickupMission(int fillCount = 1)
    {
        List<UserMissionItem> newMission = new List<UserMissionItem>();
        MissionData data = P_GameManager.instance.m_GameData.m_MissionData;
        // Tutorial missions are handed out in config order, always at Easy difficulty, and the
        // saved index moves past each one so it is never offered again.
        while (data.m_TutorialMissionIndex < Global.MissionConfig.TutorialMissions.Count && newMission.Count < fillCount)
        {
            MissionConfigItem cfg = Global.MissionConfig.TutorialMissions[data.m_TutorialMissionIndex];
            UserMissionItem mission = new UserMissionItem(cfg);
            mission.DifficultyLevel = MissionDifficultyLevel.Easy;
            newMission.Add(mission);
            data.m_TutorialMissionIndex++;
        }
        if (newMission.Count >= fillCount)
        {
            return newMission;
        }
        List<UserMissionItem> currentChallenges = data.m_ChallengeMission;
        List<LevelElementType> unlocked = P_GameManager.instance.m_GameData.m_UnlockedLevelElements;
        List<ActionType> ignoreAction = new List<ActionType>();
        List<ActionType> lastActions = data.m_LastCompleteActionTypes;
        // Runs once per slot still open. Each pass takes the newest completed action type, adds it
        // to the ignore list and removes a matching entry from the saved list. Example: two slots
        // and a saved list [A, B, C] ignore C and B.
        for (int index = fillCount - newMission.Count; index > 0; index--)
        {
            if (lastActions.Count > 0)
            {
                ActionType latest = lastActions[lastActions.Count - 1];
                ignoreAction.Add(latest);
                lastActions.Remove(latest);
            }
        }

        Dictionary<MissionPoolType, List<MissionConfigItem>> pool = UpdateAvailablePools(currentChallenges, unlocked, ignoreAction);
        // Emptied lists stay in the dictionary, so this loop mostly ends through the break below
        // or once fillCount is reached.
        while (newMission.Count < fillCount && pool.Count > 0)
        {
            MissionPoolType poolType = (MissionPoolType)(m_selectRule == null ? MissionPoolType.Normal : m_selectRule.GetPoolTypeByWeight());
            MissionDifficultyLevel difficulty = (MissionDifficultyLevel)(m_selectRule == null ? MissionDifficultyLevel.Normal : m_selectRule.GetDifficultyLevelByWeight());
            List<MissionConfigItem> selectedPool = null;
            if (!pool.ContainsKey(poolType) || pool[poolType].Count == 0)
            {
                pool.Remove(poolType);
                // Scans every enum value and keeps the last one with candidates, so the fallback
                // is the non-empty pool latest in enum order.
                foreach (MissionPoolType type in System.Enum.GetValues(typeof(MissionPoolType)))
                {//fill default if mission empty.
                    if (pool.ContainsKey(type) && pool[type].Count > 0)
                    {
                        poolType = type;
                    }
                }
                if (!pool.ContainsKey(poolType) || pool[poolType].Count == 0)
                {
                    break;
                }
            }
            selectedPool = pool[poolType];
            if (poolType == MissionPoolType.Special)
            {
                // The Special pool ignores the weighted difficulty; the int overload of
                // Random.Range excludes its upper bound, so this is a 50/50 choice between Hard
                // and SuperHard.
                difficulty = Random.Range(0, 2) == 0 ? MissionDifficultyLevel.Hard : MissionDifficultyLevel.SuperHard;
            }
            MissionConfigItem cfg = selectedPool[Random.Range(0, selectedPool.Count)];
            Debug.LogFormat("<color=yellow>---- Make Pool[{1}] couny: {0}</color>", pool.Count, cfg.poolType);
            UserMissionItem mission = new UserMissionItem(cfg);
            mission.DifficultyLevel = difficulty;
            newMission.Add(mission);
            // Removing the chosen config keeps it from being picked again in this batch.
            selectedPool.Remove(cfg);//must remove selected to avoid repeat actiontype.
            switch (cfg.catalog)
            {//remove same catalog.
                case MissionCatalog.Time:
                case MissionCatalog.Operation:
                    // Strips the same Time or Operation catalog from every pool, so the batch
                    // holds at most one mission of each.
                    foreach (List<MissionConfigItem> missions in pool.Values)
                    {
                        for (int index = missions.Count - 1; index >= 0; index--)
                        {
                            if (missions[index].catalog == cfg.catalog)
                            {
                                missions.RemoveAt(index);
                            }
                        }
                    }
                    break;
            }
        }
        if (newMission.Count < fillCount)
        {
            Debug.LogWarning("Fill Mission error " + newMission.Count + "<" + fillCount);
        }
        return newMission;
    }

    /// <summary>
    /// Swaps each position with a random index drawn from the whole list.
    /// </summary>
    private void ShuffleList<T>(List<T> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            int idx = Random.Range(0, list.Count);
            T temp = list[i];
            list[i] = list[idx];
            list[idx] = temp;
        }
    }
}
