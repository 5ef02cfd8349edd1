/*
 * Picks and plays ambience and music through SoundManager in response to game events, as one
 * instance that persists across scene loads. Awake sets the singleton and the first-run flags, and
 * once game data is ready it records the uncompleted story missions of the last unlocked zone.
 * Start subscribes the event handlers and OnDestroy removes them. A level load picks the mountain
 * ambience from the zone's environment type; starting the level or reaching the end marker plays
 * it, and the first climb of each attempt starts level music. Back in the menu, a delayed
 * coroutine plays the full menu track on the first visit or after a collection group or tracked
 * story mission was just completed, and the simple track otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class P_AmbienceManager : MonoBehaviour
{
	#region Variables
	private static P_AmbienceManager _instance = null;
	public P_AmbienceManager() {}
    public static P_AmbienceManager instance { get { return _instance; } }

    /// <summary>
    /// Set on every level load and read by the ambience switch; Warm when neither zone data nor the
    /// endless manager supplies a type.
    /// </summary>
    public EnviroType m_EnviroType { get; private set; }
    private FMOD.Studio.EventInstance m_SoundEventMenuAmbience;
    private FMOD.Studio.EventInstance m_SoundEventMusic;
    private FMOD.Studio.EventInstance m_SoundEventTitleScreenStinger;

    /// <summary>
    /// Makes HandleEventStartedClimbingMountain start music once per attempt; it is cleared on
    /// level load, level start, a non-endless death, the end marker and the return to menu.
    /// </summary>
    private bool m_PlayedMusicForThisLevel;
    private string m_CurrentZoneId;
    private string m_MountainAmbienceSoundName; // we depend on current level eveironment type to choose which ambience sound to play
    /// <summary>
    /// Set true in Awake and cleared after the first climb, so FirstGamePlayMusic replaces the
    /// level track only once per run of the app.
    /// </summary>
    private bool m_isFirstTimePlayGame = false;
    /// <summary>
    /// Set true in Awake and cleared by the first menu coroutine that finds the start scene, so
    /// only that visit gets MainMenu unconditionally.
    /// </summary>
    private bool m_isFirstTimeEnterMainMenu = false;

    /// <summary>
    /// Zone id the uncompleted-mission list was built for; when the saved last-unlocked zone
    /// differs, LoadAllStoryMissions starts a fresh list.
    /// </summary>
    private string m_lastUnlockedZoneId = null;

    /// <summary>
    /// Ids of story missions not yet completed; CheckStoryMissionJustCompleted removes one id per
    /// call as it finds them completed.
    /// </summary>
    private List<string> m_uncompletedStoryMission = null;

    /// <summary>
    /// True only when the game manager exists, reports its data initialised and holds a GameData
    /// object; the mission-list code checks this because it can run before loading finishes.
    /// </summary>
    private bool IsGameDataReady 
	{
		get{ return P_GameManager.instance != null && P_GameManager.instance.m_GameDataInitialised && P_GameManager.instance.m_GameData != null; }
	}
	#endregion

    /// <summary>
    /// A second instance destroys its own GameObject while the first keeps the singleton slot. When
    /// data is not ready yet, the handler waits on OnGameDataInitialised and removes itself on its
    /// first call, so the mission list is built once either way.
    /// </summary>
    void Awake()
    {
        // Singleton
        if (_instance == null)
            _instance = this;
        else if (_instance != this)
            GameObject.Destroy(this.gameObject);
        GameObject.DontDestroyOnLoad(this.gameObject); //MUST NOT DESTROY

        m_isFirstTimePlayGame = true;
        m_isFirstTimeEnterMainMenu = true;

        if (IsGameDataReady)
        {
            OnGameDataReadyHandler();
        }
        else
        {
            P_GameManager.OnGameDataInitialised += OnGameDataReadyHandler;
        }
    }

    /// <summary>
    /// Every handler added here is removed in OnDestroy; these events are static, so the two lists
    /// must stay in step or a destroyed instance keeps receiving calls.
    /// </summary>
    private void Start()
    {
        GlobalEvents.OnMainMenuReady += OnMainMenuReady;
        GlobalEvents.OnAboutToReturnToMenu += OnAboutToReturnToMenu;
		GlobalEvents.OnLeavingMainMenu += HandleEventLeavingMainMenu;
        LevelManager.OnLevelLoaded += HandleEventGameLevelLoaded;
        GlobalEvents.OnStartedClimbingMountain += HandleEventStartedClimbingMountain;
        GlobalEvents.OnPlayerStartingLevel += HandleEventPlayerStartingLevel;
		GlobalEvents.OnPlayerKilled += HandleEventPlayerKilled;
        LevelEnd.OnReachingEndMarker += HandleEventReachedLevelEndMarker;
    }
		
	void OnDestroy()
    {
		GlobalEvents.OnMainMenuReady -= OnMainMenuReady;
		GlobalEvents.OnAboutToReturnToMenu -= OnAboutToReturnToMenu;
		GlobalEvents.OnLeavingMainMenu -= HandleEventLeavingMainMenu;
        LevelManager.OnLevelLoaded -= HandleEventGameLevelLoaded;
        GlobalEvents.OnStartedClimbingMountain -= HandleEventStartedClimbingMountain;
        GlobalEvents.OnPlayerStartingLevel -= HandleEventPlayerStartingLevel;
		GlobalEvents.OnPlayerKilled -= HandleEventPlayerKilled;
        LevelEnd.OnReachingEndMarker -= HandleEventReachedLevelEndMarker;
    }

    #region External calls

    /// <summary>
    /// Checks only the handle last stored in m_SoundEventMusic, which may hold either menu or level
    /// music.
    /// </summary>
    public bool IsMusicPlaying()
    {
        return SoundManager.Instance.IsPlaying(m_SoundEventMusic);
    }


    #endregion

    #region Event handlers
    private void OnMainMenuReady()
    {
		// Started by name, so the string must match the coroutine's method name, and StopCoroutine
		// with the same string can cancel it.
		StartCoroutine("CR_PlayMainMenuMusicAfterDelay");
    }

    /// <summary>
    /// Stops the stinger and the current music and plays the main menu music again.
    /// </summary>
    public void ReplayIntroMusic()
    {
        SoundManager.Instance.StopEvent(m_SoundEventTitleScreenStinger, true);
        SoundManager.Instance.StopEvent(m_SoundEventMusic, true);

        string musicName = SFXLib.Music.MainMenuSimple;

        // The handle is stored so the next menu or level music call can stop this track before
        // starting its own.
        m_SoundEventMusic = SoundManager.Instance.PlayEvent(musicName, transform, 0);
    }

    private IEnumerator CR_PlayMainMenuMusicAfterDelay()
    {
        // After a 0.3 second wait, music plays only if UIRoot still reports the start scene;
        // otherwise the coroutine ends without touching the music.
        yield return new WaitForSeconds(0.3f);
        if(UIRoot.IsInStartScene)
		{
            string lastCompletedLevelId = P_GameManager.instance.m_GameData.m_LastCompletedLevelId;
            LevelData lastCompleteData = P_GameManager.instance.m_GameData.GetLevelData(lastCompletedLevelId);

            string mainmenuMusic = SFXLib.Music.MainMenuSimple;

            // First visit: MainMenu. Later visits: MainMenu if a group or a story mission was just
            // completed, else MainMenuSimple. The || short-circuits, so when a group was collected
            // the story check does not run and no mission id is removed on that visit.
            if (m_isFirstTimeEnterMainMenu)
            {
                m_isFirstTimeEnterMainMenu = false;
                mainmenuMusic = SFXLib.Music.MainMenu;
            }
            else if (CheckGroupJustCollected() || CheckStoryMissionJustCompleted())
            {
                mainmenuMusic = SFXLib.Music.MainMenu;
            }

            // Both stored handles are stopped before the new track starts so it does not overlap
            // them.
            SoundManager.Instance.StopEvent(m_SoundEventTitleScreenStinger, true);
            SoundManager.Instance.StopEvent(m_SoundEventMusic, true);

            m_SoundEventMusic = SoundManager.Instance.PlayMusic(mainmenuMusic, transform);

            // The saved volume is applied both through SoundManager.ChangeMusicVolume and directly
            // on the new instance.
            float volumeMusic = P_GameManager.instance.m_VolumeMusic;
            SoundManager.Instance.ChangeMusicVolume(volumeMusic);
            m_SoundEventMusic.setVolume(volumeMusic);
        }
    }

    /// <summary>
    /// Check is there any new group collected. We find this out by check CollectionManager.
    /// </summary>
    private bool CheckGroupJustCollected()
    {
        // A missing collection manager or group list counts as nothing collected.
        if (P_CollectionManager.Instance != null && P_CollectionManager.Instance.LastLevelCompleteGroups != null)
        {
            return P_CollectionManager.Instance.LastLevelCompleteGroups.Count > 0;
        }
        return false;
    }

    /// <summary>
    /// getting all latest story missions we just passed.
    /// </summary>
    private bool CheckStoryMissionJustCompleted()
    {
        // Returns true on the first completed mission still in the list and removes only that id.
        // For example, two missions finished in one level make this true on two later calls, one
        // id per call.
        if (IsGameDataReady && m_uncompletedStoryMission != null)
        {
            List<UserMissionItem> missions = P_MissionManager.GetAllStoryMissions();
            foreach (UserMissionItem m  in missions)
            {
                if (m.Status == MissionStatus.Completed && m_uncompletedStoryMission.Contains(m.id))
                {
                    m_uncompletedStoryMission.Remove(m.id);
                    Debug.LogFormat("----------- Story Mission Completed: {0} -----------", m.id);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// With data not ready this does nothing. When the saved last-unlocked zone differs from the
    /// recorded one, the list is replaced with an empty one; the zone's uncompleted ids are then
    /// added without duplicates, so a repeat call for the same zone only appends new ids.
    /// </summary>
    private bool LoadAllStoryMissions()
    {
        string lastUnlockedZoneId = string.Empty;
        if (IsGameDataReady)
        {
            lastUnlockedZoneId = P_GameManager.instance.m_GameData.m_LastUnlockedZoneId;

            // For example, recorded null and saved zone A gives a new list and records A; a later
            // call with A again keeps the list and only appends.
            if (string.IsNullOrEmpty(m_lastUnlockedZoneId) || !m_lastUnlockedZoneId.Equals(lastUnlockedZoneId))
            {
                m_uncompletedStoryMission = new List<string>();

                m_lastUnlockedZoneId = lastUnlockedZoneId;
            }

            if (m_uncompletedStoryMission == null)
            {
                m_uncompletedStoryMission = new List<string>();
            }

            // Initlize story missions Uncompleted list
            List<UserMissionItem> uncompletedMissions = P_MissionManager.GetUncompleteStoryMission(lastUnlockedZoneId);
            foreach (UserMissionItem mission in uncompletedMissions)
            {
                if (!m_uncompletedStoryMission.Contains(mission.id))
                {
                    m_uncompletedStoryMission.Add(mission.id);
                }
            }
        }

        return false;
    }

    // We choose the ambience sound here based on current level enviro type
    // e.g. for desert the wind will sound different
    private void HandleEventGameLevelLoaded()
    {
        // Cleared here so the first climb in the newly loaded level starts music.
        m_PlayedMusicForThisLevel = false;
        string currentSceneId = Util.GetCurrentSceneId();
        // Reads m_GameData without the readiness check, so game data must be loaded before any
        // level loads.
        LevelData currentLevelData = P_GameManager.instance.m_GameData.GetLevelData(currentSceneId);

        if (currentLevelData != null)
        {
            m_CurrentZoneId = currentLevelData.m_ZoneId; 
            ZoneData currentZoneData = P_GameManager.instance.m_GameData.GetZoneData(m_CurrentZoneId);
            // A zone id with no zone data falls back to Warm.
            if (currentZoneData == null)
            {
                m_EnviroType = EnviroType.Warm;
            }
            else
            {
                m_EnviroType = P_GameManager.instance.m_GameData.GetZoneData(m_CurrentZoneId).m_EnviroType;
            }
        }
        else
        {
            // If level data is not found, must be an endless mode level. We'll use Warm for now
            m_EnviroType = EnviroType.Warm;

            // Endless levels have no LevelData: their type comes from EndlessModeManager when the
            // level manager is in Endless mode; otherwise Warm stays, with a warning.
            if (LevelManager.instance != null)
            {
                if (LevelManager.instance.m_GameMode == GameMode.Endless && EndlessModeManager.instance != null)
                {
                    m_EnviroType = EndlessModeManager.instance.GetEnviroType();
                }
                else
                {
                    Debug.LogWarning("Could not get level data for level " + currentSceneId + " so just using default warm environment");
                }
            }
            else
            {
                Debug.LogWarning("Could not get level data for level " + currentSceneId + " so just using default warm environment");
            }
        }

        string mountainAmbience;
        // First shares the Warm event, and any other value takes the default, which also uses Warm
        // but logs a warning. For example, Lava maps to the Volcano event.
        switch (m_EnviroType)
        {
            case EnviroType.First:
            case EnviroType.Warm:
                mountainAmbience = "event:/FX/Enviro/MountainAmbienceWarm";
                break;
            case EnviroType.Cool:
                mountainAmbience = "event:/FX/Enviro/MountainAmbienceCool";
                break;
            case EnviroType.Sand:
                mountainAmbience = "event:/FX/Enviro/MountainAmbienceSand";
                break;
            case EnviroType.Lava:
                mountainAmbience = "event:/FX/Enviro/MountainAmbienceVolcano";
                break;
            default:
                mountainAmbience = "event:/FX/Enviro/MountainAmbienceWarm";
                Debug.LogWarning("Invalid environment type: " + m_EnviroType);
                break;
        }

        Debug.Log("Current enviro type: " + m_EnviroType + ", using ambience sound event: " + mountainAmbience);
        // Only stored here; the ambience starts when the level starts or the end marker is
        // reached.
        m_MountainAmbienceSoundName = mountainAmbience;

    }

    private void HandleEventPlayerStartingLevel()
    {
        // StopAllEvents also ends menu music and any stinger. The ambience handle is not kept, so
        // in this class only the later StopAllEvents calls end it.
        m_PlayedMusicForThisLevel = false;

        // Stop all sounds from the menu
        SoundManager.Instance.StopAllEvents(true);

        SoundManager.Instance.PlayEvent(m_MountainAmbienceSoundName, transform, 0);
    }

    private void HandleEventStartedClimbingMountain()
    {
        // Repeated climb events within one attempt therefore play music once.
        if (m_PlayedMusicForThisLevel)
        {
            return;
        }
        m_PlayedMusicForThisLevel = true;

        string music = null;
        // Endless mode asks SFXLib for a track that depends on whether the level config is an
        // event; LevelManager.instance must exist here.
        if (LevelManager.instance.m_GameMode == GameMode.Endless)
        {
            music = SFXLib.Music.EndlessLevelMusic(LevelManager.instance.m_LevelConfig.isEvent);
        }
        else
        {
            music = SFXLib.Music.LevelMusic;
        }
        // The first climb of the app run overrides either choice.
        if (m_isFirstTimePlayGame)
        {
            music = SFXLib.Music.FirstGamePlayMusic;
            m_isFirstTimePlayGame = false;
        }
        m_SoundEventMusic = SoundManager.Instance.PlayMusic(music, transform);

        float volumeMusic = P_GameManager.instance.m_VolumeMusic;
        SoundManager.Instance.ChangeMusicVolume(volumeMusic);
        m_SoundEventMusic.setVolume(volumeMusic);
    }

    /// <summary>
    /// Outside endless mode, death stops the music and clears the guard so the retry's climb starts
    /// it again. In endless mode the music keeps playing at ChangeMusicVolume(0.2f), and the guard
    /// stays set, so the climb handler will not restart it.
    /// </summary>
    private void HandleEventPlayerKilled(CauseOfDeath causeOfDeath)
    {
        if (LevelManager.instance != null)
        {
            if (LevelManager.instance.m_GameMode != GameMode.Endless)
            {
                m_PlayedMusicForThisLevel = false;
                SoundManager.Instance.StopEvent(m_SoundEventMusic, true);
            }
            else
            {
                SoundManager.Instance.ChangeMusicVolume(0.2f);
            }
        }
    }

    private void HandleEventReachedLevelEndMarker(Vector3 levelEndMarkerPos)
    {
        // Same sequence as starting a level: clear the guard, stop everything, start the ambience
        // again.
        m_PlayedMusicForThisLevel = false;

        // Stop all sounds on the level
        SoundManager.Instance.StopAllEvents(true);

        // Play the mountain ambience again
        SoundManager.Instance.PlayEvent(m_MountainAmbienceSoundName, transform, 0);
    }

    /// <summary>
    /// The stinger is played as a one-shot with no handle kept in this class.
    /// </summary>
    private void OnAboutToReturnToMenu()
    {
        m_PlayedMusicForThisLevel = false;
        // Remove all sounds from the level
        SoundManager.Instance.StopAllEvents(true);

        // Then play the end stinger when going back to the menu
        SoundManager.Instance.PlayOneShotSound(SFXLib.Music.StingerEnd1, transform);
    }

    /// <summary>
    /// Stops only the menu ambience handle; any stored music keeps playing.
    /// </summary>
    private void HandleEventLeavingMainMenu()
    {
        SoundManager.Instance.StopEvent(m_SoundEventMenuAmbience, true);
    }
    #endregion // Event Handlers

    #region Game Data Handler
    /// <summary>
    /// Unsubscribes first so a later OnGameDataInitialised does not rebuild the list. Removing a
    /// delegate that was never added, as on the direct call from Awake, changes nothing.
    /// </summary>
    private void OnGameDataReadyHandler()
    {
        P_GameManager.OnGameDataInitialised -= OnGameDataReadyHandler;

        LoadAllStoryMissions();
    }
    #endregion
}
