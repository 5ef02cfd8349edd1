using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.SceneManagement;

public class EndlessModeManager : MonoBehaviour 
{
	/// <summary>
	/// Signatures for the static events declared near the end of the class; the int passed to the
	/// score events is the player's height above the start position, truncated to a whole number.
	/// </summary>
	public delegate void EndlessModeAction();
	public delegate void EndlessModeScoreAction(int heightClimbed);
	public delegate void EndlessModeSpawnAction(string sceneName, EndlessBaseConfig endlessBaseConfig, EndlessStage endlessLevelStage);
	public delegate void EndlessModeStageAction(int stageNum);
	public delegate void EndlessModeSubSceneAction(string sceneName);

	/// <summary>
	/// Set in Awake by the first instance; a later duplicate destroys its GameObject, so this keeps
	/// pointing at the first one.
	/// </summary>
	private static EndlessModeManager _instance = null;
	public static EndlessModeManager instance { get { return _instance; } }

	private EndlessLevelSettings m_EndlessLevelSettings;
	private EndlessBaseConfig m_EndlessBaseConfig;
	private EndlessLevelSet[] m_EndlessLevelDifficultySets;
	/// <summary>
	/// Stages hold ordered configs, and each config names a difficulty set index and how many
	/// scenes to spawn from it.
	/// </summary>
	private EndlessStage[] m_EndlessLevelStages;

	//kept track to occasional avalanches etc
	private EndlessStage m_LastStageUsedToSpawnFrom;
	private OutOfBoundsCheck m_OutOfBoundsCheckVolume;
	private PlayerController m_Player;
	/// <summary>
	/// Index into m_ListScene of the scene the player is currently in; ManageSceneSwitch advances
	/// it and OnPlayerStartingLevel can step it back.
	/// </summary>
	private int m_sceneIndex;

	private bool m_SpawnedAllPreDefinedStages; //if the number of peices in the mountain endless mode config dict exceeds the scenes, then we keep reusing the same last dict over and over and over and over and over
	/// <summary>
	/// Counts scenes loaded after the predefined stages ran out; when it passes the current
	/// config's m_NumLevelsToSpawn it resets to 0 and m_StagesPlayed goes up by one.
	/// </summary>
	private int m_LevelsPlayedThisStageAfterFinishedAllPredefinedStages;

	/// <summary>
	/// Incremented by every LoadAndRespositionScene call; the first loaded scene is not counted as
	/// played, so m_NumSubScenesPlayedThisSession trails this by one.
	/// </summary>
	private int m_NumSubScenesLoadedThisSession;

	private int m_NumSubScenesPlayedThisSession;
	//track what we need to spawn
	private int m_NumLevelsSpawnedThisConfig;
	/// <summary>
	/// Cursor into the stage and config tables that GetNextUniqueScene advances; m_StagesPlayed is
	/// the separate stage number reported to listeners.
	/// </summary>
	private int m_StageIndexCurrent;
	private int m_StagesPlayed;
	private int m_LevelConfigIndexCurrent;
	
	/// <summary>
	/// Heights are measured from this position's y; it stays at its default until
	/// HandleEventStartedClimbingMountain first runs.
	/// </summary>
	private Vector3 m_PlayerStartPos;

	//send one time event that we've started the mountain for the first time
	private bool m_StartedClimbingMountainAtLeastOnce;
	/// <summary>
	/// Latched true the first time Update sees the stored best exceeded, so
	/// SendEventBeatPreviousHeight is sent at most once while it stays set.
	/// </summary>
	private bool m_BeatPreviousBestThisAttempt;
	private bool m_InitialSubscenesLoaded;

	[SerializeField]
	private bool m_SkipGeneratingSecondaryColourForOptimisation = true;
	[SerializeField]
	private int m_MaxNumFramesToWaitForSceneToBeLoaded = 60;
	[SerializeField]
	private float m_DistUnderPlayerWherebyObjectIsTidiedUp = 15f;
	[SerializeField]
	private float m_DistAtWhichAwardedBonusForAttemptingLevel = 100f;
	[SerializeField]
	private float m_CollapsingPanelFallRateModifierInitial = 1f;
	[SerializeField]
	private float m_CollapsingPanelFallRateModifierIncreaseEachSubscene = 0.15f;

	/// <summary>
	/// A stored best at or below this value still latches m_BeatPreviousBestThisAttempt, but no
	/// SendEventBeatPreviousHeight is sent.
	/// </summary>
	[SerializeField]
	public float m_minBestLine = 50f;

	/// <summary>
	/// Maps a scene name to the container holding that scene's root objects; an idle container sits
	/// under m_TransPoolContainer and an in-use one under m_TransSubLevelContainer.
	/// </summary>
	private Dictionary<string, Transform> m_SubLevelCache = new Dictionary<string, Transform>();
	/// <summary>
	/// Names whose load is running in GetCacheScene; any other request for the same name waits
	/// until it leaves this set.
	/// </summary>
	private HashSet<string> m_SceneCacheInProgress = new HashSet<string>();
	/// <summary>
	/// Nodes whose content is currently placed on the mountain; ManageSceneSwitch removes the ones
	/// that fall well behind the player.
	/// </summary>
	private List<EndlessSceneNode> m_SubLevelInUse = new List<EndlessSceneNode>();
	/// <summary>
	/// Every scene placed this session in climbing order, starting with the host scene at index 0;
	/// a node's index equals its position here, and its anchor is where the next scene attaches.
	/// </summary>
	private List<EndlessSceneNode> m_ListScene = new List<EndlessSceneNode>();

	[SerializeField]
	private GameObject m_BottomOfMountain;
	[SerializeField]
	private Transform m_BottomOfMountainAnchor;
	[SerializeField]
	public Transform m_BestLine;

	[SerializeField]
	private List<string> m_CachableLevelList = new List<string>();
	/// <summary>
	/// Scenes placed at least once; placing one of them again switches its delayed objects on one
	/// per frame instead of spacing them out over time.
	/// </summary>
	private List<string> m_UsedLevelList = new List<string>();

	private Transform m_TransSubLevelContainer;
	private Transform m_TransPoolContainer;

	/// <summary>
	/// True while LoadAndRespositionScene runs; background caching waits on it, and
	/// ManageSceneSwitch stops before loading more scenes while it is set.
	/// </summary>
	private bool m_isLoadingNewStage;
    private LevelData m_CurrentLevelData;
    public float m_CurrentHeight { get; private set; }
	public int m_MaxHeightReachedThisAttempt { get; private set; }
	public float m_CurrentCollapsingPanelFallRateModifier { get; private set; }
	public bool m_EditorSingleSceneTestMode { get; private set; }

