/*
 * Holds one level's saved progress and static ids, and works out its unlock state from either a
 * required level or its zone. Pickup progress is kept in two forms: the underscore-separated
 * string m_PickupsCollected, and a private bool list parsed from it by WriteCollectedList or on
 * first use by PickupsCount and GetNumPickupsCollected. ReadCollectedList turns that list back
 * into the string form. Config() looks up static settings by m_LevelId, so SetStaticData must run
 * before any status or unlock call. Unlock and CommunityUnlockUnity move a Locked level to
 * Playable, rerun the game-wide VerifyStatus, raise OnLevelUnlocked and request a save.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This is the data class that holds all of the information for a particular level in the game
/// and also gives some accessor functionality
/// </summary>
[System.Serializable]
public class LevelData
{
    public string m_LevelId;
    public string m_LevelName;
    public string m_ZoneId;
    public LevelStatus m_Status;
    public int m_TimeTookToComplete;
    public int m_PreviousStarRating;
    public int m_NumTimesCompletedLevel;   // Number of times the player has reached the end of the level
    public int m_NumTimesFailed;           // Number of times the player has finished the level but failed some challenge (fall to death, not complete)

    public int m_BestClimbMeters;
    public string m_PickupsCollected;


    /// <summary>
    /// Stays null until it is parsed or initialised, which is why readers check it and build it on
    /// demand before use.
    /// </summary>
    private List<bool> m_collectedList;

    public int PickupsCount
    {
        get
        {
            if (m_collectedList == null)
            {
                WriteCollectedList();
            }

            return m_collectedList != null ? m_collectedList.Count : 0;
        }
    }

    public LevelConfigItem Config()
    {
        // Returns null when the config table is not loaded; VerifyStatus checks for that before
        // using the result.
        return Global.LevelConfig != null ? Global.LevelConfig.GetLevelById(m_LevelId) : null;
    }

    public string ReadCollectedList()
    {
        // Encodes each flag as "1" or "0" joined by underscores, so [true, false, true] gives
        // "1_0_1"; a null or empty list gives an empty string.
        string rst = string.Empty;
        if (m_collectedList == null || m_collectedList.Count == 0)
        {
            return rst;
        }

        for (int i = 0; i < m_collectedList.Count; i++)
        {
            rst += m_collectedList[i] ? "1" : "0";
            if (i < m_collectedList.Count - 1)
            {
                rst += "_";
            }
        }
        return rst;
    }

    public void WriteCollectedList(string raw = "")
    {
        // An empty argument falls back to the stored string, so calling with no argument re-parses
        // m_PickupsCollected.
        if (string.IsNullOrEmpty(raw))
        {
            raw = m_PickupsCollected;
        }

        // With nothing to parse, this builds an all-false list sized by the economy's per-level
        // pickup total rather than leaving the list empty.
        if (string.IsNullOrEmpty(raw))
        {
            InitialisePickupArray();
            return;
        }

        m_collectedList = new List<bool>();
        var bools = raw.Split('_');
        for (int i = 0; i < bools.Length; i++)
        {
            // Only the exact token "1" counts as collected; any other token still takes a slot as
            // false, so "1__1" splits into "1", "" and "1" and gives true, false, true.
            bool v = bools[i].Equals("1") ? true : false;
            m_collectedList.Add(v);
        }
    }

    public void SetStaticData(string levelId, string levelName, string zoneId)
    {
        // Changing an existing id is only logged; the new values still overwrite the old ones.
        if (!string.IsNullOrEmpty(m_LevelId) && m_LevelId != levelId)
        {
            Debug.LogErrorFormat("LevelData SetStaticData Error, need to recreate, old:{0}, new:{1}", m_LevelId, levelId);
        }

        this.m_LevelId = levelId;
        this.m_LevelName = levelName;
        this.m_ZoneId = zoneId;
    }

    public void SetDefaultSaveData()
    {
        m_Status = LevelStatus.Hidden;
        m_TimeTookToComplete = 0;
        m_PreviousStarRating = -1;
        m_NumTimesCompletedLevel = 0;
        m_BestClimbMeters = 0;
        // Resets only the in-memory list to all false; m_PickupsCollected is not changed here.
        InitialisePickupArray();
    }

    public void InitialisePickupArray()
    {
        m_collectedList = new List<bool>();
        for (int i = 0; i < P_EconomyManager.NumPickupsInEachLevelTotal; i++)
        {
            m_collectedList.Add(false);
        }
    }

    public int GetNumPickupsCollected()
    {
        if (m_collectedList == null)
        {
            WriteCollectedList();
        }

        if (m_collectedList == null)
        {
            Debug.LogError("m_PickupsCollected is null, cannot count num pickups on level: " + m_LevelName + ", returning zero");
            return 0;
        }

        int num = 0;
        for (int i = 0; i < m_collectedList.Count; i++)
        {
            if (m_collectedList[i])
            {
                num++;
            }
        }
        return num;
    }

    public bool IsPickupCollected(int posIndex)
    {
        // PickupsCount builds the list if needed, so an index at or past the end reads as not
        // collected instead of throwing.
        if (posIndex < this.PickupsCount)
        {
            return m_collectedList[posIndex];
        }
        else
        {
            return false;
        }
    }

    public void SetPickupCollected(int posIndex, bool isCollected)
    {
        // Indexes at or past the count are ignored and nothing is written.
        if (posIndex < PickupsCount)
        {
            m_collectedList[posIndex] = isCollected;
        }
    }

    public bool IsAllPickupCollected()
    {
        // A level with no pickup slots counts as not fully collected.
        if (m_collectedList == null || m_collectedList.Count == 0)
        {
            return false;
        }

        foreach (var item in m_collectedList)
        {
            if (item == false)
            {
                return false;
            }
        }
        return true;
    }

    // 获取趴趴收集列表
    public List<MemberConfigItem> GetCollectedMembers()
    {
        List<MemberConfigItem> rst = new List<MemberConfigItem>();
        if (Config().leveltype == LevelType.Normal)
        {
            foreach (var item in Global.MemberConfig.members)
            {
                if (item.m_level_id == m_LevelId)
                {
                    try
                    {
                        // Member positions are 1-based, so m_level_pos 1 reads slot 0. A position
                        // outside the list, or a list not yet built, throws; the empty catch then
                        // drops that member from the result.
                        if (m_collectedList[item.m_level_pos - 1])
                        {
                            rst.Add(item);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }
        return rst;
    }

    /// <summary>
    /// Recalculates the status of this level from its required level or its zone, returns true if it changed
    /// </summary>
    public bool VerifyStatus()
    {
        bool changed = false;
        // Completed and Playable are never recomputed, so status only moves forward from Hidden or
        // Locked. A missing config leaves the status as it is and reports no change.
        if (Config() == null || m_Status == LevelStatus.Completed || m_Status == LevelStatus.Playable)
        {
            return changed;
        }


        LevelStatus newLevelStatus = LevelStatus.Hidden;

        // "0" marks a level with no required level, which sends it down the zone-based path below.
        if (Config().requireLevelId != "0")
        {
            // 旧版本，通过locked和hidden关联
            LevelData requireLevelData = P_GameManager.instance.m_GameData.GetLevelData(Config().requireLevelId);
            if (requireLevelData == null)
            {
                Debug.LogErrorFormat("Could not find requirelevel for {0}", m_LevelId);
                return changed;
            }

            // Sets this level one step behind the required level. Hidden stays Hidden and Playable
            // gives Locked. Completed gives Playable when this level's requireCoinCount is 0 or
            // less, and Locked when it costs coins.
            switch (requireLevelData.m_Status)
            {
                case LevelStatus.Hidden:
                    newLevelStatus = LevelStatus.Hidden;
                    break;
                case LevelStatus.Locked:
                    // Uses the required level's own coin cost: if that level was free, this one
                    // shows as Locked; if it needed coins, this one stays Hidden.
                    newLevelStatus = requireLevelData.Config().requireCoinCount <= 0 ? LevelStatus.Locked : LevelStatus.Hidden;
                    break;
                case LevelStatus.Playable:
                    newLevelStatus = LevelStatus.Locked;
                    break;
                case LevelStatus.Completed:
                    newLevelStatus = Config().requireCoinCount <= 0 ? LevelStatus.Playable : LevelStatus.Locked;
                    break;
            }

            changed = newLevelStatus != m_Status;
            m_Status = newLevelStatus;

            return changed;
        }
        else
        {
            // 新版本，通过zone来关联，如果是要求沙漏锁，设置为Locked，其他情况设置为Playable
            newLevelStatus = LevelStatus.Locked;
            if (Config().requireCoinCount <= 0)
            {
                ZoneData zoneData = P_GameManager.instance.m_GameData.GetZoneData(m_ZoneId);
                if (zoneData != null)
                {
                    if (zoneData.m_Status == ZoneStatus.Playable || zoneData.m_Status == ZoneStatus.Completed)
                    {
                        newLevelStatus = LevelStatus.Playable;
                    }
                }
            }

            changed = newLevelStatus != m_Status;
            m_Status = newLevelStatus;

            return changed;
        }
    }

    public LevelData GetNextLevelData()
    {
        // Returns the first level in the same zone whose config names this level as its
        // requirement; when several match, the dictionary's enumeration order decides which one.
        foreach (var item in P_GameManager.instance.m_GameData.m_LevelDataDict.Values)
        {
            if (item.m_ZoneId == this.m_ZoneId && item.Config().requireLevelId == this.m_LevelId)
            {
                return item;
            }
        }
        return null;
    }

    public bool Unlock()
    {
        // The && stops before the purchase unless the level is Locked, so coins are only spent on
        // a locked level; a failed purchase leaves the status unchanged.
        if (this.m_Status == LevelStatus.Locked && P_EconomyManager.instance.AttemptPurchaseWithCredits(Config().requireCoinCount) == true)
        {
            // The status is set before the global VerifyStatus so levels that depend on this one
            // are recomputed against Playable. It is also set before the event, so listeners such
            // as MapZone.OnLevelUnlocked redraw with the new state.
            this.m_Status = LevelStatus.Playable;
            P_GameManager.instance.m_GameData.m_LastUnlockedLevelId = this.m_LevelId;
            P_GameManager.instance.m_GameData.VerifyStatus();

            GlobalEvents.OnLevelUnlocked(this.m_LevelId);
            P_GameManager.instance.SaveAllDataRequest();

            return true;
        }
        else
        {
            return false;
        }
    }

    public bool CommunityUnlockUnity()
    {
        // Same state change and follow-up as Unlock, but with no coin purchase.
        if (this.m_Status == LevelStatus.Locked)
        {
            this.m_Status = LevelStatus.Playable;
            P_GameManager.instance.m_GameData.m_LastUnlockedLevelId = this.m_LevelId;
            P_GameManager.instance.m_GameData.VerifyStatus();

            GlobalEvents.OnLevelUnlocked(this.m_LevelId);
            P_GameManager.instance.SaveAllDataRequest();

            return true;
        }
        else
        {
            return false;
        }
    }

    public bool Unlockable()
    {
        // True only when buying is the one remaining step: the level is Locked, has a coin cost
        // and its required level is Completed. RedrawLines uses the same test to colour a locked
        // line as available.
        if (this.m_Status == LevelStatus.Locked && this.Config().requireCoinCount > 0)
        {
            LevelData requireLevelData = P_GameManager.instance.m_GameData.GetLevelData(this.Config().requireLevelId);
            return (requireLevelData != null && requireLevelData.m_Status == LevelStatus.Completed);
        }

        return false;
    }
}
