using UnityEngine;

/// <summary>
/// A spawn point in an endless sub-scene. It registers itself with the EndlessSpawnerManager each time its sub-scene is
/// loaded; the manager then decides whether anything is spawned here and calls Initialise with the prefab.
/// </summary>
public class Spawner : SceneObject
{
	[SerializeField]
	private SpawnerType m_SpawnerType = SpawnerType.Goat;

	// Spawn here even when the sub-scene already has its share of hazards.
	[SerializeField]
	private bool m_ForceSpawnOverride = false;

	private Component m_SpawnedObject;
	private bool m_SpawnedObjectFromPool;

	public SpawnerType GetSpawnerType()
	{
		return m_SpawnerType;
	}

	public bool ForceSpawnOverrideActive()
	{
		return m_ForceSpawnOverride;
	}

	public Component Initialise(Component prefab, string sceneName, bool usePool)
	{
		// An instance made last time this sub-scene was used is replaced (pooled ones went back to their pool when tidied up).
		if (m_SpawnedObject != null && !m_SpawnedObjectFromPool)
		{
			Destroy(m_SpawnedObject.gameObject);
		}

		Component spawned;
		if (usePool)
		{
			spawned = PoolManager.GetPoolObject(prefab, transform);
		}
		else
		{
			spawned = Instantiate(prefab, transform, false);
		}

		m_SpawnedObject = spawned;
		m_SpawnedObjectFromPool = usePool;

		if (spawned == null)
		{
			Debug.LogWarning("Spawner " + name + " could not spawn " + prefab.name);
			return null;
		}

		spawned.transform.localPosition = Vector3.zero;
		spawned.transform.localRotation = Quaternion.identity;
		spawned.gameObject.SetActive(true);

		SceneObject[] sceneObjects = spawned.GetComponentsInChildren<SceneObject>(true);
		foreach (SceneObject sceneObject in sceneObjects)
		{
			// Objects reset back to where they were spawned, not to where they were made.
			DynamicObject dynamicObject = sceneObject as DynamicObject;
			if (dynamicObject != null)
			{
				dynamicObject.BackupCurrentPositionAndRotation(true);
			}

			sceneObject.InitialiseFromSpawner(sceneName);
		}

		return spawned;
	}

	protected override void ResetFromSubsceneLoad()
	{
		base.ResetFromSubsceneLoad();

		EndlessSpawnerManager.Instance.RegisterSpawner(this);
	}
}