	void Awake()
	{
		if( _instance == null )
		{
			_instance = this;
		} 
		else if( _instance != this )
		{
			// Destroy is deferred, so the rest of Awake still runs on the duplicate this frame.
			Destroy( gameObject );
		}

		Util.WarnIfObjectNull( () => m_BottomOfMountain );

		m_Player = FindObjectOfType<PlayerController>();
		Util.WarnIfObjectNull( () => m_Player );

		// Reset here so the per-scene increments in LoadAndRespositionScene start from the initial
		// value.
		m_CurrentCollapsingPanelFallRateModifier = m_CollapsingPanelFallRateModifierInitial;

		m_EndlessLevelSettings = FindObjectOfType<EndlessLevelSettings>();
		// An early return leaves the data arrays, the base config and the start piece unset.
		if( m_EndlessLevelSettings == null )
		{
			Debug.LogError( "No EndlessLevelSettings object exists in scene - cannot read in endless level data" );
			return;
		}

		Debug.Log( "Getting data from endless level settings ......" );
		m_EndlessLevelDifficultySets = m_EndlessLevelSettings.GetEndlessLevelDifficultySets();
		m_EndlessLevelStages = m_EndlessLevelSettings.GetEndlessLevelStages();
		m_EndlessBaseConfig = m_EndlessLevelSettings.GetEndlessBaseConfig();

		Util.WarnIfObjectNull( () => m_EndlessLevelDifficultySets );
		Util.WarnIfObjectNull( () => m_EndlessLevelStages );
		Util.WarnIfObjectNull( () => m_EndlessBaseConfig );

		GameObject mountainStartPiece = m_EndlessLevelSettings.GetMountainStartPiece();
		// Parenting the start piece to the mountain base makes it follow that object's transform.
		mountainStartPiece.transform.SetParent( m_BottomOfMountain.transform );

		m_EditorSingleSceneTestMode = false;
	}

	/// <summary>
	/// Narrows the base config's allow flags to elements the player has unlocked, then turns every
	/// flag on in editor test mode. PrepareScenes calls it once game data is ready and before it
	/// creates pools from these flags.
	/// </summary>
	private void CheckAllElementsUnlocked()
	{
		if (m_EndlessBaseConfig == null)
		{
			return;
		}
		CheckElementIsAvailabled(LevelElementType.Rock, ref m_EndlessBaseConfig.m_AllowCollapsingRocks);
		CheckElementIsAvailabled(LevelElementType.Stalactite, ref m_EndlessBaseConfig.m_AllowStalactites);
		CheckElementIsAvailabled(LevelElementType.LavaPatch, ref m_EndlessBaseConfig.m_AllowLava);
		CheckElementIsAvailabled(LevelElementType.Dynamite, ref m_EndlessBaseConfig.m_AllowAvalanches);
		CheckElementIsAvailabled(LevelElementType.Goat, ref m_EndlessBaseConfig.m_SpawnGoats);
		CheckElementIsAvailabled(LevelElementType.Dynamite, ref m_EndlessBaseConfig.m_SpawnDynamite);
		CheckElementIsAvailabled(LevelElementType.Mountaincat, ref m_EndlessBaseConfig.m_SpawnCats);
		CheckElementIsAvailabled(LevelElementType.Waterfall, ref m_EndlessBaseConfig.m_SpawnWaterfalls);

		if (P_GameManager.instance.m_RunningInEditorTestMode == true)
		{
			m_EndlessBaseConfig.m_AllowCollapsingRocks = true;
			m_EndlessBaseConfig.m_AllowStalactites = true;
			m_EndlessBaseConfig.m_AllowLava = true;
			m_EndlessBaseConfig.m_AllowAvalanches = true;
			m_EndlessBaseConfig.m_SpawnGoats = true;
			m_EndlessBaseConfig.m_SpawnDynamite = true;
			m_EndlessBaseConfig.m_SpawnCats = true;
			m_EndlessBaseConfig.m_SpawnWaterfalls = true;
		}
	}

	/// <summary>
	/// Leaves the flag alone when it is already false, when the level config unlocks the element
	/// from the start, or when game data is not initialised; otherwise it takes the saved unlock
	/// state, so this can turn a true flag false but never turn a false one true.
	/// </summary>
	private void CheckElementIsAvailabled(LevelElementType type, ref bool flag)
	{
		if (flag == false)
		{
			return;
		}

		LevelConfigItem levelConfig = LevelManager.instance.m_LevelConfig;
		if (levelConfig != null && levelConfig.IsElementInitialUnlocked(type))
		{
			return;
		}

		if (P_GameManager.instance.m_GameDataInitialised == false)
		{
			return;
		}
		
		flag = P_GameManager.instance.m_GameData.IsElementUnlocked(type);
	}

	void Start()
	{
		// Each handler subscribed here is removed again in OnDestroy, so the two lists must stay
		// matched.
		GlobalEvents.OnPlayerStartingLevel += OnPlayerStartingLevel;
		GlobalEvents.OnStartedClimbingMountain += HandleEventStartedClimbingMountain;
		GlobalEvents.OnEndlessSubLevelEnd += OnEndlessSubLevelEnd;
		GlobalEvents.OnPlayerKilled     += OnPlayerKilled;

		m_OutOfBoundsCheckVolume = FindObjectOfType<OutOfBoundsCheck>();
		Util.WarnIfObjectNull( () => m_OutOfBoundsCheckVolume );

		// Drops names that cannot be loaded from the build and shuffles each set, so later draws
		// through m_CurrentLevelIndex come out in random order.
		for( int i = 0; i < m_EndlessLevelDifficultySets.Length; ++i )
		{
			List<string> validLevels = new List<string>();
			for( int j = 0; j < m_EndlessLevelDifficultySets[i].m_LevelNames.Length; ++j )
			{
				string sceneName = m_EndlessLevelDifficultySets[i].m_LevelNames[j];
				if( Application.CanStreamedLevelBeLoaded( sceneName ) == true )
				{
					validLevels.Add( sceneName );
				}
				else
				{
					Debug.LogError( "Verifying endless scenes. Scene does not exist: " + sceneName + ", index: " + j + ", from difficulty set " + i );
				}
			}
			m_EndlessLevelDifficultySets[i].m_LevelNames = validLevels.ToArray();
			Util.Shuffle( m_EndlessLevelDifficultySets[i].m_LevelNames );
		}

		m_MaxHeightReachedThisAttempt = 0;

		GameObject prefabGo = GameObject.Find( "EndlessPrefab" );
		if(prefabGo == null) prefabGo = new GameObject("EndlessPrefab");
		// The pool container is inactive, so cached scene objects parented under it stay disabled
		// until they move to the sub-level container.
		prefabGo.SetActive( false );
		m_TransPoolContainer = prefabGo.transform;

		GameObject sublevelGo = GameObject.Find( "EndlessSubLevels" );
		if(sublevelGo == null) sublevelGo = new GameObject("EndlessSubLevels");
		m_TransSubLevelContainer = sublevelGo.transform;

		// The host scene is node 0, anchored at the mountain base and marked spawned, so the spawn
		// loops never send a spawn event for it.
		m_ListScene.Add( new EndlessSceneNode()
        {
            index = 0,
            sceneName = Util.GetCurrentSceneNameKey(),
            anchor = m_BottomOfMountainAnchor.position,
            spwaned = true
        });


		StartCoroutine(PrepareScenes());
	}

