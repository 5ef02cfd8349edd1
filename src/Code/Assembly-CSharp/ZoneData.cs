using UnityEngine;

/// <summary>
/// This is the data class that holds all of the information for a particular zone (a peak on the world map)
/// and also gives some accessor functionality
/// </summary>
[System.Serializable]
public class ZoneData
{
    public string m_ZoneId;
    public string m_ZoneName;
    public ZoneStatus m_Status;
    public bool m_ShowNews;             // the news paper of this zone has been shown
    public bool m_ShowNewMission;       // not saved, shown once per session after the news
    public bool m_ShowComplete;         // the completion of this zone has been shown
    public string m_LastCompleteMissionId;
    public EnviroType m_EnviroType;     // not saved, taken from the MapZone on the map

    public ZoneConfigItem Config
    {
        get
        {
            return Global.ZoneConfig != null ? Global.ZoneConfig.GetZoneById(m_ZoneId) : null;
        }
    }

    public void SetStaticData(string zoneId, string zoneName)
    {
        if (!string.IsNullOrEmpty(m_ZoneId) && m_ZoneId != zoneId)
        {
            Debug.LogErrorFormat("ZoneData SetStaticData Error, need to recreate, old:{0}, new:{1}", m_ZoneId, zoneId);
        }

        this.m_ZoneId = zoneId;
        this.m_ZoneName = zoneName;
    }

    public void SetDefaultSaveData()
    {
        m_Status = ZoneStatus.Inaccessible;
        m_ShowNews = false;
        m_ShowNewMission = false;
        m_ShowComplete = false;
        m_LastCompleteMissionId = string.Empty;
    }

    /// <summary>
    /// Recalculates the status of this zone from its required zone (zones are verified before levels).
    /// The first zone (requireZoneId "0") is open from the start; the next zone shows as Locked while its
    /// required zone is being played and opens when the required zone is completed. A zone is completed
    /// when all of its story missions are done (a zone without story missions: when all of its levels are).
    /// </summary>
    public void VerifyStatus()
    {
        ZoneConfigItem config = Config;
        if (config == null)
        {
            return;
        }

        if (m_Status == ZoneStatus.Inaccessible || m_Status == ZoneStatus.Locked || m_Status == ZoneStatus.None)
        {
            ZoneStatus newZoneStatus = ZoneStatus.Playable;
            if (config.requireZoneId != "0")
            {
                ZoneData requireZoneData = P_GameManager.instance.m_GameData.GetZoneData(config.requireZoneId);
                if (requireZoneData == null)
                {
                    Debug.LogErrorFormat("Could not find requirezone for {0}", m_ZoneId);
                    return;
                }

                requireZoneData.VerifyStatus();
                switch (requireZoneData.m_Status)
                {
                    case ZoneStatus.Completed:
                        newZoneStatus = ZoneStatus.Playable;
                        break;
                    case ZoneStatus.Playable:
                        newZoneStatus = ZoneStatus.Locked;
                        break;
                    default:
                        newZoneStatus = ZoneStatus.Inaccessible;
                        break;
                }
            }

            m_Status = newZoneStatus;
            if (m_Status == ZoneStatus.Playable)
            {
                P_GameManager.instance.m_GameData.m_LastUnlockedZoneId = m_ZoneId;
                GlobalEvents.OnZoneUnlocked(m_ZoneId);
            }
        }

        if (m_Status == ZoneStatus.Playable && IsAllStoryMissionCompleted())
        {
            m_Status = ZoneStatus.Completed;
        }
    }

    private bool IsAllStoryMissionCompleted()
    {
        MissionData missionData = P_GameManager.instance.m_GameData.m_MissionData;
        bool hasStoryMission = false;
        foreach (MissionConfigItem storyMission in Global.MissionConfig.StoryMissions)
        {
            if (storyMission.matchZoneId != m_ZoneId)
            {
                continue;
            }

            hasStoryMission = true;
            bool completed = false;
            if (missionData != null && missionData.m_StoryMission != null)
            {
                foreach (UserMissionItem item in missionData.m_StoryMission)
                {
                    if (item.id == storyMission.id && (item.Status == MissionStatus.Completed || item.Status == MissionStatus.Balanced))
                    {
                        completed = true;
                        break;
                    }
                }
            }

            if (!completed)
            {
                return false;
            }
        }

        return hasStoryMission || IsAllLevelCompleted();
    }

    public bool IsAllLevelCompleted()
    {
        bool hasLevel = false;
        foreach (LevelData levelData in P_GameManager.instance.m_GameData.m_LevelDataDict.Values)
        {
            if (levelData.m_ZoneId != m_ZoneId)
            {
                continue;
            }

            hasLevel = true;
            if (levelData.m_Status != LevelStatus.Completed)
            {
                return false;
            }
        }
        return hasLevel;
    }

    /// <summary>
    /// Returns the zone that requires this one, null when this is the last zone
    /// </summary>
    public ZoneData GetNextZone()
    {
        foreach (ZoneConfigItem item in Global.ZoneConfig.zones)
        {
            if (item.requireZoneId == m_ZoneId)
            {
                return P_GameManager.instance.m_GameData.GetZoneData(item.id);
            }
        }
        return null;
    }

    // 区域内的趴趴（幸存者）是否都已救出
    public bool IsAllHelperCollect(string zoneId)
    {
        int total = 0;
        int collected = 0;
        CountHelpers(zoneId, ref total, ref collected);
        return total > 0 && collected == total;
    }

    public int GetHelperCollected()
    {
        int total = 0;
        int collected = 0;
        CountHelpers(m_ZoneId, ref total, ref collected);
        return collected;
    }

    public int GetHelperTotal()
    {
        int total = 0;
        int collected = 0;
        CountHelpers(m_ZoneId, ref total, ref collected);
        return total;
    }

    private static void CountHelpers(string zoneId, ref int total, ref int collected)
    {
        foreach (MemberConfigItem member in Global.MemberConfig.members)
        {
            if (member.m_zone_id != zoneId)
            {
                continue;
            }

            total++;
            if (P_CollectionManager.IsMemberCollected(member, P_GameManager.instance.m_GameData))
            {
                collected++;
            }
        }
    }
}
