/*
 * Packages player progress into a serializable snapshot and applies a snapshot back to live game
 * data. CreateFromGameData stamps the local time, copies the tutorial string from PlayerPrefs and,
 * when game data exists, records the unlocked level count, the last completed level and a
 * saveable. It takes the game data from its argument, or from the game manager when the argument
 * is null. FlushGameData goes the other way: it pushes the stored saveable into a GameData and
 * then hands any tutorial text to TutorialManager. IsGameDataAvailable gates every fallback read
 * of the manager's data.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CloudData {

	public string m_lastCompleteLevel;
	public int m_unlockedLevelCount;
	public int m_createTimestamp;
	public string m_tutorialData;
	public GameDataSaveable m_gameDataSaveable;

	public CloudData() {
		// Level ids are strings here, so "no level completed yet" is stored as "0" rather than as
		// null.
		m_lastCompleteLevel = "0";
		m_createTimestamp = 0;
		m_unlockedLevelCount = 0;
		m_tutorialData = string.Empty;
		m_gameDataSaveable = null;
	}

	private static GameDataSaveable GetGameDataSaveable()
	{
		// A saveable that already exists in storage takes priority; one is built from live data
		// only when none loads and the manager is fully initialised, otherwise the result is null.
		GameDataSaveable result = CloudDataSaveable.LoadGameDataSaveable();
		if( result == null && IsGameDataAvailable ) {
			result = CloudDataSaveable.CreateGameDataSaveable(P_GameManager.instance.m_GameData);
		}
		return result;
	}
	
	private static bool IsGameDataAvailable {
		get {
			// All three checks are needed: the manager may exist before its data is initialised,
			// and the data reference may still be null.
			return( P_GameManager.instance != null && 
			       P_GameManager.instance.m_GameDataInitialised &&
			       P_GameManager.instance.m_GameData != null ); 
		}
	}

	/// <summary>
	/// Once m_gameDataSaveable is cleared, FlushGameData on this instance returns false.
	/// </summary>
	public void Dispose() {
		m_lastCompleteLevel = null;
		m_createTimestamp = 0;
		m_tutorialData = null;
		m_gameDataSaveable = null;
	}

	/// <summary>
	/// Returns false and changes nothing when there is no saveable. Game data is populated before
	/// the tutorial is updated, and the tutorial is updated only when the string is non-empty.
	/// </summary>
	public bool FlushGameData( GameData gameData ) {
		if( m_gameDataSaveable != null ) {
			m_gameDataSaveable.PopulateGameDataFromSaveable( gameData );
			if( !string.IsNullOrEmpty(m_tutorialData) ) {
				TutorialManager.UpdateFromOuterSource( m_tutorialData );
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// Logs the manager's live level and zone dictionaries, not this snapshot's fields. An empty
	/// dictionary is reported with the same "is NULL" error as a null one.
	/// </summary>
	private void DebugInfo()
	{
		GameData cloudData = P_GameManager.instance.m_GameData;
		if( cloudData == null ) {
			Debug.LogError(">>> m_GameData is NULL");
			return;
		}
	
		// m_LevelDataDict
		string si = String.Empty;
		string format = String.Empty;
		Debug.Log("\n--------------------------- m_LevelDataDict ------------------------------\n");
		if( cloudData.m_LevelDataDict == null || cloudData.m_LevelDataDict.Count == 0 ) {
			Debug.LogError("m_LevelDataDict is NULL");
		}
		else {
			si = String.Empty;
			format = "[{0}]\n    status: [{1}]\n    collected: [{2}]\n    type: [{3}]\n";
			foreach( string key in cloudData.m_LevelDataDict.Keys ) {
				LevelData data = cloudData.m_LevelDataDict[key];
				if( data != null ) {
					// Each non-null entry is formatted with its id, status, pickups and the level
					// type read through Config(); null entries are logged by key instead.
					si += string.Format(format,
					                    data.m_LevelId,
					                    data.m_Status,
					                    data.m_PickupsCollected,
					                    data.Config().leveltype);
				}
				else {
					si += string.Format("[{0}] is NULL\n", key);
				}
			}
			Debug.LogFormat("<color=white>{0}</color>\n", si);
		}
		
		// m_Zones
		Debug.Log("\n------------------------- m_Zones --------------------------------\n");
		if( cloudData.m_Zones == null || cloudData.m_Zones.Count == 0 ) {
			Debug.LogError("m_Zones is NULL");
		}
		else {
			si = String.Empty;
			format = "[{0}]\n    status: [{1}]\n    env: [{2}]\n";
			foreach( string key in cloudData.m_Zones.Keys ) {
				ZoneData data = cloudData.m_Zones[key];
				if( data != null ) {
					si += string.Format(format,
					              data.m_ZoneId,
					              data.m_Status,
					              data.m_EnviroType);
				}
				else {
					si += string.Format("[{0}] is NULL\n", key);
				}
			}
			Debug.LogFormat("<color=white>{0}</color>\n", si);
		}
	}

	public static CloudData CreateFromGameData( GameData gameData ) {
		CloudData output = new CloudData();
		// The local timestamp is narrowed to int before it is stored.
		output.m_createTimestamp = (int) Global.GetLocalTimeStamp();
		output.m_tutorialData = PlayerPrefs.GetString("tutorial_save_data",string.Empty);
		// A null argument falls back to the manager's data only when IsGameDataAvailable holds;
		// otherwise the snapshot keeps its constructor defaults apart from timestamp and tutorial.
		if( gameData == null && IsGameDataAvailable ) {
			gameData = P_GameManager.instance.m_GameData;
		}
		if( gameData != null ) {
			output.m_unlockedLevelCount = gameData.GetUnlockedLevelsCount();
			// The saveable does not come from the gameData argument: it is loaded from storage or
			// built from the manager's data, so it can differ from the data passed in.
			output.m_gameDataSaveable = GetGameDataSaveable();
			output.m_lastCompleteLevel = gameData.m_LastCompletedLevelId;
		}
		return output;
	}
}