	void OnDestroy()
	{
		GlobalEvents.OnStartedClimbingMountain -= HandleEventStartedClimbingMountain;
		GlobalEvents.OnPlayerStartingLevel     -= OnPlayerStartingLevel;
		GlobalEvents.OnEndlessSubLevelEnd      -= OnEndlessSubLevelEnd;
		GlobalEvents.OnPlayerKilled -= OnPlayerKilled;
	}

	void Update()
	{
		// Height is the rigidbody's rise above the start position, clamped at zero; for example, a
		// start y of 2 and a current y of 37.6 give 35.6, which is stored as 35 in the int
		// maximum.
		float currentHeight = m_Player.m_RigidBody.position.y - m_PlayerStartPos.y;
		if(currentHeight < 0f) currentHeight = 0f;

		if (currentHeight > m_MaxHeightReachedThisAttempt)
		{
			m_MaxHeightReachedThisAttempt = (int) currentHeight;
			// Compares only against a positive stored best, so when the stored best is 0 the
			// mid-climb event never fires.
			if(m_CurrentLevelData != null
			   && m_BeatPreviousBestThisAttempt == false
			   && m_MaxHeightReachedThisAttempt > m_CurrentLevelData.m_BestClimbMeters
			   && m_CurrentLevelData.m_BestClimbMeters > 0)
			{
				m_BeatPreviousBestThisAttempt = true;
				if (m_CurrentLevelData.m_BestClimbMeters > m_minBestLine)
				{
					SendEventBeatPreviousHeight(m_CurrentLevelData.m_BestClimbMeters);
				}
			}
		}

		m_CurrentHeight = currentHeight;
	}

	/// <summary>
	/// Switches on the children of every root object in loaded scenes whose names start with EL_.
	/// It then sends the loaded, spawn and initial-finished events under the name SingleSceneTest,
	/// using the last stage, one frame apart.
	/// </summary>
	IEnumerator CR_EditorSingleSceneTestModeInitialise()
	{
		yield return new WaitForEndOfFrame();
		Debug.LogWarning("Entering test mode as we are in the editor and we already have a loaded scene: not spawning first 2 endless levels");

		EndlessStage lastStage = m_EndlessLevelStages[ m_EndlessLevelStages.Length - 1 ];
		for( int i = 0; i < SceneManager.sceneCount; ++i )
		{
			Scene currentScene = SceneManager.GetSceneAt( i );
			if( currentScene.name.StartsWith( "EL_" ) == true )
			{
				GameObject[] rootGameObjects = currentScene.GetRootGameObjects();
				foreach( GameObject go in rootGameObjects )
				{
					for( int j = 0; j < go.transform.childCount; ++j )
					{
						go.transform.GetChild( j ).gameObject.SetActive( true );
					}
				}
			}
		}

		SendEventSubSceneLoaded( "SingleSceneTest" );
		yield return new WaitForEndOfFrame();
		SendEventSubSceneSpawn( "SingleSceneTest", m_EndlessBaseConfig, lastStage );
		yield return new WaitForEndOfFrame();
		SendEventInitialSubscenesFinishedLoading();
	}

	public EndlessBaseConfig GetCurrentEndlessBaseConfig()
	{
		return m_EndlessBaseConfig;
	}

	public bool GenerateSecondaryMeshColourForBackwall()
	{
		//opposite of skip
		return m_SkipGeneratingSecondaryColourForOptimisation == false;
	}

	public GameObject GetPrefabForItemPickup( ItemType itemType )
	{
		return m_EndlessLevelSettings.GetPrefabForItemPickup( itemType );
	}

	public EnviroType GetEnviroType()
	{
		return m_EndlessBaseConfig.m_EnviroType;
	}

	public bool AreAvalanchesAllowed()
	{
		return m_EndlessBaseConfig.m_AllowAvalanches;
	}

	/// <summary>
	/// When m_sceneIndex is outside the list, returns the host scene key, an underscore and the
	/// index instead.
	/// </summary>
	public string GetCurrentSubSceneName()
	{
		if(m_sceneIndex >= 0 && m_sceneIndex < m_ListScene.Count)
		{
			return m_ListScene[m_sceneIndex].sceneName;
		}
		return  Util.GetCurrentSceneNameKey() + "_" + m_sceneIndex;
	}

	public bool ShouldThisObjectBeTidiedUp( GameObject gameObj )
	{
		// Measured against the player's rigidbody position, not its transform.
		if (gameObj.transform.position.y < m_Player.m_RigidBody.position.y - m_DistUnderPlayerWherebyObjectIsTidiedUp )
		{
			return true;
		}
		return false;
	}

	public bool ShouldWeAwardBonusForReachingMinHeight()
	{
		// Strictly greater than the threshold: with the default of 100, a maximum of exactly 100
		// earns no bonus.
		if (m_MaxHeightReachedThisAttempt > m_DistAtWhichAwardedBonusForAttemptingLevel)
		{
			return true;
		}
		return false;
	}

	public void StoreNewMaxHeightIfBeatBest()
	{
		if(m_CurrentLevelData == null)
		{
			return;
		}
		// Only a strictly higher maximum replaces the in-memory best; listeners then get that
		// height.
		if (m_MaxHeightReachedThisAttempt > m_CurrentLevelData.m_BestClimbMeters )
		{
			m_CurrentLevelData.m_BestClimbMeters = m_MaxHeightReachedThisAttempt;
			SendEventFinishedLevelOnBeatingPreviousHeight( m_MaxHeightReachedThisAttempt );
		}
	}

