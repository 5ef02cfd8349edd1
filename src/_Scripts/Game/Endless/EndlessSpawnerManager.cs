/*
 * Spawns hazards and pickups into each endless sub-scene from the spawn points registered for it.
 * Spawners call RegisterSpawner, which files them in a list per scene name. When
 * EndlessModeManager raises OnSubSceneSpwan, the handler reads event pickup settings once, then
 * starts a coroutine that shuffles that scene's spawners, decides for each one whether and what to
 * spawn, and spreads the work across frames. Hazards are capped per sub-scene by the stage's
 * range, while pickups follow a skip counter that carries over between sub-scenes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndlessSpawnerManager : MonoBehaviour {

	public delegate void EndlessSpawnerManagerAction ();

	/// <summary>
	/// Set by Awake and cleared in OnDestroy only when the destroyed object is the one held, so
	/// Instance exposes the most recently awakened manager.
	/// </summary>
	private static EndlessSpawnerManager _instance = null;

	/// <summary>
	/// Pickup pacing kept across sub-scenes: the pickup points passed over since the last pickup,
	/// and how many to pass before the next; -1 means no target has been drawn yet.
	/// </summary>
	private int m_NumPickupSpawnPointsSkipped = 0;
	private int m_NumPickupSpawnPointsToSkipBeforeSpawning = -1;

	/// <summary>
	/// Spawners per scene name; RegisterSpawner fills the lists and a spawn pass removes its
	/// scene's entry.
	/// </summary>
	private Dictionary<string, List<Spawner>> m_CurrentSpawners = new Dictionary<string, List<Spawner>>();
    private bool m_SpawnedClue = false;


	[SerializeField]
	private int m_NumObjectsToSpawnPerFrame = 1;

	[SerializeField]
	public Goat m_Prefab_Goat;
	[SerializeField]
	public MountainCat m_Prefab_Cat;
	[SerializeField]
	public Explosive m_Prefab_Dynamite;
	[SerializeField]
	public Waterfall m_Prefab_Waterfall;

    /// <summary>
    /// m_IsEvent is never cleared in this class, so event pickup settings are read on the first
    /// sub-scene spawn of an event level and kept afterwards.
    /// </summary>
    private bool m_IsEvent = false;
    private float[] m_EventTypeRatios;
    private int m_PickupRandomMin;
    private int m_PickupRandomMax;

	public static event EndlessSpawnerManagerAction OnFinishedSpawningRegisteredSpawners;


	public static EndlessSpawnerManager Instance
	{
		get
		{
			return _instance;
		}
	}


	void Awake ()
	{
		_instance = this;
	}


	void Start ()
	{
		// Outside endless mode the sub-scene handler is never attached, so nothing spawns;
		// OnDestroy still detaches it, which C# allows for a handler that was never added.
		if (LevelManager.instance.m_GameMode != GameMode.Endless)
		{
			Debug.LogWarning("Trying to use EndlesSpawnerManager when game mode is not endless");
			return;
		}

		EndlessModeManager.OnSubSceneSpwan += OnSubSceneSpwan;
	}


	void OnDestroy ()
	{
		if (_instance == this)
		{
			_instance = null;
		}

		EndlessModeManager.OnSubSceneSpwan -= OnSubSceneSpwan;
	}


	public void RegisterSpawner (Spawner spawner)
	{
		string sceneName;
		// In single-scene test mode every spawner goes under one fixed key, whatever its
		// TargetScene.
		if (EndlessModeManager.instance.m_EditorSingleSceneTestMode)
        {
			sceneName = "SingleSceneTest";
        }
        else
        {
			sceneName = spawner.TargetScene;
		}

		if (!m_CurrentSpawners.ContainsKey(sceneName) || m_CurrentSpawners[sceneName] == null)
		{
			m_CurrentSpawners[sceneName] = new List<Spawner>();
		}

		List<Spawner> spawnersListForSubScene = m_CurrentSpawners[sceneName];
		if (!spawnersListForSubScene.Contains(spawner))
		{
			spawnersListForSubScene.Add(spawner);
		}
	}


	void UnRegisterSpawners (string sceneName)
	{
		m_CurrentSpawners.Remove(sceneName);
	}


	void OnSubSceneSpwan (string sceneName, EndlessBaseConfig endlessBaseConfig, EndlessStage endlessLevelStage)
	{
        //handle events
        if (!m_IsEvent && LevelManager.instance.m_LevelConfig != null && LevelManager.instance.m_LevelConfig.isEvent)
        {
            EventConfigItem ecfg = Global.EventConfig.GetEvent(EventConfig.EventType.SprintFestival);
            ecfg = Global.EventConfig.GetCurrentEven();
            if (ecfg != null)
            {
                switch (ecfg.m_type)
                {
                    case EventConfig.EventType.SprintFestival:
                        m_IsEvent = true;
                        // ratios[0] and ratios[1] become the pickup skip range, replacing the base
                        // config's range while m_IsEvent is true.
                        int[] ratios = ecfg.GetConfigValues<int>("ratio", 2);
                        m_PickupRandomMin = ratios[0];
                        m_PickupRandomMax = ratios[1];
                        m_EventTypeRatios = ecfg.GetConfigValues<float>("types_ratio");
                        // Type weights are kept only when exactly three are given, read in low,
                        // medium, high order by GetRecoverableItemType; otherwise the stage's
                        // chances are used.
                        if (m_EventTypeRatios == null || m_EventTypeRatios.Length != 3)
                        {
                            m_EventTypeRatios = null;
                        }
                        break;
                    case EventConfig.EventType.SpringEvent:
                        m_IsEvent = true;
                        ratios = ecfg.GetConfigValues<int>("ratio", 2);
                        m_PickupRandomMin = ratios[0];
                        m_PickupRandomMax = ratios[1];
                        m_EventTypeRatios = ecfg.GetConfigValues<float>("types_ratio");
                        if (m_EventTypeRatios == null || m_EventTypeRatios.Length != 3)
                        {
                            m_EventTypeRatios = null;
                        }
                        break;
                }
            }
        }

        StartCoroutine(CR_SpawnRegisteredSpawners(sceneName, endlessBaseConfig, endlessLevelStage));
	}


	IEnumerator CR_SpawnRegisteredSpawners (string sceneName, EndlessBaseConfig endlessBaseConfig, EndlessStage endlessLevelStage)
	{
		// Both early exits end the coroutine without raising the finished event.
		if (endlessBaseConfig == null)
		{
			Debug.LogError("endlessBaseConfig is null, something is horribly wrong aborting registering spawners");
			yield break;
		}

		if (endlessLevelStage == null)
		{
			Debug.LogError("endlessLevelStage is null, something is horribly wrong aborting registering spawners");
			yield break;
		}


		// If we're not in an event, just pull i this stage's ratios
		if (!m_IsEvent)
		{
			m_PickupRandomMin = endlessBaseConfig.m_NumSpawnPointsToSkipBeforeSpawningPickupMin;
			m_PickupRandomMax = endlessBaseConfig.m_NumSpawnPointsToSkipBeforeSpawningPickupMax;
		}


		// A skip target is drawn here only on the first pass; after that it is redrawn each time a
		// pickup spawns, so the spacing continues across sub-scenes. The upper argument is the max
		// plus one, e.g. a range of 2 to 4 passes 2 and 5.
		if (m_NumPickupSpawnPointsToSkipBeforeSpawning < 0)
		{
			m_NumPickupSpawnPointsToSkipBeforeSpawning = Util.Random(m_PickupRandomMin, m_PickupRandomMax + 1);
		}

		int numHazardsSpawnedThisLoad = 0;
		// The hazard budget for this sub-scene, drawn once per pass.
		int numHazardsToSpawn = Util.Random(endlessLevelStage.m_NumHazardsToSpawnPerSubsceneMin, endlessLevelStage.m_NumHazardsToSpawnPerSubsceneMax + 1);

		// Wait for a bit to give devtexts time to initialise as they rely on the SceneLoadCounter near enough immediatley after initalise
		yield return new WaitForSeconds(0.1f);

		Spawner[] registeredSpawners = null;

		// If nothing registered for this scene, the pass ends here without raising the finished
		// event.
		if (m_CurrentSpawners.ContainsKey(sceneName) && m_CurrentSpawners[sceneName] != null)
		{
			registeredSpawners = m_CurrentSpawners[sceneName].ToArray();
			// Shuffling the copy randomises which hazard points use up the budget.
			Util.Shuffle(registeredSpawners);
		}
		else
		{
			yield break;
		}

		// Declared outside the loop, so they keep earlier values; a point spawns only when its own
		// iteration sets isAllowedToSpawn, and the default case leaves it false.
		Component prefabToSpawn = null;
		ItemType recoverableItemType = ItemType.Low;

		int numObjectsSpawnedThisFrame = 0;

		for (int i = 0; i < registeredSpawners.Length; i++)
		{
			bool isHazard = false;
			bool isAllowedToSpawn = false;
			bool usePool = true;

			SpawnerType spawnerType = registeredSpawners[i].GetSpawnerType();

			switch(spawnerType)
			{
			case SpawnerType.Goat:
				isHazard = true;
				isAllowedToSpawn = endlessBaseConfig.m_SpawnGoats;
				prefabToSpawn = m_Prefab_Goat;
				break;
			case SpawnerType.Cat:
				isHazard = true;
				isAllowedToSpawn = endlessBaseConfig.m_SpawnCats;
				prefabToSpawn = m_Prefab_Cat;
				break;
			case SpawnerType.Dynamite:
				isHazard = true;
				isAllowedToSpawn = endlessBaseConfig.m_SpawnDynamite;
				prefabToSpawn = m_Prefab_Dynamite;
				break;
			case SpawnerType.Waterfall:
				isHazard = true;
				isAllowedToSpawn = endlessBaseConfig.m_SpawnWaterfalls;
				prefabToSpawn = m_Prefab_Waterfall;
				break;
			case SpawnerType.Pickup:
				isHazard = false;
				usePool = false;

				// Example: with a target of 3, the first three pickup points only raise the
				// counter to 3, the fourth spawns, then a new target is drawn and the counter
				// resets. The debug switch makes every pickup point spawn.
				if (m_NumPickupSpawnPointsSkipped >= m_NumPickupSpawnPointsToSkipBeforeSpawning || DebugMenu.GetDebugSwitch(DebugKey.EndlessPickupBomb))
				{
					recoverableItemType = GetRecoverableItemType(endlessLevelStage);
					prefabToSpawn = LevelManager.instance.m_Prefab_PickupItem;
                    

					isAllowedToSpawn = true;

					m_NumPickupSpawnPointsToSkipBeforeSpawning = Util.Random(m_PickupRandomMin, m_PickupRandomMax + 1);
					m_NumPickupSpawnPointsSkipped = 0;
				}
				else
				{
					m_NumPickupSpawnPointsSkipped++;
				}

                
				break;
			default:
				Debug.LogError("Switch case not handled: " + spawnerType + ", returning null for prefab");
				break;
			}

			if (isHazard)
			{
				bool forceSpawnOverride = registeredSpawners[i].ForceSpawnOverrideActive();
				if (isAllowedToSpawn)
				{
					// Forced spawners ignore the budget but still count toward it, and the count
					// rises even when the prefab is missing or Initialise returns null.
					if (numHazardsSpawnedThisLoad < numHazardsToSpawn || forceSpawnOverride)
					{
						if (prefabToSpawn == null)
						{
							Debug.LogError("Trying to spawn hazard but haven't assigned prefab");
						}
						else
						{
							Component obj = registeredSpawners[i].Initialise(prefabToSpawn, sceneName, true);
							if (obj != null)
							{
								numObjectsSpawnedThisFrame++;
							}
						}
						numHazardsSpawnedThisLoad++;
					}
				}
			}
			else
			{
				if (isAllowedToSpawn)
				{
					if (prefabToSpawn == null)
					{
						Debug.LogError("Trying to spawn pickup but haven't assigned prefab");
					}
					else
					{
						Component obj = registeredSpawners[i].Initialise(prefabToSpawn, sceneName, usePool);
						if (obj != null)
						{
							numObjectsSpawnedThisFrame++;
                            // Make pickups bigger during events
                            if (m_IsEvent)
                            {
                                float s = 1.5f;
                                obj.transform.localScale = new Vector3(s, s, s);
                            }

							PickupEndless pb = obj.GetComponent<PickupEndless>();
							if (pb == null)
							{
								Debug.LogError("Expected to spawn type PickupItem but the spawned object did not have this component");
							}
							else
							{
								pb.InitialiseItemType(recoverableItemType);
							}
						}
					}
				}
			}

			// The loop walks the array copy, so dropping the scene's list does not stop it;
			// spawners registering for this scene later start a fresh list.
			UnRegisterSpawners(sceneName);

			// Only successful spawns count toward the per-frame limit, so skipped or failed points
			// cause no waits.
			if (numObjectsSpawnedThisFrame >= m_NumObjectsToSpawnPerFrame)
			{
				yield return new WaitForEndOfFrame();
				numObjectsSpawnedThisFrame = 0;
			}
		}

		Debug.Log("<color=red>Finished spawning for: " + sceneName + ", managed to spawn: " + numHazardsSpawnedThisLoad + " hazards</color>");

		SendEventFinishedSpawningRegisteredSpawners();
    }


    /// <summary>
    /// Picks low, medium or high by a weighted draw between 0 and the sum of the three weights.
    /// Example with weights 0.5, 0.3, 0.2: a draw of 0.9 is above 0.8 so High, 0.4 is below 0.5 so
    /// Low, 0.6 gives Medium; a draw exactly equal to either bound gives Medium.
    /// </summary>
    public ItemType GetRecoverableItemType(EndlessStage endlessLevelStage)
	{
		ItemType recoverableItemType = ItemType.Low;
        float chanceOfWarp = endlessLevelStage.m_ChanceOfPickupSpawnedValueLow;
        float chanceOfSpeed = endlessLevelStage.m_ChanceOfPickupSpawnedValueMedium;
        float chanceOfSlow = endlessLevelStage.m_ChanceOfPickupSpawnedValueHigh;

		// Setup based on type
		if (m_EventTypeRatios != null)
        {
            chanceOfWarp = m_EventTypeRatios[0];
            chanceOfSpeed = m_EventTypeRatios[1];
            chanceOfSlow = m_EventTypeRatios[2];
		}

		float chanceOfSpawnedItemMax = chanceOfWarp + chanceOfSpeed + chanceOfSlow;

        float rand = Util.Random(0f, chanceOfSpawnedItemMax);

        if (rand > (chanceOfWarp + chanceOfSpeed))
        {
            recoverableItemType = ItemType.High;
        }
        else if (rand < chanceOfWarp)
        {
            recoverableItemType = ItemType.Low;
        }
        else
        {
            recoverableItemType = ItemType.Medium;
        }

		return recoverableItemType;
	}


	/// <summary>
	/// The null check covers having no subscribers, since this event has no default handler.
	/// </summary>
	public void SendEventFinishedSpawningRegisteredSpawners ()
	{
		Debug.Log("<color=red>=================================SendEventFinishedSpawningRegisteredSpawners===================</color>");

		if (OnFinishedSpawningRegisteredSpawners != null)
		{
			OnFinishedSpawningRegisteredSpawners();
		}
	}
}
