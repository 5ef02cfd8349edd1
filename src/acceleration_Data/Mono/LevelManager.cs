/*
 * Runs one level's lifecycle as a per-scene singleton whose GameState field drives a fixed order
 * of phases. When the scene loads, a coroutine waits for game data, loads the level config, warms
 * particle pools, waits for endless subscenes and an optional tap-to-start, and then either plays
 * the intro or goes straight to the ready-to-start phase. That phase shows a menu and waits for
 * StartedClimbingMountain before it resumes the timer and enters Normal. Kill events start a
 * timed, slowed death sequence that ends on the fail menu. Restart and resurrection reset time
 * scale and objects, then rerun the ready-to-start phase, while static events pass level and
 * player news to listeners.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;

/// <summary>
/// The first Awake claims the static instance, later copies destroy their GameObject, and OnDestroy
/// clears the instance only if it still points at this object.
/// </summary>
public class LevelManager : MonoBehaviour
{
	// Singleton instance:
	private static LevelManager _instance = null;
	/// <summary>
	/// Null before the first Awake and after the owner is destroyed, which is why the static
	/// helpers below check it.
	/// </summary>
	public static LevelManager instance { get { return _instance; } }

	// Member variables:

	// Game state tracking:
	public GameState m_GameState { get; private set;}

	// Player tracking:
	public PlayerController m_Player { get; private set; }

	// Time tracking:
	private float m_CurrentTimeScale = 1.0f;
	/// <summary>
	/// Physics step at time scale 1. With smoothing on, SetTimeScale multiplies it by the scale,
	/// e.g. 0.65 gives 1/60 × 0.65 ≈ 0.0108 s.
	/// </summary>
	private float m_DefaultFixedDeltaTime = 1.0f / 60.0f;
	/// <summary>
	/// Kept apart from m_CurrentTimeScale, so unpausing restores the last scale set rather than 1.
	/// </summary>
	private bool m_GamePaused;
	/// <summary>
	/// Scaled Time.time when the death sequence began, used both for its length and for its
	/// non-skippable window.
	/// </summary>
	private float m_TimeStartedLastDeathSequence;
	/// <summary>
	/// Set by SkipDeathSequence and cleared by CR_DeathSequence once it ends, so a skip affects
	/// only one sequence.
	/// </summary>
	private bool m_SkipDeathSequence;
	/// <summary>
	/// Scaled Time.time when the tap-to-start wait began, which SkipWaitBeforeStartSequence
	/// measures its window against.
	/// </summary>
	private float m_TimeStartedLastWaitBeforeStartSequence;
	private bool m_SkipWaitBeforeStartSequence;

	/// <summary>
	/// Set by the EndlessModeManager event, and in endless mode CR_RunStartSequence will not
	/// continue until it is true.
	/// </summary>
	private bool m_EndlessModeInitialSubscenesLoaded;

	// Key gameplay resources (shared stuff):
	[SerializeField]
	private float m_TimeTakenForDeathSequence = 7.0f;
	/// <summary>
	/// With the large start default below, the tap-to-start wait ends in practice only through
	/// SkipWaitBeforeStartSequence, because 999999 s is about 11.6 days.
	/// </summary>
	[SerializeField]
	private float m_TimeTakenForStartSequence = 999999.0f;
	/// <summary>
	/// A skip pressed inside this window is dropped, not queued. For example, at 0.3 s into a death
	/// sequence with 0.5 here nothing happens.
	/// </summary>
	[SerializeField]
	private float m_TimeDeathSequenceIsNotSkippableFor = 0.5f;
	[SerializeField]
	private float m_TimeWaitBeforeStartSequenceIsNotSkippableFor = 0.5f;
	/// <summary>
	/// When false, the intro starts as soon as loading finishes, with no wait for a tap.
	/// </summary>
	[SerializeField]
	private bool m_TapToStartIntroSequence = true;
	/// <summary>
	/// When true, fixedDeltaTime scales with the time scale, so physics takes the same number of
	/// steps per scaled second.
	/// </summary>
	[SerializeField]
	private bool m_UseSlowMotionSmoothing = true;

	[UnityEngine.HideInInspector]
	public int m_NumRecoveriesOfferedThisLevel;

	[SerializeField]
	private HelicopterDisplay m_PrefabHelicopter;
	/// <summary>
	/// Created lazily by the Helicopter property.
	/// </summary>
	private HelicopterDisplay m_helicopter;
	[SerializeField]
	private Transform m_HelicopterPosition;
	public Transform m_CameraInitialPlayerFocusPos;

	/// <summary>
	/// Used as the time scale during the death sequence. A value of zero or below turns off both
	/// the slow motion and the restore that follows it.
	/// </summary>
	public float m_DeathSequenceSlowMotionFactor = 0.65f;

	/// <summary>
	/// Applied in Awake, on every level reset and after the death sequence through
	/// ReturnToDefaultTimeScale.
	/// </summary>
	[SerializeField]
	private float m_DefaultTimeScale = 1.0f;

    public float m_MassAboveWhichObjectConsideredHeavy = 200;
    public float m_MassAboveWhichPlayHeavyImpactSounds = 8000;
    public float m_MassAboveWhichCollapserUseLargeAnim = 10000;
    public float m_MassOfANormalObject = 100;
	public bool m_DebugKeyCommandsAllowed = true;

	/// <summary>
	/// These are plain layer indices from 0 to 31, unlike the LayerMask fields below, which are
	/// bitmasks.
	/// </summary>
	public int m_LayerIgnoredFromGrappleRaycasts = 9;
	public int m_LayerUngrappleableSurface = 10;
	public int m_LayerSurfaceHardIce = 11;
    public int m_LayerForStalactiteShatterFragments = 12;
    public int m_LayerForCollapsingPanelShatterFragments = 15;

	public LayerMask m_LayersToIgnoreFromGrappleRaycasts;
	public LayerMask m_LayersToIgnoreFromExplosionBlockingRaycast;
	public LayerMask m_LayersToIgnoreFromCatAttackRaycast;

	public AnimationCurve m_CollapsingPanelCollapseSpeedOverSizeFactor;

	public float m_LavaPatchHeatTransferRate = 350;

	public float m_XTeleportOffsetForObjectsFallenOutOfLevel = 1000.0f;

	public float m_MinTimeBetweenSurfaceImpactSounds = 0.3f;

	public int m_SecondsToAllowPressRecoveryButton = 5;

    public float m_DistanceFromEndUnderWhichShowEncouragementMessage = 50;

    public float m_MinTimeBetweenAvalancheCollisionsOnObjects = 0.2f;

    [SerializeField]
    private IntroSequence m_IntroSequence;

    [SerializeField]
    private bool m_DebugIgnoreHazards;
    [SerializeField]
    private bool m_DebugIgnoreCrashes;
    [SerializeField]
    private bool m_DebugIgnoreCollapsingObjects;
    [SerializeField]
    private bool m_DebugIgnoreAnimals;
    [SerializeField]
    private bool m_DebugIgnoreExplosions;
    [SerializeField]
	private bool m_DebugIgnoreLava;

	/// <summary>
	/// The level clock. It is paused during the start waits, the death sequence and after the end
	/// marker, and resumed only in CR_ReadyToStart.
	/// </summary>
	[SerializeField]
	private GameTimer m_GameTimer;

	/// <summary>
	/// The last cause received. CR_DeathSequence reads it to skip slow motion for SOS.
	/// </summary>
	public CauseOfDeath m_CauseOfDeath;

	public bool m_DebugPreventEscapeFromCats = false;

    public float m_TimeBeforeCollapsingPanelStartsToFallAtMaxSize = 5;
    public float m_CollapsingPanelApproxMaxSizeForDefaultFallTime = 400;
    public float m_CollapsingPanelSizeAboveWhichWePlayBigCollapseSound = 70;

	// Resources:
	public ParticleSystem m_Prefab_CollapserRubbleParticles;
	public ParticleSystem m_Prefab_IceCollapserRubbleParticles;
	public ParticleSystem m_Prefab_CollapsingPanelRubbleParticles;
	public ParticleSystem m_Prefab_CollapsingPanelCrackAppearingParticles;

	public Pickup m_Prefab_PickupItem;

	// Game mode properties:
	public GameMode m_GameMode { get; private set; }

    // Level properties:
    private LevelData m_currentLevelData;
    public LevelConfigItem m_LevelConfig {get;set;}
    /// <summary>
    /// Falls back to Normal until CR_RunStartSequence has loaded a config.
    /// </summary>
    public LevelType m_LevelType {
        get {
            if (m_LevelConfig != null) {
                return m_LevelConfig.leveltype;
            } else {
                return LevelType.Normal;
            }
        }
    }
    public float m_TimeFirstFiredGrappleOntoMountain { get; private set; }
    public float m_TimeLastUsedRecovery { get; private set; }
    /// <summary>
    /// True after a resurrection and false after an ordinary restart. While true, CR_ReadyToStart
    /// skips gadget selection.
    /// </summary>
    public bool m_RecoveryUsedLastTimePlayerReset { get; private set; }
    public int m_PlayerNumCollisionImpacts { get; private set; }
    public int m_NumRecoveriesTakenThisLevel { get; private set; }
    public bool m_StartedClimbingMountain { get; private set; }

    /// <summary>
    /// 标志位，判断是否已经跑过resurrected 功能，用于广告结束回调，在程序重启game manager的时候会丢失
    /// </summary>
    public bool m_didAdResurrected { get; set; }

    /// <summary>
    /// Helicopter 类型显示
    /// </summary>
    public HelicopterDisplay Helicopter
    {
        get
        {
            if (m_helicopter == null)
            {
                // Unity's overloaded null check also treats a destroyed helicopter as null, so
                // this creates a new child of m_HelicopterPosition after destruction as well as on
                // first access.
                m_helicopter = Instantiate(m_PrefabHelicopter, m_HelicopterPosition);
            }
            return m_helicopter;
        }
    }

    // Level properties static helper methods
    public static string CurrentLevelId {
        // Returns an empty string when there is no manager or the config has not loaded yet.
        get {
            if (instance != null && instance.m_LevelConfig != null) {
                return instance.m_LevelConfig.id;
            } else {
                return string.Empty;
            }
        }
    }

    public static LevelData CurrentLevelData {
        get {
            if (instance != null) {
                return instance.m_currentLevelData;
            } else {
                return null;
            }
        }
    }

    public static int CurrentBestClimbMaxHeight {
        get {
            // Reads 0 when no level data is loaded.
            if (CurrentLevelData != null) {
                return CurrentLevelData.m_BestClimbMeters;
            } else {
                return 0;
            }
        }
        // Assignments are dropped silently when no level data is loaded.
        set {
            if (CurrentLevelData != null) {
                CurrentLevelData.m_BestClimbMeters = value;
            }
        }
    }

    void Awake()
	{
		{
			// BEGIN Singleton:
			if (_instance == null)
			{
				// If no instance of this singleton class exists, make this object the instance:
				_instance = this;
			}
			else if (_instance != this)
			{
				// If an instance of this singleton class does exist, but it isn't this one, destroy this object:
				Destroy(gameObject);
			}
		}

        // Destroy is deferred to the end of the frame, so a duplicate still runs the rest of this
        // Awake, including the time-scale and counter resets.
        Util.WarnIfObjectNull(() => m_CameraInitialPlayerFocusPos);
		Util.WarnIfObjectNull(() => instance.m_Prefab_CollapserRubbleParticles);

		// The game mode depends only on whether an EndlessModeManager exists when Awake runs.
		EndlessModeManager endlessModeManager = FindObjectOfType<EndlessModeManager>();
		if (endlessModeManager != null)
		{
			m_GameMode = GameMode.Endless;	
		}
		else
		{
			m_GameMode = GameMode.Normal;
		}

		ShatterableFregmentFactory.BuildIndex = 0;

		// Sets both Time.timeScale and fixedDeltaTime, so a level never inherits slow motion or a
		// pause from an earlier scene.
		ReturnToDefaultTimeScale();

		m_RecoveryUsedLastTimePlayerReset = false;
		m_TimeLastUsedRecovery = 0.0f;
		m_NumRecoveriesTakenThisLevel = 0;
		m_NumRecoveriesOfferedThisLevel = 0;

        m_StartedClimbingMountain = false;

        m_didAdResurrected = false;
    }
    /// <summary>
    /// The backing fields are static, so listeners can subscribe before any manager exists and keep
    /// their subscription across scenes.
    /// </summary>
    private static event LevelManagerAction _OnLevelLoaded;
    private static event LevelManagerAction _OnStartSequenceFinished;

	/// <summary>
	/// Every subscription made here has a matching removal in OnDestroy, so the static events never
	/// keep calling a destroyed manager.
	/// </summary>
	void Start()
	{
		// Register for events:
		PlayerController.OnPlayerKilled += HandleEventOnPlayerKilled;
		PlayerController.OnPlayerInjuryCollision += HandleEventOnPlayerInjuryCollision;

		IntroSequence.OnFinishedIntroSequence += HandleEventFinishedIntroSequence;

        LevelEnd.OnConnectedToEndMarker += HandleEventConnectedToEndMarker;
        LevelEnd.OnReachingEndMarker += HandleEventReachedEndMarker;

		EndlessModeManager.OnInitialSubscenesFinishedLoading += HandleEventInitialSubscenesFinishedLoading;

        GlobalEvents.OnSubMenuShown += OnSubMenuShown;
        GlobalEvents.OnSceneLoaded += OnSceneLoaded;

        // m_Player stays null until Start has run.
        this.m_Player = FindObjectOfType<PlayerController>();
		Util.WarnIfObjectNull(() => m_Player);

        Debug.Log("=========================CR_ReadyToStart===================");
	}

    private void OnSceneLoaded() {
        // StartCoroutine with a string finds the method by name at runtime, so renaming
        // CR_RunStartSequence would break this without any compile error.
        StartCoroutine("CR_RunStartSequence");
    }

    void OnDestroy()
    {
		// A duplicate destroyed in Awake must not clear the live singleton.
		if (_instance == this)
		{
			_instance = null;
		}

		// A duplicate never subscribed, but removing a handler that is not present is a no-op in
		// C#.
		PlayerController.OnPlayerKilled -= HandleEventOnPlayerKilled;
		PlayerController.OnPlayerInjuryCollision -= HandleEventOnPlayerInjuryCollision;

        LevelEnd.OnConnectedToEndMarker -= HandleEventConnectedToEndMarker;

        LevelEnd.OnReachingEndMarker -= HandleEventReachedEndMarker;

        IntroSequence.OnFinishedIntroSequence -= HandleEventFinishedIntroSequence;

		EndlessModeManager.OnInitialSubscenesFinishedLoading -= HandleEventInitialSubscenesFinishedLoading;

        GlobalEvents.OnSubMenuShown -= OnSubMenuShown;
        GlobalEvents.OnSceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Custom accessors expose subscription only. Raising the event stays inside this class through
    /// SendEventLevelLoaded.
    /// </summary>
    public static event LevelManagerAction OnLevelLoaded
    {
        add
        {
            _OnLevelLoaded += value;
        }
        remove
        {
           _OnLevelLoaded -= value;
        }
    }

    public static event LevelManagerAction OnStartSequenceFinished
    {
        add
        {
            _OnStartSequenceFinished += value;
        }
        remove
        {
            _OnStartSequenceFinished -= value;
        }
    }

    void Update()
	{
	}

    string m_UserTime;
    public string GetUserTime() { return m_UserTime; }
    public void SetUserTime(string time) { m_UserTime = time; }

    /// <summary>
    /// Elapsed level time comes from m_GameTimer, not Time.time.
    /// </summary>
    public float GetTimeBeenPlayingLevel()
	{
		return m_GameTimer.GetTime();
	}

	public float GetTimeSinceLastRecovery()
	{
		// m_TimeLastUsedRecovery is 0 until the first resurrection, so before one this equals the
		// whole time on the clock.
		return m_GameTimer.GetTime() - m_TimeLastUsedRecovery;
	}

	/// <summary>
	/// Stop, Begin and Pause restart the clock at zero and hold it. CR_ReadyToStart resumes it once
	/// climbing starts.
	/// </summary>
	public void ReStartLevel()
	{
		//Less weird to do this here
		m_GameTimer.Stop();
		m_GameTimer.Begin();
		m_GameTimer.Pause();

		// Endless mode reloads the whole scene, so a new manager runs Awake and Start. Normal mode
		// resets counters and gadgets in place.
		if (m_GameMode == GameMode.Endless)
		{
			string currentLevelKey = Util.GetCurrentSceneNameKey();

			UIRoot.LoadNewScene(currentLevelKey, true);
		}
		else
		{
			m_PlayerNumCollisionImpacts = 0;
			m_RecoveryUsedLastTimePlayerReset = false;

            m_didAdResurrected = false;

            P_GadgetManager.Instance.CleanAllGadgets(false);

			ResetLevelState();
		}
	}

	/// <summary>
	/// Order matters: the counters are set first, then the starting event fires, then the level
	/// resets, then the resurrected event fires. The clock is not restarted, so the recovery time
	/// is stored on the running game clock.
	/// </summary>
	public void ReStartLevelFromResurrection()
	{
		m_NumRecoveriesTakenThisLevel++;
		m_RecoveryUsedLastTimePlayerReset = true;
		m_TimeLastUsedRecovery = m_GameTimer.GetTime();
		SendEventResurrectSequenceStarting();
		ResetLevelState();
		SendEventPlayerResurrected();
	}

	/// <summary>
	/// This path skips the load and intro steps and goes straight to the ready-to-start phase in
	/// LevelStartSequence state.
	/// </summary>
	private void ResetLevelState()
	{
        ReturnToDefaultTimeScale();
		ResetAllObjects();
		m_GameState = GameState.LevelStartSequence;
		StartCoroutine("CR_ReadyToStart");
	}

	private void ResetAllObjects()
	{
		// Objects reset by listening to this global event rather than being called directly.
		GlobalEvents.OnPlayerStartingLevel();
	}

    /// <summary>
    /// 解锁关卡元素
    /// </summary>
    /// <param name="config"></param>
    private void CheckLevelElementsUnlocked(LevelConfigItem config)
    {
        // A null config unlocks nothing. Otherwise each element type listed in the config is
        // unlocked in the game data.
        if (config != null) {
            foreach (LevelElementType item in config.ExistedElements)
            {
                P_GameManager.instance.m_GameData.UnlockElement(item);
            }
        }
        
    }

    IEnumerator CR_RunStartSequence()
    {
        // Polls once per frame until the game manager reports its data is ready.
        while (!P_GameManager.instance.m_GameDataInitialised) { yield return null; }

        // The config can still be null here, and later code checks for that before using it.
        m_LevelConfig = Global.LevelConfig.GetLevelById(Util.GetCurrentSceneId());
        m_currentLevelData = P_GameManager.GetLevelData(CurrentLevelId);

		PickupAssetManager.Setup(this.gameObject);

        m_GameState = GameState.LevelWaitBeforeStartSequence;

		if (m_GameMode != GameMode.Endless)
		{    		
			CheckLevelElementsUnlocked(m_LevelConfig);
		}

		// Begin then Pause leaves the clock at zero and stopped during the waits below.
		m_GameTimer.Begin();
		m_GameTimer.Pause();

		// Both timed waits below compare against Time.time, which does not advance at time scale
		// 0, so a paused game would stall them.
		if (IsGamePaused())
		{
			Debug.Log("Game paused on starting level, unpausing it");
			SetPauseState(false);
		}

        yield return new WaitForEndOfFrame();

        // reset 最后游湖的关卡
        P_GameManager.instance.m_GameData.m_LastPlayedLevelId = Util.GetCurrentSceneId();

		// Each pool is filled on its own frame, which spreads the setup cost over four frames.
		PoolManager.InitPool(m_Prefab_CollapserRubbleParticles, 3, 3);
		yield return null;

		PoolManager.InitPool(m_Prefab_CollapsingPanelCrackAppearingParticles, 3, 3);
		yield return null;

		PoolManager.InitPool(m_Prefab_CollapsingPanelRubbleParticles, 3, 3);
		yield return null;

		PoolManager.InitPool(m_Prefab_IceCollapserRubbleParticles, 3, 3);
		yield return null;

		// Listeners hear LevelLoaded only after the pools exist, and the object reset follows it.
		SendEventLevelLoaded();
		ResetAllObjects();

		if (m_GameMode == GameMode.Endless)
		{
			// Block this co-routine until the endless initial step is complete:
			while (!m_EndlessModeInitialSubscenesLoaded)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		if (m_IntroSequence != null)
		{
			if (m_TapToStartIntroSequence)
			{
				m_TimeStartedLastWaitBeforeStartSequence = Time.time;
				
				// Ends on a skip or when the scaled wait runs out.
				while (!m_SkipWaitBeforeStartSequence && Time.time - m_TimeStartedLastWaitBeforeStartSequence < m_TimeTakenForStartSequence) 
				{
					yield return new WaitForEndOfFrame();
				}				
				
				// Cleared so the next wait is not skipped at once.
				m_SkipWaitBeforeStartSequence = false;
			}
			
			m_GameState = GameState.LevelStartSequence;
			// When the intro finishes, its event leads to HandleEventFinishedIntroSequence and
			// then to CR_ReadyToStart.
			m_IntroSequence.StartSequence();
		}
		else 
		{
			// Otherwise pretend this sequence has completed:
			SendEventStartSequenceFinished();
			FinishStartSequence();
		}
	}

	private void FinishStartSequence()
	{
		StartCoroutine("CR_ReadyToStart");
	}

	public void EndlessHelp()
	{
		if (m_IntroSequence != null)
		{
			m_IntroSequence.StartEndlessHelpSequence();
		}
	}

	IEnumerator CR_ReadyToStart()
	{
		// Gadgets are shown when there is no tutorial or its slot is unlocked, and hidden for
		// endless-type levels unless the debug switch is on. Editor test mode forces them on, so a
		// resurrection in a normal level shows UIGameStart.
		bool showGadgets = TutorialManager.Instance == null || TutorialManager.Instance.IsGadgetSlotUnlock();
		if (m_LevelConfig != null && m_LevelConfig.leveltype == LevelType.Endless && !DebugMenu.GetDebugSwitch(DebugKey.EndlessGadgets))
		{
			showGadgets = false;
		}

        if (m_RecoveryUsedLastTimePlayerReset) 
		{
			showGadgets = false;
		}

		if (showGadgets || P_GameManager.instance.m_RunningInEditorTestMode)
		{
			UIRoot.ShowSubMenu<UIChooseGadgetsScreen>(null, false);
		}
		else
		{
			UIRoot.ShowSubMenu<UIGameStart>(null, false);
		}

		//As soon as you start climbing, we can progress
		m_StartedClimbingMountain = false;
		while (!m_StartedClimbingMountain)
		{
			yield return new WaitForEndOfFrame();
		}

		// Records scene time, not game-clock time.
		m_TimeFirstFiredGrappleOntoMountain = Time.time;
		m_GameTimer.Resume();
		m_GameState = GameState.Normal;
		GlobalEvents.OnStartedClimbingMountain();

        P_AnalyticsManager.TDLevelBegin(m_currentLevelData);
	}

	public void SkipWaitBeforeStartSequence()
	{
		// Only the tap-to-start wait accepts this skip, and calls in any other state just log a
		// warning.
		if (m_GameState != GameState.LevelWaitBeforeStartSequence)
		{
			Debug.LogWarning("Trying to skip start sequence but we're not actually running it, game state is " + m_GameState + ", doing nothing");
			return;
		}
		
		if (Time.time - m_TimeStartedLastWaitBeforeStartSequence > m_TimeWaitBeforeStartSequenceIsNotSkippableFor)
		{
			m_SkipWaitBeforeStartSequence = true;
		}
	}

	/// <summary>
	/// Starts on every kill event. Apart from SOS, time slows, and the wait runs in scaled seconds:
	/// 7 s at 0.65 lasts about 10.8 real seconds.
	/// </summary>
	IEnumerator CR_DeathSequence()
	{
		m_GameTimer.Pause();
		Debug.Log("Started Death sequence at " + Time.time.ToString("F2"));

		if(m_CauseOfDeath != CauseOfDeath.SOS)
        {
            if (m_DeathSequenceSlowMotionFactor > 0)
            {
                SetTimeScale(m_DeathSequenceSlowMotionFactor);
            }
        }	

		m_TimeStartedLastDeathSequence = Time.time;

		while (!m_SkipDeathSequence && Time.time - m_TimeStartedLastDeathSequence < m_TimeTakenForDeathSequence) 
		{
			yield return new WaitForEndOfFrame();
		}

		m_SkipDeathSequence = false;

        // This restore runs after SOS too, and there it just reapplies the default.
        if (m_DeathSequenceSlowMotionFactor > 0)
        {
            ReturnToDefaultTimeScale();
        }
        UIRoot.ShowSubMenu<FailMenu>(null, false);
	}

	public void SkipDeathSequence()
	{
		if (m_GameState != GameState.DeathSequence)
		{
			Debug.LogWarning("Trying to skip death sequence but we're not actually running it, game state is " + m_GameState + ", doing nothing");
			return;
		}

		// Only works after the non-skippable window. Because the state check comes first, a kill
		// that arrives outside Normal gives a death sequence that cannot be skipped.
		if (Time.time - m_TimeStartedLastDeathSequence > m_TimeDeathSequenceIsNotSkippableFor)
		{
			m_SkipDeathSequence = true;
		}
	}


	public void StartedClimbingMountain()
	{
		m_StartedClimbingMountain = true;
	}

	/// <summary>
	/// Stores the scale, so an unpause can bring it back. With smoothing off, fixedDeltaTime is
	/// left as it was.
	/// </summary>
	public void SetTimeScale(float newTimeScale)
	{
		m_CurrentTimeScale = newTimeScale;
		Time.timeScale = newTimeScale;

		if(m_UseSlowMotionSmoothing)
		{
			Time.fixedDeltaTime = m_DefaultFixedDeltaTime * newTimeScale;
		}
	}

	public float GetTimeScale()
	{
		return m_CurrentTimeScale;
	}

	public void ReturnToDefaultTimeScale()
	{
        SetTimeScale(m_DefaultTimeScale);
	}

	/// <summary>
	/// Pausing writes Time.timeScale directly and leaves m_CurrentTimeScale alone. Unpausing during
	/// the death sequence therefore returns to 0.65, not 1.
	/// </summary>
	public void SetPauseState(bool pauseState)
	{
		if(pauseState)
		{
			// pause game
			Time.timeScale = 0f;
			m_GamePaused = true;
		}
		else
		{
			// return to running state
			SetTimeScale(m_CurrentTimeScale);
			m_GamePaused = false;
		}
        // Fires on every call, even when the pause state does not change.
        GlobalEvents.OnLevelPause(m_GamePaused);
    }

	public void TogglePauseState()
	{
		if (m_GamePaused)
		{
			SetPauseState(false);
		}
		else
		{
			SetPauseState(true);
		}
	}

	public bool IsGamePaused()
	{
		return m_GamePaused;
	}

	/// <summary>
	/// Adds up the collected members of unlocked Normal levels.
	/// </summary>
	public int GetCollectMemberInAllLevel(){
		int Tmember = 0;
		List<LevelData> unlockLevels = P_GameManager.instance.m_GameData.GetUnlockedLevels();
		for (int i = 0; i < unlockLevels.Count; i++)
			if(unlockLevels[i].Config().leveltype == LevelType.Normal)
				Tmember += unlockLevels[i].GetCollectedMembers().Count;

		return Tmember;
	}

	/// <summary>
	/// Uses the same collected-members count, but only for unlocked Bonus and Endless levels.
	/// </summary>
	public int GetCollectGoodsInAllLevel(){
		int Tgoods = 0;
		List<LevelData> unlockLevels = P_GameManager.instance.m_GameData.GetUnlockedLevels();
		for (int i = 0; i < unlockLevels.Count; i++)
			if(unlockLevels[i].Config().leveltype == LevelType.Bonus || unlockLevels[i].Config().leveltype == LevelType.Endless)
				Tgoods += unlockLevels[i].GetCollectedMembers().Count;

		return Tgoods;
	}

    #region  event handler
    /// <summary>
    /// Only showing UIGameStart moves either start state to ReadyToStart. Other menus, including
    /// gadget selection, leave the state unchanged.
    /// </summary>
    private void OnSubMenuShown(UIGroupSubMenu obj)
    {
        switch (m_GameState)
        {
            case GameState.LevelWaitBeforeStartSequence:
            case GameState.LevelStartSequence:
                if (obj is UIGameStart) {
                    m_GameState = GameState.ReadyToStart;
                }
                break;
        }
    }

    private void HandleEventChallengeFailed(float maxDistClimbed)
    {
        HandleEventOnPlayerKilled(CauseOfDeath.ChallengeFailed, maxDistClimbed);
    }

    /// <summary>
    /// The failure count, analytics and death coroutine run whatever the state. Only the forwarding
    /// of the kill depends on state.
    /// </summary>
    private void HandleEventOnPlayerKilled(CauseOfDeath causeOfDeath, float maxDistReached)
    {
        if (CurrentLevelData != null) {
            CurrentLevelData.m_NumTimesFailed++;
        }

        m_CauseOfDeath = causeOfDeath;

		AnalyticsEvent_PlayerKilled(causeOfDeath, maxDistReached);

		StartCoroutine("CR_DeathSequence");

		if (m_GameMode == GameMode.Endless) {
			if(P_AdManager.instance.NeedToShowInterstitialAd())
				P_AdManager.instance.PrepareInterstitialAd();
		} else {
			SoundManager.Instance.PlayEvent(SFXLib.FX.LevelFailed, this.transform, 0f);
		}

		// Special case handling if either the level challenge was lost, or if the player hit the end marker but then failed the challenge in middle of sucking down rope in:
		if(m_GameState == GameState.SuckToEndMarkerSequence &&
		   causeOfDeath == CauseOfDeath.ChallengeFailed) // this happens if the player fails to hit the end marker with several jumps left in the spare rope, because the internal challenge timer expires while sucking down the rope to the end)
		{
			// No longer need to try to kill the player because they're already dead on the ground
			SendEventPlayerKilled(causeOfDeath);
		}

		// Only a kill in Normal enters DeathSequence, so a second kill during the sequence is not
		// forwarded again.
		if (m_GameState == GameState.Normal)
		{
			m_GameState = GameState.DeathSequence;

			Debug.Log("Killed! Cause of death: " + causeOfDeath);

			// Each cause is forwarded unless its debug ignore flag is set. OutOfLevelBounds,
			// ChallengeFailed and SOS are always forwarded, and SelfExploded only logs a warning.
			switch(causeOfDeath)
			{
			case CauseOfDeath.HitSurfaceHard:
				if(!m_DebugIgnoreCrashes)
				{
					SendEventPlayerKilled(causeOfDeath);
				}
				break;
			case CauseOfDeath.HitSurfaceHardWhenDazed:
				if(!m_DebugIgnoreCrashes)
				{
					SendEventPlayerKilled(causeOfDeath);
				}
				break;
			case CauseOfDeath.DeathZone:
				if(!m_DebugIgnoreHazards)
				{
					SendEventPlayerKilled(causeOfDeath);
				}				
				break;
			case CauseOfDeath.Crushed:
				if(!m_DebugIgnoreCollapsingObjects)
				{
					SendEventPlayerKilled(causeOfDeath);
				}
				break;
			case CauseOfDeath.HitHardByObject:
				if(!m_DebugIgnoreCollapsingObjects)
				{
					SendEventPlayerKilled(causeOfDeath);
				}
				break;
			case CauseOfDeath.Avalanche:
				if(!m_DebugIgnoreHazards)
				{
					SendEventPlayerKilled(causeOfDeath);
				}				
				break;
			case CauseOfDeath.Exploded:
				if(!m_DebugIgnoreExplosions)
				{
					SendEventPlayerKilled(causeOfDeath);
				}				
				break;			
			case CauseOfDeath.PouncedOnByCat:
				if(!m_DebugIgnoreAnimals)
				{
					SendEventPlayerKilled(causeOfDeath);
				}
				break;
			case CauseOfDeath.KilledByCatHangingOn:
				if(!m_DebugIgnoreAnimals)
				{
					SendEventPlayerKilled(causeOfDeath);
				}
				break;
			case CauseOfDeath.SelfExploded:
				Debug.LogWarning("Something weird going on - player cannot self explode!");
				break;
			case CauseOfDeath.OutOfLevelBounds:
				SendEventPlayerKilled(causeOfDeath);
				break;
			case CauseOfDeath.ExceededMaxTemperature:
				if(!m_DebugIgnoreLava)
				{
					SendEventPlayerKilled(causeOfDeath);
				}				
				break;
			case CauseOfDeath.ChallengeFailed:
				SendEventPlayerKilled(causeOfDeath);
				break;
            case CauseOfDeath.SOS:
                SendEventPlayerKilled(causeOfDeath);
                break;
            default:
				Debug.LogWarning("Cause of death not handled: " + causeOfDeath);
				break;
			}
		}
	}

    private void AnalyticsEvent_PlayerKilled(CauseOfDeath causeOfDeath, float maxDistClimbed)
    {
        // The failure analytics event is sent in both modes whenever a config is loaded. The
        // detailed event goes out only outside endless mode, when the game data holds the level.
        if (m_LevelConfig != null)
            P_AnalyticsManager.TDLevelFailed(m_LevelConfig.code, causeOfDeath.ToString());

		if(m_GameMode == GameMode.Endless)
		{
			//Do nothing
		}
		else
		{
			string levelId = Util.GetCurrentSceneId();
			LevelData currentLevel = P_GameManager.instance.m_GameData.GetLevelData(levelId);
			if (currentLevel != null)
			{
                P_AnalyticsManager.instance.LevelEvent("PlayerKilledNormal", new Dictionary<string, object>()
                {
                    { "LastPointGrappleConnected", P_GameManager.instance.m_LastPlaceConnectedGrappleTo },
                    { "MaxDistClimbedThisAttempt", maxDistClimbed },
                    { "CauseOfDeath", causeOfDeath },
                    { "TimeSinceLoadedLevel", P_GameManager.instance.GetTimeSinceLoadedLastGameLevel() }
                }, currentLevel);
			}
			else
			{
				Debug.LogError("Cannot log player killed analytics event, level data does not exist for level: " + levelId);
			}
		}
    }

	private void HandleEventOnPlayerInjuryCollision(float collisionEnergy)
	{
		// Counts impacts for the whole attempt. ReStartLevel resets the count in normal mode only.
		m_PlayerNumCollisionImpacts++;
		SendEventPlayerInjuryCollision(collisionEnergy);
	}

	private void HandleEventAnimalHitPlayer(Vector2 sourceLocation, float power)
	{
		// Forwarded only during Normal play, and only when animals are not being ignored.
		if (m_GameState == GameState.Normal) 
		{
			if (!m_DebugIgnoreAnimals)
			{
				SendEventPlayerHitWithForce(sourceLocation, power);
			}    		
		}
	}

	private void HandleEventFinishedIntroSequence()
	{
		PlayerPutIntoPosition();
	}

	private void PlayerPutIntoPosition()
	{
		// Shows the start menu before listeners hear that the start sequence finished.
		FinishStartSequence();
		SendEventStartSequenceFinished();
	}

	private void HandleEventConnectedToEndMarker(Vector3 target)
	{
		// Leaving Normal here means HandleEventOnPlayerKilled no longer takes its switch, apart
		// from the ChallengeFailed special case.
		if(m_GameState == GameState.Normal)
		{
			m_GameState = GameState.SuckToEndMarkerSequence;
		}
	}

	private void HandleEventReachedEndMarker(Vector3 levelEndMarkerPos)
	{
		// The end state can be entered from Normal or from the rope-suck state. The analytics call
		// and the clock pause below run in any state.
		if(m_GameState == GameState.Normal || 
		   m_GameState == GameState.SuckToEndMarkerSequence) // We can enter this state where the player still sucks down rope with no spare length
		{
			m_GameState = GameState.LevelEndSequence;
		}

        if (m_LevelConfig != null)
            P_AnalyticsManager.TDLevelCompleted(m_LevelConfig.code);
        m_GameTimer.Pause();

    }

    private void HandleEventInitialSubscenesFinishedLoading()
    {
		m_EndlessModeInitialSubscenesLoaded = true;
    }

    #endregion
    #region event sender
    public static event LevelManagerPlayerCollisionAction OnPlayerInjuryCollision;
	public void SendEventPlayerInjuryCollision(float collisionEnergy)
	{
		// The null check guards against raising an event that has no subscribers.
		if (OnPlayerInjuryCollision != null)
		{
			OnPlayerInjuryCollision(collisionEnergy);
		}
	}

	public static event LevelManagerAction OnPlayerResurrecting;
	public void SendEventPlayerResurrected()
	{
		if (OnPlayerResurrecting != null)
		{
			OnPlayerResurrecting();
		}
	}

	public static event LevelManagerAction OnResurrectSequenceStarting;
	public void SendEventResurrectSequenceStarting()
	{
		if (OnResurrectSequenceStarting != null)
		{
			OnResurrectSequenceStarting();
		}
	}

	public void SendEventPlayerKilled(CauseOfDeath causeOfDeath)
	{
        // Kill notices go through GlobalEvents, not through an event on this class.
        GlobalEvents.OnPlayerKilled(causeOfDeath);
	}

	public static event LevelManagerPlayerHitWithForce OnPlayerHitWithForce;
	public void SendEventPlayerHitWithForce(Vector2 sourceLocation, float power)
	{
		if (OnPlayerHitWithForce != null)
		{
			OnPlayerHitWithForce(sourceLocation,power);
		}
	}

	public void SendEventLevelLoaded()
	{
		// Raised from CR_RunStartSequence after the pools are ready.
		if (_OnLevelLoaded != null)
		{
			_OnLevelLoaded();
		}
	}

	public void SendEventStartSequenceFinished()
	{
		// Raised once per intro or no-intro path, but not on restarts.
		if (_OnStartSequenceFinished != null)
		{
			_OnStartSequenceFinished();
		}
	}

	#endregion

	#region delegates
	/// <summary>
	/// These delegate types define the signatures of all the static events above.
	/// </summary>
	public delegate void LevelManagerAction();
	public delegate void LevelManagerPlayerCollisionAction(float collisionEnergy);
	public delegate void LevelManagerPlayerHitWithForce(Vector2 sourceLocation, float power);
	#endregion
}