	IEnumerator PrepareScenes()
	{
		// Game data must be ready before the level data and unlock state can be read.
		while (P_GameManager.instance.m_GameDataInitialised == false)
		{
			yield return null;
		}
		m_CurrentLevelData = P_GameManager.GetLevelData(Util.GetCurrentSceneId());
		yield return null;
		
		// Unlock filtering runs first because the resulting flags decide which pools get created.
		CheckAllElementsUnlocked();

		//Initialize pool
		if( m_EndlessBaseConfig.m_SpawnGoats)
		{
			// Each pool creation is followed by a one-frame yield so the work is spread over
			// frames.
			PoolManager.InitPool<Goat>( EndlessSpawnerManager.Instance.m_Prefab_Goat, 5, 0 );
			yield return null;
		}

		if( m_EndlessBaseConfig.m_SpawnCats )
		{
			PoolManager.InitPool<MountainCat>( EndlessSpawnerManager.Instance.m_Prefab_Cat, 5, 0 );
			yield return null;
		}

		if( m_EndlessBaseConfig.m_SpawnDynamite )
		{
			PoolManager.InitPool<Explosive>( EndlessSpawnerManager.Instance.m_Prefab_Dynamite, 5, 0 );
			yield return null;
		}

		if( m_EndlessBaseConfig.m_SpawnWaterfalls )
		{
			PoolManager.InitPool<Waterfall>( EndlessSpawnerManager.Instance.m_Prefab_Waterfall, 5, 0 );
			yield return null;
		}

		m_sceneIndex = 0;
		m_isLoadingNewStage = false;

		// Places scenes right away until the stage cursor reaches the last stage and at least
		// three scenes are in use; for example, stages with 2, 3 and 4 scenes reach stage index 2
		// after 5 placements and stop there, since 5 is at least 3.
		while(m_StageIndexCurrent < m_EndlessLevelStages.Length - 1 || m_SubLevelInUse.Count < 3)
		{
			yield return StartCoroutine( LoadAndRespositionScene( GetNextUniqueScene(), true ) );
		}

		// once all done, order the lists by closest instances get initialised first
		float total = 0;
		foreach( EndlessLevelConfig config in m_EndlessLevelStages[m_StageIndexCurrent].m_EndlessLevelConfigs )
		{
			total += config.m_NumLevelsToSpawn;
		}

		List<List<string>> cacheSortList = new List<List<string>>();

		foreach (EndlessLevelConfig config in m_EndlessLevelStages[m_StageIndexCurrent].m_EndlessLevelConfigs)
		{
			string[] tempArray = m_EndlessLevelDifficultySets[config.m_SetToSpawnFromIndex].m_LevelNames;

			//shuffle scenes
			Util.Shuffle( tempArray );

			//if size > catch size
			int listSize = Mathf.FloorToInt( OptimizeManager.EndlessCatchSize * config.m_NumLevelsToSpawn / total );

			// A longer set is cut down for good to its first listSize names after shuffling, so
			// GetNextExactScene draws only from these afterwards, and the cursor is reset if it
			// now points past the end.
			if(tempArray.Length > listSize)
			{
				//convert from string[] to List<string>
				List<string> tempList = new List<string> ();
				int i = 0;
				foreach (string sceneName in tempArray)
				{
					tempList.Add( sceneName );
					i++;
					if(i >= listSize)
					{
						break;
					}
				}
				m_EndlessLevelDifficultySets [config.m_SetToSpawnFromIndex].m_LevelNames = tempList.ToArray();
				if (m_EndlessLevelDifficultySets [config.m_SetToSpawnFromIndex].m_CurrentLevelIndex >= tempList.Count)
				{
					m_EndlessLevelDifficultySets [config.m_SetToSpawnFromIndex].m_CurrentLevelIndex = 0;
				}
			}

			// Each trimmed list is copied for background caching and its names are recorded as
			// poolable.
			cacheSortList.Add (new List<string> (m_EndlessLevelDifficultySets [config.m_SetToSpawnFromIndex].m_LevelNames));
			m_CachableLevelList.AddRange (m_EndlessLevelDifficultySets [config.m_SetToSpawnFromIndex].m_LevelNames);
		}

		// set the bound after all done
		UpdateBounds();
		System.GC.Collect();

		m_InitialSubscenesLoaded = true;
		SendEventInitialSubscenesFinishedLoading();

		// spwan sub scene
		while (LevelManager.instance != null && LevelManager.instance.m_GameState != GameState.LevelStartSequence)
		{
			yield return null;
		}

		for (int i = 0; i < 3; i++) // need to send first 3 event and spwan first 3 scene
		{
			if( i >= m_ListScene.Count )
			{
				break;
			}
			EndlessSceneNode node = m_ListScene[i];

			// Nodes already spawned, such as the host scene node, are skipped, and each spawn is a
			// frame apart.
			if(!node.spwaned)
			{
				SendEventSubSceneSpawn(node.sceneName, m_EndlessBaseConfig, node.stage);
				yield return null;
				node.spwaned = true;
			}
		}

		// A pause before background caching begins.
		yield return new WaitForSeconds(4);

		// Works round-robin from the last list backwards, caching one name per list on each pass
		// with 1.5 s between loads, and drops each list once it is empty.
		while (cacheSortList.Count > 0)
		{
			for (int i = cacheSortList.Count - 1; i >= 0; i--)
			{
				// wait until dead seq end
				if (LevelManager.instance.m_GameState == GameState.DeathSequence)
				{
					yield break;
				}

				List<string> sceneList = cacheSortList[i];
				if ( sceneList != null && sceneList.Count > 0)
				{
					// this is control the pace of cache
					while (m_isLoadingNewStage)
					{
						yield return null;
					}
					yield return StartCoroutine(GetCacheScene(sceneList[0], false));
					sceneList.RemoveAt(0);
					yield return new WaitForSeconds(1.5f);
				}
				else
				{
					// empty list, remove
					cacheSortList.RemoveAt(i);
				}
			}
		}
		Debug.Log("All sub level cached");
	}

