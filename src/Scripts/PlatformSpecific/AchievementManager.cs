/*
 * Forwards achievement unlocks and leaderboard scores to the platform SDK manager, turning
 * progress counts and climbed height into achievement ids. Threshold methods unlock every id whose
 * threshold the count has reached, so calls may repeat ids already unlocked. Height-based unlocks
 * apply only in endless levels and pick ids by zone id. They are throttled through a shared static
 * timestamp to at most one pass per five seconds of game time. One instance is kept across scene
 * loads and exposed through instance.
 */
using UnityEngine;

public class P_AchievementManager : MonoBehaviour
{
    /// <summary>
    /// Returns null until an instance has run Awake; it does not create one.
    /// </summary>
    public static P_AchievementManager instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Achievement ids, passed unchanged to the SDK manager's unlock call.
    /// </summary>
    public static string SaveTheVictims10 = "ACHIEVEMENT_ID_SAVE_THE_VICTIMS_10";

    public static string SaveTheVictims20 = "ACHIEVEMENT_ID_SAVE_THE_VICTIMS_20";

    public static string SaveTheVictims40 = "ACHIEVEMENT_ID_SAVE_THE_VICTIMS_40";

    public static string CollectLostItem10 = "ACHIEVEMENT_ID_COLLECT_LOST_ITEM_10";

    public static string CollectLostItem20 = "ACHIEVEMENT_ID_COLLECT_LOST_ITEM_20";

    public static string CollectLostItem40 = "ACHIEVEMENT_ID_COLLECT_LOST_ITEM_40";

    public static string UnlockLevels10 = "ACHIEVEMENT_ID_UNLOCK_LEVELS_10";

    public static string UnlockLevels20 = "ACHIEVEMENT_ID_UNLOCK_LEVELS_20";

    public static string UnlockLevels30 = "ACHIEVEMENT_ID_UNLOCK_LEVELS_30";

    public static string Peak2_EndlessMeter500 = "ACHIEVEMENT_ID_PEAK2_ENDLESS_500";

    public static string Peak3_EndlessMeter500 = "ACHIEVEMENT_ID_PEAK3_ENDLESS_500";

    public static string Peak4_EndlessMeter500 = "ACHIEVEMENT_ID_PEAK4_ENDLESS_500";

    public static string Peak5_EndlessMeter500 = "ACHIEVEMENT_ID_PEAK5_ENDLESS_500";

    public static string Peak2_EndlessMeter1000 = "ACHIEVEMENT_ID_PEAK2_ENDLESS_1000";

    public static string Peak3_EndlessMeter1000 = "ACHIEVEMENT_ID_PEAK3_ENDLESS_1000";

    public static string Peak4_EndlessMeter1000 = "ACHIEVEMENT_ID_PEAK4_ENDLESS_1000";

    public static string Peak5_EndlessMeter1000 = "ACHIEVEMENT_ID_PEAK5_ENDLESS_1000";

    /// <summary>
    /// Leaderboard ids used by the two Send methods.
    /// </summary>
    public static string LevelsCompleted = "LEADERBOARD_ID_LEVELS_COMPLETED";

    public static string SurvivorsSaved = "LEADERBOARD_ID_SURVIVORS_SAVED";

    private static P_AchievementManager _instance;

    /// <summary>
    /// The first instance claims the singleton; a later one destroys its own GameObject.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start ()
    {
	}

    /// <summary>
    /// Posts the given number as the score on the levels-completed leaderboard.
    /// </summary>
    public void SendUnLockLevelLeadboard(int unlockNum)
    {
        P_Yodo1SDKManager.GetInstance().SendLeadboard(LevelsCompleted, unlockNum);
    }

    public void SendCollectMemberLeadboard(int collectNum)
    {
        P_Yodo1SDKManager.GetInstance().SendLeadboard(SurvivorsSaved, collectNum);
    }

    public void ShowLeadboard()
    {
        P_Yodo1SDKManager.GetInstance().ShowLeadboard();
    }

    public void ShowAchievement()
    {
        P_Yodo1SDKManager.GetInstance().ShowAchievements();
    }

	public void UnLockAchievementByID(string achieveId)
    {
        P_Yodo1SDKManager.GetInstance().AchievementsUnlock(achieveId);
    }

