/*
 * Builds and tracks InGamePickup components for the current level's collectible pickups. Setup
 * adds the component to a root object, and Init reads the level config; if game data isn't loaded
 * yet, building waits on OnGameDataInitialised. In Normal mode every PickupLinear in the scene is
 * sorted by type, given a config id and a state from the saved LevelData, and on each later level
 * start that isn't a resurrect the states are only refreshed. In Endless mode a pool of collection
 * items is chosen by zone or current event, and once the spawner reports it is done, each
 * PickupEndless gets a random id of its item type, collections are recorded in
 * EndlessLevelCollectionVO and OnPickupUpdate listeners are told. Dispose, run from OnDestroy,
 * removes every handler and clears the static instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// problem >> wait until game data loaded.
/// </summary>
public class PickupAssetManager : MonoBehaviour
{
    /// <summary>
    /// Appears only in the log text when no pickups are found; the search itself covers the whole
    /// scene.
    /// </summary>
    private const string K_PICKUP_NODE_NAME = "Pickups";
    /// <summary>
    /// Fallback id from GetRandomIDByType when there is no pool or no configured item of the
    /// requested type.
    /// </summary>
    private const string K_DEFAULT_ENDLESS_ITEM_ID = "500009";

    /// <summary>
    /// Stays null when the scene id has no config, and Init then returns before subscribing to any
    /// event.
    /// </summary>
    LevelConfigItem m_config = null;

    GameMode m_gameMode = GameMode.Undefined;

    string m_curLevelId = string.Empty;
    /// <summary>
    /// Null until a setup runs; in Normal mode null versus non-null decides whether InitAllAssets
    /// builds pickups or only refreshes their states.
    /// </summary>
    List<InGamePickup> m_pickups = null;
    LevelData m_levelData = null;
    string m_zoneId = null;
    CollectionsForEndless m_endlessCollections = null;
    /// <summary>
    /// Created in InitItemsForEndlessLevel and again on demand in OnEndlessPickupCollected if still
    /// null.
    /// </summary>
    EndlessLevelCollectionVO m_endlessVO = null;

    public EndlessLevelCollectionVO EndlessVO { get { return m_endlessVO; } }

    /// <summary>
    /// Assigned by Setup and cleared by Dispose only while it still refers to the disposing
    /// component.
    /// </summary>
    static PickupAssetManager _instance = null;
    public static PickupAssetManager Instance { get { return _instance; } }

    /// <summary>
    /// Init runs at once, so LevelManager.instance, Global.LevelConfig and P_GameManager.instance
    /// must already exist when this is called.
    /// </summary>
    public static void Setup(GameObject root)
    {
        _instance = root.AddComponent<PickupAssetManager>();
        _instance.Init();
    }
    public void Init()
    {
        m_gameMode = LevelManager.instance.m_GameMode;
        m_curLevelId = Util.GetCurrentSceneId();
        m_config = Global.LevelConfig.GetLevelById(m_curLevelId);
        if (m_config != null)
        {
            m_zoneId = m_config.zoneId;
        }
        // Cleared before the config check so a failed Init still leaves no pending resurrect skip.
        isResurrected = false;
        // Removing handlers that were never added does nothing, so Dispose is still harmless after
        // this early return.
        if (m_config == null)
        {
            Debug.LogFormat("<color=red>===> Can't find level config [{0}]</color>", m_curLevelId);
            return;
        }
        // Without game data, level data and asset building are deferred to OnGameDataReady, while
        // the subscriptions below are still made now.
        if (P_GameManager.instance.m_GameData == null)
        {
            Debug.LogFormat("<color=red>===> Can't find GameData !!!</color>");
            P_GameManager.OnGameDataInitialised += OnGameDataReady;
        }
        else
        {
            m_levelData = P_GameManager.instance.m_GameData.GetLevelData(m_curLevelId);
            InitAllAssets();
        }
        LevelManager.OnResurrectSequenceStarting += HandleEventResurrectSequenceStarting;
        GlobalEvents.OnPlayerStartingLevel += HandleEventPlayerStartingLevel;
        // Endless pickups don't exist yet at this point, so only the item pool is prepared; wiring
        // the pickups waits for the spawner's finished event.
        if(m_gameMode == GameMode.Endless)
        {
            InitItemsForEndlessLevel();
            Debug.Log("<color=red>=================================Regis===================</color>");
            EndlessSpawnerManager.OnFinishedSpawningRegisteredSpawners += OnFinishedSpawningRegisteredSpawners;
        }
    }
    private void OnGameDataReady()
    {
        // Unsubscribes first so this handler runs for one initialisation only.
        P_GameManager.OnGameDataInitialised -= OnGameDataReady;
        m_levelData = P_GameManager.instance.m_GameData.GetLevelData(m_curLevelId);
        InitAllAssets();
    }
    void OnFinishedSpawningRegisteredSpawners()
    {
        SetupFromPickupEndless();
    }
    private void InitAllAssets()
    {
        // Endless mode does nothing here; its pickups are built from
        // OnFinishedSpawningRegisteredSpawners instead.
        if (m_gameMode.Equals(GameMode.Normal))
        {
            // The first call builds the list; later calls, one per level start, only re-apply
            // collected or hidden states to the existing components.
            if (m_pickups == null)
            {
                SetupFromPickupLinear();
            }
            else
            {
                UpdateAllPickupState();
            }
        }
    }
    private void UpdateAllPickupState()
    {
        if (m_levelData == null)
        {
            return;
        }
        for (int i = 0; i < m_pickups.Count; i++)
        {
            InGamePickup item = m_pickups[i];
            if (item != null)
            {
                // The PickupLinear type cast to int serves directly as the saved level-data index.
                item.SetPickupState(GetPickupStateByIndex((int)item.GetComponent<PickupLinear>().GetPickupType()));
            }
        }
    }

    /// <summary>
    /// Collected or Hidden from the saved data when index is below PickupsCount, otherwise
    /// Disabled; e.g. index 2 with PickupsCount 2 gives Disabled, as does any index when there is
    /// no level data.
    /// </summary>
    private PickupState GetPickupStateByIndex(int index)
    {
        if (m_levelData != null && index < m_levelData.PickupsCount)
        {
            return m_levelData.IsPickupCollected(index) ? PickupState.Collected : PickupState.Hidden;
        }
        return PickupState.Disabled;
    }

    private void OnDestroy()
    {
        Dispose();
    }

    /// <summary>
    /// Set when a resurrect begins so that the next level-start event is skipped once and pickup
    /// states are left as they are.
    /// </summary>
    bool isResurrected = false;
    void HandleEventResurrectSequenceStarting()
    {
        isResurrected = true;
    }
    void HandleEventPlayerStartingLevel()
    {
        if (isResurrected)
        {
            isResurrected = false;
            return;
        }
        InitAllAssets();
    }

    /// <summary>
    /// Removes every handler Init may have added and drops the pickup list; the static instance is
    /// cleared only if it is this component.
    /// </summary>
    public void Dispose()
    {
        if (m_pickups != null)
        {
            m_pickups.Clear();
            m_pickups = null;
        }
        P_GameManager.OnGameDataInitialised -= OnGameDataReady;
        LevelManager.OnResurrectSequenceStarting -= HandleEventResurrectSequenceStarting;
        GlobalEvents.OnPlayerStartingLevel -= HandleEventPlayerStartingLevel;
        EndlessSpawnerManager.OnFinishedSpawningRegisteredSpawners -= OnFinishedSpawningRegisteredSpawners;
        if (_instance == this) _instance = null;
    }

    /// <summary>
    /// Returns the live list itself; null when there is no instance or no setup has run.
    /// </summary>
    public static List<InGamePickup> InGamePickups
    {
        get
        {
            if (Instance != null)
            {
                return Instance.m_pickups;
            }
            return null;
        }
    }
    public static List<Pickup> Pickups
    {
        get
        {
            if (Instance != null)
            {
                return Instance.GetCurrentPickups();
            }
            return null;
        }
    }
    /// <summary>
    /// Builds a new list of each InGamePickup's Pickup, leaving out nulls; gives null rather than
    /// an empty list when there are no in-game pickups.
    /// </summary>
    public List<Pickup> GetCurrentPickups()
    {
        if (m_pickups == null || m_pickups.Count == 0)
        {
            return null;
        }
        List<Pickup> pickups = new List<Pickup>();
        foreach (InGamePickup item in m_pickups)
        {
            Pickup pickup = item.Pickup;
            if (pickup != null)
            {
                pickups.Add(pickup);
            }
        }
        return pickups;
    }

    /// <summary>
    /// Raised with the current Pickup list after endless pickups are set up, and not raised when
    /// the list is empty.
    /// </summary>
    public static Action<List<Pickup>> OnPickupUpdate;


    void SendEventOnPickupUpdate()
    {
        if (OnPickupUpdate != null)
        {
            if (m_pickups == null || m_pickups.Count == 0)
            {
                return;
            }
            List<Pickup> pickups = GetCurrentPickups();
            if (OnPickupUpdate != null)
            {
                OnPickupUpdate(pickups);
            }
        }
    }
    /// <summary>
    /// Recreates the list from every PickupLinear in the scene, sorted by type so ordering follows
    /// the saved pickup index.
    /// </summary>
    void SetupFromPickupLinear()
    {
        if (m_pickups != null)
        {
            m_pickups.Clear();
        }
        m_pickups = new List<InGamePickup>();
        PickupLinear[] m_cachePickupLinears = FindObjectsOfType<PickupLinear>();
        System.Array.Sort(m_cachePickupLinears, (a, b) => a.GetPickupType().CompareTo(b.GetPickupType())); // list index = the level data's pickup index
        // Without level data the list stays empty but non-null, so later InitAllAssets calls go to
        // UpdateAllPickupState, which also returns early without level data.
        if (m_levelData != null)
        {
            if (m_cachePickupLinears == null || m_cachePickupLinears.Length == 0)
            {
                Debug.LogFormat("<color=red>--> Can't Find any pickups under {0}</color>", K_PICKUP_NODE_NAME);
                return;
            }
            // Only a warning; every found pickup is still given an InGamePickup.
            if (m_cachePickupLinears.Length > m_levelData.PickupsCount)
            {
                Debug.LogFormat("<color=yellow>--> pickups count[{0}] > level data collected count [{1}]</color>", m_cachePickupLinears.Length, m_levelData.PickupsCount);
            }
            for (int i = 0; i < m_cachePickupLinears.Length; i++)
            {
                PickupLinear pickupLinear = m_cachePickupLinears[i];
                // Types other than P_1 to P_3 keep index 0 and so share the first config id and
                // the first saved state.
                int indexForId = 0;
                switch (pickupLinear.GetPickupType())
                {
                    case LinearPickupType.P_1:
                        indexForId = 0;
                        break;
                    case LinearPickupType.P_2:
                        indexForId = 1;
                        break;
                    case LinearPickupType.P_3:
                        indexForId = 2;
                        break;
                }
                // E.g. with two configured ids, a P_3 pickup (index 2) keeps the id "0".
                string id = "0";// default pickup id = 0
                if (indexForId < m_config.pickupIds.Length)
                {
                    id = m_config.pickupIds[indexForId];
                }

                PickupState pickupState = GetPickupStateByIndex(indexForId);
                if (pickupLinear != null)
                {
                    InGamePickup inGamePickup = pickupLinear.gameObject.AddComponent<InGamePickup>();
                    inGamePickup.Init(id, pickupState);
                    inGamePickup.ReplaceModelByState();
                    m_pickups.Add(inGamePickup);
                }
            }
        }
    }

    /// <summary>
    /// Runs from Init, before spawning ends, so the pool exists when SetupFromPickupEndless asks
    /// for ids.
    /// </summary>
    void InitItemsForEndlessLevel()
    {
        m_endlessCollections = FindItemsForEndlessLevel(m_zoneId);

        m_endlessVO = new EndlessLevelCollectionVO();
    }
    /// <summary>
    /// 依据关卡的id找出集合物列表
    /// </summary>
    /// <param name="zoneId"></param>
    /// <returns></returns>
    public CollectionsForEndless FindItemsForEndlessLevel(string zoneId)
    {
        // During an active event, items are filtered by the event type and zoneId is ignored;
        // otherwise only items whose zone id equals zoneId are kept. If the level is flagged as an
        // event but no current event is found, the zone filter applies.
        EventConfig.EventType evenType = EventConfig.EventType.None;
        if (LevelManager.instance.m_LevelConfig.isEvent)
        {
            EventConfigItem evenItem = Global.EventConfig.GetCurrentEven();
            if (evenItem != null)
            {
                evenType = evenItem.m_type;
            }
        }
        List<CollectionConfigItem> items = new List<CollectionConfigItem>();
        foreach (CollectionConfigItem item in Global.CollectionConfig.collections)
        {
            if(evenType == EventConfig.EventType.None)
            {
                if (item.m_zone_id.Equals(zoneId))
                {
                    items.Add(item);
                }
            }
            else
            {
                if (item.m_event_id == evenType)
                {
                    items.Add(item);
                }
            }          
        }

        // The zone id is stored on the result whatever filter was used.
        CollectionsForEndless result = new CollectionsForEndless(items);
        result.zoneId = zoneId;
        return result;
    }
    /// <summary>
    /// Recreates the list from every PickupEndless in the scene; objects that already carry an
    /// InGamePickup are reused without being re-initialised, so only new ones take the random id.
    /// </summary>
    void SetupFromPickupEndless()
    {
        if (m_pickups != null)
        {
            m_pickups.Clear();
        }
        m_pickups = new List<InGamePickup>();
        PickupEndless[] m_cachePickupLinears = FindObjectsOfType<PickupEndless>();
        if (m_cachePickupLinears != null)
        {
            for (int i = 0; i < m_cachePickupLinears.Length; i++)
            {
                PickupEndless pickupLinear = m_cachePickupLinears[i];
                if (pickupLinear != null)
                {
                    string id = GetRandomIDByType(pickupLinear.GetItemType());

                    InGamePickup inGamePickup = pickupLinear.gameObject.GetComponent<InGamePickup>();
                    if (inGamePickup == null)
                    {
                        inGamePickup = pickupLinear.gameObject.AddComponent<InGamePickup>();
                        inGamePickup.Init(id, pickupLinear.m_PickupState);
                        // When ReplaceModelByState returns true the pickup reports its collection
                        // to the endless record; otherwise its 2D collider is switched off so it
                        // gets no 2D collisions.
                        if (inGamePickup.ReplaceModelByState())
                        {
                            inGamePickup.onCollected = OnEndlessPickupCollected;
                        }
                        else
                        {
                            Collider2D collider = inGamePickup.GetComponent<Collider2D>();
                            if (collider != null)
                            {
                                collider.enabled = false;
                            }
                        }
                    }
                    m_pickups.Add(inGamePickup);
                }
            }

            // Sent once the list is complete, and only when PickupEndless objects were found.
            SendEventOnPickupUpdate();
        }
    }

    /// <summary>
    /// E.g. a type with three pool items yields one of them at random; a type with none yields
    /// K_DEFAULT_ENDLESS_ITEM_ID.
    /// </summary>
    string GetRandomIDByType(ItemType type)
    {
        if (m_endlessCollections != null)
        {
            CollectionConfigItem item = m_endlessCollections.RandomGetItem(type);
            if (item != null)
            {
                return item.m_id;
            }
        }
        return K_DEFAULT_ENDLESS_ITEM_ID;
    }
    void OnEndlessPickupCollected(InGamePickup pickup)
    {
        if (m_endlessVO == null)
        {
            m_endlessVO = new EndlessLevelCollectionVO();
        }
        // Each collected endless pickup is handed to the record that EndlessVO exposes to other
        // code.
        m_endlessVO.SubmitCollectedPickup(pickup);
    }
}

/// <summary>
/// Groups collection config items by ItemType so a random item of a type can be drawn.
/// </summary>
public class CollectionsForEndless
{
    public string zoneId;
    public List<CollectionConfigItem> collections;

    Dictionary<ItemType, List<CollectionConfigItem>> m_collectionLib;
    public CollectionsForEndless(List<CollectionConfigItem> items)
    {
        this.collections = items;
        m_collectionLib = new Dictionary<ItemType, List<CollectionConfigItem>>();
        foreach (CollectionConfigItem item in collections)
        {
            // Each type's bucket is created the first time the type is seen; items keep their
            // input order within a bucket.
            if (!m_collectionLib.ContainsKey(item.m_type) || m_collectionLib[item.m_type] == null)
            {
                m_collectionLib[item.m_type] = new List<CollectionConfigItem>();
            }
            m_collectionLib[item.m_type].Add(item);
        }
    }
    public CollectionConfigItem RandomGetItem(ItemType type)
    {
        List<CollectionConfigItem> items = GetItemsByType(type);
        if (items != null && items.Count > 0)
        {
            // Integer Random.Range excludes its upper bound, so for Count 3 the index is 0, 1 or
            // 2; a single item is returned without a draw.
            if (items.Count > 1)
                return items[UnityEngine.Random.Range(0, items.Count)];
            else
                return items[0];
        }
        return null;
    }
    /// <summary>
    /// Gives null, not an empty list, for a type with no items.
    /// </summary>
    public List<CollectionConfigItem> GetItemsByType(ItemType type)
    {
        List<CollectionConfigItem> result = null;
        m_collectionLib.TryGetValue(type, out result);
        return result;
    }
}