	// control pace of endless level loading
	IEnumerator GetCacheScene(string sceneName, bool instantLoad)
	{
		// A second request for the same name waits here, so a scene is never loaded twice at the
		// same time.
		while (m_SceneCacheInProgress.Contains(sceneName))
		{
			yield return null;
		}
		// Nothing is loaded if a live container already exists; a destroyed container compares
		// equal to null under Unity's object equality and is rebuilt.
		if (!m_SubLevelCache.ContainsKey(sceneName) || m_SubLevelCache[sceneName] == null)
		{
			m_SceneCacheInProgress.Add(sceneName);
			GameObject cacheGo = new GameObject(sceneName);
			cacheGo.transform.SetParent(m_TransPoolContainer, false);
			// The container is registered before loading starts, so the map already holds the
			// entry for the caller that reads it afterwards.
			m_SubLevelCache[sceneName] = cacheGo.transform;

			if (instantLoad)
			{
				// The instant path does not wait on the load call; the isLoaded loop below covers
				// the wait.
				Util.LoadNewScene(sceneName, true, false);
			}
			else
			{
				yield return Util.LoadNewScene(sceneName, true, true);
			}

			Scene newScene = SceneManager.GetSceneByName(sceneName);

			if (newScene.IsValid() == false)
			{
				Debug.LogError("Scene load failed. Does scene exist? SceneName: " + sceneName);
				// The in-progress mark is released on failure so that waiting requests can go on.
				m_SceneCacheInProgress.Remove(sceneName);
				yield break;
			}

			// Polls once per frame end, up to m_MaxNumFramesToWaitForSceneToBeLoaded frames.
			int framesWaitedForLoad = 0;
			while (newScene.isLoaded == false)
			{
				yield return new WaitForEndOfFrame();
				++framesWaitedForLoad;
				if (framesWaitedForLoad > m_MaxNumFramesToWaitForSceneToBeLoaded)
				{
					Debug.LogError("Waited: " + m_MaxNumFramesToWaitForSceneToBeLoaded + " frames, yet scene still not loaded. Aborting...");
					m_SceneCacheInProgress.Remove(sceneName);
					yield break;
				}
			}

			Debug.Log("Waited: " + framesWaitedForLoad + " frames for scene to load");
			GameObject[] rootGameObjects = newScene.GetRootGameObjects();

			// Each root object is reparented into the container, keeping its local transform, and
			// every SceneObject beneath it, inactive ones included, is tagged with the scene name
			// that this class's events carry.
			foreach (GameObject go in rootGameObjects)
			{
				go.transform.SetParent(cacheGo.transform, false);
				SceneObject[] tempSceneObjects = go.GetComponentsInChildren<SceneObject>(true);
				foreach (SceneObject so in tempSceneObjects)
				{
					so.TargetScene = sceneName;
				}

				// test purpose for show endless sub level name on game scene
				if(!P_GameManager.instance.IsFullReleaseBuild() && go.name.Contains("Marker"))
				{
					EndlessEndMarker marker = go.GetComponentInChildren<EndlessEndMarker>(true);
					if(marker != null)
					{
						TextMesh tm = marker.gameObject.AddComponent<TextMesh>();
						// Ten newlines push the label below the marker.
						tm.text = "\n\n\n\n\n\n\n\n\n\n" + sceneName;
						tm.alignment = TextAlignment.Center;
						tm.anchor = TextAnchor.MiddleCenter;
						tm.fontStyle = FontStyle.Bold;
						tm.fontSize = 50;
					}
				}

				// Background caching yields one frame per root object to spread the work.
				if (!instantLoad)
				{
					yield return null;
				}
			}
			
			// Only the emptied scene is unloaded, because its objects now live under the
			// container.
			SceneManager.UnloadSceneAsync(sceneName);
			m_SceneCacheInProgress.Remove(sceneName);
		}
	}

	IEnumerator LoadAndRespositionScene( string sceneName, bool instantLoad )
	{
		// Read before loading, so a scene's first placement counts as unused even though it is
		// added to the list near the end.
		bool isUsed = m_UsedLevelList.Contains(sceneName);
		m_isLoadingNewStage = true;
		Debug.Log( "Endless sub level : " + sceneName );

		float t1 = 0, t2 = 0, t3 = 0, t4 = 0;
		t1 = Time.realtimeSinceStartup;

		yield return StartCoroutine( GetCacheScene( sceneName, instantLoad ) );
		Transform cacheObject = m_SubLevelCache[sceneName];
		// With the defaults, the first scene loaded gives a load count of 1 and a play count of 0,
		// and the second gives 2 and 1.
		m_NumSubScenesLoadedThisSession++;

		m_CurrentCollapsingPanelFallRateModifier += m_CollapsingPanelFallRateModifierIncreaseEachSubscene;

		if( m_NumSubScenesLoadedThisSession > 1 )
		{
			m_NumSubScenesPlayedThisSession++;
		}

		bool incrementedStage = false;
		// Once predefined stages have run out, the stage number rises each time the counter passes
		// the current config's quota; before that, GetCurrentStageNumber derives it from the
		// played count, and it only ever goes up.
		if( m_SpawnedAllPreDefinedStages == true )
		{
			m_LevelsPlayedThisStageAfterFinishedAllPredefinedStages++;
			if( m_LevelsPlayedThisStageAfterFinishedAllPredefinedStages > m_EndlessLevelStages[ m_StageIndexCurrent ].m_EndlessLevelConfigs[ m_LevelConfigIndexCurrent ].m_NumLevelsToSpawn )
			{
				m_LevelsPlayedThisStageAfterFinishedAllPredefinedStages = 0;
				incrementedStage = true;
				m_StagesPlayed++;
			}
		} 
		else
		{
			int currentStageNumber = GetCurrentStageNumber();
			if( currentStageNumber > m_StagesPlayed )
			{
				m_StagesPlayed = currentStageNumber;
				incrementedStage = true;
			}
		}

		if( incrementedStage == true )
		{
			SendEventMovedToNextStage( m_StagesPlayed );
		}


		// The scene is placed on the previous node's anchor before its own node is appended, and
		// the returned end marker position becomes the attachment point for the next scene.
		Vector3 anchor = RepositionSceneAndFlipIfNeeded ( cacheObject );
		EndlessSceneNode node = new EndlessSceneNode()
        {
            index = m_ListScene.Count,
            sceneName = sceneName,
            anchor = anchor,
            stage = m_LastStageUsedToSpawnFrom,
            spwaned = false,
        };
		m_ListScene.Add(node);
		// Moving out of the inactive pool container into the live sub-level container lets the
		// scene's objects become active.
		cacheObject.SetParent(m_TransSubLevelContainer.transform, false);
		m_SubLevelInUse.Add(node);

		yield return new WaitForSeconds(0.1f);

		List<GameObject> delayActive = new List<GameObject>();

		// Switches on every group under each active root. When instantLoad is false, children of a
		// group that start inactive are collected here and switched on afterwards instead of all
		// at once.
		for (int i = 0; i < cacheObject.transform.childCount; i++)
		{
			Transform child = cacheObject.transform.GetChild(i);
			if(child.gameObject.activeSelf)
			{
				for(int j = 0; j < child.childCount; j++)
				{
					GameObject group = child.GetChild(j).gameObject;

					if (!instantLoad)
					{
						// special optimized for 2nd time owards scene
						for (int c = 0; c < group.transform.childCount; c++)
						{
							Transform tempChild = group.transform.GetChild(c);
							if (!tempChild.gameObject.activeSelf)
							{
								delayActive.Add(tempChild.gameObject);
							}
						}
					}

					group.SetActive(true);
				}
			}
		}

		// The delay between deferred activations is 0.5 s, shrunk so the whole batch fits in 4 s;
		// for example, 20 objects would take 10 s, so the delay becomes 4 / 20 = 0.2 s.
		float delta = 0.5f;
		if (delayActive.Count * delta > 4f)
		{
			delta = 4f / delayActive.Count;
		}

		while (delayActive.Count > 0)
		{
			if (delayActive[0] != null)
			{
				delayActive[0].SetActive(true);
			}
			delayActive.RemoveAt(0);

			// A scene placed before gets one activation per frame instead of timed spacing.
			if (isUsed)
			{
				yield return null;
			}
			else
			{
				yield return new WaitForSeconds(delta);
			}
		}

		yield return null;

		// The loaded event goes out only after all delayed content is active.
		SendEventSubSceneLoaded( sceneName );
		if (isUsed == false)
		{
			m_UsedLevelList.Add(sceneName);
		}

		yield return new WaitForEndOfFrame();
		t4 = Time.realtimeSinceStartup;

		Debug.Log( Time.time.ToString("F2") + ": finished loading and repositioning scene: " + sceneName + ", num scenes loaded so far: " + m_NumSubScenesLoadedThisSession );
		if( instantLoad == false )
		{
			Debug.LogFormat("Endless load time\t{0}\t{1:F3}\t{2:F3}\t{3:F3}\t{4:F3}"
				, sceneName, t4 - t1 // total
				, t2 - t1 // load
				, t3 - t2 // wait
				, t4 - t3); // active
		}

		// Cleared last, which lets background caching resume and lets ManageSceneSwitch load
		// again.
		m_isLoadingNewStage = false;
	}

