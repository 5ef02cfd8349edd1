/*
 * Decides whether rewarded and interstitial ads may be offered, plays them through an SDK manager
 * or a simulated path, and hands control back to the requester. Callers check the gating members,
 * then call AttemptToPlayAd with a callback. That method logs analytics, starts cooldown timers,
 * pauses the level, mutes audio, and saves the earlier pause state and volumes in fields. Each
 * finishing path runs CR_ReturnControlToFunctionThatRequestedAd, which records the finish time,
 * may wait on a fake ad or raise a warning, restores the saved state and then invokes the stored
 * callback. Level and menu events reset counters and trigger interstitials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class P_AdManager : MonoBehaviour
{
    /// <summary>
    /// Raised through OnFakeAdStarting; the float is the number of seconds the simulated ad screen
    /// should stay up.
    /// </summary>
    public delegate void AdManagerAction(float m_DebugWaitTimeForAdToComplete);

    public delegate void AdManagerMessageAction(string warningMessage);

    /// <summary>
    /// Callback given to AttemptToPlayAd or PlayInterstitial; it receives the final AdResult,
    /// including failure values such as FailedAdAlreadyPlaying.
    /// </summary>
    public delegate void DelOnAdFinished(AdResult result);

    /// <summary>
    /// Set by the first instance to run Awake; later instances destroy themselves.
    /// </summary>
    private static P_AdManager _instance;

    /// <summary>
    /// This field and the two volumes below are captured in AttemptToPlayAd before pausing and
    /// muting, and written back at the end of the return-control coroutine.
    /// </summary>
    private bool m_PauseStateBeforeAdAttempted;

    private float m_SoundVolBeforeAdAttempted;

    private float m_MusicVolBeforeAdAttempted;

    /// <summary>
    /// Chooses whether a watched ad also shows the fake ad wait; the mobile or PC flag is picked by
    /// m_GameRunningOnSupportedMobilePlatform.
    /// </summary>
    [SerializeField]
    private bool m_DebugForcePauseViaFakeAdScreenOnMobile = true;

    [SerializeField] private bool m_DebugForcePauseViaFakeAdScreenOnPc = true;

    /// <summary>
    /// Counted down in whole seconds, so a fractional value rounds up: 2.5 runs three one-second
    /// waits (2.5, 1.5, 0.5).
    /// </summary>
    [SerializeField] private float m_DebugWaitTimeForAdToCompleteMobile = 5f;

    [SerializeField] private float m_DebugWaitTimeForAdToCompleteOnPc = 2f;

    /// <summary>
    /// Seconds after m_TimeLastAdFinished during which WasLastAnotherResurrectionAdWatchedRecently
    /// reports true.
    /// </summary>
    [SerializeField] private float m_MinTimeToAllowNewResurrectionAd = 20f;

    /// <summary>
    /// With an ad finished at 100 seconds and this at 60, no coin ad is offered until Time.time
    /// reaches 160.
    /// </summary>
    [SerializeField] private float m_MinTimeToAllowNewEarnCoinsAd = 60f;

    [SerializeField]
    private float m_MinTimeBetweenInterAdsSecs = 180f;

    [SerializeField] private float m_NumMinutesLifeTimePlayTimeBeforeFirstInterAd = 15f;

    public int m_NumTimesToAllowResurrectEndlessMode = 1;

    public float m_DistBeyondWhichShouldShowRecoveryAdFromStart = 80f;

    public float m_DistBeyondWhichShouldShowRecoveryAdFromLastRecover = 40f;

    public float m_GameplayTimeAfterWhichAlwaysGiveRecoveryOption = 30f;

    /// <summary>
    /// Number of finished levels needed before an interstitial; replaced with
    /// LiveOpsManager.AdInterstitialRound on each level finish.
    /// </summary>
    public int m_NumPlayerLevelFinishedSet = 1;

    /// <summary>
    /// Guard against overlapping requests; set in AttemptToPlayAd and cleared when control returns,
    /// or at once for interstitials.
    /// </summary>
    private bool m_AttemptingToShowAd;

    /// <summary>
    /// Set by PrepareInterstitialAd or OnEnteringMainMenu and cleared by PreplayInterstitial;
    /// PlayInterstitial does nothing while it is false.
    /// </summary>
    private bool m_InterstitialAdReadyToBeShown;

    private bool m_AdFailedWarningMessageDismissed;

    private string m_IronSourceAppKey;

    /// <summary>
    /// Result handed to the return-control coroutine whenever ads are simulated.
    /// </summary>
    [SerializeField] private AdResult m_ResultOnAttemptingFakeAd;

    /// <summary>
    /// Levels finished since the last interstitial was played; PreplayInterstitial sets it back to
    /// zero.
    /// </summary>
    public int m_NumPlayerLevelFinished;

    /// <summary>
    /// Callback of the last accepted request; invoked once at the end of the return-control
    /// coroutine.
    /// </summary>
    private DelOnAdFinished m_Delegate_ReturnControlAfterAd;

    /// <summary>
    /// Replaced by LiveOpsManager.AdInterstitialDelay on every NeedToShowInterstitialAd call, so
    /// the initial value is never compared.
    /// </summary>
    private float m_MinTimeToShowInterstitialAfterVideo = 30f;

    /// <summary>
    /// Kept so the rewarded close handler reports analytics for the type that was requested.
    /// </summary>
    private AdType currentAdType;

    private static DelOnAdFinished s_OnAdFinishedCallback;

    public static P_AdManager instance => _instance;

    /// <summary>
    /// Set to true in Awake; true sends requests to the SDK manager, false runs simulated ads.
    /// </summary>
    public bool m_GameRunningOnSupportedMobilePlatform { get; private set; }

    public int m_NumResurrectAdsPlayedThisLevel { get; private set; }

    /// <summary>
    /// Time.time of the last Watched or Skipped result; 0 until then, which
    /// AllowOptionToWatchAdToGainCurrency treats as no ad yet.
    /// </summary>
    public float m_TimeLastAdFinished { get; private set; }

    /// <summary>
    /// A duplicate returns before DontDestroyOnLoad, so only the first instance is kept across
    /// scene loads.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
            _instance = this;
        else if (_instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        m_GameRunningOnSupportedMobilePlatform = true;
        Debug.Log("Game running on iphone or android, so setting m_GameRunningOnSupportedMobilePlatform to true");
    }

    /// <summary>
    /// Subscribes to static events; the matching unsubscriptions in OnDestroy stop those events
    /// from calling a destroyed instance.
    /// </summary>
    private void Start()
    {
        LevelManager.OnLevelLoaded += HandleEventGameLevelLoaded;
        UIWarningMessage.OnWarningMessageDismissed += HandleEventWarningMessageDismissed;
        GlobalEvents.OnLevelFinished += OnLevelFinished;
        GlobalEvents.OnEnteringMainMenu += OnEnteringMainMenu;

        // set to 0 so can watch at any time
        m_TimeLastAdFinished = 0.0f;

        if (!P_GameManager.instance.IsFullReleaseBuild())
        {
        }

        Debug.Log("Result on attempting fake ad will be: " + m_ResultOnAttemptingFakeAd);
    }

    private void OnDestroy()
    {
        LevelManager.OnLevelLoaded -= HandleEventGameLevelLoaded;
        UIWarningMessage.OnWarningMessageDismissed -= HandleEventWarningMessageDismissed;
        GlobalEvents.OnLevelFinished -= OnLevelFinished;
        GlobalEvents.OnEnteringMainMenu -= OnEnteringMainMenu;
    }

    /// <summary>
    /// Only the move to the background is reported to analytics; resuming is just logged.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            Debug.Log("App was soft closed");
            AnalyticsEvent_AppSoftClosed();
        }
        else
        {
            Debug.Log("App was brought back after soft closing");
        }
    }

    /// <summary>
    /// Reloads the interstitial threshold from live ops and counts one more finished level toward
    /// it.
    /// </summary>
    private void OnLevelFinished()
    {
        m_NumPlayerLevelFinishedSet = LiveOpsManager.AdInterstitialRound;
        m_NumPlayerLevelFinished += 1;
    }

    /// <summary>
    /// Defaults describe a menu session; in game it fills grapple point, game state and failure
    /// count when LevelManager data exists. Nothing is sent if the saved game data is null.
    /// </summary>
    private void AnalyticsEvent_AppSoftClosed()
    {
        bool InGame = false;
        Vector2 LastGrappledPoint = new Vector2(0, 0);
        int numDeaths = 0;
        GameState GameState = GameState.Normal;

        // if we are in game, send grapple point and player data
        if (!P_GameManager.instance.AreWeInTheMainMenu())
        {
            LastGrappledPoint = P_GameManager.instance.m_LastPlaceConnectedGrappleTo;
            InGame = true;

            if (LevelManager.instance != null)
            {
                GameState = LevelManager.instance.m_GameState;
                if (LevelManager.CurrentLevelData != null)
                {
                    numDeaths = LevelManager.CurrentLevelData.m_NumTimesFailed;
                }
            }
            else
            {
                Debug.LogWarning("Trying to access level manager for analytic logging but it is null, even though " +
                                 "we are not in main menu");
            }
        }

        if (P_GameManager.instance.m_GameData == null)
        {
            Debug.LogError("Game data is null and we are not in editor: something really bad has happened");
            return;
        }

        P_AnalyticsManager.instance.MiscEvent("AppSoftClosed", new Dictionary<string, object>
        {
            {"InGame", InGame},
            {"GameState", GameState},
            {"LastGrappledPoint", LastGrappledPoint},

            {"NumDeaths", numDeaths},
            {"SceneName", Util.GetCurrentSceneNameKey()},
            {"NumRecoveriesOfferedEver", P_GameManager.instance.m_GameData.m_NumRecoveriesOfferedEver},
            {"NumRecoveriesTakenEver", P_GameManager.instance.m_GameData.m_NumRecoveriesTakenEver},
            {"NumPermanentStarsCollected", P_GameManager.instance.m_GameData.m_NumPermanentPickupsCollected},
        });
    }

    /// <summary>
    /// False until the tutorial reports the movie unlock or when no instance exists; off the mobile
    /// platform it always reports true so simulated ads can run.
    /// </summary>
    public static bool AreRewardedAdsAvailable
    {
        get
        {
            if (TutorialManager.Instance == null || !TutorialManager.Instance.IsMovieUnlock())
                return false;

            if (instance != null)
            {
                if (instance.m_GameRunningOnSupportedMobilePlatform)
                    return P_Yodo1SDKManager.GetInstance().HasAdVideo();

                Debug.Log("Ironsource reports ads NOT available but we are running in editor or on PC build, " +
                          "so allowing ads via simulated mode");
                return true;

            }


            return false;
        }
    }

    /// <summary>
    /// Requires the stored level found under that key to exist and be Completed; then defers to the
    /// SDK manager, or reports true off the mobile platform.
    /// </summary>
    public static bool IsInterstitialReady
    {
        get
        {
            // 第一关通过后才请求Native广告
            LevelData storyLevelData = P_GameManager.instance.m_GameData.GetLevelData("100201");
            if (null == storyLevelData || storyLevelData.m_Status != LevelStatus.Completed)
                return false;

            if (instance != null)
            {
                if (instance.m_GameRunningOnSupportedMobilePlatform)
                    return P_Yodo1SDKManager.GetInstance().HasInterstitialAd();

                Debug.Log("Ironsource reports ads NOT available but we are running in editor or on PC build, " +
                          "so allowing ads via simulated mode");
                return true;

            }


            return false;
        }
    }

    /// <summary>
    /// With the last ad finished at 50 seconds and a 20 second gap, this returns true until
    /// Time.time reaches 70.
    /// </summary>
    public bool WasLastAnotherResurrectionAdWatchedRecently()
    {
        if (Time.time < m_TimeLastAdFinished + m_MinTimeToAllowNewResurrectionAd)
        {
            Debug.Log("An ad was watched recently. Time last ad finished: " + m_TimeLastAdFinished +
                      " plus min time between resurrect ads: " + m_MinTimeToAllowNewResurrectionAd +
                      " is greater than current time: " + Time.time);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Zero m_TimeLastAdFinished skips the cooldown; after ResetAdTimers the -999 value puts the
    /// limit at -939, so the option is always allowed.
    /// </summary>
    public bool AllowOptionToWatchAdToGainCurrency()
    {
        if (!AreRewardedAdsAvailable)
            return false;


        if (m_TimeLastAdFinished != 0.0f &&
            Time.time < m_TimeLastAdFinished + m_MinTimeToAllowNewEarnCoinsAd)
        {
            Debug.Log("Time last ad finished: " + m_TimeLastAdFinished +
                      " plus min time between earn coin ads: " + m_MinTimeToAllowNewEarnCoinsAd +
                      " is greater than current time: " + Time.time +
                      ". Not allowing ad option");


            return false;
        }


        return true;
    }

    /// <summary>
    /// Checks run in order: live-ops switch, readiness, interstitial cooldown timer, any past
    /// purchase, delay since the last ad, then the finished-level count. With AdInterstitialRound
    /// at 3, the third finished level makes it return true.
    /// </summary>
    public bool NeedToShowInterstitialAd()
    {
        if (!LiveOpsManager.AdInterstitialSwitch)
        {
            Debug.Log("Interstitial Switch is OFF!!!");
            return false;
        }

        if (!IsInterstitialReady)
        {
            Debug.Log("IsInterstitialReady is False!!!");
            return false;
        }


        if (P_TimerManager.IsTimerRunning(TimerType.Interstitial))
        {
            Debug.Log("Interstitial is on CD !!!");
            return false;
        }


        if (P_GameManager.instance.m_GameData.m_NumPurchasesMade > 0)
        {
            Debug.Log("Not showing any interstitial ad, user has previously made a purchase. Total num purchases: " +
                      P_GameManager.instance.m_GameData.m_NumPurchasesMade);
            return false;
        }

        // if user has just watched an over-ride video (by accepting the offer from the game over UI)
        // then need to stop an interstitial ad immediately (can also use this for interstitial ad
        // blockers which we could potentially sell
        m_MinTimeToShowInterstitialAfterVideo = LiveOpsManager.AdInterstitialDelay;
        // With a delay of 30 and the last ad at 100 seconds, no interstitial is allowed before
        // 130.
        if (Time.time < m_TimeLastAdFinished + m_MinTimeToShowInterstitialAfterVideo)
        {
            return false;
        }

        if (m_NumPlayerLevelFinished >= m_NumPlayerLevelFinishedSet)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Marks an interstitial as prepared without any gating checks, so the next PlayInterstitial
    /// proceeds.
    /// </summary>
    public void PrepareInterstitialAd()
    {
        Debug.Log("<color=#FF4060> Preparing interstitial ad in advance </color>");
        m_InterstitialAdReadyToBeShown = true;
    }

    /// <summary>
    /// Re-evaluates gating on each menu entry; on the mobile platform the closed handler is run
    /// straight after the play request, which restores state and calls the logging callback.
    /// </summary>
    private void OnEnteringMainMenu()
    {
        m_InterstitialAdReadyToBeShown = NeedToShowInterstitialAd();
        if (m_InterstitialAdReadyToBeShown)
        {
            DelOnAdFinished fn = delegate(AdResult res) { Debug.Log("--------------- Interstital is over ------------------"); };
            PlayInterstitial(fn);
            if (m_GameRunningOnSupportedMobilePlatform)
                InterstitialAdClosedEvent();
        }
    }

    /// <summary>
    /// Entry point for every ad; timers and counters start at request time, before knowing whether
    /// the ad plays.
    /// </summary>
    public void AttemptToPlayAd(DelOnAdFinished Delegate_ReturnControlAfterAd, AdType adType)
    {
        // A second request gets FailedAdAlreadyPlaying straight away and leaves the pause state
        // and volumes of the first untouched.
        if (m_AttemptingToShowAd)
        {
            Debug.LogWarning("Already currently trying to show an ad - did you call to AdManager twice?");

            if (Delegate_ReturnControlAfterAd != null)
                Delegate_ReturnControlAfterAd(AdResult.FailedAdAlreadyPlaying);
            return;
        }

        AnalyticsEvent_AttemptedToPlayAd(adType);

        if (adType == AdType.CoinsAdded || adType == AdType.CoinsMultiplied)
        {
            P_GameManager.instance.m_GameData.m_NumCoinEarningAdsWatched++;
            P_TimerManager.StartTimer(TimerType.DoubleCoin);
        }

        if (adType == AdType.ResurrectWeapon)
        {
            m_NumResurrectAdsPlayedThisLevel++;
            P_TimerManager.StartTimer(TimerType.Resurrect);
        }
        else if (adType == AdType.GadgetAdd)
        {
            P_TimerManager.StartTimer(TimerType.GadgetPush);
        }

        // pause the game
        if (LevelManager.instance != null)
        {
            // The previous pause state is stored so the coroutine restores it rather than always
            // unpausing.
            m_PauseStateBeforeAdAttempted = LevelManager.instance.IsGamePaused();
            LevelManager.instance.SetPauseState(true);
        }

        // change sound levels to 0 volume
        m_SoundVolBeforeAdAttempted = P_GameManager.instance.m_VolumeSound;
        m_MusicVolBeforeAdAttempted = P_GameManager.instance.m_VolumeMusic;
        SoundManager.Instance.ChangeFXVolume(0.0f);
        SoundManager.Instance.ChangeMusicVolume(0.0f);

        m_AttemptingToShowAd = true;
        m_Delegate_ReturnControlAfterAd = Delegate_ReturnControlAfterAd;

        currentAdType = adType;

        // Interstitials clear the guard at once, so a following request is never rejected as
        // already playing while one runs.
        if (adType == AdType.Interstitial)
            m_AttemptingToShowAd = false;

        if (m_GameRunningOnSupportedMobilePlatform)
        {
            Debug.Log("Attempting to play ad on supported mobile platform");

            if (adType == AdType.Interstitial)
            {
                // Without a prepared interstitial the coroutine returns
                // FailedInterstitialAdsNotReady with rewardedAd false: no warning is shown, but
                // pause and volume are restored and the callback runs.
                if (m_InterstitialAdReadyToBeShown)
                {
                    Debug.Log("running IronSource.Agent.showInterstitial");
                    P_Yodo1SDKManager.GetInstance().ShowInterstitialAd();
                    
                    if (!P_GameManager.instance.m_GameData.m_HasRemoveInterstitialAds)
                        P_AnalyticsManager.InterstitalShow(adType);
                    
                    Debug.Log(">>> running play Interstitial");
                    PreplayInterstitial();
                }
                else
                {
                    Debug.LogWarning("Trying to show interstitial ad but one wasn't loaded and ready. Returning " +
                                     "control to original function.");
                    StartCoroutine(CR_ReturnControlToFunctionThatRequestedAd(AdResult.FailedInterstitialAdsNotReady, false));
                }
            }
            else
            {
                Debug.Log("running IronSource.Agent.showRewardedVideo");
                // RewardedVideoAdClosedEvent is passed as the close handler; it later starts the
                // coroutine that returns control.
                P_Yodo1SDKManager.GetInstance().ShowAdVideo(this, RewardedVideoAdClosedEvent);
                P_AnalyticsManager.VideoShow(adType);
            }
        }
        else
        {
            RunningSimulatedAds(adType);
        }

        Debug.Log("Finished running AttemptToPlayAd, control should return after ad");
    }

    private void AnalyticsEvent_AttemptedToPlayAd(AdType adType)
    {
        string SceneName = Util.GetCurrentSceneNameKey();
        GameMode GameMode = GameMode.Normal;
        string SourceScene = "Game";
        if (SceneName == "StartScene")
        {
            SourceScene = "Menu";
        }
        else if (LevelManager.instance == null)
        {
            Debug.LogError("Trying to log analytics event for playing ad and were not in the menu scene yet " +
                           "the LevelManager is null");
        }
        else
        {
            GameMode = LevelManager.instance.m_GameMode;
            LevelData d = LevelManager.CurrentLevelData;
            if (d == null && LevelManager.instance.m_GameMode != GameMode.Endless)
            {
                Debug.LogError("Trying to log analytics event on completing level yet it's not in the " +
                               "level dict and it's also not endless.");
            }
        }


        P_AnalyticsManager.instance.MiscEvent("AttemptedToPlayAd", new Dictionary<string, object>
        {
            {"AdType", adType.ToString()},
            {"AdOrigin", SourceScene},
            {"SceneName", SceneName},
            {"GameMode", GameMode},
            {"NumPermanentStarsCollected", P_GameManager.instance.m_GameData.m_NumPermanentPickupsCollected},
            {"NumCoinEarningAdsWatched", P_GameManager.instance.m_GameData.m_NumCoinEarningAdsWatched}
        });
    }

    /// <summary>
    /// Mirrors the real path: an interstitial consumes the prepared flag, resets the level count
    /// and starts the cooldown timer, and marks the ad as non-rewarded so failures show no warning.
    /// </summary>
    private void RunningSimulatedAds(AdType adType)
    {
        // postpone the watched ad event for a few seconds to simulate a delay
        AdResult result = m_ResultOnAttemptingFakeAd;
        bool rewardedAd = true;

        if (adType == AdType.Interstitial)
        {
            rewardedAd = false;
            PreplayInterstitial();
        }

        Debug.Log("Attempting to play ad but running in editor or on PC build, so running simulated ad. Result " +
                  "defined in P_AdManager will be: " + result);
        StartCoroutine(CR_ReturnControlToFunctionThatRequestedAd(result, rewardedAd));
    }

    /// <summary>
    /// Consumes a prepared interstitial: clears the ready flag, restarts the level count and starts
    /// the interstitial cooldown timer.
    /// </summary>
    private void PreplayInterstitial()
    {
        m_InterstitialAdReadyToBeShown = false;
        m_NumPlayerLevelFinished = 0;
        P_TimerManager.StartTimer(TimerType.Interstitial);
    }

    /// <summary>
    /// Common finish for real and simulated ads; each path ends by clearing the busy guard,
    /// restoring pause and volume, then invoking the stored callback with the result.
    /// </summary>
    private IEnumerator CR_ReturnControlToFunctionThatRequestedAd(AdResult result, bool rewardedAd)
    {
        Debug.Log("Executing CR_ReturnControlToFunctionThatRequestedAd");
        string failureReason = "No failure reason set";
        bool showWarning = false;

        switch (result)
        {
            case AdResult.Watched:

                // Only Watched and Skipped update the finish time, so failed ads never start the
                // cooldowns that compare against it.
                m_TimeLastAdFinished = Time.time;

                // if we are in the editor or running on the PC, pause the game,
                // show a simulated warning message saying that the simulation is occurring
                // which should remain on screen for a few seconds to simulate an ad

                bool showFakeAd = m_DebugForcePauseViaFakeAdScreenOnMobile;
                if (!m_GameRunningOnSupportedMobilePlatform)
                    showFakeAd = m_DebugForcePauseViaFakeAdScreenOnPc;

                if (showFakeAd)
                {
                    float waitTime = m_DebugWaitTimeForAdToCompleteMobile;
                    if (!m_GameRunningOnSupportedMobilePlatform)
                        waitTime = m_DebugWaitTimeForAdToCompleteOnPc;

                    SendEventFakeAdStarted(waitTime);
                    float timeRemaining = waitTime;
                    // Uses realtime waits so the countdown still advances while the level is
                    // paused.
                    while (timeRemaining > 0.0f)
                    {
                        yield return new WaitForSecondsRealtime(1.0f);

                        // reduce by 1 second since we are yielding
                        timeRemaining--;
                    }
                }

                break;
            case AdResult.Skipped:
                m_TimeLastAdFinished = Time.time;
                break;
            case AdResult.FailedNoAdsAvailable:
                failureReason = ScriptLocalization.WarningMessage_AdFail_NoAdsAvailable;
                showWarning = true;
                break;
            case AdResult.FailedNoInternet:
                failureReason = ScriptLocalization.WarningMessage_AdFail_NoInternet;
                showWarning = true;
                break;
            // These four results share the unknown-reason text; other results leave showWarning
            // false.
            case AdResult.FailedAdAlreadyPlaying:
            case AdResult.FailedServerResponseFailed:
            case AdResult.FailedPlacementLimitReached:
            case AdResult.FailedUnknownReason:
                failureReason = ScriptLocalization.WarningMessage_AdFail_UnknownReason;
                showWarning = true;
                break;
        }

        // Failure warnings are only raised for rewarded ads; interstitial failures return
        // silently.
        if (showWarning && rewardedAd)
        {
            string warningMessage = ScriptLocalization.WarningMessage_AdFail_FailedToShowAdvert + ": " + failureReason;
            m_AdFailedWarningMessageDismissed = false;
            SendEventWarningMessageRequested(warningMessage);

            // wait until next frame to allow new messages to be shown
            yield return new WaitForEndOfFrame();
        }

        m_AttemptingToShowAd = false;

        // unpause the game
        if (LevelManager.instance != null)
        {
            LevelManager.instance.SetPauseState(m_PauseStateBeforeAdAttempted);
        }

        // ready back sound levels (music and sound)
        SoundManager.Instance.ChangeFXVolume(m_SoundVolBeforeAdAttempted);
        SoundManager.Instance.ChangeMusicVolume(m_MusicVolBeforeAdAttempted);
        Debug.Log("Just returned music and sound volumes to what they were before the ad");

        // always return control to the user
        if (m_Delegate_ReturnControlAfterAd != null)
        {
            // Receives the same result that entered the coroutine, so callers can branch on
            // Watched, Skipped or a failure.
            m_Delegate_ReturnControlAfterAd.Invoke(result);
        }
    }

    /// <summary>
    /// Setting -999 makes every comparison against m_TimeLastAdFinished treat the last ad as long
    /// past.
    /// </summary>
    public void ResetAdTimers()
    {
        Debug.Log("Debug: resetting all ad timers. Setting m_TimeLastAdFinished to -999 and setting " +
                  "requirement of m_NumMinutesLifeTimePlayTimeBeforeFirstInterAd to 0");
        m_NumMinutesLifeTimePlayTimeBeforeFirstInterAd = 0.0f;
        m_TimeLastAdFinished = -999;
    }

    private void HandleEventGameLevelLoaded()
    {
        // Clears the per-level resurrection count on each level load.
        m_NumResurrectAdsPlayedThisLevel = 0;
    }

    private void HandleEventWarningMessageDismissed()
    {
        m_AdFailedWarningMessageDismissed = true;
    }

    /// <summary>
    /// Does nothing, and never invokes the callback, when no interstitial has been prepared.
    /// </summary>
    public void PlayInterstitial(DelOnAdFinished callback = null)
    {
        if (m_InterstitialAdReadyToBeShown)
        {
            AttemptToPlayAd(callback, AdType.Interstitial);
        }
    }

    /// <summary>
    /// Recognises "success" (Watched), "click" (analytics only, no return of control) and "fail"
    /// (treated as Skipped); any other string does nothing.
    /// </summary>
    private void RewardedVideoAdClosedEvent(string callback)
    {
        Debug.Log("Ironsource event: Rewarded Video ad closed");
        // start the coroutine for return control, which will wait for a few seconds, and also make sure the
        // app is brought back into focus if it was switched to a browser etc
        if (callback.Equals("success"))
        {
            StartCoroutine(CR_ReturnControlToFunctionThatRequestedAd(AdResult.Watched, true));
            P_AnalyticsManager.VideoFinish(currentAdType);
        }
        else if (callback.Equals("click"))
        {
            P_AnalyticsManager.VideoClick(currentAdType);
        }
        else if (callback.Equals("fail"))
        {
            StartCoroutine(CR_ReturnControlToFunctionThatRequestedAd(AdResult.Skipped, true));
        }
    }

    private void InterstitialAdClosedEvent()
    {
        Debug.Log("Ironsource event: Player closed interstitial Ad");
        // Passes rewardedAd false, so the interstitial finish shows no fake-ad warning and only
        // restores state and invokes the callback.
        StartCoroutine(CR_ReturnControlToFunctionThatRequestedAd(AdResult.Watched, false));
    }

    private void InterstitialAdClickedEvent()
    {
        Debug.Log("Ironsource event: Player clicked on interstitial Ad");
    }

    /// <summary>
    /// Static so listeners can subscribe without a reference to the instance; the sender below is a
    /// no-op with no subscribers.
    /// </summary>
    public static event AdManagerAction OnFakeAdStarting;

    public void SendEventFakeAdStarted(float m_DebugWaitTimeForAdToComplete)
    {
        if (OnFakeAdStarting != null) OnFakeAdStarting(m_DebugWaitTimeForAdToComplete);
    }

    /// <summary>
    /// Carries the localized failure text built in the return-control coroutine; the sender below
    /// does nothing when no one is subscribed.
    /// </summary>
    public static event AdManagerMessageAction OnWarningMessageRequested;

    public void SendEventWarningMessageRequested(string warningMessage)
    {
        if (OnWarningMessageRequested != null) OnWarningMessageRequested(warningMessage);
    }
}
