/*
 * Holds the Inspector-edited data for endless mode: difficulty sets of level names, stages with
 * hazard counts and pickup chances, and one base config with spawn flags and pickup prefab arrays
 * grouped into Low, Medium and High value tiers. The MonoBehaviour hands this data out through
 * getters. It also deals pickup prefabs per tier. Start shuffles each tier's array once. Each
 * later request advances that tier's own cursor and reshuffles the array when the cursor wraps, so
 * each prefab is dealt once per pass, in random order.
 */
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class EndlessLevelSet
{
	[HideInInspector] public int m_CurrentLevelIndex = 0;
	public string[] m_LevelNames;
}

[Serializable]
public class EndlessLevelConfig
{
	public int m_SetToSpawnFromIndex;
	public int m_NumLevelsToSpawn;
}

[Serializable]
public class EndlessStage
{
	public int m_NumHazardsToSpawnPerSubsceneMin;
	public int m_NumHazardsToSpawnPerSubsceneMax;

	public float m_ChanceOfPickupSpawnedValueLow;
	public float m_ChanceOfPickupSpawnedValueMedium;
	public float m_ChanceOfPickupSpawnedValueHigh;

	public EndlessLevelConfig[] m_EndlessLevelConfigs;
}

[Serializable]
public class EndlessBaseConfig
{
	public int 			m_NumSpawnPointsToSkipBeforeSpawningPickupMin;
	public int			m_NumSpawnPointsToSkipBeforeSpawningPickupMax;

	public int			m_CumulativeDistAfterWhichClueCanSpawn;
	public float		m_ChanceSubsceneWillSpawnClueOnceReachedDist;

	public bool			m_SpawnGoats;
	public bool			m_SpawnDynamite;
	public bool			m_SpawnCats;
	public bool			m_SpawnWaterfalls;

	public bool			m_AllowCollapsingRocks;
	public bool			m_AllowStalactites;
	public bool			m_AllowLava;
	public bool			m_AllowAvalanches;

	public EnviroType	m_EnviroType;

	public GameObject[] m_Prefab_PickupItemsValueLow;
	public GameObject[] m_Prefab_PickupItemsValueMedium;
	public GameObject[] m_Prefab_PickupItemsValueHigh;
}

public class EndlessLevelSettings : MonoBehaviour 
{
	/// <summary>
	/// Per-tier cursors into the pickup arrays; they start at 0 and are only moved by
	/// GetNextPrefabListIndex.
	/// </summary>
	private int			m_CurrentItemIndexValueLow;
	private int			m_CurrentItemIndexValueMedium;
	private int			m_CurrentItemIndexValueHigh;

	[SerializeField] private GameObject					m_MountainStartPieceRootObject;

	[SerializeField] private EndlessBaseConfig 			m_EndlessBaseConfig;
	[SerializeField] private EndlessLevelSet[] 			m_EndlessLevelDifficultySets;
	[SerializeField] private EndlessStage[] 			m_EndlessLevelStages;

	private void Awake()
	{
		Util.WarnIfObjectNull (() => m_MountainStartPieceRootObject);
	}

	private void Start()
	{
		Util.Shuffle (m_EndlessBaseConfig.m_Prefab_PickupItemsValueLow);
		Util.Shuffle (m_EndlessBaseConfig.m_Prefab_PickupItemsValueMedium);
		Util.Shuffle (m_EndlessBaseConfig.m_Prefab_PickupItemsValueHigh);
	}

	public GameObject GetMountainStartPiece()
	{
		return m_MountainStartPieceRootObject;
	}

	public EndlessBaseConfig GetEndlessBaseConfig()
	{
		return m_EndlessBaseConfig;
	}

	public EndlessLevelSet[] GetEndlessLevelDifficultySets()
	{	
		return m_EndlessLevelDifficultySets;
	}

	public EndlessStage[] GetEndlessLevelStages()
	{
		return m_EndlessLevelStages;
	}

	/// <summary>
	/// An ItemType outside the three cases leaves prefabToSpawn null and returns null without
	/// moving any cursor.
	/// </summary>
	public GameObject GetPrefabForItemPickup(ItemType itemType)
	{
		GameObject prefabToSpawn = null;

		switch (itemType)
		{
		case ItemType.Low:
			// The cursor is written back because GetNextPrefabListIndex takes it by value.
			m_CurrentItemIndexValueLow = GetNextPrefabListIndex (m_CurrentItemIndexValueLow, m_EndlessBaseConfig.m_Prefab_PickupItemsValueLow, out prefabToSpawn);
			break;
		case ItemType.Medium:
			m_CurrentItemIndexValueMedium = GetNextPrefabListIndex (m_CurrentItemIndexValueMedium, m_EndlessBaseConfig.m_Prefab_PickupItemsValueMedium, out prefabToSpawn);
			break;
		case ItemType.High:
			m_CurrentItemIndexValueHigh = GetNextPrefabListIndex (m_CurrentItemIndexValueHigh, m_EndlessBaseConfig.m_Prefab_PickupItemsValueHigh, out prefabToSpawn);
			break;
		}

		return prefabToSpawn;
	}

	/// <summary>
	/// The index is incremented before the read, so with a fresh cursor of 0 the first pick is
	/// element 1. With length 3 the picks run 1, 2, then 3 &gt;= 3 wraps to 0 after a reshuffle.
	/// The array must be non-empty, since index 0 is read after wrapping.
	/// </summary>
	private int GetNextPrefabListIndex(int currentPrefabListIndex, GameObject[] prefabList, out GameObject prefabToSpawn)
	{
		currentPrefabListIndex++;
		
		if (currentPrefabListIndex >= prefabList.Length)
		{
			currentPrefabListIndex = 0;
			// Shuffling in place reorders the array stored in m_EndlessBaseConfig, so the new
			// order is used on the next pass.
			Util.Shuffle (prefabList);
		}
		
		prefabToSpawn = prefabList[currentPrefabListIndex];
		return currentPrefabListIndex;
	}
}