	/// <summary>
	/// Moves every root child of a cached scene to the last node's anchor, and after the first load
	/// mirrors them on x at random. It returns the world position of the end marker it found, which
	/// is where the next scene will attach.
	/// </summary>
	Vector3 RepositionSceneAndFlipIfNeeded( Transform subScene )
	{
		bool foundEndMarker = false;
		bool flipTheMesh = false;

		Vector3 anchor = Vector3.zero;

		//Only flip the scene on the x for half the sub-scenes, up until the player - as we have nothing to attach an anchor to
		if( m_NumSubScenesLoadedThisSession > 1 )
		{
			// A result of 0 flips this scene.
			int random = Util.Random( 0, 2 );
			if(random == 0)
			{
				flipTheMesh = true;
			}
		}
		
		for (int i = 0; i < subScene.childCount; ++i )
		{
			Transform child = subScene.GetChild( i );

			EndlessEndMarker endMarker = child.GetComponentInChildren<EndlessEndMarker>(true);
			ActionTrigger endActionTrigger = null;

			// The end trigger is disabled while the piece moves and re-enabled afterwards, and the
			// marker is given the index its node is about to receive.
			if(endMarker != null)
			{
				endActionTrigger = endMarker.GetComponentInChildren<ActionTrigger>(true);
				if (endActionTrigger != null)
				{
					endActionTrigger.enabled = false;
				}

				endMarker.m_SceneIndex = m_ListScene.Count;
			}

			if(flipTheMesh)
			{
				child.localScale = new Vector3(-child.localScale.x, child.localScale.y, child.localScale.z );
			}

			// reposition
			if (m_ListScene.Count > 0)
			{
				child.position = m_ListScene[m_ListScene.Count - 1].anchor - transform.position;
			}
			else
			{
				child.position = m_BottomOfMountainAnchor.position - transform.position;
			}

			if(endMarker != null)
			{
				if(endActionTrigger != null)
				{
					endActionTrigger.enabled = true;
				}

				// If several roots contain a marker, the last one found wins.
				anchor = endMarker.transform.position;
				foundEndMarker = true;
			}
		}

		if( foundEndMarker == false )
		{
			// Without a marker the returned anchor is Vector3.zero, so the next scene would be
			// placed relative to the world origin.
			Debug.LogError( "Couldn't find a new anchor in the scene, so won't be able to position next scene" );
		}

		return anchor;
	}

	/// <summary>
	/// Moves the out-of-bounds volume to the anchor of the scene after the current one, clamped to
	/// the last node, and keeps the volume's own z; with nodes 0 to 4 and m_sceneIndex at 4, node
	/// 4's anchor is used.
	/// </summary>
	void UpdateBounds()
	{
		if (m_ListScene.Count < 2)
		{
			return;
		}
		int outOfBoundSceneIndex = m_sceneIndex + 1;
		if(outOfBoundSceneIndex >= m_ListScene.Count)
		{
			outOfBoundSceneIndex = m_ListScene.Count - 1;
		}

		Vector3 outOfBoundsAnchor = m_ListScene[outOfBoundSceneIndex].anchor;
		outOfBoundsAnchor.z = m_OutOfBoundsCheckVolume.transform.position.z;
		m_OutOfBoundsCheckVolume.transform.position = outOfBoundsAnchor;
	}

	IEnumerator ManageSceneSwitch(int sceneIndex)
	{
		int sceneToRetain = 2;
		int sceneToPreload = 2;

		// Advances exactly one scene, however far the reported index is ahead.
		m_sceneIndex++;
		UpdateBounds();

		// Walks the in-use nodes from newest to oldest. Nodes above the current index minus 2
		// stay, and those at or below the current index get a clean event; older ones have their
		// container pooled if cachable or destroyed otherwise, and leave the in-use list. At
		// current index 5, indices 4 and up stay, 4 and 5 are cleaned, and 3 and below are
		// released.
		for (int i = m_SubLevelInUse.Count - 1; i >= 0; i--)
		{
			string sceneName = m_SubLevelInUse[i].sceneName;

			if (m_SubLevelInUse[i].index > m_sceneIndex - sceneToRetain)
			{
				//send signal to object
				if (m_SubLevelInUse[i].index <= m_sceneIndex)
				{
					SendEventSubSceneClean(sceneName);
				}
			}
			else
			{
				if (m_SubLevelCache.ContainsKey(sceneName))
				{
					if(m_SubLevelCache[sceneName] == null)
					{
						m_SubLevelCache.Remove(sceneName);
					}
					else
					{
						if (m_CachableLevelList.Contains(sceneName))
						{
							m_SubLevelCache[sceneName].SetParent(m_TransPoolContainer, false);
						}
						else
						{
                            Destroy(m_SubLevelCache[sceneName].gameObject);
                            m_SubLevelCache.Remove(sceneName);
						}
					}
				}

				m_SubLevelInUse.RemoveAt(i);
				yield return null;
			}
		}
		
		//preload
		int index = this.m_sceneIndex;

		// Sends spawn events, one frame apart, for any unspawned node among the current one and
		// the two after it.
		for (int i = 0; i <= sceneToPreload; i++)
		{
			//preload
			if(index + i >= m_ListScene.Count)
			{
				break;
			}
			EndlessSceneNode node = m_ListScene[ index + i ];
			if(!node.spwaned)
			{
				SendEventSubSceneSpawn(node.sceneName, m_EndlessBaseConfig, node.stage);
				node.spwaned = true;

				yield return null;
			}
		}

		// cache is control in other script, other wise those 2 spwaning command will conflict
		while (m_isLoadingNewStage)
		{
			// If a load is already running, this switch ends here and leaves further loading to a
			// later switch.
			yield break;
		}

		//Load new bits
		while (m_SubLevelInUse[(m_SubLevelInUse.Count - 1)].index < m_sceneIndex + sceneToPreload || m_ListScene.Count < m_sceneIndex + sceneToPreload )
		{
			//load the next level we need
			yield return StartCoroutine( LoadAndRespositionScene( GetNextUniqueScene(), false ) );

			EndlessSceneNode node = m_SubLevelInUse[(m_SubLevelInUse.Count - 1)];
			if(!node.spwaned)
			{
				SendEventSubSceneSpawn(node.sceneName, m_EndlessBaseConfig, node.stage);
				node.spwaned = true;
			}
		}
	}

