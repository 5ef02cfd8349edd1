/*
 * Holds all levels, a pickup count and the initial unlock lists for endless levels. It answers
 * queries by id, by zone, for a zone's first level, for the levels that require a given level, and
 * about element unlocks. CompareLevel has the Comparison<LevelConfigItem> shape, so it can sort
 * levels by zone order first and level order second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelConfig
{
    public int normalLevelPickupCount;
    public List<LevelConfigItem> levels;
    public List<EndLessLevelInitialUnlockingElements> initialUnlocked;

    public LevelConfigItem GetLevelById(string id)
    {
        if (levels != null && levels.Count > 0)
        {
            foreach (LevelConfigItem item in levels)
            {
                if (item.id.Equals(id))
                    return item;
            }
        }

        return null;
    }

    /// <summary>
    /// A level id missing from initialUnlocked counts as having nothing unlocked.
    /// </summary>
    public bool IsElementUnlockedInLevel(string levelId, LevelElementType element)
    {
        EndLessLevelInitialUnlockingElements item = FindInitialUnlockedLevel(levelId);
        if (item != null)
            return item.IsElementUnlocked(element);
        return false;
    }

    public EndLessLevelInitialUnlockingElements FindInitialUnlockedLevel(string levelId)
    {
        foreach (EndLessLevelInitialUnlockingElements item in initialUnlocked)
        {
            if (item.id.Equals(levelId))
                return item;
        }

        return null;
    }

    public LevelConfigItem[] GetLevelsByZoneId(string zoneId)
    {
        List<LevelConfigItem> result = new List<LevelConfigItem>();

        foreach (LevelConfigItem item in levels)
        {
            if (item.zoneId.Equals(zoneId))
            {
                result.Add(item);
            }
        }

        return result.ToArray();
    }

    public LevelConfigItem GetFirstLevel(string zoneId)
    {
        LevelConfigItem[] levels = GetLevelsByZoneId(zoneId);
        foreach (LevelConfigItem item in levels)
        {
            // If several levels in the zone have neither a level nor a coin requirement, the one
            // listed first wins.
            if (item.requireLevelId == "0" && item.requireCoinCount == 0)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// find the levels that require the given level id
    /// </summary>
    public List<LevelConfigItem> FindLinkedLevels(string levelId)
    {
        List<LevelConfigItem> result = new List<LevelConfigItem>();
        foreach (LevelConfigItem item in levels)
        {
            if (item.requireLevelId.Equals(levelId))
            {
                result.Add(item);
            }
        }

        // Returns null rather than an empty list when no level requires levelId, so callers must
        // check for null.
        if (result.Count > 0)
            return result;
        else
            return null;
    }

    public int CompareLevel(LevelConfigItem itemA, LevelConfigItem itemB)
    {
        // For example, two levels in one zone with sortIndex 3 and 5 give -2, placing A first.
        // Across zones only the zones' sortIndex values count. This needs GetZoneById to find both
        // zones.
        if (itemA.zoneId == itemB.zoneId)
        {
            return itemA.sortIndex - itemB.sortIndex;
        }
        else
        {
            return Global.ZoneConfig.GetZoneById(itemA.zoneId).sortIndex - Global.ZoneConfig.GetZoneById(itemB.zoneId).sortIndex;
        }
    }
}
