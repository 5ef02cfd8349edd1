using UnityEngine;

/// <summary>
/// Base of every object placed in a level that takes part in the level's life:
/// it is put back to its starting state each time the player starts the level (or is resurrected),
/// and in endless mode it follows the sub-scene it belongs to (loaded, cleaned up) or the spawner that made it.
/// Unity only calls a method named Reset in the editor, so the reset is wired to GlobalEvents.OnPlayerStartingLevel here.
/// </summary>
public class SceneObject : MonoBehaviour
{
	// Name of the endless sub-scene this object came from (set by EndlessModeManager or by the Spawner that made it).
	public string TargetScene { get; set; }

	// In endless mode: false when the endless config doesn't allow this kind of object (it has disabled itself).
	protected bool m_ActiveInEndlessMode;

	// In endless mode: set once the object has been tidied away after its sub-scene fell below the player.
	protected bool m_IsTidyUp;

	// In endless mode: the object that is switched off when this one is tidied away or falls out of the level.
	// Left null in normal levels, where objects that fall out are moved away and put back on reset.
	protected GameObject m_ObjectRoot;

	// Hides the object while it's away from the camera; told not to once the object starts moving.
	protected CameraClipObject m_CameraClipObject;

	private bool m_SpawnedBySpawner;

	protected virtual void Awake()
	{
		m_CameraClipObject = GetComponentInParent<CameraClipObject>();

		GlobalEvents.OnPlayerStartingLevel += Reset;
		EndlessModeManager.OnSubSceneLoaded += HandleEventSubSceneLoaded;
		EndlessModeManager.OnSubSceneClean += HandleEventSubSceneClean;
	}

	protected virtual void Start()
	{
		if (LevelManager.instance.m_GameMode == GameMode.Endless)
		{
			SetupForEndlessMode();
		}
	}

	protected virtual void OnDestroy()
	{
		GlobalEvents.OnPlayerStartingLevel -= Reset;
		EndlessModeManager.OnSubSceneLoaded -= HandleEventSubSceneLoaded;
		EndlessModeManager.OnSubSceneClean -= HandleEventSubSceneClean;
	}

	// Return the object to the state it was in before the level started.
	protected virtual void Reset()
	{
	}

	// The endless sub-scene this object belongs to has been (re)loaded and placed on top of the mountain.
	protected virtual void ResetFromSubsceneLoad()
	{
		// Back in play: whatever was tidied away or fell out of the level last time comes back.
		m_IsTidyUp = false;
		if (m_ObjectRoot != null && !m_ObjectRoot.activeSelf)
		{
			m_ObjectRoot.SetActive(true);
		}

		SetupForEndlessMode();
		Reset();
	}

	// The endless sub-scene this object belongs to is being left behind by the player.
	protected virtual void TidyUpOnSubSceneRemoved()
	{
	}

	// A Spawner has just produced this object (from its pool or as a new instance).
	protected virtual void SetupFromSpawned()
	{
		m_IsTidyUp = false;
		SetupForEndlessMode();
		Reset();
	}

	// Returns true if the current endless config doesn't allow this object, in which case it has disabled itself.
	protected virtual bool DisableInEndlessModeIfNotAllowed(EndlessBaseConfig endlessBaseConfig)
	{
		return false;
	}

	// Called by the Spawner that produced this object.
	public void InitialiseFromSpawner(string sceneName)
	{
		TargetScene = sceneName;
		m_SpawnedBySpawner = true;
		SetupFromSpawned();
	}

	private void SetupForEndlessMode()
	{
		m_ObjectRoot = gameObject;
		m_ActiveInEndlessMode = !DisableInEndlessModeIfNotAllowed(EndlessModeManager.instance.GetCurrentEndlessBaseConfig());
	}

	private void HandleEventSubSceneLoaded(string sceneName)
	{
		// Spawned objects are set up again by their spawner, not by the sub-scene they were last spawned in.
		if (!m_SpawnedBySpawner && sceneName == TargetScene)
		{
			ResetFromSubsceneLoad();
		}
	}

	private void HandleEventSubSceneClean(string sceneName)
	{
		// Objects already tidied away, back in a pool or switched off have nothing left to tidy.
		if (sceneName == TargetScene && !m_IsTidyUp && gameObject.activeInHierarchy)
		{
			TidyUpOnSubSceneRemoved();
		}
	}
}