    /// <summary>
    /// Each threshold is checked separately, so a count of 25 unlocks both the 10 and 20 ids, and
    /// 40 or more unlocks all three.
    /// </summary>
    public void CollectMemberUnLockAchievement(int collectNum)
    {
        if(collectNum >= 10)
        {
            UnLockAchievementByID(SaveTheVictims10);
        }
        if (collectNum >= 20)
        {
            UnLockAchievementByID(SaveTheVictims20);
        }
        if (collectNum >= 40)
        {
            UnLockAchievementByID(SaveTheVictims40);
        }
    }

    /// <summary>
    /// Same cumulative pattern for lost items, with thresholds 10, 20 and 40.
    /// </summary>
    public void CollectGoodsUnLockAchievement(int collectNum)
    {
        if (collectNum >= 10)
        {
            UnLockAchievementByID(CollectLostItem10);
        }
        if (collectNum >= 20)
        {
            UnLockAchievementByID(CollectLostItem20);
        }
        if (collectNum >= 40)
        {
            UnLockAchievementByID(CollectLostItem40);
        }
    }

    /// <summary>
    /// Same cumulative pattern for unlocked levels, with thresholds 10, 20 and 30.
    /// </summary>
    public void UnLockLevelsUnLockAchievement(int unlockNum)
    {
        if (unlockNum >= 10)
        {
            UnLockAchievementByID(UnlockLevels10);
        }
        if (unlockNum >= 20)
        {
            UnLockAchievementByID(UnlockLevels20);
        }
        if (unlockNum >= 30)
        {
            UnLockAchievementByID(UnlockLevels30);
        }
    }

    /// <summary>
    /// Minimum seconds of Time.time between two height passes; both throttle fields are static, so
    /// every instance shares them.
    /// </summary>
    static float m_MinTimeToAllowNewRequest = 5f;
    /// <summary>
    /// Starts at 0, so calls during the first five seconds of game time are skipped.
    /// </summary>
    static float m_TimeLastRequestFinished;

    //When the player reaches a specific height
    public void OnHeightChangedUnLockAchievement(float meter)
    {
        if (LevelManager.CurrentLevelData == null)
        {
            return;
        }
        // Throttle example: with the last pass at 12 s, calls before 17 s return without unlocking
        // anything.
        if (Time.time < m_TimeLastRequestFinished + m_MinTimeToAllowNewRequest)
        {
            return;
        }
        if (LevelManager.CurrentLevelData.Config().leveltype != LevelType.Endless)
        {
            return;
        }

        //Zone 2
        if (LevelManager.CurrentLevelData.m_ZoneId == "1002")
        {
            // Zone ids 1002 to 1005 select peaks 2 to 5. Reaching 1000 m also sends the 500 m id
            // for the same zone.
            if (meter >= 500)
            {
                UnLockAchievementByID(Peak2_EndlessMeter500);
            }
            if (meter >= 1000)
            {
                UnLockAchievementByID(Peak2_EndlessMeter1000);
            }
        }
        //Zone 3
        if (LevelManager.CurrentLevelData.m_ZoneId == "1003")
        {
            if (meter >= 500)
            {
                UnLockAchievementByID(Peak3_EndlessMeter500);
            }
            if (meter >= 1000)
            {
                UnLockAchievementByID(Peak3_EndlessMeter1000);
            }
        }
        //Zone 4
        if (LevelManager.CurrentLevelData.m_ZoneId == "1004")
        {
            if (meter >= 500)
            {
                UnLockAchievementByID(Peak4_EndlessMeter500);
            }
            if (meter >= 1000)
            {
                UnLockAchievementByID(Peak4_EndlessMeter1000);
            }
        }
        //Zone 5
        if (LevelManager.CurrentLevelData.m_ZoneId == "1005")
        {
            if (meter >= 500)
            {
                UnLockAchievementByID(Peak5_EndlessMeter500);
            }
            if (meter >= 1000)
            {
                UnLockAchievementByID(Peak5_EndlessMeter1000);
            }
        }
        // Every pass that reaches the zone checks restarts the throttle, even when the zone
        // matches none of them.
        m_TimeLastRequestFinished = Time.time;
    }
}