	void OnEndlessSubLevelEnd(int sceneIndex)
	{
		// Only an index beyond the current one starts a switch, so a repeated or stale report is
		// ignored.
		if ( sceneIndex > m_sceneIndex )
		{
			StartCoroutine(ManageSceneSwitch(sceneIndex));
		}
	}

	//the only reason for this method is so the balancing tool in editor can read what's spawning in realtime
	public EndlessLevelConfig GetCurrentLevelConfig()
	{
		return m_EndlessLevelStages[ m_StageIndexCurrent ].m_EndlessLevelConfigs[ m_LevelConfigIndexCurrent ];
	}

	public int GetNumStagesPlayedUpTo()
	{
		return m_StagesPlayed;
	}

	public int GetNumLevelsForStage( EndlessStage endlessStage )
	{
		// Total scene count over all of the stage's configs.
		int numLevelsForThisStage = 0;
		for( int i = 0; i < endlessStage.m_EndlessLevelConfigs.Length; ++i )
		{
			numLevelsForThisStage += endlessStage.m_EndlessLevelConfigs[i].m_NumLevelsToSpawn;
		}
		return numLevelsForThisStage;
	}

	/// <summary>
	/// Finds the first stage whose running total of config counts reaches the number of scenes
	/// played. With stages of 3 and 4 scenes and 5 played, the totals run 3 then 7, giving stage 1;
	/// with 0 played, the first config already matches, giving stage 0. If every total falls short,
	/// it logs an error and returns 0.
	/// </summary>
	private int GetCurrentStageNumber()
	{
		bool foundStage = false;
		int totalLevelsPlayedDuringPreviousStages = 0; //to keep track of when we initially load into each new stage
		int currentStageIndex = 0;
		for( int i = 0; i < m_EndlessLevelStages.Length; ++i )
		{
			for( int j = 0; j < m_EndlessLevelStages[ i ].m_EndlessLevelConfigs.Length; ++j )
			{
				totalLevelsPlayedDuringPreviousStages += m_EndlessLevelStages[ i ].m_EndlessLevelConfigs[ j ].m_NumLevelsToSpawn;
				if( totalLevelsPlayedDuringPreviousStages >= m_NumSubScenesPlayedThisSession )
				{
					foundStage = true;
					currentStageIndex = i;
					break;
				}
			}
			if( foundStage == true )
			{
				break;
			}
		}
		if( foundStage == false )
		{
			Debug.LogError( "Could not find stage number that we're up to even though looped through the stage array" );
		}

		return currentStageIndex;
	}

	/// <summary>
	/// Takes the name at the set's cursor for the current config and advances the cursor; on
	/// wrapping it resets to 0 and reshuffles, so the same name can come up twice in a row across a
	/// reshuffle.
	/// </summary>
	private string GetNextExactScene()
	{
		int setToSpawnFromIndex = m_EndlessLevelStages[ m_StageIndexCurrent ].m_EndlessLevelConfigs[ m_LevelConfigIndexCurrent ].m_SetToSpawnFromIndex;
		int sceneIndex = m_EndlessLevelDifficultySets[ setToSpawnFromIndex ].m_CurrentLevelIndex;
		string sceneName = m_EndlessLevelDifficultySets[ setToSpawnFromIndex ].m_LevelNames[ sceneIndex ];

		m_EndlessLevelDifficultySets[ setToSpawnFromIndex ].m_CurrentLevelIndex++;
		if( m_EndlessLevelDifficultySets[ setToSpawnFromIndex ].m_CurrentLevelIndex >= m_EndlessLevelDifficultySets[ setToSpawnFromIndex ].m_LevelNames.Length )
		{
			Debug.Log( "Reached end of levels for this level sets, returning to scene index 0 and reshuffling. setToSpawnFromIndex: " + setToSpawnFromIndex + ", m_CurrentLevelIndex: " + m_EndlessLevelDifficultySets[ setToSpawnFromIndex ].m_CurrentLevelIndex );
			m_EndlessLevelDifficultySets[ setToSpawnFromIndex ].m_CurrentLevelIndex = 0;
			Util.Shuffle( m_EndlessLevelDifficultySets[ setToSpawnFromIndex ].m_LevelNames );
		}

		return sceneName;
	}

