/*
 * Converts a GameData object to and from a set of string-keyed dictionaries of boxed values, so
 * that save state is held as plain dictionaries. Initialise builds every dictionary from scratch
 * out of a GameData. StoreGameDataToSaveable then updates those dictionaries in place on later
 * saves, and it writes nothing until the core and level dictionaries exist.
 * PopulateGameDataFromSaveable goes the other way: it fills a fresh GameData field by field
 * through GetDictValue, which puts in a default for any missing key. Mission, gadget and dialog
 * data pass through static ToDict/FromDict helper pairs, and the list of unlocked level elements
 * is packed into one underscore-separated string.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The attribute marks instances for serializers that honour it. The per-instance state is only the
/// seven dictionary fields below, because const keys belong to the class and are not stored in each
/// object.
/// </summary>
[System.Serializable]
public class GameDataSaveable
{
    #region
    /// <summary>
    /// Keys of the core dictionary, one per scalar GameData field. The string values, not the
    /// constant names, end up in saved data, so changing a value makes older saves miss that key
    /// and load its default. For example, m_KEY_LastGedgetFreeTime stores under a string that
    /// differs from its own name.
    /// </summary>
    const string m_KEY_NumPermanentPickupsCollected = "m_NumPermanentPickupsCollected";
    const string m_KEY_NumCredits = "m_NumCredits";
    const string m_KEY_LastCompletedLevelId = "m_LastCompletedLevelId";
    const string m_KEY_LastUnlockedLevelId = "m_LastUnlockedLevelId";
    const string m_KEY_LastUnlockedZoneId = "m_LastUnlockedZoneId";
    const string m_KEY_LastPlayedLevelIsFirstPlay = "m_LastPlayedLevelIsFirstPlay";
    const string m_KEY_FIRSTSHOWHELICOPTER = "m_FirstShowHelicopter";
    const string m_KEY_HASREMOVEINTERSTITALADS = "m_HasRemoveInterstitalAds";
    const string m_KEY_CreditsOwedFromPlayingLevel = "m_CreditsOwedFromPlayingLevel";
    const string m_KEY_BonusChallengeModeUnlocked = "m_BonusChallengeModeUnlocked";
    const string m_KEY_EndlessMountainUnlocked = "m_EndlessMountainUnlocked";
    const string m_KEY_TotalLifeTimePlayTimeLastSave = "m_TotalLifeTimePlayTimeLastSave";
    const string m_KEY_NumPurchasesMade = "m_NumPurchasesMade";
    const string m_KEY_NumTimesAttemptedEndlessMountain = "m_NumTimesAttemptedEndlessMountain";
    const string m_KEY_NumCoinEarningAdsWatched = "m_NumCoinEarningAdsWatched";
    const string m_KEY_NumTimesLoadedAnyChallengeLevel = "m_NumTimesLoadedAnyChallengeLevel";
    const string m_KEY_NumTimesOpenedShopScreen = "m_NumTimesOpenedShopScreen";
    const string m_KEY_NumRecoveriesOfferedEver = "m_NumRecoveriesOfferedEver";
    const string m_KEY_NumRecoveriesTakenEver = "m_NumRecoveriesTakenEver";
    const string m_KEY_LastDailyLoginCollected = "m_LastDailyLoginCollected";
    const string m_KEY_LastGedgetFreeTime = "m_LastGadgetFreeTimeData";
    const string m_KEY_TutorialFinished = "m_TutorialFinished";
    const string m_KEY_UnlockedElements = "m_UnlockedElements";
    const string m_KEY_FirstOpenShopEveryDay = "m_FirstOpenShopEveryDay";
    const string m_KEY_CurrentCharId = "m_CurrentCharId";
    const string m_KEY_CurrrentHelicopterId = "m_CurrrentHelicopterId";
    const string m_KEY_UnlockHelicopterData = "m_UnlockHelicopterData";
    const string m_KEY_UnlockSkinData = "m_UnlockSkinData";
    const string m_KEY_PurchaseGiftPackData = "m_PurchaseGiftPackData";
    const string m_KEY_EventData = "m_EventData";
    #endregion

    #region
    /// <summary>
    /// Keys used inside each per-level dictionary of m_LevelDataDicts. Every level has its own
    /// dictionary, so these strings never share a map with the core keys.
    /// </summary>
    const string m_KEY_LevelId = "m_LevelId";
    const string m_KEY_LevelStatus = "m_Status";
    const string m_KEY_TimeTookToComplete = "m_TimeTookToComplete";
    const string m_KEY_StarRating = "m_StarRating";
    const string m_KEY_PreviousStarRating = "m_PreviousStarRating";
    const string m_KEY_NumTimesCompletedLevel = "m_NumTimesCompletedLevel";
    const string m_KEY_NumTimesFailed = "m_NumTimesFailed";
    const string m_KEY_BestClimbMeters = "m_BestClimbMeters";
    const string m_KEY_PickupsCollected = "m_PickupsCollected";
    #endregion

    #region
    /// <summary>
    /// Keys inside each per-zone dictionary. AddValuesToZoneDataDict writes only the first three of
    /// them; the last two appear once StoreGameDataToSaveable has run over that zone.
    /// </summary>
    const string m_KEY_ZoneId = "m_ZoneId";
    const string m_KEY_ZoneStatus = "m_ZoneStatus";
    const string m_KEY_ShowNews = "m_ShowNews";
    const string m_KEY_ZoneShowComplete = "m_ZoneShowComplete";
    const string m_KEY_ZoneLastCompleteMissionId = "m_ZoneLastCompleteMissionId";

    #endregion


    #region
    const string m_KEY_LastFreshTimeStamp = "m_LastFreshTimeStamp";
    const string m_KEY_LastAdvFreshTimeStamp = "m_LastAdvFreshTimeStamp";
    /// <summary>
    /// Keys inside the single mission dictionary built by MissionDataToDict. The two mission lists
    /// and the action types are stored as strings produced by MissionData, and the tutorial index
    /// is stored as an int.
    /// </summary>
    const string m_KEY_ChallengeMission = "m_ChallengeMission";
    const string m_KEY_StoryMission = "m_StoryMission";
    const string m_KEY_LastCompleteMissionActionTypes = "m_LastCompleteMissionActionTypes";
    const string m_KEY_TutorialMissionIndex = "m_TutorialMissionIndex";
    #endregion

    #region
    /// <summary>
    /// Keys inside each per-collection dictionary of m_CollectionDataDicts, matching the two fields
    /// the load loop reads back.
    /// </summary>
    const string m_KEY_CollectionID = "m_CollectionId";
    const string m_KEY_CollectionStatus = "m_CollectionStatus";
    #endregion

    #region
    /// <summary>
    /// Sole key of the gadget dictionary; its value is the string returned by
    /// GadgetItemListToString.
    /// </summary>
    const string m_KEY_UserGadgets = "m_UserGadgets";
    #endregion

    #region
    /// <summary>
    /// Sole key of the dialog dictionary, whose value is the List&lt;int&gt; itself rather than a
    /// string encoding of it.
    /// </summary>
    const string m_KEY_UserDialogs = "m_UserDialogs";
    #endregion

    /// <summary>
    /// All seven start null and are created by Initialise or assigned through the properties at the
    /// end of the class. Populate and Store check some of them before use. The level, zone and
    /// collection maps hold one field dictionary per entry.
    /// </summary>
    Dictionary<string, object> m_CoreVariablesDict = null;
    Dictionary<string, Dictionary<string, object>> m_LevelDataDicts = null;
    Dictionary<string, Dictionary<string, object>> m_ZoneDataDicts = null;
    Dictionary<string, Dictionary<string, object>> m_CollectionDataDicts = null;
    Dictionary<string, object> m_MissionDataDict = null;
    Dictionary<string, object> m_GadgetDataDict = null;
    Dictionary<string, List<int>> m_DialogDataDict = null;

    /// <summary>
    /// Leaves every dictionary null. Initialise or the property setters must supply the core and
    /// level maps before StoreGameDataToSaveable will write anything.
    /// </summary>
    public GameDataSaveable()
    { 

    }


    /// <summary>
    /// Fills the passed GameData from the stored dictionaries. The core, level, zone and collection
    /// maps are required: if any of them is null, this saveable is rebuilt from newEmptyGameData
    /// through Initialise and the method returns without reading anything, so the game data keeps
    /// whatever values the caller passed in. The mission, gadget and dialog maps are optional. Each
    /// missing one is replaced by an empty map, which its FromDict helper turns into defaults.
    /// </summary>
    public void PopulateGameDataFromSaveable(GameData newEmptyGameData)
    {
        if (m_CoreVariablesDict == null)
        {
            Debug.LogError("No dictionary setup for game data core values. Initialising one now with defaults to " +
                "try and get out of this horrible situation...");

            // Initialise rebuilds every dictionary from this same object, so the next save starts
            // from its current values. Initialise itself returns without building anything if that
            // object is null or lacks a level, zone or collection map, and in that case the
            // saveable stays unset.
            Initialise(newEmptyGameData);

            return;
        }

        if (m_LevelDataDicts == null)
        {
            Debug.LogError("No level data dictionary setup. Initialising one now with defaults to try and get out of this " +
                "horrible situation...");

            Initialise(newEmptyGameData);

            return;
        }

        if (m_ZoneDataDicts == null)
        {
            Debug.LogError("No zone data dictionary setup. Initialising one now with defaults to try and get out of this " +
                "horrible situation...");

            Initialise(newEmptyGameData);
            return;
        }

        if (m_CollectionDataDicts == null)
        {
            Debug.LogError("No collect data dictionary setup. Initialising one now with defaults to try and get out of this " +
                "horrible situation...");

            Initialise(newEmptyGameData);
            return;
        }

        // A missing optional map does not trigger a rebuild. Instead it becomes empty:
        // MissionDataFromDict then logs and returns defaults, GadgetDataFromDict returns its
        // default, and DialogDataFromDict returns an empty list.
        if(m_MissionDataDict == null)
        {
            // The <color=red> tag is Unity console rich text, so this message shows in red even
            // though it is logged at info level rather than as an error.
            Debug.LogFormat("<color=red>No mission data diction</color>");
            m_MissionDataDict = new Dictionary<string, object>();
        }

        if (m_GadgetDataDict == null)
        {
            Debug.LogFormat("<color=red>No gadgets data diction</color>");
            m_GadgetDataDict = new Dictionary<string, object>();
        }

        if(m_DialogDataDict == null)
        {
            Debug.LogFormat("<color=red>No dialog data diction</color>");
            m_DialogDataDict = new Dictionary<string, List<int>>();
        }

        // result and variableValue are used only by the collection loop below. levelElementsStr
        // receives the packed element string, which is decoded after the core values are read.
        bool result = false;
        object variableValue;
        string levelElementsStr = string.Empty;

        // Core variables
        GetDictValue<int>(m_CoreVariablesDict, m_KEY_NumPermanentPickupsCollected, ref newEmptyGameData.m_NumPermanentPickupsCollected, 0);
        // Each call copies one boxed value into the GameData field by ref, or writes the given
        // default when the key is absent. A value of the wrong type is logged, and the field keeps
        // the value the caller had already set.
        GetDictValue<int>(m_CoreVariablesDict, m_KEY_NumCredits, ref newEmptyGameData.m_NumCredits, 0);
        GetDictValue<string>(m_CoreVariablesDict, m_KEY_LastCompletedLevelId, ref newEmptyGameData.m_LastCompletedLevelId, "NoPlayedLevel");
        GetDictValue<string>(m_CoreVariablesDict, m_KEY_LastUnlockedLevelId, ref newEmptyGameData.m_LastUnlockedLevelId, "NoUnlockedLevel");
        GetDictValue<string>(m_CoreVariablesDict, m_KEY_LastUnlockedZoneId, ref newEmptyGameData.m_LastUnlockedZoneId, "NoUnlockedZone");
        GetDictValue<bool>(m_CoreVariablesDict, m_KEY_LastPlayedLevelIsFirstPlay, ref newEmptyGameData.m_LastPlayedLevelIsFirstPlay, false);
        GetDictValue<bool>(m_CoreVariablesDict, m_KEY_FIRSTSHOWHELICOPTER, ref newEmptyGameData.m_FirstShowHelicopter, true);
        GetDictValue<bool>(m_CoreVariablesDict, m_KEY_HASREMOVEINTERSTITALADS, ref newEmptyGameData.m_HasRemoveInterstitialAds, false);
        GetDictValue<int>(m_CoreVariablesDict, m_KEY_CreditsOwedFromPlayingLevel, ref newEmptyGameData.m_CreditsOwedFromPlayingLevel, 0);
        GetDictValue<bool>(m_CoreVariablesDict, m_KEY_BonusChallengeModeUnlocked, ref newEmptyGameData.m_BonusChallengeModeUnlocked, false);
        GetDictValue<bool>(m_CoreVariablesDict, m_KEY_EndlessMountainUnlocked, ref newEmptyGameData.m_EndlessMountainUnlocked, false);
        GetDictValue<int>(m_CoreVariablesDict, m_KEY_TotalLifeTimePlayTimeLastSave, ref newEmptyGameData.m_TotalLifeTimePlayTimeLastSave, 0);
        GetDictValue<int>(m_CoreVariablesDict, m_KEY_NumPurchasesMade, ref newEmptyGameData.m_NumPurchasesMade, 0);
        GetDictValue<int>(m_CoreVariablesDict, m_KEY_NumTimesAttemptedEndlessMountain, ref newEmptyGameData.m_NumTimesAttemptedEndlessMountain, 0);
        GetDictValue<int>(m_CoreVariablesDict, m_KEY_NumCoinEarningAdsWatched, ref newEmptyGameData.m_NumCoinEarningAdsWatched, 0);
        GetDictValue<int>(m_CoreVariablesDict, m_KEY_NumTimesLoadedAnyChallengeLevel, ref newEmptyGameData.m_NumTimesLoadedAnyChallengeLevel, 0);
        GetDictValue<int>(m_CoreVariablesDict, m_KEY_NumTimesOpenedShopScreen, ref newEmptyGameData.m_NumTimesOpenedShopScreen, 0);
        GetDictValue<int>(m_CoreVariablesDict, m_KEY_NumRecoveriesOfferedEver, ref newEmptyGameData.m_NumRecoveriesOfferedEver, 0);
        GetDictValue<int>(m_CoreVariablesDict, m_KEY_NumRecoveriesTakenEver, ref newEmptyGameData.m_NumRecoveriesTakenEver, 0);
        GetDictValue<string>(m_CoreVariablesDict, m_KEY_LastDailyLoginCollected, ref newEmptyGameData.m_LastDailyLoginCollectedTimeStamp, string.Empty);
        GetDictValue<string>(m_CoreVariablesDict, m_KEY_LastGedgetFreeTime, ref newEmptyGameData.m_LastGadgetFreeTimeData, string.Empty);
        // The unlocked elements are read into a local string here and decoded at the end of this
        // block, because their saved form is one underscore-joined string rather than a list.
        GetDictValue<string>(m_CoreVariablesDict, m_KEY_UnlockedElements, ref levelElementsStr, string.Empty);
        GetDictValue<string>(m_CoreVariablesDict, m_KEY_FirstOpenShopEveryDay, ref newEmptyGameData.m_FirstOpenShopEveryDay, string.Empty);
        GetDictValue<string>(m_CoreVariablesDict, m_KEY_CurrentCharId, ref newEmptyGameData.m_CurrentCharId, "1000150");
        GetDictValue<string>(m_CoreVariablesDict, m_KEY_CurrrentHelicopterId, ref newEmptyGameData.m_CurrrentHelicopterId, "1000");
        
        // The unlock defaults are asked of the helicopter and skin configs at load time, so a save
        // that lacks these keys gets whatever pattern the current config produces.
        string heliDefaultPattern = Global.HelicopterConfig.GetSaveDataDefaultPattern();
        GetDictValue<string>(m_CoreVariablesDict, m_KEY_UnlockHelicopterData, ref newEmptyGameData.m_UnlockHelicopterData, heliDefaultPattern);
        string skinDefaultPattern = Global.PlayerSkinConfig.GetSaveDataDefaultPattern();
        GetDictValue<string>(m_CoreVariablesDict, m_KEY_UnlockSkinData, ref newEmptyGameData.m_UnlockSkinData, skinDefaultPattern);
        // A fixed default string, used only when the gift pack key is missing from the core map.
        string giftPackDefaultPattern = "com.valdedor.hangline.packagecombo0,false;com.valdedor.hangline.packagecombo1,false";
        GetDictValue<string>(m_CoreVariablesDict, m_KEY_PurchaseGiftPackData, ref newEmptyGameData.m_PurchaseGiftPackData, giftPackDefaultPattern);        
        // A missing event key leaves m_EventData null rather than empty, so code that reads the
        // field has to handle null.
        GetDictValue<string>(m_CoreVariablesDict, m_KEY_EventData, ref newEmptyGameData.m_EventData, null);
        // An empty or missing string decodes to a one-item list holding CollapsingSnow; see
        // UnlockedLevelElementsFromString for the parsing rules.
        newEmptyGameData.m_UnlockedLevelElements = UnlockedLevelElementsFromString(levelElementsStr);

        // Level data
        newEmptyGameData.m_LevelDataDict = new Dictionary<string, LevelData>();
        // Each stored level becomes a new LevelData under the same key. A missing field logs the
        // level-specific warning built below and takes its default; for example, a level saved
        // without a status loads as Hidden and one saved without a fail count loads 0.
        foreach (KeyValuePair<string, Dictionary<string, object>> keyValuePair in m_LevelDataDicts)
        {
            LevelData newLevelData = new LevelData();
            // The level key is joined into the text now. The {0} slot is filled later with the
            // missing field key by LogWarningFormat inside GetDictValue.
            string keyDoesntExistLogFormatString = "This key: {0} did not exist in level data dict: " + keyValuePair.Key +
                ", setting default value to nothing, which is bad.";

            GetDictValue<string>(keyValuePair.Value, m_KEY_LevelId, ref newLevelData.m_LevelId, string.Empty, keyDoesntExistLogFormatString);
            GetDictValue<LevelStatus>(keyValuePair.Value, m_KEY_LevelStatus, ref newLevelData.m_Status, LevelStatus.Hidden, keyDoesntExistLogFormatString);
            GetDictValue<int>(keyValuePair.Value, m_KEY_TimeTookToComplete, ref newLevelData.m_TimeTookToComplete, 0, keyDoesntExistLogFormatString);
            GetDictValue<int>(keyValuePair.Value, m_KEY_PreviousStarRating, ref newLevelData.m_PreviousStarRating, 0, keyDoesntExistLogFormatString);
            GetDictValue<int>(keyValuePair.Value, m_KEY_NumTimesCompletedLevel, ref newLevelData.m_NumTimesCompletedLevel, 0, keyDoesntExistLogFormatString);
            GetDictValue<int>(keyValuePair.Value, m_KEY_NumTimesFailed, ref newLevelData.m_NumTimesFailed, 0, keyDoesntExistLogFormatString);
            GetDictValue<int>(keyValuePair.Value, m_KEY_BestClimbMeters, ref newLevelData.m_BestClimbMeters, 0, keyDoesntExistLogFormatString);
            GetDictValue<string>(keyValuePair.Value, m_KEY_PickupsCollected, ref newLevelData.m_PickupsCollected, string.Empty, keyDoesntExistLogFormatString);

            newLevelData.WriteCollectedList(string.Empty);
            // If the pickup count does not equal the economy manager's per-level total, the pickup
            // array is reinitialised rather than kept at the mismatched length. For example, a
            // count of 3 against a total of 5 triggers InitialisePickupArray and logs this
            // warning.
            if (newLevelData.PickupsCount != P_EconomyManager.NumPickupsInEachLevelTotal)
            {
                Debug.LogWarning("Source pickup array from GameDataSaveable is of length: " + newLevelData.PickupsCount +
                    " which is differnet to economy manager definition of: " +
                    P_EconomyManager.NumPickupsInEachLevelTotal + ", ignoring and settind defaults.");
                newLevelData.InitialisePickupArray();
            }

            // Add cannot meet a duplicate here, because the keys come from another dictionary and
            // the target map was just created.
            newEmptyGameData.m_LevelDataDict.Add(keyValuePair.Key, newLevelData);
        }

        // Zone data
        newEmptyGameData.m_Zones = new Dictionary<string, ZoneData>();
        // A zone missing its status loads as Inaccessible, and one missing its show-news or
        // show-complete flag gets false for that flag. A zone written only by Initialise therefore
        // always logs warnings for its last two keys.
        foreach (KeyValuePair<string, Dictionary<string, object>> keyValuePair in m_ZoneDataDicts)
        {
            ZoneData newZoneData = new ZoneData();
            string keyDoesntExistLogFormatString = "This key: {0} did not exist in zone data dict: " + keyValuePair.Key +
                ", setting default value to nothing, which is bad.";

            GetDictValue<string>(keyValuePair.Value, m_KEY_ZoneId, ref newZoneData.m_ZoneId, string.Empty, keyDoesntExistLogFormatString);
            GetDictValue<ZoneStatus>(keyValuePair.Value, m_KEY_ZoneStatus, ref newZoneData.m_Status, ZoneStatus.Inaccessible, keyDoesntExistLogFormatString);
            GetDictValue<bool>(keyValuePair.Value, m_KEY_ShowNews, ref newZoneData.m_ShowNews, false, keyDoesntExistLogFormatString);
            GetDictValue<bool>(keyValuePair.Value, m_KEY_ZoneShowComplete, ref newZoneData.m_ShowComplete, false, keyDoesntExistLogFormatString);
            GetDictValue<string>(keyValuePair.Value, m_KEY_ZoneLastCompleteMissionId, ref newZoneData.m_LastCompleteMissionId, string.Empty, keyDoesntExistLogFormatString);

            // Stored under the saveable's key, not the m_ZoneId read from the entry. The indexer
            // overwrites rather than throws if the same key is seen again.
            newEmptyGameData.m_Zones[keyValuePair.Key] = newZoneData;
        }

        //Collection data
        newEmptyGameData.m_CollectionDataDict = new Dictionary<string, CollectionData>();
        // Unlike the level and zone loops, this one reads with TryGetValue and a direct cast, so a
        // value of the wrong type throws out of PopulateGameDataFromSaveable instead of being
        // logged. A missing id is logged as an error and becomes empty, while a missing status
        // silently becomes NotPicked.
        foreach(var kv in m_CollectionDataDicts)
        {
            CollectionData newCollectionData = new CollectionData();
            result = kv.Value.TryGetValue(m_KEY_CollectionID, out variableValue);
            if(result)
            {
                newCollectionData.m_id = (string)variableValue;
            }
            else
            {
                Debug.LogError("This key: " + m_KEY_CollectionID + " did not exist in Collection data dict: " + kv.Key +
                    ", setting default value to nothing, which is bad.");
                newCollectionData.m_id = string.Empty;
            }

            result = kv.Value.TryGetValue(m_KEY_CollectionStatus, out variableValue);
            if(result)
            {
                // Unboxing to the enum succeeds for a boxed CollectionStatus or a boxed value of
                // the enum's underlying type. Any other boxed type throws InvalidCastException.
                newCollectionData.m_Status = (CollectionStatus)variableValue;
            }
            else
            {
                newCollectionData.m_Status = CollectionStatus.NotPicked;
            }

            newEmptyGameData.m_CollectionDataDict.Add(kv.Key, newCollectionData);
        }

        //Mission data
        newEmptyGameData.m_MissionData = GameDataSaveable.MissionDataFromDict(m_MissionDataDict);

        //Gadget data
        newEmptyGameData.m_GadgetData = GameDataSaveable.GadgetDataFromDict(m_GadgetDataDict);

        //Dialog data
        newEmptyGameData.m_DialogData = GameDataSaveable.DialogDataFromDict(m_DialogDataDict);
    }

    /// <summary>
    /// Rebuilds every dictionary from scratch out of gameDataToStore, discarding anything held
    /// before. If the GameData or its level, zone or collection map is null, it logs and returns,
    /// leaving the current dictionaries exactly as they were.
    /// </summary>
    public void Initialise(GameData gameDataToStore)
    {
        if (gameDataToStore == null)
        {
            Debug.LogError("GameData structure is null, cannot initialise GameDataSaveable");
            return;
        }

        if (gameDataToStore.m_LevelDataDict == null)
        {
            Debug.LogError("m_LevelDataDict in GameData is null, cannot initialise GameDataSaveable.");
            return;
        }

        if(gameDataToStore.m_Zones == null)
        {
            Debug.LogError("m_Zones in GameData is null, cannot initialise GameDataSaveable.");
            return;
        }
        if (gameDataToStore.m_CollectionDataDict == null)
        {
            Debug.LogError("m_CollectionDataDict in GameData is null, cannot initialise GameDataSaveable.");
            return;
        }

        // A null mission record is replaced on the caller's own GameData, so that object carries a
        // MissionData after this call even though nothing has been saved yet.
        if(gameDataToStore.m_MissionData == null)
        {
            gameDataToStore.m_MissionData = new MissionData();
        }

        // Add is safe because this dictionary is brand new. Each field is boxed under its key, and
        // the element list is stored as its packed string.
        m_CoreVariablesDict = new Dictionary<string, object>();
        m_CoreVariablesDict.Add(m_KEY_NumPermanentPickupsCollected, gameDataToStore.m_NumPermanentPickupsCollected);
        m_CoreVariablesDict.Add(m_KEY_NumCredits, gameDataToStore.m_NumCredits);
        m_CoreVariablesDict.Add(m_KEY_LastCompletedLevelId, gameDataToStore.m_LastCompletedLevelId);
        m_CoreVariablesDict.Add(m_KEY_LastUnlockedLevelId, gameDataToStore.m_LastUnlockedLevelId);
        m_CoreVariablesDict.Add(m_KEY_LastUnlockedZoneId, gameDataToStore.m_LastUnlockedZoneId);
        m_CoreVariablesDict.Add(m_KEY_LastPlayedLevelIsFirstPlay, gameDataToStore.m_LastPlayedLevelIsFirstPlay);
        m_CoreVariablesDict.Add(m_KEY_FIRSTSHOWHELICOPTER, gameDataToStore.m_FirstShowHelicopter);
        m_CoreVariablesDict.Add(m_KEY_HASREMOVEINTERSTITALADS, gameDataToStore.m_HasRemoveInterstitialAds);
        m_CoreVariablesDict.Add(m_KEY_CreditsOwedFromPlayingLevel, gameDataToStore.m_CreditsOwedFromPlayingLevel);
        m_CoreVariablesDict.Add(m_KEY_BonusChallengeModeUnlocked, gameDataToStore.m_BonusChallengeModeUnlocked);
        m_CoreVariablesDict.Add(m_KEY_EndlessMountainUnlocked, gameDataToStore.m_EndlessMountainUnlocked);
        m_CoreVariablesDict.Add(m_KEY_TotalLifeTimePlayTimeLastSave, gameDataToStore.m_TotalLifeTimePlayTimeLastSave);
        m_CoreVariablesDict.Add(m_KEY_NumPurchasesMade, gameDataToStore.m_NumPurchasesMade);
        m_CoreVariablesDict.Add(m_KEY_NumTimesAttemptedEndlessMountain, gameDataToStore.m_NumTimesAttemptedEndlessMountain);
        m_CoreVariablesDict.Add(m_KEY_NumCoinEarningAdsWatched, gameDataToStore.m_NumCoinEarningAdsWatched);
        m_CoreVariablesDict.Add(m_KEY_NumTimesLoadedAnyChallengeLevel, gameDataToStore.m_NumTimesLoadedAnyChallengeLevel);
        m_CoreVariablesDict.Add(m_KEY_NumTimesOpenedShopScreen, gameDataToStore.m_NumTimesOpenedShopScreen);
        m_CoreVariablesDict.Add(m_KEY_NumRecoveriesOfferedEver, gameDataToStore.m_NumRecoveriesOfferedEver);
        m_CoreVariablesDict.Add(m_KEY_NumRecoveriesTakenEver, gameDataToStore.m_NumRecoveriesTakenEver);
        m_CoreVariablesDict.Add(m_KEY_LastDailyLoginCollected, gameDataToStore.m_LastDailyLoginCollectedTimeStamp);
        m_CoreVariablesDict.Add(m_KEY_LastGedgetFreeTime, gameDataToStore.m_LastGadgetFreeTimeData);
        m_CoreVariablesDict.Add(m_KEY_UnlockedElements, UnlockedLevelElementsToString(gameDataToStore.m_UnlockedLevelElements));
        m_CoreVariablesDict.Add(m_KEY_FirstOpenShopEveryDay, gameDataToStore.m_FirstOpenShopEveryDay);
        m_CoreVariablesDict.Add(m_KEY_CurrentCharId, gameDataToStore.m_CurrentCharId);
        m_CoreVariablesDict.Add(m_KEY_CurrrentHelicopterId, gameDataToStore.m_CurrrentHelicopterId);
        m_CoreVariablesDict.Add(m_KEY_UnlockHelicopterData, gameDataToStore.m_UnlockHelicopterData);
        m_CoreVariablesDict.Add(m_KEY_UnlockSkinData, gameDataToStore.m_UnlockSkinData);
        m_CoreVariablesDict.Add(m_KEY_PurchaseGiftPackData, gameDataToStore.m_PurchaseGiftPackData);
        m_CoreVariablesDict.Add(m_KEY_EventData, gameDataToStore.m_EventData);

        // Each level, zone and collection gets its own field dictionary under the same key it has
        // in GameData.
        m_LevelDataDicts = new Dictionary<string, Dictionary<string, object>>();
        foreach (KeyValuePair<string, LevelData> keyValuePair in gameDataToStore.m_LevelDataDict)
        {
            Dictionary<string, object> levelDataDict = new Dictionary<string, object>();
            AddValuesToLevelDataDict(levelDataDict, keyValuePair.Value);
            m_LevelDataDicts.Add(keyValuePair.Key, levelDataDict);
        }

        // AddValuesToZoneDataDict writes only id, status and show-news. After Initialise alone, a
        // load therefore falls back to false for show-complete and to an empty last mission id,
        // and logs a warning for each.
        m_ZoneDataDicts = new Dictionary<string, Dictionary<string, object>>();
        foreach(KeyValuePair<string, ZoneData> keyValuePair in gameDataToStore.m_Zones)
        {
            Dictionary<string, object> zoneDataDict = new Dictionary<string, object>();
            AddValuesToZoneDataDict(zoneDataDict, keyValuePair.Value);
            m_ZoneDataDicts.Add(keyValuePair.Key, zoneDataDict);
        }

        m_CollectionDataDicts = new Dictionary<string, Dictionary<string, object>>();
        foreach(var kv in gameDataToStore.m_CollectionDataDict)
        {
            Dictionary<string, object> collectionDataDict = new Dictionary<string, object>();
            AddValuesToCollectionDataDict(collectionDataDict, kv.Value);
            m_CollectionDataDicts.Add(kv.Key, collectionDataDict);
        }

        // These three maps are rebuilt wholesale here and again on every store. The dialog map
        // holds the very List<int> instance from GameData, not a copy of it.
        m_MissionDataDict = GameDataSaveable.MissionDataToDict(gameDataToStore.m_MissionData);
        m_GadgetDataDict = GameDataSaveable.GadgetDataToDict(gameDataToStore.m_GadgetData);
        m_DialogDataDict = GameDataSaveable.DialogDataToDict(gameDataToStore.m_DialogData);
    }

    /// <summary>
    /// Copies the current GameData into the existing dictionaries by indexer assignment, so
    /// existing values are overwritten and keys absent from an older save are added. Entries that
    /// are in the saveable but no longer in GameData are left as they are. The core and level maps
    /// must already exist, from Initialise or the setters, or nothing is written.
    /// </summary>
    public void StoreGameDataToSaveable(GameData gameDataToStore)
    {
        bool result = false;

        if (m_CoreVariablesDict == null)
        {
            Debug.LogError("No dictionary setup for game data core values. Cannot save anything.");
            return;
        }

        if (m_LevelDataDicts == null)
        {
            Debug.LogError("No dictionary setup for level data dicts. Cannot save anything.");
            return;
        }

        if (gameDataToStore == null)
        {
            Debug.LogError("gameDataToStore is null, no game data to store.");
            return;
        }

        if (gameDataToStore.m_LevelDataDict == null)
        {
            Debug.LogError("m_LevelDataDict in GameData is null, cannot store game data.");
            return;
        }

        if (gameDataToStore.m_CollectionDataDict == null)
        {
            Debug.LogError("m_CollectionDataDict in GameData is null, cannot store game data.");
            return;
        }

        // GameData -> GameDataSaveable
        m_CoreVariablesDict[m_KEY_NumPermanentPickupsCollected] = gameDataToStore.m_NumPermanentPickupsCollected;
        m_CoreVariablesDict[m_KEY_NumCredits] = gameDataToStore.m_NumCredits;
        m_CoreVariablesDict[m_KEY_LastCompletedLevelId] = gameDataToStore.m_LastCompletedLevelId;
        m_CoreVariablesDict[m_KEY_LastUnlockedLevelId] = gameDataToStore.m_LastUnlockedLevelId;
        m_CoreVariablesDict[m_KEY_LastUnlockedZoneId] = gameDataToStore.m_LastUnlockedZoneId;
        m_CoreVariablesDict[m_KEY_LastPlayedLevelIsFirstPlay] = gameDataToStore.m_LastPlayedLevelIsFirstPlay;
        m_CoreVariablesDict[m_KEY_FIRSTSHOWHELICOPTER] = gameDataToStore.m_FirstShowHelicopter;
        m_CoreVariablesDict[m_KEY_HASREMOVEINTERSTITALADS] = gameDataToStore.m_HasRemoveInterstitialAds;
        m_CoreVariablesDict[m_KEY_CreditsOwedFromPlayingLevel] = gameDataToStore.m_CreditsOwedFromPlayingLevel;
        m_CoreVariablesDict[m_KEY_BonusChallengeModeUnlocked] = gameDataToStore.m_BonusChallengeModeUnlocked;
        m_CoreVariablesDict[m_KEY_EndlessMountainUnlocked] = gameDataToStore.m_EndlessMountainUnlocked;

        m_CoreVariablesDict[m_KEY_TotalLifeTimePlayTimeLastSave] = gameDataToStore.m_TotalLifeTimePlayTimeLastSave;
        m_CoreVariablesDict[m_KEY_NumPurchasesMade] = gameDataToStore.m_NumPurchasesMade;
        m_CoreVariablesDict[m_KEY_NumTimesAttemptedEndlessMountain] = gameDataToStore.m_NumTimesAttemptedEndlessMountain;
        m_CoreVariablesDict[m_KEY_NumCoinEarningAdsWatched] = gameDataToStore.m_NumCoinEarningAdsWatched;
        m_CoreVariablesDict[m_KEY_NumTimesLoadedAnyChallengeLevel] = gameDataToStore.m_NumTimesLoadedAnyChallengeLevel;
        m_CoreVariablesDict[m_KEY_NumTimesOpenedShopScreen] = gameDataToStore.m_NumTimesOpenedShopScreen;
        m_CoreVariablesDict[m_KEY_NumRecoveriesOfferedEver] = gameDataToStore.m_NumRecoveriesOfferedEver;
        m_CoreVariablesDict[m_KEY_NumRecoveriesTakenEver] = gameDataToStore.m_NumRecoveriesTakenEver;
        m_CoreVariablesDict[m_KEY_LastDailyLoginCollected] = gameDataToStore.m_LastDailyLoginCollectedTimeStamp;
        m_CoreVariablesDict[m_KEY_LastGedgetFreeTime] = gameDataToStore.m_LastGadgetFreeTimeData;
        // The element list is packed exactly as in Initialise, so that
        // PopulateGameDataFromSaveable can split it back into the same values.
        m_CoreVariablesDict[m_KEY_UnlockedElements] = UnlockedLevelElementsToString(gameDataToStore.m_UnlockedLevelElements);
        m_CoreVariablesDict[m_KEY_FirstOpenShopEveryDay] = gameDataToStore.m_FirstOpenShopEveryDay;
        m_CoreVariablesDict[m_KEY_CurrentCharId] = gameDataToStore.m_CurrentCharId;
        m_CoreVariablesDict[m_KEY_CurrrentHelicopterId] = gameDataToStore.m_CurrrentHelicopterId;
        m_CoreVariablesDict[m_KEY_UnlockHelicopterData] = gameDataToStore.m_UnlockHelicopterData;
        m_CoreVariablesDict[m_KEY_UnlockSkinData] = gameDataToStore.m_UnlockSkinData;
        m_CoreVariablesDict[m_KEY_PurchaseGiftPackData] = gameDataToStore.m_PurchaseGiftPackData;
        m_CoreVariablesDict[m_KEY_EventData] = gameDataToStore.m_EventData;

        // A level that is new since the last Initialise gets a fresh dictionary through
        // AddValuesToLevelDataDict. The assignments below then run for it as well and write the
        // same values again, so both paths end with all eight level fields set.
        foreach (KeyValuePair<string, LevelData> keyValuePair in gameDataToStore.m_LevelDataDict)
        {
            Dictionary<string, object> levelDataDict;
            result = m_LevelDataDicts.TryGetValue(keyValuePair.Key, out levelDataDict);
            if (!result)
            {
                Debug.LogWarning("Key: " + keyValuePair.Key + " does not exist in GamedataSaveAble, so creating new entry with data from GameData");

                levelDataDict = new Dictionary<string, object>();
                AddValuesToLevelDataDict(levelDataDict, keyValuePair.Value);
                m_LevelDataDicts.Add(keyValuePair.Key, levelDataDict);
            }

            levelDataDict[m_KEY_LevelId] = keyValuePair.Value.m_LevelId;
            levelDataDict[m_KEY_LevelStatus] = keyValuePair.Value.m_Status;
            levelDataDict[m_KEY_TimeTookToComplete] = keyValuePair.Value.m_TimeTookToComplete;
            levelDataDict[m_KEY_PreviousStarRating] = keyValuePair.Value.m_PreviousStarRating;
            levelDataDict[m_KEY_NumTimesCompletedLevel] = keyValuePair.Value.m_NumTimesCompletedLevel;
            levelDataDict[m_KEY_NumTimesFailed] = keyValuePair.Value.m_NumTimesFailed;
            // Pickups are saved as the string returned by ReadCollectedList, and on load that
            // string is read back into m_PickupsCollected.
            levelDataDict[m_KEY_PickupsCollected] = keyValuePair.Value.ReadCollectedList();
            levelDataDict[m_KEY_BestClimbMeters] = keyValuePair.Value.m_BestClimbMeters;
        }

        // Zones are looked up by each ZoneData's own m_ZoneId rather than by the GameData
        // dictionary key. All five zone fields are written here, which fills in the two that
        // AddValuesToZoneDataDict leaves out.
        foreach(ZoneData zoneData in gameDataToStore.m_Zones.Values)
        {
            Dictionary<string, object> zoneDataDict;
            result = m_ZoneDataDicts.TryGetValue(zoneData.m_ZoneId, out zoneDataDict);
            if(!result)
            {
                Debug.LogWarning("Key: " + zoneData.m_ZoneId + " does not exist in GamedataSaveAble, so creating new entry with data from GameData");

                zoneDataDict = new Dictionary<string, object>();
                AddValuesToZoneDataDict(zoneDataDict, zoneData);
                m_ZoneDataDicts.Add(zoneData.m_ZoneId, zoneDataDict);
            }

            zoneDataDict[m_KEY_ZoneId] = zoneData.m_ZoneId;
            zoneDataDict[m_KEY_ZoneStatus] = zoneData.m_Status;
            zoneDataDict[m_KEY_ShowNews] = zoneData.m_ShowNews;
            zoneDataDict[m_KEY_ZoneShowComplete] = zoneData.m_ShowComplete;
            zoneDataDict[m_KEY_ZoneLastCompleteMissionId] = zoneData.m_LastCompleteMissionId;
        }

        // A new collection entry is filled by AddValuesToCollectionDataDict alone; an existing
        // entry has its id and status overwritten in the else branch.
        foreach(var kv in gameDataToStore.m_CollectionDataDict)
        {
            Dictionary<string, object> collectionDataDict;
            result = m_CollectionDataDicts.TryGetValue(kv.Key, out collectionDataDict);
            if(!result)
            {
                Debug.LogWarning("Key: " + kv.Key + " does not exist in GamedataSaveAble, so creating new entry with data from GameData");

                collectionDataDict = new Dictionary<string, object>();
                AddValuesToCollectionDataDict(collectionDataDict, kv.Value);
                m_CollectionDataDicts.Add(kv.Key, collectionDataDict);
            }
            else
            {
                collectionDataDict[m_KEY_CollectionID] = kv.Value.m_id;
                collectionDataDict[m_KEY_CollectionStatus] = kv.Value.m_Status;
            }
        }

        // Replaced wholesale on each save rather than merged, since each ToDict helper returns a
        // new dictionary.
        m_MissionDataDict = GameDataSaveable.MissionDataToDict(gameDataToStore.m_MissionData);
        m_GadgetDataDict = GameDataSaveable.GadgetDataToDict(gameDataToStore.m_GadgetData);
        m_DialogDataDict = GameDataSaveable.DialogDataToDict(gameDataToStore.m_DialogData);
    }

    /// <summary>
    /// Adds all eight level fields with Add, which throws if a key is already present, so it is
    /// only called on a freshly created dictionary.
    /// </summary>
    void AddValuesToLevelDataDict(Dictionary<string, object> levelDataDict, LevelData levelData)
    {
        levelDataDict.Add(m_KEY_LevelId, levelData.m_LevelId);
        levelDataDict.Add(m_KEY_LevelStatus, levelData.m_Status);
        levelDataDict.Add(m_KEY_TimeTookToComplete, levelData.m_TimeTookToComplete);
        levelDataDict.Add(m_KEY_PreviousStarRating, levelData.m_PreviousStarRating);
        levelDataDict.Add(m_KEY_NumTimesCompletedLevel, levelData.m_NumTimesCompletedLevel);
        levelDataDict.Add(m_KEY_NumTimesFailed, levelData.m_NumTimesFailed);
        levelDataDict.Add(m_KEY_BestClimbMeters, levelData.m_BestClimbMeters);
        levelDataDict.Add(m_KEY_PickupsCollected, levelData.ReadCollectedList());
    }

    /// <summary>
    /// Writes three of the five zone keys. The show-complete flag and last mission id are added
    /// later by the indexer assignments in StoreGameDataToSaveable.
    /// </summary>
    void AddValuesToZoneDataDict(Dictionary<string, object> zoneDataDict, ZoneData zoneData)
    {
        zoneDataDict.Add(m_KEY_ZoneId, zoneData.m_ZoneId);
        zoneDataDict.Add(m_KEY_ZoneStatus, zoneData.m_Status);
        zoneDataDict.Add(m_KEY_ShowNews, zoneData.m_ShowNews);
    }

    /// <summary>
    /// Writes only id and status, the two keys the collection load loop reads.
    /// </summary>
    void AddValuesToCollectionDataDict(Dictionary<string, object> collectDataDict, CollectionData collectionData)
    {
        collectDataDict.Add(m_KEY_CollectionID, collectionData.m_id);
        collectDataDict.Add(m_KEY_CollectionStatus, collectionData.m_Status);
    }

    /// <summary>
    /// Packs MissionData into four entries, using MissionData's own string encoders for the two
    /// mission lists and the action types. A null argument gives an empty dictionary, which
    /// MissionDataFromDict treats as absent and answers with defaults.
    /// </summary>
    public static Dictionary<string, object> MissionDataToDict(MissionData missionData)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if(missionData != null)
        {

            result.Add(m_KEY_ChallengeMission, missionData.MissionItemListToString(missionData.m_ChallengeMission));
            result.Add(m_KEY_StoryMission, missionData.MissionItemListToString(missionData.m_StoryMission));
            result.Add(m_KEY_LastCompleteMissionActionTypes, missionData.LastCompleteMissionActionTypesToString());
            result.Add(m_KEY_TutorialMissionIndex, missionData.m_TutorialMissionIndex);
        }

        return result;
    }

    /// <summary>
    /// Starts from MissionData.GetDefaultValue and overwrites fields only when the dictionary has
    /// at least one entry. A missing string key passes an empty string to the matching parser, and
    /// a missing index gives a tutorial index of 0.
    /// </summary>
    public static MissionData MissionDataFromDict(Dictionary<string, object> dict)
    {
        MissionData result = MissionData.GetDefaultValue();
        if (dict != null && dict.Count > 0)
        {
            // tempString is passed by ref and reused for all three string keys, each of which is
            // parsed immediately after it is read.
            string tempString = string.Empty;

            //challenge mission
            GameDataSaveable.GetDictValue<string>(dict, m_KEY_ChallengeMission, ref tempString, string.Empty);
            result.m_ChallengeMission = result.MissionItemListFromString(tempString);

            //story mission
            GameDataSaveable.GetDictValue<string>(dict, m_KEY_StoryMission, ref tempString, string.Empty);
            result.m_StoryMission = result.MissionItemListFromString(tempString);

            //last complete mission action types
            GameDataSaveable.GetDictValue<string>(dict, m_KEY_LastCompleteMissionActionTypes, ref tempString, string.Empty);
            result.m_LastCompleteActionTypes = result.LastCompleteMissionActionTypesFromString(tempString);

            //tutorial mission index
            GameDataSaveable.GetDictValue<int>(dict, m_KEY_TutorialMissionIndex, ref result.m_TutorialMissionIndex, 0);
        }
        else
        {
            Debug.LogFormat("<color=red>>>>Mission dict from savedata is Null !!!</color>");
        }

        return result;
    }

    /// <summary>
    /// Starts from GadgetData's default and replaces the gadget list only if the user-gadget key
    /// exists. The value is read through ToString, so it does not have to be stored as a string.
    /// </summary>
    public static GadgetData GadgetDataFromDict(Dictionary<string, object> dict)
    {
        GadgetData result = GadgetData.GetDefaultValue();
        if(dict != null && dict.Count > 0)
        {
            if(dict.ContainsKey(m_KEY_UserGadgets))
            {
                result.gadgets = result.GetGadgetsListFromString(dict[m_KEY_UserGadgets].ToString());
            }
        }
        return result;
    }

    /// <summary>
    /// Null gadget data gives an empty dictionary, which GadgetDataFromDict turns back into the
    /// default.
    /// </summary>
    public static Dictionary<string, object> GadgetDataToDict(GadgetData gadgetData)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if(gadgetData != null)
        {
            result.Add(m_KEY_UserGadgets, gadgetData.GadgetItemListToString());
        }
        return result;
    }

    /// <summary>
    /// Returns the stored list instance itself when present, so the GameData and this saveable then
    /// share one List&lt;int&gt;. Otherwise it returns a new empty list.
    /// </summary>
    public static List<int> DialogDataFromDict(Dictionary<string, List<int>> dict)
    {
        if(dict != null && dict.Count > 0)
        {
            if(dict.ContainsKey(m_KEY_UserDialogs))
            {
                return dict[m_KEY_UserDialogs];
            }
        }

        return new List<int>();
    }

    /// <summary>
    /// Wraps the caller's list without copying it. A null list gives an empty map, which loads back
    /// as an empty list.
    /// </summary>
    public static Dictionary<string, List<int>> DialogDataToDict(List<int> dialogData)
    {
        Dictionary<string, List<int>> result = new Dictionary<string, List<int>>();
        if(dialogData != null)
        {
            result.Add(m_KEY_UserDialogs, dialogData);
        }
        return result;
    }

    /// <summary>
    /// Reads key from dict into valueSetter; dict must not be null, and every caller checks or
    /// creates it first. A present value is unboxed or cast straight to T with no conversion, so a
    /// boxed long read as int, for example, throws InvalidCastException. That exception is logged
    /// along with the key and T, and valueSetter keeps whatever it held before. A missing key logs
    /// a warning, through logFormat with the key as {0} when one is given, and sets defaultValue.
    /// </summary>
    public static void GetDictValue<T>(Dictionary<string, object> dict, string key, ref T valueSetter, T defaultValue, string logFormat = null)
    {
        object tryGetResult;
        bool result = dict.TryGetValue(key, out tryGetResult);
        if (result)
        {
            try
            {
                valueSetter = (T)tryGetResult;
            }
            catch(System.Exception e)
            {
                Debug.LogError(e);
                Debug.LogFormat(">>>>> key: " + key);
                Debug.LogFormat(typeof(T).ToString());
            }
        }
        else
        {
            if (logFormat == null)
            {
                Debug.LogWarning("This key didn't exist in save data so setting default value: " + key);
            }
            else
            {
                Debug.LogWarningFormat(logFormat, key);
            }

            valueSetter = defaultValue;
        }
    }

	/// <summary>
	/// Splits on '_' and casts each integer piece to LevelElementType, skipping pieces that do not
	/// parse; for example, "2_x_5" gives [2, 5]. A null or empty string returns a list holding only
	/// CollapsingSnow. A non-empty string with no valid pieces returns an empty list.
	/// </summary>
	public List<LevelElementType> UnlockedLevelElementsFromString(string str)
	{
		List<LevelElementType> results = new List<LevelElementType>();
        if (!string.IsNullOrEmpty(str))
        {
            string[] args = str.Split('_');
            if (args.Length > 0)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    int typeInt = 0;
                    if (int.TryParse(args[i], out typeInt))
                    {
                        results.Add((LevelElementType)typeInt);
                    }
                }
                return results;
            }
        }

        results.Add(LevelElementType.CollapsingSnow);
        return results;
	}

	/// <summary>
	/// Joins the numeric values with '_' and adds no trailing separator; for example, values 2, 5
	/// and 9 give "2_5_9". A null or empty list gives an empty string, which
	/// UnlockedLevelElementsFromString reads back as [CollapsingSnow] rather than as an empty list.
	/// </summary>
	public string UnlockedLevelElementsToString(List<LevelElementType> elements)
	{
		if(elements != null && elements.Count > 0)
		{
			string result = string.Empty;
			for(int i = 0; i < elements.Count; ++i)
			{
				result += (int)elements[i];
				if(i < elements.Count - 1)
				{
					result += "_";
				}
			}
			return result;
		}
		return string.Empty;
	}
    /// <summary>
    /// Direct access to the backing dictionaries. The setters replace them outright with no checks,
    /// so a null assigned here sends PopulateGameDataFromSaveable down its rebuild or empty-map
    /// paths.
    /// </summary>
    public Dictionary<string, object> _CoreVariablesDict
    {
        get { return m_CoreVariablesDict; }
        set { m_CoreVariablesDict = value; }
    }

    public Dictionary<string, Dictionary<string, object>> _LevelDataDicts
    {
        get { return m_LevelDataDicts; }
        set { m_LevelDataDicts = value; }
    }
    public Dictionary<string, Dictionary<string, object>> _ZoneDataDicts
    {
        get { return m_ZoneDataDicts; }
        set { m_ZoneDataDicts = value; }
    }
    public Dictionary<string, Dictionary<string, object>> _CollectionDataDicts
    {
        get { return m_CollectionDataDicts; }
        set { m_CollectionDataDicts = value; }
    }
    public Dictionary<string,object> _MissionDataDict
    {
        get { return m_MissionDataDict; }
        set { m_MissionDataDict = value; }
    }
    public Dictionary<string, object> _GadgetDataDict
    {
        get { return m_GadgetDataDict; }
        set { m_GadgetDataDict = value; }
    }
    public Dictionary<string, List<int>> _DialogDataDict
    {
        get { return m_DialogDataDict; }
        set { m_DialogDataDict = value; }
    }
}
