/*
 * Holds the player's whole save state, from currency and play counters to per-level, per-zone and
 * per-collection data in dictionaries keyed by string id, and answers progress queries over it.
 * SetDefaults fills a fresh save, and VerifyStatus recomputes zone and level statuses from it.
 * Most level queries walk m_LevelDataDict and read each entry's Config(), so every stored level
 * must resolve to a config. The ranked lookups share SearchLevelDataByDict, which scores levels by
 * status weight and breaks ties by the last played level and config sort order.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

[System.Serializable]
public class GameData 
{
    #region 静态数据
    public int m_NumPermanentPickupsCollected;
    public int m_NumCredits;
    public string m_LastPlayedLevelId;
    public string m_LastCompletedLevelId;
    public string m_LastUnlockedLevelId;
    public string m_LastUnlockedZoneId;

    public bool m_LastPlayedLevelIsFirstPlay;
    public int m_CreditsOwedFromPlayingLevel;
    public bool m_BonusChallengeModeUnlocked;
    public bool m_EndlessMountainUnlocked;
    public int m_TotalLifeTimePlayTimeLastSave;
    public int m_NumPurchasesMade;
    public int m_NumTimesAttemptedEndlessMountain;
    public int m_NumCoinEarningAdsWatched;
    public int m_NumTimesLoadedAnyChallengeLevel;
    public int m_NumTimesOpenedShopScreen;
    public int m_NumRecoveriesOfferedEver;
    public int m_NumRecoveriesTakenEver;
    public bool m_FirstShowHelicopter;
    public bool m_HasRemoveInterstitialAds;
    public string m_FirstOpenShopEveryDay;
    public string m_CurrentCharId;
    public string m_CurrrentHelicopterId;
    public string m_UnlockHelicopterData;
    public string m_UnlockSkinData;
    public string m_PurchaseGiftPackData;
    public Dictionary<string, ZoneData> m_Zones;
    public Dictionary<string, LevelData> m_LevelDataDict;
    public MissionData m_MissionData;
    public GadgetData m_GadgetData;
    public List<int> m_DialogData;
    public Dictionary<string, CollectionData> m_CollectionDataDict;//key equals the collection config's id.

    public List<LevelElementType> m_UnlockedLevelElements;
    public string m_LastDailyLoginCollectedTimeStamp;
    public string m_LastGadgetFreeTimeData;
    public string m_EventData;
    #endregion

    #region 渠道接口
    /// <summary>
    /// 本地硬存档
    /// </summary>
    public void SetDefaults()
    {
        m_NumPermanentPickupsCollected = 0;
        m_NumCredits = 0;
        m_CreditsOwedFromPlayingLevel = 0;
        // The m_No... values from Constants mark that no level or zone has been played or unlocked
        // yet, so a real id must never equal one of them.
        m_LastPlayedLevelId = Constants.m_NoPreviouslyPlayedLevel;
        m_LastUnlockedZoneId = Constants.m_NoPreviouslyUnlockedZone;
        m_LastCompletedLevelId = Constants.m_NoPreviouslyPlayedLevel;
        m_LastUnlockedLevelId = Constants.m_NoPreviouslyUnlockedLevel;
        m_LastPlayedLevelIsFirstPlay = false;
        m_BonusChallengeModeUnlocked = false;
        m_EndlessMountainUnlocked = false;
        m_FirstShowHelicopter = true;
        m_HasRemoveInterstitialAds = false;
        m_TotalLifeTimePlayTimeLastSave = 0;
        m_NumPurchasesMade = 0;
        m_NumTimesAttemptedEndlessMountain = 0;
        m_NumCoinEarningAdsWatched = 0;
        m_NumTimesLoadedAnyChallengeLevel = 0;
        m_NumTimesOpenedShopScreen = 0;
        m_NumRecoveriesOfferedEver = 0;
        m_NumRecoveriesTakenEver = 0;
        // Both dates are set to yesterday as a short date string in the current culture's format,
        // so the stored value differs from today's date string.
        m_FirstOpenShopEveryDay = DateTime.Now.Date.AddDays(-1).ToShortDateString();
        m_LastDailyLoginCollectedTimeStamp = string.Empty;
        m_LastGadgetFreeTimeData = DateTime.Now.Date.AddDays(-1).ToShortDateString();
        m_CurrentCharId = "1000150";
        m_CurrrentHelicopterId = "1000";
        // SetDefaults reads Global.HelicopterConfig and Global.PlayerSkinConfig, so both must be
        // available when it runs.
        m_UnlockHelicopterData = Global.HelicopterConfig.GetSaveDataDefaultPattern();
        m_UnlockSkinData = Global.PlayerSkinConfig.GetSaveDataDefaultPattern();
        // Gift pack flags are stored as semicolon-separated id,bool pairs, the same shape
        // GetUnlockDict splits.
        m_PurchaseGiftPackData = "com.valdedor.hangline.packagecombo0,false;com.valdedor.hangline.packagecombo1,false";
        m_UnlockedLevelElements = new List<LevelElementType>();

        // The dictionaries start empty, so every lookup returns null and the
        // GetUnlocked/GetCompleted lists return null until entries are added.
        m_LevelDataDict = new Dictionary<string, LevelData>();
        m_Zones = new Dictionary<string, ZoneData>();
        m_CollectionDataDict = new Dictionary<string, CollectionData>();
        m_MissionData = MissionData.GetDefaultValue();
    }
    #endregion

    #region 访问接口
    /// <summary>
    /// Returns null for an empty or "0" id without logging, and null after a debug log for an
    /// unknown id; callers must handle null.
    /// </summary>
    public LevelData GetLevelData(string levelId)
    {
        if (string.IsNullOrEmpty(levelId) || levelId == "0")
        {
            //常规情况
            return null;
        }
        if (m_LevelDataDict.ContainsKey(levelId))
        {
            return m_LevelDataDict[levelId];
        }
        Debug.Log("Trying to get data for level id " + levelId + ".");
        return null;
    }

    /// <summary>
    /// A level with no data counts as locked, so empty, "0" and unknown ids all return true.
    /// </summary>
    public bool IsLevelLocked(string levelId)
    {
        LevelData tmpLevelData = GetLevelData(levelId);
        if (tmpLevelData != null)
        {
            return tmpLevelData.m_Status == LevelStatus.Locked;
        }
        return true;
    }

    /// <summary>
    /// Same null rules as GetLevelData, applied to m_Zones.
    /// </summary>
    public ZoneData GetZoneData(string zoneId)
    {
        if (string.IsNullOrEmpty(zoneId) || zoneId == "0")
        {
            //常规情况
            return null;
        }
        if (m_Zones.ContainsKey(zoneId))
        {
            return m_Zones[zoneId];
        }
        Debug.Log("Trying to get data for zone id " + zoneId + ".");
        return null;
    }

    /// <summary>
    /// Returns true as soon as any Endless level is Playable or Completed; level status alone
    /// decides, not m_EndlessMountainUnlocked.
    /// </summary>
    public bool IsEndlessUnlocked()
    {
        foreach (LevelData levelData in m_LevelDataDict.Values)
        {
            if (levelData.Config().leveltype == LevelType.Endless)
            {
                if (levelData.m_Status == LevelStatus.Playable || levelData.m_Status == LevelStatus.Completed)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Among Playable or Completed Endless levels, keeps the one whose zone id, converted by
    /// Util.ToValue&lt;int&gt; with 0 as fallback, is largest; zones "2" and "5" give the zone-5
    /// level. Ties keep whichever came first in dictionary order, since the comparison is strict.
    /// </summary>
    public LevelData GetLastEndlessLevelData()
    {
        //按当前进度向编辑器定义难度最大的开始(不一定按规则了)
        LevelData foundLevelData = null;
        foreach (LevelData levelData in m_LevelDataDict.Values)
        {
            if ((levelData.m_Status == LevelStatus.Playable || levelData.m_Status == LevelStatus.Completed))
            {
                if (levelData.Config().leveltype == LevelType.Endless)
                {
                    if (null == foundLevelData || (Util.ToValue<int>(levelData.m_ZoneId, 0) > Util.ToValue<int>(foundLevelData.m_ZoneId, 0)))
                    {
                        foundLevelData = levelData;
                    }
                }
            }
        }
        return foundLevelData;
    }


    /// <summary>
    /// Reads zones from the game manager's GameData rather than this instance, skips Inaccessible
    /// and Locked zones and keeps the highest Config.sortIndex; returns null when no zones exist or
    /// all are skipped.
    /// </summary>
    public ZoneData GetLastPlayableZoneData()
    {
        ZoneData tmpZone = null;
        foreach (ZoneData item in P_GameManager.instance.m_GameData.m_Zones.Values)
        {
            switch (item.m_Status)
            {
                case ZoneStatus.Inaccessible:
                case ZoneStatus.Locked:
                    break;
                default:
                    if (null == tmpZone || tmpZone.Config.sortIndex < item.Config.sortIndex)
                    {
                        tmpZone = item;
                    }
                    break;
            }
        }
        return tmpZone;
    }

    /// <summary>
    /// An empty zoneId falls back to the last playable zone, which throws if no zone qualifies.
    /// Weights drop Hidden and Locked and rank Playable above Completed, so a zone with level A
    /// Completed and B Playable returns B; a Completed level comes back only when none is Playable.
    /// </summary>
    public LevelData GetLastPlayableLevelData(string zoneId = null)
    {
        if (string.IsNullOrEmpty(zoneId))
        {
            zoneId = GetLastPlayableZoneData().m_ZoneId;
        }

        Dictionary<LevelStatus, int> compairDict = new Dictionary<LevelStatus, int>()
        {
            {LevelStatus.Hidden,    0},
            {LevelStatus.Locked,    0},
            {LevelStatus.Playable,  2},
            {LevelStatus.Completed, 1}
        };

        //通关或解锁过的LevelData列表
        LevelData tmpLevelData = SearchLevelDataByDict(compairDict, (levelData) =>
        {
            return levelData.m_ZoneId == zoneId;
        });
        return tmpLevelData;
    }

    /// <summary>
    /// Lists Locked levels with a coin price whose required level is Completed; unlike
    /// SearchLevelDataByDict, a required level with no data excludes the level.
    /// </summary>
    public List<LevelData> GetUnlockableLevelData()
    {
        List<LevelData> tmpList = new List<LevelData>();
        foreach (LevelData levelData in m_LevelDataDict.Values)
        {
            if (levelData.Config().requireCoinCount > 0 && levelData.m_Status == LevelStatus.Locked)
            {
                LevelData requireLevelData = GetLevelData(levelData.Config().requireLevelId);
                if (null != requireLevelData && requireLevelData.m_Status == LevelStatus.Completed)
                {
                    tmpList.Add(levelData);
                }
            }
        }
        return tmpList;
    }

    /// <summary>
    /// Weights drop Hidden and Completed and rank Playable above Locked, so it prefers a playable
    /// level in the zone and otherwise a locked one whose prerequisite is done or has no data.
    /// </summary>
    public LevelData GetLastSelectableLevelData(string zoneId = null)
    {
        if (string.IsNullOrEmpty(zoneId))
        {
            zoneId = GetLastPlayableZoneData().m_ZoneId;
        }

        Dictionary<LevelStatus, int> compairDict = new Dictionary<LevelStatus, int>()
        {
            {LevelStatus.Hidden,    0},
            {LevelStatus.Locked,    1},
            {LevelStatus.Playable,  2},
            {LevelStatus.Completed, 0}
        };

        LevelData tmpLevelData = SearchLevelDataByDict(compairDict, (levelData) =>
        {
            return levelData.m_ZoneId == zoneId;
        });

        return tmpLevelData;
    }

    //验证当前存档的正确性
    public void VerifyStatus()
    {
        //0. 自动计算所有zone状态
        foreach (var zoneData in this.m_Zones.Values)
        {
            // Zones are verified once, before any level is.
            zoneData.VerifyStatus();
        }

        //1. 自动计算所有关卡的状态。
        bool hasVerifyStatus = false;//该状态为true时,证明上次循环中　有关卡状态更改。(为false时退出)
        // Repeats full passes until no LevelData.VerifyStatus call in a pass returns true, so a
        // change made late in one pass reaches levels visited earlier on the next, whatever the
        // dictionary order.
        do
        {
            hasVerifyStatus = false;
            foreach (var levelData in this.m_LevelDataDict.Values)
            {
                bool levelVerify = levelData.VerifyStatus();
                if (levelVerify)
                {
                    hasVerifyStatus = true;
                }
            }
        } while (hasVerifyStatus);
    }

    /// <summary>
    /// Finds levels whose config names levelId as requireLevelId, ranking Playable 3 over Locked 2
    /// over Completed 1; one Completed and one Playable follower give the Playable one. Returns
    /// null when no level follows levelId.
    /// </summary>
    public LevelData GetNextAvailableLevelData(string levelId)
    {
        Dictionary<LevelStatus, int> compairDict = new Dictionary<LevelStatus, int>()
        {
            {LevelStatus.Hidden,    0},
            {LevelStatus.Locked,    2},
            {LevelStatus.Playable,  3},
            {LevelStatus.Completed, 1}
        };

        LevelData tmpLevelData = SearchLevelDataByDict(compairDict, levelData =>
        {
            return levelData.Config().requireLevelId == levelId;
        } );
        
        return tmpLevelData;
    }

    /// <summary>
    /// Returns the best-scoring level that passes the filter, or null. A weight of 0 drops a
    /// status, and every status a level holds must be a key, since the dictionary indexer throws on
    /// a missing key. A higher weight replaces the current pick; an equal status replaces it when
    /// the candidate requires the last played level, when sortIndex ties and its index is smaller,
    /// or when its sortIndex is larger. Because each candidate is compared only with the current
    /// pick, the result can depend on enumeration order.
    /// </summary>
    LevelData SearchLevelDataByDict(Dictionary<LevelStatus, int> compairDict,Func<LevelData,bool> FuncFilter)
	{
		// The last played id comes from the game manager's GameData, not this instance.
		string lastPlayedLevelId = P_GameManager.instance.m_GameData.m_LastPlayedLevelId;
        LevelData tmpLevelData = null;
        foreach (var levelData in m_LevelDataDict.Values)
        {
            if (FuncFilter != null)
            {
                if (!FuncFilter(levelData))
                {
                    continue;
                }
            }

            if (compairDict[levelData.m_Status] == 0)
            {
                continue;
            }

            // A Locked level stays a candidate only when its required level is Completed or
            // P_GameManager.GetLevelData returns null for it, so an empty or unknown
            // requireLevelId does not block it.
            if (levelData.m_Status == LevelStatus.Locked)
            {
                var requireID = levelData.Config().requireLevelId;

                LevelData requireLevelData = P_GameManager.GetLevelData(requireID);
                if (requireLevelData != null && requireLevelData.m_Status != LevelStatus.Completed)
                {
                    continue;
                }
            }

            if (tmpLevelData == null)
            {
                //默认值
                tmpLevelData = levelData;
            }
            else if (levelData.m_Status == tmpLevelData.m_Status)
            {
                if ((levelData.Config().requireLevelId == lastPlayedLevelId) ||
                    (levelData.Config().sortIndex == tmpLevelData.Config().sortIndex && (levelData.Config().index < tmpLevelData.Config().index)) ||
                    (levelData.Config().sortIndex > tmpLevelData.Config().sortIndex))
                {
                    tmpLevelData = levelData;
                }
            }
            else if (compairDict[levelData.m_Status] > compairDict[tmpLevelData.m_Status])
            {
                tmpLevelData = levelData;
            }

        }
        return tmpLevelData;
    }


	/// <summary>
	/// Splits on ';' and then ','; an empty string, an entry without a comma, a non-boolean value
	/// or a repeated id throws.
	/// </summary>
	private void GetUnlockDict(string unlockString)
	{
		string[] unlockedChar = unlockString.Split(';');
		Dictionary<string, bool> unlockedDataDict = new Dictionary<string, bool>();
		for (int i = 0; i < unlockedChar.Length; i++)
		{
			string[] kvString = unlockedChar[i].Split(',');
			unlockedDataDict.Add(kvString[0], bool.Parse(kvString[1]));
		}
		return;
	}

    public void IsUnlocked()
    {
        return;
    }

    public void Unlock(string id)
    {

    }


    /// <summary>
    /// A null list means no element is unlocked.
    /// </summary>
    public bool IsElementUnlocked(LevelElementType element)
    {
        if (null != m_UnlockedLevelElements)
        {
            return m_UnlockedLevelElements.Contains(element);
        }
        return false;
    }

    /// <summary>
    /// Creates the list on demand and adds each element once, so repeated unlocks leave one entry.
    /// </summary>
    public void UnlockElement(LevelElementType element)
    {
        if (null == m_UnlockedLevelElements)
        {
            m_UnlockedLevelElements = new List<LevelElementType>();
        }
        if (!m_UnlockedLevelElements.Contains(element))
        {
            m_UnlockedLevelElements.Add(element);
        }
    }

    /// <summary>
    /// Counts Playable and Completed levels; returns 0 when the dictionary is null or empty.
    /// </summary>
    public int GetUnlockedLevelsCount()
    {
        if (null == m_LevelDataDict || m_LevelDataDict.Count == 0)
        {
            return 0;
        }
        int count = 0;
        foreach (var item in m_LevelDataDict.Values)
        {
            if (item.m_Status == LevelStatus.Playable || item.m_Status == LevelStatus.Completed)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns null, not an empty list, when there is no level data; with data but no match it
    /// returns an empty list.
    /// </summary>
    public List<LevelData> GetUnlockedLevels()
    {
        if (null == m_LevelDataDict || m_LevelDataDict.Count == 0)
        {
            return null;
        }
        List<LevelData> result = new List<LevelData>();
        foreach (var item in m_LevelDataDict.Values)
        {
            if (item.m_Status == LevelStatus.Playable || item.m_Status == LevelStatus.Completed)
            {
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// Same null rule, keeping only Completed levels.
    /// </summary>
    public List<LevelData> GetCompletedLevels()
    {
        if (null == m_LevelDataDict || m_LevelDataDict.Count == 0)
        {
            return null;
        }
        List<LevelData> result = new List<LevelData>();
        foreach (var item in m_LevelDataDict.Values)
        {
            if (item.m_Status == LevelStatus.Completed)
            {
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// Completed levels whose config type is not Endless, with the same null rule.
    /// </summary>
    public List<LevelData> GetCompletedNormalLevels()
    {
        if (null == m_LevelDataDict || m_LevelDataDict.Count == 0)
        {
            return null;
        }
        List<LevelData> result = new List<LevelData>();
        foreach (var item in m_LevelDataDict.Values)
        {
            if (item.Config().leveltype != LevelType.Endless && item.m_Status == LevelStatus.Completed)
            {
                result.Add(item);
            }
        }
        return result;
    }


    #endregion
}
