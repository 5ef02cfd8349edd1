/*
 * Scene-persistent singleton that exposes the GameConfig asset and static shortcuts to its
 * sections, plus lookup, localisation, subscription and time helpers. Setup loads the Global
 * prefab from Resources and instantiates it. Awake makes the first instance the singleton, keeps
 * it across scene loads and destroys any later copy. When P_GameManager reports its data
 * initialised, the instance starts a coroutine that requests three member animator controllers one
 * after another. The section shortcuts read through Config, so they rely on an instance being
 * present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class Global : MonoBehaviour
{
    public const string GLOBAL_PREFAB_PATH = "Global";

    private static Global instance;

    [SerializeField]
    private GameConfig m_config;

    public static Global Instance { get { return instance; } }

    /// <summary>
    /// Reads straight from P_GameManager.instance, so it needs the game manager to exist.
    /// </summary>
    public static GameData GameData { get { return P_GameManager.instance.m_GameData; } }

    public GameConfig GetConfig()
    {
        return m_config;
    }

    /// <summary>
    /// Null when no instance exists. The section shortcuts below dereference it without a check, so
    /// they need the instance in place first.
    /// </summary>
    public static GameConfig Config
    {
        get
        {
            if (Instance != null)
                return Instance.m_config;
            return null;
        }
    }

    public static MissionConfig MissionConfig { get { return Config.missionConfig; } }

    public static CollectionConfig CollectionConfig { get { return Config.collectionConfig; } }

    public static MemberConfig MemberConfig { get { return Config.memberConfig; } }

    public static ZoneConfig ZoneConfig { get { return Config.zoneConfig; } }

    public static LevelConfig LevelConfig { get { return Config.levelConfig; } }

    public static GadgetConfig GadgetConfig { get { return Config.gadgetConfig; } }

    public static HelicopterConfig HelicopterConfig { get { return Config.helicopterConfig; } }

    public static PlayerSkinConfig PlayerSkinConfig { get { return Config.skinConfig; } }

    public static NewsConfig NewsConfig { get { return Config.newsConfig; } }

    public static RewardConfig RewardConfig { get { return Config.rewardConfig; } }

    public static TimerConfig TimerConfig { get { return Config.timerConfig; } }

    public static DialogConfig DialogConfig { get { return Config.dialogConfig; } }

    public static DialogActorConfig DialogActorConfig { get { return Config.dialogActorConfig; } }

    public static ShopBundleConfig ShopBundleConfig { get { return Config.shopBundleConfig; } }

    public static EventConfig EventConfig { get { return Config.eventConfig; } }

    public static TipsConfig TipsConfig { get { return Config.tipsConfig; } }
    
    /// <summary>
    /// Coroutine for the caller to run. It polls the async load once per frame, waits one more
    /// frame, then instantiates the prefab, which runs Awake. If the load yields no GameObject,
    /// nothing is created and instance stays null; if an instance already exists, it only waits a
    /// frame.
    /// </summary>
    public static IEnumerator Setup()
    {
        if (instance == null)
        {
            var rq = Resources.LoadAsync(GLOBAL_PREFAB_PATH);
            while (!rq.isDone)
            {
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForEndOfFrame();

            GameObject prefab = rq.asset as GameObject;
            if (prefab != null)
            {
                var go = Instantiate(prefab);
                instance = go.GetComponent<Global>();
                // Setting a component's name renames its GameObject, replacing the "(Clone)" name
                // Unity gives instantiated objects.
                instance.name = GLOBAL_PREFAB_PATH;
            }
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Static, so it outlives any single instance. Once any Global has awakened, every later one is
    /// destroyed, even after the first one is gone.
    /// </summary>
    static bool didInitOnce = false;
    void Awake()
    {
        if (didInitOnce)
        {
            Destroy(gameObject);
            return;
        }

        didInitOnce = true;

        instance = this;
        DontDestroyOnLoad(gameObject);

        // Subscribing before the ready check means a later data-ready event is caught. If the data
        // is already initialised, the handler runs at once instead.
        P_GameManager.OnGameDataInitialised += OnGameDataInitialised;

        if (P_GameManager.instance != null && P_GameManager.instance.m_GameDataInitialised)
        {
            OnGameDataInitialised();
        }
    }

    void OnDestroy()
    {
        // A duplicate destroyed in Awake also gets here. Removing a handler that was never added
        // does nothing, so the kept instance stays subscribed.
        P_GameManager.OnGameDataInitialised -= OnGameDataInitialised;
    }

    void OnGameDataInitialised()
    {
        StartCoroutine(CR_PrefabLoad());
    }

    /// <summary>
    /// Waits one frame at a time until MemberConfig is present. It then requests the Normal, Short
    /// and Tall member animator controllers, pausing 0.2 seconds of scaled time after each.
    /// </summary>
    IEnumerator CR_PrefabLoad()
    {
        while (MemberConfig == null)
        {
            yield return null;
        }

        MemberConfig.GetMemberController("AnimatorController/Members/HL_AN_Normal");
        yield return new WaitForSeconds(0.2f);

        MemberConfig.GetMemberController("AnimatorController/Members/HL_AN_Short");
        yield return new WaitForSeconds(0.2f);

        MemberConfig.GetMemberController("AnimatorController/Members/HL_AN_Tall");
        yield return new WaitForSeconds(0.2f);

        yield break;
    }

    /// <summary>
    /// This and the lookups below return the first item whose id matches, or null when the section
    /// is absent, empty or has no match.
    /// </summary>
    public static MissionConfigItem GetMissionConfig(string id)
    {
        if (MissionConfig != null && MissionConfig.missions.Count > 0)
        {
            foreach (MissionConfigItem item in MissionConfig.missions)
            {
                if (item.id.Equals(id))
                    return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike GetMissionConfig there is no null check here, so the mission section must be loaded.
    /// It returns an empty list when no mission has that catalog.
    /// </summary>
    public static List<MissionConfigItem> GetMissionConfigByHUDType(MissionCatalog type)
    {
        List<MissionConfigItem> list = new List<MissionConfigItem>();
        foreach(MissionConfigItem item in MissionConfig.missions)
        {
            if (item.catalog.Equals(type))
                list.Add(item);
        }

        return list;
    }

    public static CollectionConfigItem GetCollectionItem(string id)
    {
        if (CollectionConfig != null && CollectionConfig.collections.Count > 0)
        {
            foreach (CollectionConfigItem item in CollectionConfig.collections)
            {
                if (item.m_id.Equals(id))
                    return item;
            }
        }

        return null;
    }

    public static MemberConfigItem GetMemberInfo(string id)
    {
        if (MemberConfig != null && MemberConfig.members.Count > 0)
        {
            foreach (MemberConfigItem item in MemberConfig.members)
            {
                if (item.m_id.Equals(id))
                    return item;
            }
        }

        return null;
    }

    public static ZoneConfigItem GetZoneConfigItem(string zoneId)
    {
        if (ZoneConfig != null)
            return ZoneConfig.GetZoneById(zoneId);

        return null;
    }

    public static GadgetConfigItem GetGadgetConfig(GadgetType type)
    {
        if (GadgetConfig != null && GadgetConfig.gadgets.Count > 0)
        {
            foreach (GadgetConfigItem item in GadgetConfig.gadgets)
            {
                if (item.type.Equals(type))
                    return item;
            }
        }

        return null;
    }

    public static GadgetConfigItem GetGadgetConfig(string id)
    {
        if (GadgetConfig != null && GadgetConfig.gadgets.Count > 0)
        {
            foreach (GadgetConfigItem item in GadgetConfig.gadgets)
            {
                if (item.id.Equals(id))
                    return item;
            }
        }

        return null;
    }

    public static TipsConfigItem GetTipsConfig(string id)
    {
        if (TipsConfig != null && TipsConfig.tips.Count > 0)
        {
            foreach (TipsConfigItem item in TipsConfig.tips)
            {
                if (item.id.Equals(id))
                    return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Both shop lookups delegate to ShopBundleConfig only when the bundle list is non-empty;
    /// otherwise they return null.
    /// </summary>
    public static ShopBundleConfigItem GetShopBundle(string id)
    {
        if (ShopBundleConfig != null && ShopBundleConfig.bundles.Count > 0)
        {
            return ShopBundleConfig.FindBundle(id);
        }

        return null;
    }

    public static ShopBundleConfigItem GetShopBundleByProductId(string id)
    {
        if (ShopBundleConfig != null && ShopBundleConfig.bundles.Count > 0)
        {
            return ShopBundleConfig.FindBundleByProductId(id);
        }

        return null;
    }

    public static string Translate(string key)
    {
        // Looks the term up through I2 LocalizationManager; setting CurrentLanguage below changes
        // which language later lookups use.
        return LocalizationManager.GetTermTranslation(key, true, 0, true, false, null, null);
    }

    public static string CurrentLanguage
    {
        get
        {
            return LocalizationManager.CurrentLanguage;
        }
        set
        {
            LocalizationManager.CurrentLanguage = value;
        }
    }

    // The subscription, as the store reports it: only a paid answer sets it (UISubscription).
    public static bool IsSubscribed { get; set; }
    public static bool IsProbation { get; set; }
    public static string SubscriptionID { get { return "com.valdedor.hangline.subscription"; } }
    public static int SubscriptionCurrentDay { get; private set; }
    public static int SubscriptionLeftTime { get; private set; }
    /// <summary>
    /// Stores the given day and sets SubscriptionLeftTime to 7 minus it. For example, day 3 gives 4
    /// and day 8 gives -1, since nothing here clamps the value.
    /// </summary>
    public static void SetSubscriptionAward(int day) { SubscriptionCurrentDay = day; SubscriptionLeftTime = 7 - day; }
    /// <summary>
    /// Stores exactly what SetSubscriptionAward stores; nothing here tells the two apart.
    /// </summary>
    public static void SetSubscriptionAwardProbation(int day) { SetSubscriptionAward(day); }

    /// <summary>
    /// Whole seconds since the Unix epoch, with the fraction dropped by the long cast.
    /// ToUniversalTime leaves UtcNow unchanged.
    /// </summary>
    public static long GetLocalTimeStamp()
    {
        TimeSpan ts = DateTime.UtcNow.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        return ((long)ts.TotalSeconds);
    }
}
