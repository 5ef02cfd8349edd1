/*
 * Bootstraps and persists the game's save state. On start it restores player preferences, reads
 * the binary save file (or builds fresh data), fills in any entries the configs require, waits for
 * cloud login and cloud loading, then sets up the other managers and raises OnGameDataInitialised.
 * Saves are requested through SaveAllDataRequest, which batches bursts of requests into one disk
 * write. Level-exit events are also routed here: they send analytics and return to StartScene. The
 * single instance survives scene loads, and static helpers read level data through it once
 * initialisation has finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.PostProcessing;
using I2.Loc;
using DG.Tweening;
using System.Linq;

/// <summary>
/// Kept alive across scene loads. The static instance is claimed by the first Awake that runs, and
/// the static helpers near the end reach game data through it.
/// </summary>
public class P_GameManager : MonoBehaviour
{
  /// <summary>
  /// Set in Awake to persistentDataPath + "/SaveData.dat". LoadAllDataFromFile reads it,
  /// CR_SaveAllDataToFile overwrites it and DeleteSaveFile removes it.
  /// </summary>
  private string m_MainSaveDataFileName;

  /// <summary>
  /// realtimeSinceStartup captured at the last save. It stays zero until the first save, so the
  /// time since the last save counts from app start until then.
  /// </summary>
  private float m_TimeLastSavedGame;

  public UnityEngine.PostProcessing.PostProcessingProfile profileAsset;

  /// <summary>
  /// When false, Awake enables the reporter components and ToggleReporter creates or removes a
  /// Reporter instance. When true, ToggleReporter only destroys an existing one.
  /// </summary>
  [SerializeField]
  private bool m_FullReleaseBuild = false;
  /// <summary>
  /// Gates the per-level, per-zone and per-mission log lines in CheckLoadedData.
  /// </summary>
  [SerializeField]
  private bool m_FullDebugLogging = false;
  [SerializeField]
  private string m_BuildAndVersionNumber = null;

  public string m_BuildVersion;
  public string m_BuildNumber;
  public string m_TutorialVersion;

  /// <summary>
  /// Joins the two parts with a dot, e.g. "1.2" and "5" give "1.2.5".
  /// </summary>
  public string m_VersionCode
  {
    get { return m_BuildVersion + "." + m_BuildNumber; }
  }

  /// <summary>
  /// Serialisable mirror of m_GameData and the object actually written to disk. It is filled by
  /// StoreGameDataToSaveable before each write and unpacked by PopulateGameDataFromSaveable after a
  /// read.
  /// </summary>
  private GameDataSaveable m_GameDataSaveable;

  /// <summary>
  /// Mirrors the "PowerSaving" pref. Only SetPowerSavingMode writes it, using 1 or 0.
  /// </summary>
  public int m_PowerSavingMode { get; private set; }
  public string m_LanguageCode { get; private set; }
  public float m_VolumeMusic { get; private set; }
  public float m_VolumeSound { get; private set; }
  public bool m_LowResolutionMode { get; private set; }
  /// <summary>
  /// Becomes true only at the end of the boot coroutine. Until then the static GetLevelData returns
  /// null and CommunityUnlockUnity only logs.
  /// </summary>
  public bool m_GameDataInitialised { get; private set; }
  [SerializeField] private int screenResHeightAboveWhichWeDownres = 1400;
  [SerializeField] private float m_FrameRateBelowWhichSwitchToLowRes = 50f;
  public float m_HeightClimbedInEndlessModeBeforeLastLevel { get; private set; }
  /// <summary>
  /// Set when the boot starts outside StartScene with no UIRoot, or by CreateTempGameData. While
  /// set, CR_SaveAllDataToFile exits without writing.
  /// </summary>
  public bool m_RunningInEditorTestMode { get; private set; }
  public float m_TimeLastLevelLoaded { get; private set; }
  public GameData m_GameData { get; private set; }
  /// <summary>
  /// True when data was built from scratch: no save file, an unreadable one, or a debug clear.
  /// </summary>
  public bool m_FreshStart { get; private set; }
  public int m_CurrentFrameRate { get; private set; }
  [HideInInspector]
  public Vector2 m_LastPlaceConnectedGrappleTo = new Vector2(0f, 0f);

  private Reporter m_reporter;

  /// <summary>
  /// True only during the 0.5 s delay at the start of a save. SaveAllDataRequest ignores calls
  /// during that window, so several requests within it produce one write carrying the state at the
  /// end of the delay.
  /// </summary>
  bool m_IsNotReadyForSaving;

  private static P_GameManager _instance = null;

  public static P_GameManager instance
  {
    get { return _instance; }
  }

  // Use this for initialization
  void Awake()
  {
    // A second manager, e.g. one placed in a later scene, is destroyed, so the first one stays the
    // singleton.
    if (_instance == null)
    {
      _instance = this;
    }
    else if (_instance != this)
    {
      Destroy(gameObject);
    }

    DontDestroyOnLoad(gameObject);

    Debug.Log("Running awake for Game Manager. Build and version number: " + m_BuildAndVersionNumber);

    m_GameDataInitialised = false;
    m_FreshStart = false;

    // The save path is fixed here, before Start begins loading from it.
    m_MainSaveDataFileName = Application.persistentDataPath + "/SaveData.dat";

    // Runs in Awake, before the boot coroutine, so language and volumes apply before any data
    // loads. SoundManager.Instance must already exist if a stored volume differs from 1.
    InitialisePlayerPrefs();

    m_LastPlaceConnectedGrappleTo = new Vector2(0f, 0f);

    // Non-release builds switch on any Reporter and ReporterMessageReceiver found on this object.
    if (!m_FullReleaseBuild)
    {
      Reporter rp = GetComponent<Reporter>();
      if (rp != null)
        rp.enabled = true;

      ReporterMessageReceiver rc = GetComponent<ReporterMessageReceiver>();
      if (rc != null)
        rc.enabled = true;
    }
  }

  /// <summary>
  /// Editor test mode is cleared here and may be set again by the boot coroutine. Handlers are
  /// subscribed before boot starts so level exits are caught at any time.
  /// </summary>
  void Start()
  {
    m_RunningInEditorTestMode = false;

    GlobalEvents.OnLevelExitFromCompletion += HandleEventLevelExitFromCompletion;
    GlobalEvents.OnLevelExitFromPauseMenu += HandleEventLevelExitFromPauseMenu;

    P_Yodo1SDKManager.GetInstance().InitYodo1Manager();

    StartCoroutine(CR_StarDataGameInitialise());
  }

  /// <summary>
  /// Removes the same handlers from the static events, so a destroyed manager is never invoked.
  /// </summary>
  private void OnDestroy()
  {
    GlobalEvents.OnLevelExitFromCompletion -= HandleEventLevelExitFromCompletion;
    GlobalEvents.OnLevelExitFromPauseMenu -= HandleEventLevelExitFromPauseMenu;
  }

  /// <summary>
  /// The order of these steps matters. Global must exist before data is verified against its
  /// configs, the save must be loaded before cloud data can replace it, and the managers are set up
  /// only after data is settled. Frame waits spread the work over several frames.
  /// </summary>
  IEnumerator CR_StarDataGameInitialise() //so this coroutine runs after awake. 
  {
    // A missing UIRoot outside StartScene means a level was opened directly, so saving is disabled
    // for this run.
    if (UIRoot.Instance == null)
    {
      if (Util.GetCurrentSceneNameKey() != "StartScene")
      {
        m_RunningInEditorTestMode = true;
      }
      UIRoot.Setup();
    }
    if (Rescue.instance == null)
    {
      Rescue.Setup();
    }

    yield return new WaitForEndOfFrame();

    // VerifyAndSetupGameData iterates Global.ZoneConfig, LevelConfig, CollectionConfig and
    // MemberConfig, so Global has to be set up first.
    if (Global.Instance == null)
      yield return StartCoroutine(Global.Setup());

    yield return new WaitForEndOfFrame();

    yield return StartCoroutine(LoadAllDataFromFile());

    yield return new WaitForEndOfFrame();

    // Cloud data is copied into local storage only when the login callback reports success.
    CloudDataManager.SetupOnGameStart(this, res =>
    {
      if (res)
      {
        Debug.Log(">>>> CloudDataManager => Login Reslut: " + res);

        CloudDataSaveable.LoadDataToLocal();
      }
    }
    );

    // Waits for the login result with no time limit.
    while (CloudDataManager.IsWaitingForLogin)
      yield return null;

    // Then waits for cloud loading for at most 10 seconds of unscaled time, so a paused timescale
    // cannot stall it.
    float cloudTimer = 0f;
    int timeout = 10;
    while (CloudDataSaveable.IsLoading && cloudTimer < timeout)
    {
      yield return null;
      cloudTimer += Time.unscaledDeltaTime;
    }

    // Example: if loading never completes, the loop exits once about 10 s have passed. Only a
    // warning is logged, and boot carries on with whatever data is loaded.
    if (cloudTimer >= timeout)
    {
      Debug.LogWarning("CloudDataManager Loading Timeout!");
    }

    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();

    LiveOpsManager.Setup(this);

    yield return new WaitForEndOfFrame();

    TutorialManager.Setup(this);

    yield return new WaitForEndOfFrame();

    P_TimerManager.Setup(this);

    yield return new WaitForEndOfFrame();

    // When the cloud data validates, verification runs again without resetting, so any config
    // entries missing from it are filled with defaults.
    if (CloudDataManager.ValidateCloudData(m_GameData))
    {
      yield return VerifyAndSetupGameData(false);
    }

    // Listeners run before m_GameDataInitialised is set, so a static GetLevelData call made inside
    // a handler still returns null.
    SendEventGameDataInitialised();

    yield return new WaitForEndOfFrame();

    // The daily notification is scheduled only after the forced tutorial has ended.
    if (TutorialManager.Instance.IsForceGuideEnd())
    {
      P_Yodo1SDKManager.GetInstance().PushEveryDayNotification();
    }

    yield return null;


    m_GameDataInitialised = true;

    // In a non-release build m_reporter is null at this point, so this call creates the Reporter.
    ToggleReporter();



    AnalyticsEvent_GameSessionStarted();

    yield return null;
  }

  public string GetBuildAndVersionNumber()
  {
    return m_BuildAndVersionNumber;
  }

  public bool IsFullReleaseBuild()
  {
    return m_FullReleaseBuild;
  }

  /// <summary>
  /// Falls back to normal speed (1) when no level is loaded.
  /// </summary>
  public float GetTimeScale()
  {
    if (LevelManager.instance != null)
    {
      return LevelManager.instance.GetTimeScale();
    }
    else
    {
      return 1;
    }
  }

  /// <summary>
  /// Each pref is read, or written with its default if missing, and then applied to the matching
  /// system.
  /// </summary>
  private void InitialisePlayerPrefs()
  {
    m_PowerSavingMode = Util.GetPrefOrCreateIfNotExist("PowerSaving", 0); //0-rest mode default, 1-power saving mode
    if (m_PowerSavingMode == 0)
    {
      SetPowerSavingMode(false);
    }
    else
    {
      SetPowerSavingMode(true);
    }

    // The default is whatever language the localization manager currently has.
    string savedLanguageCode = Util.GetPrefOrCreateIfNotExist("Language", LocalizationManager.CurrentLanguageCode);
    SetLanguage(savedLanguageCode);
    Debug.Log("Current language using for player prefs and game is: " + LocalizationManager.CurrentLanguageCode);

    m_VolumeSound = Util.GetPrefOrCreateIfNotExist("SoundVolume", 1f);
    // Only values other than the default 1 are pushed to SoundManager at startup.
    if (m_VolumeSound != 1f)
      SetSoundVolume(m_VolumeSound);

    m_VolumeMusic = Util.GetPrefOrCreateIfNotExist("MusicVolume", 1f);
    if (m_VolumeMusic != 1f)
      SetMusicVolume(m_VolumeMusic);
  }

  /// <summary>
  /// Stores 1 or 0 in the pref without calling PlayerPrefs.Save, and passes the flag on to
  /// OptimizeManager.
  /// </summary>
  public void SetPowerSavingMode(bool active)
  {
    if (active)
    {
      m_PowerSavingMode = 1;
      PlayerPrefs.SetInt("PowerSaving", m_PowerSavingMode);
    }
    else //reset mode
    {
      m_PowerSavingMode = 0;
      PlayerPrefs.SetInt("PowerSaving", m_PowerSavingMode);
    }
    OptimizeManager.PowerSavingMode = active;
  }

  /// <summary>
  /// Returns early when the code has not changed. The pref and m_LanguageCode are updated even if
  /// the localization manager lacks the language, in which case the active language stays as it was
  /// and no change event fires.
  /// </summary>
  public void SetLanguage(string languageCode)
  {
    if (languageCode == m_LanguageCode)
      return;

    m_LanguageCode = languageCode;
    PlayerPrefs.SetString("Language", languageCode);
    PlayerPrefs.Save();

    string languageKey = LocalizationManager.GetLanguageFromCode(languageCode, true);
    if (LocalizationManager.HasLanguage(languageKey, true, true, true))
    {
      Debug.Log("Chaning language to: " + languageCode);
      LocalizationManager.CurrentLanguageCode = languageCode;
      GlobalEvents.OnLanguageChange(languageCode);
    }
    else
    {
      Debug.LogError("Trying to change language to: " + languageCode + " but it doesn't exist in localization manager");
    }
  }

  /// <summary>
  /// Persists the value, applies it to SoundManager, then caches it.
  /// </summary>
  public void SetSoundVolume(float volume)
  {
    PlayerPrefs.SetFloat("SoundVolume", volume);
    SoundManager.Instance.ChangeFXVolume(volume);
    m_VolumeSound = volume;
  }

  public void SetMusicVolume(float volume)
  {
    PlayerPrefs.SetFloat("MusicVolume", volume);
    SoundManager.Instance.ChangeMusicVolume(volume);
    m_VolumeMusic = volume;
  }

  // this is for starting up in the editor on a normal game level just for the purpose of testing 
  // where it assumes the zone and level manager have not been initialised
  private void CreateTempGameData()
  {
    Debug.Log("There is no ZoneManager. This is likely because we have just loaded a level directly in editor rather than from start scene. Making fake values");
    // Dictionary.Add throws if a zone keyed "0" already exists after SetDefaults.
    m_GameData.SetDefaults();

    m_GameData.m_Zones.Add("0", new ZoneData());
    m_GameData.m_Zones["0"].m_ZoneName = "FakeZoneForEditor";
    m_RunningInEditorTestMode = true;
  }

  /// <summary>
  /// Merges saved data with the configs. Zones, levels and collections that are missing (or all of
  /// them when createNewData is true) get fresh default entries, while static names and ids are
  /// refreshed on every entry. Saved entries absent from the configs are left as they are. The
  /// yields spread the passes over frames.
  /// </summary>
  IEnumerator VerifyAndSetupGameData(bool createNewData)
  {
    int sceneIndex = 0;
    int numLevelsAssigned = 0;

    if (createNewData)
    {
      m_GameData.SetDefaults();
    }

    // Example: a save holding zones A and B, with a config listing A, B and C, keeps A's and B's
    // progress and adds C with defaults.
    foreach (ZoneConfigItem zoneConfig in Global.ZoneConfig.zones)
    {
      if (createNewData || !m_GameData.m_Zones.ContainsKey(zoneConfig.id))
      {
        m_GameData.m_Zones[zoneConfig.id] = new ZoneData();
        m_GameData.m_Zones[zoneConfig.id].SetDefaultSaveData();
      }

      ZoneData zone = m_GameData.m_Zones[zoneConfig.id];
      zone.SetStaticData(zoneConfig.id, zoneConfig.name);
    }
    yield return null;

    // With createNewData the lookup is skipped, so every configured level gets a new default
    // entry.
    foreach (LevelConfigItem levelConfig in Global.LevelConfig.levels)
    {
      LevelData levelSaveData = null;
      if (!createNewData)
      {
        levelSaveData = m_GameData.GetLevelData(levelConfig.id);
      }

      if (levelSaveData == null)
      {
        levelSaveData = new LevelData();
        levelSaveData.SetDefaultSaveData();
        m_GameData.m_LevelDataDict.Add(levelConfig.id, levelSaveData);
      }

      levelSaveData.SetStaticData(levelConfig.id, levelConfig.name, levelConfig.zoneId);
      numLevelsAssigned++;
      sceneIndex++;
    }
    yield return null;

    #region   Init Data Template

    // Yields after each collection, so N collections take at least N frames.
    int iCollectionCnt = Global.CollectionConfig.collections.Count;

    for (int i = 0; i < iCollectionCnt; i++)
    {
      string strCollectionName = Global.CollectionConfig.collections[i].m_id;
      CollectionData collection = null;
      bool collectionExists = false;
      if (!createNewData)
      {
        collectionExists = m_GameData.m_CollectionDataDict.TryGetValue(strCollectionName, out collection);
        if (!collectionExists)
        {
          Debug.LogError("Trying to get data for collect id " + strCollectionName + ". collect is in build list but not in save DB so creating new entry.");
        }
      }

      if (!collectionExists)
      {
        collection = new CollectionData();
        collection.SetStaticData(strCollectionName);
        collection.SetDefaultSaveData();
        m_GameData.m_CollectionDataDict.Add(strCollectionName, collection);
      }
      yield return null;
    }

    // Members are stored in the same m_CollectionDataDict as collections, keyed by their m_id.
    int iMemberCnt = Global.MemberConfig.members.Count;

    for (int i = 0; i < iMemberCnt; i++)
    {
      string strCollectionName = Global.MemberConfig.members[i].m_id;
      CollectionData collection = null;
      bool collectionExists = false;
      if (!createNewData)
      {
        collectionExists = m_GameData.m_CollectionDataDict.TryGetValue(strCollectionName, out collection);
        if (!collectionExists)
        {
          Debug.LogError("Trying to get data for collect id " + strCollectionName + ". collect is in build list but not in save DB so creating new entry.");
        }
      }

      if (!collectionExists)
      {
        collection = new CollectionData();
        collection.SetStaticData(strCollectionName);
        collection.SetDefaultSaveData();
        m_GameData.m_CollectionDataDict.Add(strCollectionName, collection);
      }
      yield return null;
    }
    #endregion

    // Saves without mission data get the default mission set.
    if (m_GameData.m_MissionData == null)
      m_GameData.m_MissionData = MissionData.GetDefaultValue();

    m_GameData.VerifyStatus();

    yield return null;
    // Only freshly built data is pushed into the saveable here. A loaded save keeps the saveable
    // read from the file.
    if (createNewData)
    {
      m_GameDataSaveable.Initialise(m_GameData); //this must happen after we have checked the sceneindexes are correct
      yield return null;
    }

     
  }

  /// <summary>
  /// Only logs: errors when data or the level table is null, a warning for null zones, and
  /// per-entry details when full debug logging is on.
  /// </summary>
  void CheckLoadedData()
  {
    if (m_GameData == null)
    {
      Debug.LogError("No gamedata exists - probably we loaded the level directly in editor without any previous save data");
      return;
    }

    if (m_GameData.m_LevelDataDict == null)
    {
      Debug.LogError("m_LevelDataDict is null - probably we loaded the level directly in editor without any previous save data");
      return;
    }

    int i = 0;
    foreach (KeyValuePair<string, LevelData> kp in m_GameData.m_LevelDataDict)
    {
      if (m_FullDebugLogging) Debug.Log("Level: " + i + " Name is: " + kp.Value.m_LevelName + " Completed status is: " + kp.Value.m_Status + ", pickups collected is: " + kp.Value.GetNumPickupsCollected() + ", num times completed: " + kp.Value.m_NumTimesCompletedLevel);
      i++;
    }

    if (m_GameData.m_Zones == null)
    {
      Debug.LogWarning("m_GameData.m_Zones is null - probably we loaded the level directly in editor without any previous save data");
    }
    else
    {
      foreach (ZoneData zone in m_GameData.m_Zones.Values)
      {
        if (m_FullDebugLogging) Debug.LogFormat("Zone id : {0}, name : {1}, completed status is: {2}", zone.m_ZoneId, zone.m_ZoneName, zone.m_Status);
      }
    }

    if (m_GameData.m_MissionData == null)
    {
      if (m_FullDebugLogging)
      {
        Debug.Log("<color=red>m_GameData.m_MissionData is Null</color>");
      }
    }
    else if (m_FullDebugLogging)
    {
      if (m_GameData.m_MissionData.HasActiveChallengeMission)
      {
        foreach (var item in m_GameData.m_MissionData.m_ChallengeMission)
        {
          Debug.LogFormat("-- Mission Item: [{0}],   value: [{1}]", item.id, item.currentValue);
        }
      }
    }


  }

  /// <summary>
  /// Any failure to read the save (missing file or a deserialisation exception) falls back to
  /// brand-new data, marks a fresh start, and then verifies the data in either case.
  /// </summary>
  IEnumerator LoadAllDataFromFile()
  {
    bool generateNewDataFromScratch = false;
    if (File.Exists(m_MainSaveDataFileName))
    {
      BinaryFormatter bf = new BinaryFormatter();

      FileStream file = File.Open(m_MainSaveDataFileName, FileMode.Open);
      yield return null;
      // The exception is swallowed and turned into a null saveable, so the file is still closed
      // below and the fresh-data path runs.
      try
      {
        m_GameDataSaveable = (GameDataSaveable)bf.Deserialize(file);
      }
      catch (System.Exception e)
      {
        Debug.LogWarning("Unable to deserialize save file: " + e.Message);
        m_GameDataSaveable = null;
      }

      file.Close();
      yield return null;

      if (m_GameDataSaveable == null)
      {
        Debug.Log("File exists but unable to read it, create new GameData");
        generateNewDataFromScratch = true;
      }
      else
      {
        m_GameData = new GameData();
        m_GameDataSaveable.PopulateGameDataFromSaveable(m_GameData);
        yield return null;
      }
    }
    else
    {
      Debug.Log("File: " + m_MainSaveDataFileName + " does not exist. Generating new game data from scratch.");
      generateNewDataFromScratch = true;
    }

    if (generateNewDataFromScratch)
    {
      m_FreshStart = true;
      m_GameData = new GameData();
      m_GameDataSaveable = new GameDataSaveable();

      yield return null;
    }

    // Passes whether data was built from scratch, so existing progress is only topped up, never
    // reset.
    yield return VerifyAndSetupGameData(generateNewDataFromScratch);
  }

  public void SaveAllDataRequest()
  {
    if (!m_IsNotReadyForSaving)
      StartCoroutine(CR_SaveAllDataToFile());
  }

  /// <summary>
  /// Waits 0.5 s to collect further requests, snapshots the data into the saveable, overwrites the
  /// file, then raises OnGameDataSaved.
  /// </summary>
  IEnumerator CR_SaveAllDataToFile()
  {
    if (m_RunningInEditorTestMode)
    {
      Debug.LogWarning("Running a single game level directly in editor so not saving any values");
      yield break;
    }

    m_IsNotReadyForSaving = true;
    yield return new WaitForSeconds(0.5f);
    m_IsNotReadyForSaving = false;

    // Play time is stored as whole seconds, truncated; e.g. 3600.7 is stored as 3600. Resetting
    // m_TimeLastSavedGame next restarts the elapsed count from zero.
    m_GameData.m_TotalLifeTimePlayTimeLastSave = (int)GetTotalLifeTimePlayTime();
    m_TimeLastSavedGame = Time.realtimeSinceStartup;

    m_GameDataSaveable.StoreGameDataToSaveable(m_GameData);
    yield return new WaitForSeconds(0.1f);

    BinaryFormatter bf = new BinaryFormatter();
    // File.Create truncates any existing save before the new data is serialised.
    FileStream file = File.Create(m_MainSaveDataFileName);
    bf.Serialize(file, m_GameDataSaveable);
    file.Close();
    yield return new WaitForSeconds(0.1f);
    GlobalEvents.OnGameDataSaved(m_GameData);
  }

  public float GetTimeElapsedSinceLastSave()
  {
    return Time.realtimeSinceStartup - m_TimeLastSavedGame;
  }

  /// <summary>
  /// Example: 3600 stored at the last save plus 120 s elapsed since gives 3720.
  /// </summary>
  public float GetTotalLifeTimePlayTime()
  {
    return m_GameData.m_TotalLifeTimePlayTimeLastSave + GetTimeElapsedSinceLastSave();
  }

  private void DeleteSaveFile()
  {
    string fileName = m_MainSaveDataFileName;
    Debug.Log("Deleting save file: " + fileName);
    File.Delete(fileName);
  }

  /// <summary>
  /// Drives the verification coroutine to completion with MoveNext in one call, so its frame yields
  /// are skipped. It also wipes every PlayerPref, including language, volume and power-saving,
  /// while the values cached on this object remain.
  /// </summary>
  public void DebugClearAllLevelProgress()
  {
    m_FreshStart = true;
    m_GameData = new GameData();
    m_GameDataSaveable = new GameDataSaveable();

    var ie = VerifyAndSetupGameData(true);

    while (ie.MoveNext())
    {

    }

    PlayerPrefs.DeleteAll();
    PlayerPrefs.Save();

    SaveAllDataRequest();
  }

  /// <summary>
  /// Loads the scene of the first level in the first zone and returns the load operation so the
  /// caller can track it.
  /// </summary>
  public AsyncOperation StartGameIntro()
  {
    ZoneConfigItem zone = Global.ZoneConfig.GetFirstZone();
    LevelConfigItem level = Global.LevelConfig.GetFirstLevel(zone.id);
    return Util.LoadNewScene(level.name, false, true);
  }

  public void DebugLoadStartSceneNoFade()
  {
    string levelToLoad = "StartScene";
    Util.LoadNewScene(levelToLoad, false, false);
  }

  void LoadMainMenu()
  {
    UIRoot.LoadNewScene("StartScene", true);
  }

  /// <summary>
  /// Records the load time that GetTimeSinceLoadedLastGameLevel measures from.
  /// </summary>
  public void LoadNormalGameLevel(string levelId)
  {
    m_TimeLastLevelLoaded = Time.time;
    UIRoot.LoadNewScene(Global.LevelConfig.GetLevelById(levelId).name, true);
  }

  #region Analytics Events
  void AnalyticsEvent_GameSessionStarted()
  {
    P_AnalyticsManager.instance.MiscEvent("GameSessionStarted",
        new Dictionary<string, object>
        {
              { "GameBuildVersionNumber", m_BuildAndVersionNumber },
              { "NumPermanentStarsCollected", m_GameData.m_NumPermanentPickupsCollected },
              { "NumCoinEarningAdsWatched", m_GameData.m_NumCoinEarningAdsWatched },
              { "NumTimesLoadedChallengeLevel", m_GameData.m_NumTimesLoadedAnyChallengeLevel },
              { "NumRecoveriesOfferedEver",  m_GameData.m_NumRecoveriesOfferedEver },
              { "NumRecoveriesTakenEver", m_GameData.m_NumRecoveriesTakenEver },
              { "NumTimesOpenedShopScreen", m_GameData.m_NumTimesOpenedShopScreen },
      });
  }

  /// <summary>
  /// Reads LevelManager.instance directly, so it must be called while an endless level is loaded.
  /// </summary>
  void AnalyticsEvent_ExitEndlessMode()
  {
    P_AnalyticsManager.instance.LevelEventEndless("ExitEndlessLevelMode",
        new Dictionary<string, object>
        {
              { "NumPermanentStarsCollected", m_GameData.m_NumPermanentPickupsCollected },
              { "NumTimesAttemptedEndlessMountain", m_GameData.m_NumTimesAttemptedEndlessMountain },
              { "NumTimesLoadedChallengeLevel", m_GameData.m_NumTimesLoadedAnyChallengeLevel },
              { "NumCoinEarningAdsWatched", m_GameData.m_NumCoinEarningAdsWatched },
              { "NumRecoveriesOffered",  LevelManager.instance.m_NumRecoveriesOfferedThisLevel },
              { "NumRecoveriesTaken", LevelManager.instance.m_NumRecoveriesTakenThisLevel },
              { "AverageFPS", OptimizeManager.GetAverageFPS() },
              { "TimeSinceLoadedEndlessMode", GetTimeSinceLoadedLastGameLevel() }
      });
  }

  /// <summary>
  /// Values stay at -1 when no level manager or level data exists. Endless runs send nothing here,
  /// and normal runs send only when the current level data is known.
  /// </summary>
  void AnalyticsEvent_QuitLevelWithoutFinishing(bool fromPauseMenu)
  {
    int numTimesFailedSinceLastPickup = -1;

    int numRecoveries = -1;
    bool endlessMode = false;
    if (LevelManager.instance != null && LevelManager.CurrentLevelData != null)
    {
        numTimesFailedSinceLastPickup = LevelManager.CurrentLevelData.m_NumTimesFailed;
        numRecoveries = LevelManager.instance.m_NumRecoveriesTakenThisLevel;

        if (LevelManager.instance.m_GameMode == GameMode.Endless)
        {
          endlessMode = true;
        }
    }
    else
    {
      Debug.LogError("Running quit level analytic event yet there is no level manager!");
    }

    if (!endlessMode)
    {
      if (LevelManager.CurrentLevelData != null)
      {
        P_AnalyticsManager.instance.LevelEvent("QuitLevelWithoutFinishingNormal",
          new Dictionary<string, object>
          {
          { "FromPauseMenu", fromPauseMenu },
          { "LastPointGrappleConnected", m_LastPlaceConnectedGrappleTo },
          { "NumDeaths", numTimesFailedSinceLastPickup },
                { "NumRecoveries", numRecoveries },
          { "TimeSinceLoadedLevel", GetTimeSinceLoadedLastGameLevel() },
          }
        , LevelManager.CurrentLevelData);
      }
      else
      {
        Debug.LogError("Analytics could not find level name key in DB. Name: " + Util.GetCurrentSceneNameKey());
      }
    }
  }

  #endregion

  #region public functions
  /// <summary>
  /// Compares the current scene's name key with "StartScene".
  /// </summary>
  public bool AreWeInTheMainMenu()
  {
    if (Util.GetCurrentSceneNameKey() == "StartScene")
    {
      return true;
    }
    else
    {
      return false;
    }
  }

  public bool AreWeInGameLevel()
  {
    if (Util.GetCurrentSceneNameKey() != "StartScene")
    {
      return true;
    }
    else
    {
      return false;
    }
  }

  public float GetTimeSinceLoadedLastGameLevel()
  {
    return Time.time - m_TimeLastLevelLoaded;
  }

  /// <summary>
  /// Uses the zone of the last unlocked level. If that level is unknown but zones exist, it uses
  /// the zone keyed "1001", and otherwise "NoZone". The chosen key is then localized.
  /// </summary>
  public string GetPeakNameOfLastLevelUnlocked()
  {
    string levelId = m_GameData.m_LastUnlockedLevelId;

    string zoneNameKey = "NoZone";

    LevelData level = m_GameData.GetLevelData(levelId);
    if (level != null)
    {
      zoneNameKey = m_GameData.GetZoneData(level.m_ZoneId).m_ZoneName;
    }
    else if (m_GameData.m_Zones != null && m_GameData.m_Zones.Count > 0)
    {
      zoneNameKey = m_GameData.m_Zones["1001"].m_ZoneName;
      Debug.Log("Cannot get last unlocked level data from last unlocked level: " + levelId + ", assuming we are on the first peak named: " + zoneNameKey);
    }
    else
    {
      Debug.LogError("Zone data is null, can't get name of first zone");
    }
    return ScriptLocalization.Get(zoneNameKey);
  }
  #endregion

  /// <summary>
  /// In non-release builds each call alternates between loading a Reporter from Resources as a
  /// child of this object and destroying it.
  /// </summary>
  public void ToggleReporter()
  {
    if (m_FullReleaseBuild)
    {
      if (m_reporter != null)
        Destroy(m_reporter.gameObject);
    }
    else
    {
      if (m_reporter == null)
      {
        Reporter reporterPrefabs = Resources.Load<Reporter>("Essentials/Reporter");
        if (reporterPrefabs != null)
        {
          m_reporter = Instantiate(reporterPrefabs);
          if (m_reporter != null)
          {
            m_reporter.name = "Reporter";
            m_reporter.transform.SetParent(this.transform);
          }
        }
      }
      else
      {
        Destroy(m_reporter.gameObject);
        m_reporter = null;
      }
    }
  }

  /// <summary>
  /// Only endless runs send an exit event, but the main menu is loaded whether or not a level
  /// manager exists.
  /// </summary>
  void HandleEventLevelExitFromCompletion()
  {
    if (LevelManager.instance != null)
    {
      if (LevelManager.instance.m_GameMode == GameMode.Endless)
      {
        AnalyticsEvent_ExitEndlessMode();
      }
    }
    else
    {
      Debug.LogError("Trying to do an analytics event from exiting the level yet there is no level manager existing");
    }
    LoadMainMenu();
  }

  void HandleEventLevelExitFromPauseMenu()
  {
    QuitLevelWithoutFinishing(true);
  }

  void HandleEventLevelExitFromFailMenu()
  {
    QuitLevelWithoutFinishing(false);
  }

  public delegate void GameManagerAction();
  public static event GameManagerAction OnGameDataInitialised;

  /// <summary>
  /// Does nothing when there are no subscribers.
  /// </summary>
  public void SendEventGameDataInitialised()
  {
    if (OnGameDataInitialised != null)
      OnGameDataInitialised();
  }

  /// <summary>
  /// Analytics are sent before the scene change, while the level manager and current level data
  /// still exist.
  /// </summary>
  void QuitLevelWithoutFinishing(bool fromPauseMenu)
  {
    AnalyticsEvent_QuitLevelWithoutFinishing(fromPauseMenu);
    LoadMainMenu();
  }

  /// <summary>
  /// Returns null when there is no manager, initialisation has not finished, the id is null or
  /// empty, or no level has that id.
  /// </summary>
  public static LevelData GetLevelData(string levelId)
  {
    LevelData ret = null;
    if (instance != null && instance.m_GameDataInitialised && !string.IsNullOrEmpty(levelId))
      instance.m_GameData.m_LevelDataDict.TryGetValue(levelId, out ret);

    return ret;
  }

  /// <summary>
  /// Unknown levels count as not fully collected.
  /// </summary>
  public static bool IsAllPickupCollected(string levelId)
  {
    LevelData ldc = GetLevelData(levelId);
    if (ldc != null)
      return ldc.IsAllPickupCollected();
    return false;
  }

  // 커뮤니티 유닛 언락
  public static void CommunityUnlockUnity(string id, bool isUnlocked = true)
  {
    if (instance != null && instance.m_GameDataInitialised)
    {
      InGamePickupVO vo = InGamePickupVO.Create(id);
      if (vo.type == InGamePickupType.None)
      {
        Debug.LogFormat("Item id is wrong. can't find {0}", id);
        return;
      }

      if (vo.linkedLevelIds != null && vo.linkedLevelIds.Length > 0)
      {
        bool isUpdated = false;
        for (int i = 0; i < vo.linkedLevelIds.Length; ++i)
        {
          if (string.IsNullOrEmpty(vo.linkedLevelIds[i])) continue;

          LevelData ldc = GetLevelData(vo.linkedLevelIds[i]);
          if (ldc != null)
          {
            ldc.SetPickupCollected(vo.linkedLevelPosIndex, isUnlocked);
            isUpdated = true;
          }
        }

        if (isUpdated)
          instance.SaveAllDataRequest();
      }
      return;
    }

    Debug.LogFormat("GameData is not ready!! Can't unlock unit {0}", id);
  }

  /// <summary>
  /// Returns 0 when the level is unknown or data is not yet initialised.
  /// </summary>
  public static float GetBestClimbMeter(string levelId)
  {
    LevelData level = GetLevelData(levelId);
    if (level != null)
      return level.m_BestClimbMeters;

    return 0f;
  }
}