	/// <summary>
	/// Draws up to 10 names, skipping any already in use; after 10 misses the last draw is returned
	/// anyway.
	/// </summary>
	private string GetNextUniqueScene()
	{
		string sceneName = "NoSceneFound";

		int numRetries = 0;
		int maxNumRetries = 10;

		//keep retrying to find a unique scene that doesn't already exist in the sub-levels in use
		for( ; numRetries < maxNumRetries; ++numRetries )
		{
			sceneName = GetNextExactScene();

			bool unique = true;
			foreach( EndlessSceneNode subLevel in m_SubLevelInUse )
			{
				if( subLevel.sceneName == sceneName )
				{
					unique = false;
					break;
				}
			}

			if( unique == true )
			{
				break;
			}	
		}

		if( numRetries >= maxNumRetries )
		{
			Debug.LogError( "Did not find a unique scene after " + numRetries + " loops. Using a scene that already exists in the main scene. Game will explode." );
		}

		Debug.Log( "Got new scene: " + sceneName + ", m_StageIndexCurrent: " + m_StageIndexCurrent + ", m_NumLevelsSpawnedThisConfig: " + m_NumLevelsSpawnedThisConfig + ", m_LevelConfigIndexCurrent: " + m_LevelConfigIndexCurrent );

		// The config is advanced only after the name is chosen; once stages run out, the cursor
		// stays on the last stage and cycles through its configs.
		m_NumLevelsSpawnedThisConfig++;

		int numLevelsToSpawnFromConfig = m_EndlessLevelStages[ m_StageIndexCurrent ].m_EndlessLevelConfigs[ m_LevelConfigIndexCurrent ].m_NumLevelsToSpawn;
		// LoadAndRespositionScene reads this later when it builds the node for this scene.
		m_LastStageUsedToSpawnFrom = m_EndlessLevelStages[ m_StageIndexCurrent ];

		// A loop rather than a single check, so configs with a count of 0 are skipped over.
		while( m_NumLevelsSpawnedThisConfig >= numLevelsToSpawnFromConfig )
		{
			++m_LevelConfigIndexCurrent;
			if( m_LevelConfigIndexCurrent >= m_EndlessLevelStages[ m_StageIndexCurrent ].m_EndlessLevelConfigs.Length )
			{
				++m_StageIndexCurrent;
				m_LevelConfigIndexCurrent = 0;
				if( m_StageIndexCurrent >= m_EndlessLevelStages.Length )
				{
					Debug.Log( "No more stages left, re-using the last one to spawn levels from. m_levelConfigIndexCurrent: " + m_LevelConfigIndexCurrent + ", m_StageIndexCurrent: " + m_StageIndexCurrent );
					m_SpawnedAllPreDefinedStages = true;
					m_StageIndexCurrent = m_EndlessLevelStages.Length - 1;
				}
			}

			numLevelsToSpawnFromConfig = m_EndlessLevelStages[ m_StageIndexCurrent ].m_EndlessLevelConfigs[ m_LevelConfigIndexCurrent ].m_NumLevelsToSpawn;
			m_NumLevelsSpawnedThisConfig = 0;
		}

		return sceneName;
	}

	void HandleEventStartedClimbingMountain()
	{
		// The first call fixes the start position used for height, moves the best line to the
		// start height plus the stored best, and marks the level completed; every call adds one
		// attempt in game data.
		if(m_StartedClimbingMountainAtLeastOnce == false)
		{
			m_PlayerStartPos = m_Player.m_RigidBody.position;
			m_StartedClimbingMountainAtLeastOnce = true;
			if( m_CurrentLevelData != null )
			{
				// set another best line base on climb best height (flux will delay 0.5 sec)
				Vector3 newPosition = m_BestLine.position;
				newPosition.y = m_PlayerStartPos.y + m_CurrentLevelData.m_BestClimbMeters;
				m_BestLine.position = newPosition;

                // mark the level as completed once climbing has started
                if (m_CurrentLevelData.m_Status != LevelStatus.Completed)
                {
                    m_CurrentLevelData.m_Status = LevelStatus.Completed;
                }
			}
		}

		P_GameManager.instance.m_GameData.m_NumTimesAttemptedEndlessMountain++;
	}

	void OnPlayerStartingLevel()
	{
		//Player resets to previous end marker we've passed
		// passed 3 level and back to 1st level
		if(LevelManager.instance.m_RecoveryUsedLastTimePlayerReset)
		{
			// When the player respawns through recovery below the anchor of the node two back, the
			// current index steps back one and the bounds follow; at m_sceneIndex 5, node 3's
			// anchor is checked.
			int index = m_sceneIndex - 2;
			if (index < 0)
			{
				index = 0;
			}

			float playerY = m_Player.transform.position.y;

			EndlessSceneNode node = m_ListScene[index];
			if (playerY < node.anchor.y)
			{
                m_sceneIndex--;
				UpdateBounds();
			}
		}
	}

    /// <summary>
    /// Static events, so subscribers need no reference to the instance; each Send method checks for
    /// subscribers before invoking.
    /// </summary>
    public static event EndlessModeAction OnInitialSubscenesFinishedLoading;
    public void SendEventInitialSubscenesFinishedLoading()
    {
        if (OnInitialSubscenesFinishedLoading != null)
        {
            OnInitialSubscenesFinishedLoading.Invoke();
        }
    }

    public static event EndlessModeSubSceneAction OnSubSceneLoaded;
    public void SendEventSubSceneLoaded(string sceneName)
    {
        if (OnSubSceneLoaded != null)
        {
            OnSubSceneLoaded.Invoke(sceneName);
        }
    }

    public static event EndlessModeSubSceneAction OnSubSceneClean;
    public void SendEventSubSceneClean(string sceneName)
    {
        if (OnSubSceneClean != null)
        {
            OnSubSceneClean.Invoke(sceneName);
        }
    }

    public static event EndlessModeSpawnAction OnSubSceneSpwan;
    public void SendEventSubSceneSpawn(string sceneName, EndlessBaseConfig endlessBaseConfig, EndlessStage endlessLevelStage)
    {
        if (OnSubSceneSpwan != null)
        {
            OnSubSceneSpwan.Invoke(sceneName, endlessBaseConfig, endlessLevelStage);
        }
    }

    public static event EndlessModeScoreAction OnFinishedLevelBeatingPreviousBestHeight;
    public void SendEventFinishedLevelOnBeatingPreviousHeight(int heightClimbed)
    {
        if (OnFinishedLevelBeatingPreviousBestHeight != null)
        {
            OnFinishedLevelBeatingPreviousBestHeight.Invoke(heightClimbed);
        }
    }

    public static event EndlessModeScoreAction OnBeatPreviousHeight;
    public void SendEventBeatPreviousHeight(int heightClimbed)
    {
        if (OnBeatPreviousHeight != null)
        {
            OnBeatPreviousHeight.Invoke(heightClimbed);
        }
    }

    public static event EndlessModeStageAction OnMovedToNextStage;
    public void SendEventMovedToNextStage(int stageNum)
    {
        if (OnMovedToNextStage != null)
        {
            OnMovedToNextStage.Invoke(stageNum);
        }
    }

    /// <summary>
    /// Reports the current sub-scene name and the index of the scene reached for analytics.
    /// </summary>
    void OnPlayerKilled(CauseOfDeath obj)
	{
		P_AnalyticsManager.EndlessEventWithLastSubLevel(m_CurrentLevelData.m_LevelId, GetCurrentSubSceneName());
		P_AnalyticsManager.EndlessEventPassedSubLevels(m_CurrentLevelData.m_LevelId, m_sceneIndex);
	}
}
