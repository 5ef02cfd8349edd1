/*
 * Keeps the player's gadget inventory for the climbing game. After game data loads, it wraps each
 * stored GadgetItemData in a UserGadget, and UI and gameplay code reach it through static methods
 * on a single instance. Slot and equipped choices are written straight into the shared game data.
 * When a level loads, it scans the level elements and finds the player. When the climb starts, it
 * sets up each equipped gadget and spends one use of each. Death and collision hooks ask whether
 * an equipped gadget saves the player, and the push methods pick a gadget to offer after a death.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using System;
using System.Linq;
using UnityEngine;


public class P_GadgetManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake, so any later instance skips setup; Instance keeps pointing at the
    /// first one, and only that one subscribes to events.
    /// </summary>
    static bool didInitOnce = false;

    static P_GadgetManager _instance = null;

    /// <summary>
    /// Slot value meaning the gadget sits in no slot; UserGadget.IsSelected treats any value above
    /// -1 as being in a slot.
    /// </summary>
    private const int EMPTY_SLOT_ID = -1;

    LevelElementScaner m_scaner;

    private List<Pickup>                m_pickups;
    private PlayerController            m_player;

    [SerializeField]
    private float m_RepulsorForce = 35;
    [SerializeField]
    private float m_RepulsorAngularVelocity = 200;
    [SerializeField]
    private float m_RepulsorYOffsetFudge = 0.7f;
    [SerializeField]
    private float m_MinYDistFromPlayerNeededForNormalRepulsorBlast = 0.5f;
    [SerializeField]
    private float m_DelayBeforeRepulsorBlast = 0.08f;

    [SerializeField]
    private float m_PlayerPushbackForceFromUsingRepulsor = 7.0f;

    [SerializeField]
    private float m_RepulsorAngularVelocityForPlayerPushback = 150;

    private List<UserGadget>         m_userGadgets;



    /// <summary>
    /// Placed into slots 0 and 1, in this order, by index when CheckEmptySlot finds a free slot.
    /// </summary>
    private GadgetType[] m_defaultEqipedGadgets = new GadgetType[]
    {
        GadgetType.Radar,
        GadgetType.ThrusterPack
    };

    public bool ReadyToGetFreeGadget = false;

    /// <summary>
    /// PlayerPrefs key for the count of gadgets earned through ads.
    /// </summary>
    private const string K_GADGET_FREECOUNT = "gadget_freecount";

    private int m_gadgetByAdCount = 0;

    /// <summary>
    /// The getter reads the value saved in PlayerPrefs. The setter clamps to
    /// LiveOpsManager.GadgetFreeCount (with a limit of 3, setting 5 stores 3 and setting 2 stores
    /// 2), saves it, then stamps the game data with today's short date string.
    /// </summary>
    public int GadgetByAdCount
    {
        get
        {
            return GetGadgetFreeCount();
        }
        set
        {
            if (value >= LiveOpsManager.GadgetFreeCount)
            {
                m_gadgetByAdCount = LiveOpsManager.GadgetFreeCount;
            }
            else
            {
                m_gadgetByAdCount = value;
            }
            SaveGadgetFreeCount();
            P_GameManager.instance.m_GameData.m_LastGadgetFreeTimeData = System.DateTime.Now.ToShortDateString();


        }
    }

    bool m_fullLogging = false;

    public static P_GadgetManager Instance
    {
        get
        {
            return _instance;
        }
    }

    private bool m_userDataReady;

    /// <summary>
    /// An existing but empty gadget list counts as no data, so OnUserDataLoaded replaces it with
    /// the defaults.
    /// </summary>
    private bool HasGadgetData
    {
        get
        {
            if (P_GameManager.instance.m_GameData != null &&
                P_GameManager.instance.m_GameData.m_GadgetData != null &&
                P_GameManager.instance.m_GameData.m_GadgetData.gadgets != null &&
                P_GameManager.instance.m_GameData.m_GadgetData.gadgets.Count > 0)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Null until P_GameManager has game data; GetGadget relies on this to return null before
    /// loading.
    /// </summary>
    private GadgetData UserGadgetData
    {
        get
        {
            if (P_GameManager.instance.m_GameData != null)
            {
                return P_GameManager.instance.m_GameData.m_GadgetData;
            }

            return null;
        }
    }

    /// <summary>
    /// The same GadgetItemData objects that the UserGadgets wrap, handed out by
    /// GetAllGadgetItemData.
    /// </summary>
    private List<GadgetItemData>        m_gadgetItems;


    private UIGameStart m_gameStartUI;

    /// <summary>
    /// Number of times OnPlayerStartingLevel has fired since the last level load; zero means the
    /// first start.
    /// </summary>
    private int m_levelStartedTimes = 0;

    #region live Cycle

    void Awake()
    {
        if (didInitOnce)
        {
            return;
        }
        didInitOnce = true;
        _instance = this;
        m_userDataReady = false;
        AddListener();
    }

    /// <summary>
    /// Removing handlers this instance never added, as a skipped duplicate instance does, changes
    /// nothing.
    /// </summary>
    void OnDestroy()
    {
        RemoveListener();
    }

    void AddListener()
    {
        P_GameManager.OnGameDataInitialised += OnUserDataLoaded;

        LevelManager.OnLevelLoaded += OnLevelLoaded;
        GlobalEvents.OnStartedClimbingMountain += OnPlayerBeginClimb;

        GlobalEvents.OnPlayerStartingLevel += OnPlayerStartingLevel;
        GlobalEvents.OnLevelExitFromCompletion += OnLevelCompleteAndExit;

    }

    void RemoveListener()
    {
        P_GameManager.OnGameDataInitialised -= OnUserDataLoaded;

        LevelManager.OnLevelLoaded -= OnLevelLoaded;
        GlobalEvents.OnStartedClimbingMountain -= OnPlayerBeginClimb;

        GlobalEvents.OnPlayerStartingLevel -= OnPlayerStartingLevel;

        GlobalEvents.OnLevelExitFromCompletion -= OnLevelCompleteAndExit;
    }
    #endregion

    #region init after data/level ready

    /// <summary>
    /// Runs when P_GameManager reports that game data is initialised; m_userGadgets stays null
    /// until this builds it, so every method walking that list depends on it.
    /// </summary>
    private void OnUserDataLoaded()
    {
        if (P_GameManager.instance.m_GameData == null)
        {
            Debug.LogFormat("<color=red>--- User GameData is null......</color=red>");
            return;
        }

        m_userDataReady = true;

        if (!HasGadgetData)
        {
            P_GameManager.instance.m_GameData.m_GadgetData = GadgetData.GetDefaultValue();
        }

        //gadget item data
        m_gadgetItems = new List<GadgetItemData>();
        // Each UserGadget wraps the very GadgetItemData held in the game data, so slot, equip and
        // count changes made through it land in the game data.
        m_userGadgets = new List<UserGadget>();
        foreach (var g in UserGadgetData.gadgets)
        {
            m_gadgetItems.Add(g);
            m_userGadgets.Add(new UserGadget(g));
        }

        if (m_fullLogging)
        {
            Debug.LogFormat("<color=#FF6040>----- Gadget manager init:: Gadget count: {0}</color>", UserGadgetData.gadgets.Count);
            //user gadget data
            foreach (var gItem in UserGadgetData.gadgets)
            {
                string itemInfo = string.Format("- [{0}]: {1} -> S[{2}] ->Lock[{3}]", gItem.id, gItem.count, gItem.slotId, gItem.unlocked);
                Debug.LogFormat("<color=#FF6040>{0}</color>", itemInfo);
            }

            Debug.LogFormat("<color=#Cyan>----- Gadget manager init:: UserGaegt: {0}</color>", m_userGadgets.Count);
            foreach (var item in m_userGadgets)
            {
                string graphInfo = string.Format("- [{0}]: {1} -> S[{2}] -> Equiped[{3}]", item.Type, item.TotalCount, item.SlotID, item.Equiped);
                Debug.LogFormat("<color=cyan>{0}</color>", graphInfo);
            }
        }
        else
        {

        }

        // Runs after both lists exist, because the slot check looks gadgets up in m_userGadgets.
        CheckEmptySlot();
    }

    /// <summary>
    /// Returns a new list, so callers can change it without touching m_userGadgets.
    /// </summary>
    public List<UserGadget> GetEquipedGadgetList()
    {
        List<UserGadget> equiped = new List<UserGadget>();

        foreach (var g in m_userGadgets)
        {
            if (g.Equiped)
            {
                equiped.Add(g);
            }
        }

        return equiped;
    }


    void CheckEmptySlot()
    {
        bool hasEmptySlot = false;
        for (int i = 0; i < Global.GadgetConfig.GadgetSlotCount; i++)
        {
            if (GetGadgetBySlotId(i) == null)
            {
                hasEmptySlot = true;
            }
            break;
        }

        // When a free slot is found, the defaults are placed by index: Radar into slot 0 and
        // ThrusterPack into slot 1.
        if (hasEmptySlot)
        {
            for (int i = 0; i < m_defaultEqipedGadgets.Length; i++)
            {
                SetGadgetToSlot(GetGadget(m_defaultEqipedGadgets[i]), i);
            }
        }
    }

    /// <summary>
    /// Clears whichever gadget holds slotId first, so a slot never ends up with two gadgets; the
    /// moved gadget's previous slot is left empty, and the new holder gets its slot without being
    /// marked equipped. With slotId -1, every unslotted gadget is unequipped and false is returned.
    /// </summary>
    bool SetGadgetToSlot(UserGadget gadget, int slotId)
    {
        RemoveGadgetBySlotId(slotId);
        if (slotId > -1)
        {
            gadget.SlotID = slotId;
            return true;
        }
        return false;
    }

    bool SetGadgetToSlot(GadgetType type, int slotId)
    {
        UserGadget gadget = GetGadgetByType(type);
        if (gadget != null)
        {
            return SetGadgetToSlot(gadget, slotId);
        }
        return false;
    }



    /// <summary>
    /// Returns the first gadget in list order whose slot matches, or null.
    /// </summary>
    UserGadget GetGadgetBySlotId(int slotId)
    {
        foreach (var g in m_userGadgets)
        {
            if (g.SlotID.Equals(slotId))
            {
                return g;
            }
        }

        return null;
    }

    /// <summary>
    /// Empties the slot and unequips every gadget found in it.
    /// </summary>
    void RemoveGadgetBySlotId(int slotId)
    {
        foreach (var g in m_userGadgets)
        {
            if (g.SlotID.Equals(slotId))
            {
                g.SlotID = EMPTY_SLOT_ID;
                g.Equiped = false;
            }
        }
    }

    /// <summary>
    /// Takes one use from each equipped gadget; Consume leaves the Equiped flag as it is.
    /// </summary>
    void ConsumeAllEquipedGadgets()
    {
        foreach (var g in m_userGadgets)
        {
            if (g.Equiped)
            {
                g.Consume();
            }
        }
    }

    #endregion


    #region level events

    /// <summary>
    /// Runs on every level load: it resets the start counter, rescans the level into the reused
    /// scanner and looks the player up again.
    /// </summary>
    private void OnLevelLoaded()
    {
        m_levelStartedTimes = 0;
        // Find all of the elements that are in the scene, and put them into lists for easier reference.
        if (m_scaner == null)
        {
            m_scaner = new LevelElementScaner();
        }
        if (m_scaner != null)
        {
            m_scaner.Init();

            m_pickups = m_scaner.Pickups;
        }

        m_player = GetPlayerController();

        // If game data is not loaded yet, a one-shot handler waits for it;
        // OnUserDataReadyAfterLevelLoaded removes itself, so it fires only once.
        if (m_userDataReady)
        {
            OnLevelBeginInit();
        }
        else
        {
            P_GameManager.OnGameDataInitialised += OnUserDataReadyAfterLevelLoaded;
        }

    }

    /// <summary>
    /// Only logs the gadget state, and only when full logging is on.
    /// </summary>
    void OnLevelBeginInit()
    {
        if (Instance.m_fullLogging)
        {
            Debug.Log("<color=#00ff00>-------------- OnLevelBegin -------------------</color>");
            Debug.Log(">>>From userData");
            foreach (var g in m_userGadgets)
            {
                string graphInfo = string.Format("- [{1}] {0} : {2}", g.Name, g.SlotID, g.Count);
                Debug.LogFormat("<color=yellow>{0}</color>", graphInfo);
            }
        }
    }

    void OnUserDataReadyAfterLevelLoaded()
    {
        P_GameManager.OnGameDataInitialised -= OnUserDataReadyAfterLevelLoaded;
        OnLevelBeginInit();
    }

    /// <summary>
    /// The start UI opens only from the second start within one level, for example after a retry;
    /// the first start after a load just raises the counter to 1.
    /// </summary>
    void OnPlayerStartingLevel()
    {
        if (m_gameStartUI != null && m_levelStartedTimes > 0)
        {
            m_gameStartUI.Open();
        }
        m_levelStartedTimes++;
    }

    /// <summary>
    /// Runs when the climb begins and needs m_player from OnLevelLoaded. Radar, grip hook and
    /// thruster visuals are set up before uses are spent. Because ConsumeAllEquipedGadgets does not
    /// clear Equiped, the zorb ball and repulsor checks after it still see their gadgets as
    /// equipped.
    /// </summary>
    void OnPlayerBeginClimb()
    {
        if (m_gameStartUI != null)
        {
            m_gameStartUI.SubmitActivedGadgets();
        }


        if (IsGadgetAvailabled(GadgetType.Radar))
        {
            InitRadar();
        }

        if (IsGadgetAvailabled(GadgetType.ExtraGripHook))
        {
            ActiveExtraGripHook();
        }

        if (IsGadgetAvailabled(GadgetType.ThrusterPack))
        {
            ShowRocket();
        }

        //-- consume
        ConsumeAllEquipedGadgets();

        if (IsGadgetAvailabled(GadgetType.InflatingZorbBall))
        {
            m_player.m_GadgetInPlayer.ShowGadgetPropellerCover(true);
        }

        if (IsGadgetAvailabled(GadgetType.HazardRepulsorUnit))
        {
            Gadget_HazardRepulsorUnit.Setup(m_player);
            m_player.m_GadgetInPlayer.ShowGadgetBelt(true);
        }
    }

    /// <summary>
    /// Leaving a completed level drops the player reference and unequips everything, while keeping
    /// the extra counts.
    /// </summary>
    void OnLevelCompleteAndExit()
    {
        Dispose();
    }

    /// <summary>
    /// Returns null when no scanner exists. Otherwise it returns the T components of the scanned
    /// elements of that type, skipping elements without T; a null element list gives an empty list.
    /// </summary>
    List<T> GetElementsByType<T>(LevelElementType type) where T:UnityEngine.Component
    {
        if (m_scaner == null)
        {
            Debug.LogFormat("<color=red>--- Scaner is Null!!!! ---</color>");
            return null;
        }

        List<GameObject> elements = m_scaner.GetElements(type);
        List<T> components = new List<T>();

        if (elements != null)
        {
            foreach (var t in elements)
            {
                T coms = t.GetComponent<T>();
                if (coms != null)
                {
                    components.Add(coms);
                }
            }
        }

        return components;
    }

    #endregion

    #region Gadget count 道具数量

    /// <summary>
    /// Returns the live list, not a copy; null while no manager exists.
    /// </summary>
    public static List<GadgetItemData> GetAllGadgetItemData()
    {
        if (Instance != null)
        {
            return Instance.m_gadgetItems;
        }

        return null;
    }

    /// <summary>
    /// Finds the object named Player and searches it and its children for the controller; null if
    /// either is absent.
    /// </summary>
    PlayerController GetPlayerController()
    {
        GameObject player = GameObject.Find("Player");
        if (player != null)
        {
            return player.GetComponentInChildren<PlayerController>();
        }
        return null;
    }

    /// <summary>
    /// Setting Count writes the game data and raises the gadget count event through UserGadget;
    /// returns false when the manager or the gadget is missing.
    /// </summary>
    public static bool SetGadgetCount(GadgetType type, int count)
    {
        if (Instance != null)
        {
            var gadget = Instance.GetGadget(type);
            if (gadget != null)
            {
                gadget.Count = count;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds to the stored count, not the extra count; a negative count subtracts.
    /// </summary>
    public static bool AddGadgetCount(GadgetType type, int count = 1)
    {
        if (Instance != null)
        {
            var gadget = Instance.GetGadget(type);
            if (gadget != null)
            {
                gadget.Count += count;
                return true;
            }
        }

        return false;
    }


    #endregion

    #region gadget basic

    /// <summary>
    /// Marks the gadget unlocked in its data; false if the manager or the gadget is missing.
    /// </summary>
    public static bool UnlockGadget(GadgetType type)
    {
        if (Instance != null)
        {
            var gadget = Instance.GetGadget(type);
            if (gadget != null)
            {
                return gadget.Unlocked();
            }
        }
        return false;
    }

    /// <summary>
    /// True only for a gadget whose Equiped flag is set; owning it or placing it in a slot is not
    /// enough.
    /// </summary>
    public static bool IsGadgetAvailabled(GadgetType type)
    {
        if (Instance != null)
        {
            var gadget = Instance.GetGadget(type);
            if (gadget != null)
            {
                return gadget.Equiped;
            }
            else if (Instance.m_fullLogging)
            {
                Debug.LogFormat("<color=red>--> Can't find {0} when check available....</color>", type);
            }
        }

        return false;
    }

    /// <summary>
    /// Linear search by type; returns null until game data exists.
    /// </summary>
    UserGadget GetGadget(GadgetType type)
    {
        if (UserGadgetData != null)
        {
            foreach (var g in m_userGadgets)
            {
                if (g.Type.Equals(type))
                {
                    return g;
                }
            }
        }

        return null;
    }

    public static UserGadget GetGadgetByType(GadgetType type)
    {
        if (Instance != null)
        {
            return Instance.GetGadget(type);
        }
        return null;
    }

    public static bool SelectGadgetToSlot(GadgetType type,int slotId)
    {
        if (Instance)
        {
            return Instance.SetGadgetToSlot(type, slotId);
        }
        return false;
    }

    /// <summary>
    /// Slot 0 and activation are the defaults, so a call with no arguments equips whatever sits in
    /// slot 0.
    /// </summary>
    public static bool ActiveEquipedGadgetOnSlot(int slotId = 0,bool actived = true)
    {
        if (Instance != null)
        {
            return Instance.OnUserActiveSlot(slotId, actived);
        }

        return false;
    }


    /// <summary>
    /// Triggers the zorb ball when it is equipped, and reports whether it was.
    /// </summary>
    public static bool PlayerProtectedFormDizzy()
    {
        if (IsGadgetAvailabled(GadgetType.InflatingZorbBall))
        {
            if (Instance != null)
            {
                Instance.ActiveInflatingZorbBall();
            }
            return true;
        }

        return false;
    }

    public static List<UserGadget> GetAllUserGadgets()
    {
        if (Instance != null)
        {
            return Instance.m_userGadgets;
        }
        return null;
    }

    /// <summary>
    /// Returns the gadgets outside the given slot, which includes unslotted ones unless expSlotId
    /// is -1; null before data is loaded. Each gadget is logged as it is checked.
    /// </summary>
    public static List<UserGadget> GetGadgetsExcept(int expSlotId)
    {
        if (Instance != null && Instance.m_userGadgets != null)
        {
            List<UserGadget> except = new List<UserGadget>();
            for (int i = 0; i < Instance.m_userGadgets.Count; i++)
            {
                UserGadget gadget = Instance.m_userGadgets[i];
                Debug.LogFormat("<color=orange>---> UserGadget[{0}] : Slot{1} / ExpSlotID:{2}</color>",gadget.Name,gadget.SlotID,expSlotId);
                if (gadget.SlotID != expSlotId)
                {
                    except.Add(gadget);
                }
            }
            return except;
        }

        return null;
    }

    /// <summary>
    /// The zorb ball fires only when the energy is strictly above
    /// Gadget_InflatingZorbBall.ActivatedEnergy; an energy equal to the threshold returns false.
    /// </summary>
    public static bool PlayerHitWithSuface(float collisionEnergy)
    {
        if (IsGadgetAvailabled(GadgetType.InflatingZorbBall) && 
            collisionEnergy > Gadget_InflatingZorbBall.ActivatedEnergy)
        {
            if (Instance != null)
            {
                Instance.ActiveInflatingZorbBall();
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Leaving the level bounds is covered by the thruster pack, which launches the rocket. Impact,
    /// crush, avalanche and explosion deaths are covered by the zorb ball. True means an equipped
    /// gadget handled the cause; any other cause returns false.
    /// </summary>
    public static bool PlayerSavedFromDeath(CauseOfDeath cause)
    {
        switch (cause)
        {
            case CauseOfDeath.OutOfLevelBounds:
                if (IsGadgetAvailabled(GadgetType.ThrusterPack))
                {
                    if (Instance != null)
                    {
                        Instance.ActiveRocket();
                    }
                    return true;
                }
                break;

            case CauseOfDeath.HitSurfaceHard:
            case CauseOfDeath.HitSurfaceHardWhenDazed:
            case CauseOfDeath.Crushed:
            case CauseOfDeath.HitHardByObject:
            case CauseOfDeath.Avalanche:
            case CauseOfDeath.Exploded:
                if (IsGadgetAvailabled(GadgetType.InflatingZorbBall))
                {
                    if (Instance != null)
                    {
                        Instance.ActiveInflatingZorbBall();
                    }
                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// While the rocket is running, impact deaths from surfaces or objects return true; every other
    /// cause returns false.
    /// </summary>
    public static bool PlayerSavedWhenRocketFlying(CauseOfDeath cause)
    {
        if (Gadget_Rocket.IsOnRunning)
        {
            switch (cause)
            {
                case CauseOfDeath.HitHardByObject:
                case CauseOfDeath.HitSurfaceHard:
                case CauseOfDeath.HitSurfaceHardWhenDazed:
                    return true;
                default:
                    break;
            }
        }

        return false;
    }

    #endregion

    #region target free

    /// <summary>
    /// Returns true whenever the repulsor is equipped, and starts the delayed blast coroutine for
    /// that animal.
    /// </summary>
    public static bool AntiAnimal(Animal animal)
    {
        if (IsGadgetAvailabled(GadgetType.HazardRepulsorUnit))
        {
            if (Instance)
            {
                Instance.BurstAnimal(animal);
            }
            return true;
        }

        return false;
    }

    private void BurstAnimal(Animal animal)
    {
        StartCoroutine("CR_ApplyImpulseBlast",animal);
    }

    IEnumerator CR_ApplyImpulseBlast(Animal animal)
    {
        yield return new WaitForSeconds(m_DelayBeforeRepulsorBlast);
    }


    public static bool AntiDynamite()
    {
        return false;
    }

    /// <summary>
    /// True only when the grip hook is equipped and its behaviour reports itself active.
    /// </summary>
    public static bool ExtraGripHookActived()
    {
        if (IsGadgetAvailabled(GadgetType.ExtraGripHook))
        {
            return Gadget_ExtraGripHook.IsActived;
        }

        return false;
    }

    /// <summary>
    /// Counts scanned elements of a type through the singleton's scanner; 0 when no list exists.
    /// </summary>
    private int GetLevelElemnetCount(LevelElementType type)
    {
        if (Instance)
        {
            List<GameObject> elements = Instance.m_scaner.GetElements(type);
            if (elements != null)
            {
                return elements.Count;
            }
        }

        return 0;
    }

    /// <summary>
    /// Tells whether a gadget is useful in the current level: Radar while pickups remain
    /// uncollected, the repulsor when goats or mountain cats are present, and the zorb ball when
    /// rocks, stalactites or lava patches are present. The thruster pack and grip hook always
    /// qualify; any other type does not.
    /// </summary>
    public static bool CheckLimitGadget(GadgetType type)
    {
        if (!Instance)
        {
            return false;
        }

        switch (type)
        {
            case GadgetType.Radar:

                if (!P_GameManager.IsAllPickupCollected(LevelManager.CurrentLevelId))
                {
                    return true;
                }
                break;

            case GadgetType.ThrusterPack:
                return true;

            case GadgetType.HazardRepulsorUnit:
                int countGoat = Instance.GetLevelElemnetCount(LevelElementType.Goat);
                int countCat = Instance.GetLevelElemnetCount(LevelElementType.Mountaincat);

                if (countGoat != 0 || countCat != 0)
                {
                    return true;
                }

                break;

            case GadgetType.InflatingZorbBall:
                int countRock = Instance.GetLevelElemnetCount(LevelElementType.Rock);
                int countStalactite = Instance.GetLevelElemnetCount(LevelElementType.Stalactite);
                int countLava = Instance.GetLevelElemnetCount(LevelElementType.LavaPatch);

                if (countRock != 0 || countStalactite != 0 || countLava != 0)
                {
                    return true;
                }
                break;
            case GadgetType.ExtraGripHook:
                return true;
            default:
                break;
        }

        return false;
    }

    #endregion


    #region radar

    private Gadget_RadarPointer m_radar;

    /// <summary>
    /// Skips setup when no player was found on level load.
    /// </summary>
    private void InitRadar()
    {
        if (m_player == null)
        {
            return;
        }

        m_radar = Gadget_RadarPointer.Setup(m_player);
    }
    #endregion

    #region active 

    private void Dispose()
    {
        m_player = null;

        CleanAllGadgets(false);
    }

    /// <summary>
    /// Unequips every gadget, optionally drops granted extra uses, and resets all five gadget
    /// behaviours; slots are kept, so the same loadout can be equipped again.
    /// </summary>
    public void CleanAllGadgets(bool clearExtra = false)
    {
        foreach (var g in m_userGadgets)
        {
            g.Equiped = false;
            if (clearExtra)
            {
                g.CleanExtraCount();
            }
        }

        Gadget_RadarPointer.Clean();
        Gadget_HazardRepulsorUnit.Clean();
        Gadget_InflatingZorbBall.Clean();
        Gadget_Rocket.Clean();
        Gadget_ExtraGripHook.Clean();
    }


    void ActiveRocket()
    {
        Gadget_Rocket.Setup(m_player);
    }

    void ShowRocket()
    {
        m_player.m_GadgetInPlayer.ShowGadgetRocket(true);
    }

    /// <summary>
    /// Guarded so that repeated hits while the ball is already active do not set it up again.
    /// </summary>
    void ActiveInflatingZorbBall()
    {
        if (!Gadget_InflatingZorbBall.IsInActivated)
        {
            Gadget_InflatingZorbBall.Setup(m_player);
        }
    }

    void ActiveExtraGripHook()
    {
        Gadget_ExtraGripHook.Setup(m_player);
    }

    #endregion

    #region pushed user

    /// <summary>
    /// Returns the gadget even when placing it fails, for example with slot -1; returns null only
    /// when the manager or the gadget is missing.
    /// </summary>
    public static UserGadget OnUserEquipGadgetToSlot(GadgetType type,int slotId)
    {
        if (Instance != null)
        {
            UserGadget gadget = GetGadgetByType(type);
            if (gadget != null)
            {
                Instance.SetGadgetToSlot(gadget, slotId);
                return gadget;
            }
        }

        return null;
    }

    /// <summary>
    /// Equips or unequips the gadget in a slot only if it is selected and has a use left; a slotted
    /// gadget with Count 0 and ExtraCount 0 cannot be switched either way.
    /// </summary>
    public bool OnUserActiveSlot(int slotId, bool actived)
    {
        if (slotId > -1)
        {
            UserGadget gadget = GetGadgetBySlotId(slotId);
            if (gadget != null && gadget.CanBeEquiped)
            {
                gadget.Equiped = actived;
                return true;
            }
        }
        return false;
    }

    #endregion


    void Update()
    {

    }


    #region push

    /// <summary>
    /// Live ops switch that gates the gadget offers made after a death.
    /// </summary>
    public static bool IsGadgetPushEnabled
    {
        get
        {
            return LiveOpsManager.AdGadgetPushSwitch;
        }
    }

    /// <summary>
    /// Picks an equipped gadget at random. Random.Range with ints excludes the upper bound, so with
    /// two equipped gadgets the index is 0 or 1. Returns null when none is equipped or the pick is
    /// Unknown.
    /// </summary>
    public static GadgetConfigItem GetQuickDeathPush()
    {
        List<GadgetType> enabledTypes = new List<GadgetType>();
        foreach (var g in Instance.m_userGadgets)
        {
            if (g.Equiped)
            {
                enabledTypes.Add(g.Type);
            }
        }

        if (enabledTypes.Count > 0)
        {
            GadgetType type = enabledTypes[UnityEngine.Random.Range(0, enabledTypes.Count)];
            if (type != GadgetType.Unknown)
            {
                return Global.GadgetConfig.FindGadgetByType(type);
            }
        }

        return null;
    }

    /// <summary>
    /// Offers nothing when the switch is off or the gadget push timer is still running; otherwise
    /// it maps the death cause to a gadget and returns that gadget's config.
    /// </summary>
    public static GadgetConfigItem GetDeathPush(CauseOfDeath cause)
    {
        if (!IsGadgetPushEnabled)
        {
            return null;         
        }

        if (P_TimerManager.IsTimerRunning(TimerType.GadgetPush))
        {
            return null;
        }

        GadgetType type = GetGadgetTypeByDeathCause(cause);
        if (type != GadgetType.Unknown)
        {
            return Global.GadgetConfig.FindGadgetByType(type);
        }

        return null;
    }

    /// <summary>
    /// Maps each cause to the gadget that would have helped. This covers more causes than
    /// PlayerSavedFromDeath does, such as cat attacks, overheating and death zones.
    /// </summary>
    private static GadgetType GetGadgetTypeByDeathCause(CauseOfDeath cause)
    {
        switch (cause)
        {
            case CauseOfDeath.Exploded:
            case CauseOfDeath.PouncedOnByCat:
            case CauseOfDeath.KilledByCatHangingOn:
                return GadgetType.HazardRepulsorUnit;

            case CauseOfDeath.HitSurfaceHard:
            case CauseOfDeath.HitSurfaceHardWhenDazed:
            case CauseOfDeath.Crushed:
            case CauseOfDeath.HitHardByObject:
            case CauseOfDeath.Avalanche:
            case CauseOfDeath.ExceededMaxTemperature:
                return GadgetType.InflatingZorbBall;

            case CauseOfDeath.OutOfLevelBounds:
            case CauseOfDeath.DeathZone:
                return GadgetType.ThrusterPack;

            default:
                return GadgetType.Unknown;
        }
    }

    /// <summary>
    /// Passes the ad reward to the gadget choice screen if one is found under the UI root;
    /// otherwise nothing happens.
    /// </summary>
    public static void GotFreeGadgetByAD()
    {
        UIChooseGadgetsScreen chooseGadgetUI = UIRoot.FindInChild<UIChooseGadgetsScreen>(null);
        if (chooseGadgetUI == null)
        {
            return;
        }

        chooseGadgetUI.OnSelectGadget();
    }

    /// <summary>
    /// Grants one extra use. It is kept on the UserGadget, not in the game data, and is spent
    /// before the stored count.
    /// </summary>
    public static void SetPushedGadget(GadgetType type)
    {
        if (Instance != null)
        {
            UserGadget gadget = Instance.GetGadget(type);
            if (gadget != null)
            {
                gadget.ExtraCount++;
            }
        }
    }

    /// <summary>
    /// Saves the clamped field value and flushes PlayerPrefs at once.
    /// </summary>
    private void SaveGadgetFreeCount()
    {
        PlayerPrefs.SetInt(K_GADGET_FREECOUNT, m_gadgetByAdCount);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns 0 when nothing has been saved under the key.
    /// </summary>
    private int GetGadgetFreeCount()
    {
        return PlayerPrefs.GetInt(K_GADGET_FREECOUNT);
    }

    #endregion


    #region test

    /// <summary>
    /// Adds to every enum value except Unknown; types with no UserGadget are skipped quietly
    /// because AddGadgetCount returns false.
    /// </summary>
    public static void DebugAddAllGadgets(int count = 10)
    {
        foreach (GadgetType type in Enum.GetValues(typeof(GadgetType)))
        {
            if (type == GadgetType.Unknown) continue;
            Debug.LogFormat(">>> DebugAddAllGadgets {0} + {1}", type.ToString(),count);
            AddGadgetCount(type, count);
        }
    }

    #endregion

}
