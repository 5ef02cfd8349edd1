/*
 * Picks and applies per-device graphics reductions (post-processing off, shadows off, a 30 fps cap
 * and a lower screen resolution) and keeps a running frame-rate measurement. A single persistent
 * instance, created on demand by Instance, runs CheckAndReset at start-up and on every enable. On
 * Android that method inspects the hardware and writes each choice to PlayerPrefs through
 * SetOptimize. The stored flag is the state: SetOptimize stores it and applies it merged with
 * power saving mode, so Refresh and ReloadOptimize can reapply without changing what is stored.
 * Scene loads reapply post-processing, and one performance analytics event is sent once game data
 * is ready.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// This is a manager to control the optimization work
/// </summary>
public class OptimizeManager : MonoBehaviour
{
    /// <summary>
    /// Singleton slot; Awake claims it for the first instance and destroys any later one.
    /// </summary>
    private static OptimizeManager _instance = null;
    public static OptimizeManager Instance
    {
        get
        {
            // When no manager exists yet, a new GameObject with this component is created, and its
            // Awake runs the full start-up path. The static getters below read Instance, so
            // reading them can also spawn the manager.
            if (_instance == null)
            {
                GameObject obj = new GameObject("OptimizeManager");
                _instance = obj.AddComponent<OptimizeManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Screen resolution before changes
    /// </summary>
    private Resolution m_originalScreenRes;
    /// <summary>
    /// Resolution captured in Awake before any downscaling; SetLowResolutionMode returns to it when
    /// low resolution is turned off.
    /// </summary>
    public static Resolution OriginalScreenRes
    {
        get
        {
            return Instance == null ? Screen.currentResolution : _instance.m_originalScreenRes;
        }
    }

    /// <summary>
    /// Target height for low resolution mode. On Android, CheckAndReset overwrites the serialized
    /// value from screen height and CPU speed and stores it under Downscale.
    /// </summary>
    [SerializeField]
    private int m_LowResModeScreenHeightToDownscaleTo = 1280;
    /// <summary>
    /// Endless catche page number
    /// </summary>
    [SerializeField]
    private int m_EndlessCatchSize = 10;
    /// <summary>
    /// Value CheckAndReset chose from system memory on Android, or 30 on desktop devices; other
    /// platforms keep the serialized value.
    /// </summary>
    public static int EndlessCatchSize
    {
        get
        {
            return Instance == null ? 10 : _instance.m_EndlessCatchSize;
        }
    }

    /// <summary>
    /// Optimization post-processing profile backup
    /// </summary>
    private PostProcessingProfile m_pppBackup;


    #region FPS

    /// <summary>
    /// How often should the frame rate be sampled?
    /// </summary>
    [SerializeField]
    private float m_FpsMeasurePeriod = 0.5f;

    /// <summary>
    /// Frames counted since the last reading.
    /// </summary>
    private int m_FpsAccumulator;
    /// <summary>
    /// End of the current measuring period; it is advanced by whole periods, so readings stay on a
    /// fixed time grid.
    /// </summary>
    private float m_FpsNextPeriod;
    /// <summary>
    /// Counting starts one period after Awake, skipping the first frames of start-up.
    /// </summary>
    private float m_TimeToStartSamplingFPS;
    /// <summary>
    /// Current frame rate
    /// </summary>
    private float m_CurrentFps;
    /// <summary>
    /// Mean of all readings so far; it stays 0 until the first reading, two periods after Awake.
    /// </summary>
    private float m_AverageFps;
    private int m_NumTimesSampledFrameRate;

    #endregion


    /// <summary>
    /// Power saving mode
    /// </summary>
    private bool m_PowerSavingMode;
    /// <summary>
    /// Writing this stores the flag and calls Refresh, so all four reductions are reapplied with
    /// power saving forced on or released. The stored per-key flags are left unchanged.
    /// </summary>
    public static bool PowerSavingMode
    {
        get
        {
            return Instance == null ? false : _instance.m_PowerSavingMode;
        }
        set
        {
            if (Instance != null)
            {
                _instance.m_PowerSavingMode = value;
                _instance.Refresh();
            }
        }
    }


    #region MonoBehaviour Virtual Function

    /// <summary>
    /// Only the first instance survives; a duplicate destroys its own GameObject and returns before
    /// subscribing to anything.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        // With a 0.5 s period, counting starts 0.5 s after Awake and the first reading is taken at
        // 1.0 s, so each reading covers one full period.
        m_TimeToStartSamplingFPS = Time.realtimeSinceStartup + m_FpsMeasurePeriod;
        m_FpsNextPeriod = Time.realtimeSinceStartup + m_FpsMeasurePeriod * 2f;

        // Captured before CheckAndReset, because its Android thresholds and any later restore read
        // it.
        m_originalScreenRes = Screen.currentResolution;

        CheckAndReset();
        SceneManager.sceneLoaded += OnSceneLoaded;
        LogInfo();

        // The analytics event needs game data, so it is sent now if that is already initialised,
        // otherwise when OnGameDataInitialised fires.
        if (P_GameManager.instance == null || !P_GameManager.instance.m_GameDataInitialised)
        {
            P_GameManager.OnGameDataInitialised += OnGameDataInitialised;
        }
        else
        {
            AnalyticsEvent_PerformanceAnalysis();
        }
    }

    /// <summary>
    /// Runs right after Awake and again after every re-enable (for example through Toggle), so
    /// detected settings overwrite any stored choices each time.
    /// </summary>
    private void OnEnable()
    {
        if (_instance != this)
        {
            return;
        }
        CheckAndReset();
    }

    /// <summary>
    /// Stores false for all four reductions and applies them. This brings back shadows, 60 fps, the
    /// original resolution and the backed-up post profile, unless power saving mode still forces
    /// them.
    /// </summary>
    private void OnDisable()
    {
        if (_instance != this)
        {
            return;
        }
        SetOptimize(OptimizeKey.DisablePostProcessing, false);
        SetOptimize(OptimizeKey.DisableShadow, false);
        SetOptimize(OptimizeKey.LowResolution, false);
        SetOptimize(OptimizeKey.LowFPS, false);
    }

    /// <summary>
    /// Frame-rate sampler driven by unscaled real time, so changing timeScale does not affect the
    /// count.
    /// </summary>
    private void Update()
    {
        if (Time.realtimeSinceStartup > m_TimeToStartSamplingFPS)
        {
            m_FpsAccumulator++;

            if (Time.realtimeSinceStartup > m_FpsNextPeriod)
            {
                // Frames divided by the period length: 30 frames in 0.5 s gives 60 fps.
                m_CurrentFps = m_FpsAccumulator / m_FpsMeasurePeriod;
                m_FpsAccumulator = 0;
                m_FpsNextPeriod += m_FpsMeasurePeriod;

                if (m_NumTimesSampledFrameRate == 0)
                {
                    m_AverageFps = m_CurrentFps;
                }
                else
                {
                    // Incremental mean: with an average of 60 from 2 readings and a new reading of
                    // 30, (60×2 + 30) / 3 = 50.
                    m_AverageFps = ((m_AverageFps * m_NumTimesSampledFrameRate) + m_CurrentFps) / (m_NumTimesSampledFrameRate + 1);
                }
                m_NumTimesSampledFrameRate++;
            }
        }
    }

    /// <summary>
    /// Unsubscribes both callbacks so a destroyed manager is not called after a scene load or data
    /// initialisation.
    /// </summary>
    private void OnDestroy ()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        P_GameManager.OnGameDataInitialised -= OnGameDataInitialised;
    }

    #endregion


    /// <summary>
    /// A single-mode load replaces the scene, so the backup taken from the earlier camera is
    /// dropped. The stored post-processing flag is then reapplied through UIRoot.CallAtNextFrame.
    /// This path passes only the stored flag, without power saving mode.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (mode == LoadSceneMode.Single)
        {
            m_pppBackup = null;
            UIRoot.CallAtNextFrame(() =>
            {
                SetDisablePostEffect(GetOptimize(OptimizeKey.DisablePostProcessing));
            }, null);
        }
    }

    /// <summary>
    /// Settings should be automatically checked and reset the next time the game is reopened
    /// </summary>
    private void CheckAndReset()
    {
        Debug.Log("OptimizeManager first check");
        // Starts from all reductions off; non-Android platforms store exactly these values,
        // replacing whatever was saved before.
        Dictionary<OptimizeKey, bool> optimizeResult = new Dictionary<OptimizeKey, bool>()
        {
            { OptimizeKey.OptimizeCheck, true},
            { OptimizeKey.DisablePostProcessing, false},
            { OptimizeKey.DisableShadow, false},
            { OptimizeKey.LowFPS, false},
            { OptimizeKey.LowResolution, false}
        };

        //Optimize only for android
        if (Application.platform == RuntimePlatform.Android)
        {
            //Force optimization
            optimizeResult[OptimizeKey.LowResolution] = true;
            optimizeResult[OptimizeKey.DisableShadow] = true;

            // Select the most applicable low-resolution processing
            if (m_originalScreenRes.height > 1920)
            {
                // Downscale target from the native height: 2400 gives 1280, 1600 gives 960, and
                // 1280 or less gives 720.
                m_LowResModeScreenHeightToDownscaleTo = 1280;
            }
            else if (m_originalScreenRes.height > 1280)
            {
                m_LowResModeScreenHeightToDownscaleTo = 960;
            }
            else
            {
                m_LowResModeScreenHeightToDownscaleTo = 720;
            }

            // processorFrequency 1024 = 1ghz ; Limit FPS if it's super low power
            if (SystemInfo.processorFrequency < 1024 + 512)
            {
                // Processors below 1024 + 512 also get the 30 fps cap and the lowest 720 target,
                // overriding the height-based choice above.
                optimizeResult[OptimizeKey.LowFPS] = true;
                m_LowResModeScreenHeightToDownscaleTo = 720;
            }

            // If the memory is not big enough, let it go
            if (SystemInfo.graphicsMemorySize <= 512 || SystemInfo.graphicsShaderLevel < 40)
            {
                optimizeResult[OptimizeKey.DisablePostProcessing] = true;
            }

            if (SystemInfo.graphicsShaderLevel < 30)
            {
                optimizeResult[OptimizeKey.DisableShadow] = true;
            }

            // Cache size from system memory in MB: under 1024 gives 8, under 2048 gives 12,
            // otherwise 16.
            if (SystemInfo.systemMemorySize < 1024)
            {
                m_EndlessCatchSize = 8;
            }
            else if(SystemInfo.systemMemorySize < 2048)
            {
                m_EndlessCatchSize = 12;
            }
            else
            {
                m_EndlessCatchSize = 16;
            }

            //Turn off post-processing on Adreno 430 or lower
            string graphicsDeviceName = SystemInfo.graphicsDeviceName;
            if (graphicsDeviceName.Contains("Adreno"))
            {
                int device = 0;
                // Strips every non-digit from the GPU name and parses the rest. A name containing
                // 530 keeps post-processing (530 > 430 and 530 % 100 = 30); one containing 618
                // loses it (618 % 100 = 18). Names with no digits, or too many to fit an int, fail
                // the parse and change nothing.
                if (int.TryParse(Regex.Replace(graphicsDeviceName, "[^\\d]", string.Empty), out device))
                {
                    if (device <= 430 || device % 100 <= 20)
                    {
                        optimizeResult[OptimizeKey.DisablePostProcessing] = true;
                    }
                }
            }

            string deviceModel = SystemInfo.deviceModel.ToLower();
            // Device models containing the checked brand text lose post-processing; no later step
            // sets it back.
            if (deviceModel.Contains("huawei"))
            {
                optimizeResult[OptimizeKey.DisablePostProcessing] = true;
            }

            // Turn on all settings for little cellphone
            if (m_originalScreenRes.height < 960)
            {
                // Screens under 960 px high get all four reductions regardless of the checks
                // above; the downscale target keeps its earlier value.
                optimizeResult[OptimizeKey.DisablePostProcessing] = true;
                optimizeResult[OptimizeKey.DisableShadow] = true;
                optimizeResult[OptimizeKey.LowFPS] = true;
                optimizeResult[OptimizeKey.LowResolution] = true;
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }

        Debug.Log("OptimizeManager LowRes Height : " + m_LowResModeScreenHeightToDownscaleTo);
        // Each SetOptimize call stores the flag and applies it immediately, so shadows, frame
        // rate, resolution and post-processing change here.
        foreach (var opt in optimizeResult)
        {
            // Refresh settings
            SetOptimize(opt.Key, opt.Value);
        }

        SetOptimizeValue(OptimizeKey.Downscale, m_LowResModeScreenHeightToDownscaleTo);
        SetOptimizeValue(OptimizeKey.EndlessCatchSize, m_EndlessCatchSize);

        // Set after the value is stored, so on desktop the saved EndlessCatchSize keeps the
        // earlier number while the getter returns 30.
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            m_EndlessCatchSize = 30;
        }

        // Flushes the stored flags to disk now.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reapplies each stored flag, merged with power saving mode, without changing what is stored.
    /// </summary>
    public void Refresh()
    {
        ReloadOptimize(OptimizeKey.DisablePostProcessing);
        ReloadOptimize(OptimizeKey.DisableShadow);
        ReloadOptimize(OptimizeKey.LowFPS);
        ReloadOptimize(OptimizeKey.LowResolution);
    }

    /// <summary>
    /// Reads _instance directly, so unlike the properties above it returns 0 instead of creating a
    /// manager.
    /// </summary>
    public static float GetCurrentFPS()
    {
        if (_instance != null)
        {
            return _instance.m_CurrentFps;
        }

        return 0;
    }

    public static float GetAverageFPS()
    {
        if (_instance != null)
        {
            return _instance.m_AverageFps;
        }

        return 0;
    }

    #region Env

    /// <summary>
    /// Get the state of an optimization
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static bool GetOptimize(OptimizeKey key) => GetOptimizeValue(key) != 0;

    /// <summary>
    /// Reapplies the stored state of one key.
    /// </summary>
    public static void ReloadOptimize(OptimizeKey key) => SetOptimize(key, GetOptimize(key));
    
    /// <summary>
    /// Flips the stored state of one key and applies it.
    /// </summary>
    public static void SetOptimize(OptimizeKey key) => SetOptimize(key, !GetOptimize(key));

    /// <summary>
    /// Stores the requested flag as 1 or 0, then applies value OR power saving mode. With power
    /// saving on, the reduction stays active, while the stored choice is kept for when power saving
    /// is turned off. Keys other than these four are only stored.
    /// </summary>
    public static void SetOptimize(OptimizeKey key, bool value)
    {
        SetOptimizeValue(key, value ? 1 : 0);

        switch (key)
        {
            case OptimizeKey.DisablePostProcessing:
                Instance.SetDisablePostEffect(value || Instance.m_PowerSavingMode);
                break;
            case OptimizeKey.DisableShadow:
                // Turning the reduction off selects hard shadows only, not whatever quality was
                // active before.
                QualitySettings.shadows = (value || Instance.m_PowerSavingMode) ? ShadowQuality.Disable : ShadowQuality.HardOnly;
                break;
            case OptimizeKey.LowFPS:
                // The reduced mode caps the frame rate at 30; otherwise the target is 60.
                Application.targetFrameRate = (value || Instance.m_PowerSavingMode) ? 30 : 60;
                break;
            case OptimizeKey.LowResolution:
                Instance.SetLowResolutionMode(value || Instance.m_PowerSavingMode);
                break;
        }
    }

    public static void SetOptimizeValue(OptimizeKey key, int value)
    {
        Debug.LogFormat("OptimizeManager {0} : {1}",  key, value);

        // The enum member's name is the PlayerPrefs key.
        string k = key.ToString();
        PlayerPrefs.SetInt(k, value);
    }

    /// <summary>
    /// Get the PlayerPrefs of a certain optimization
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static int GetOptimizeValue(OptimizeKey key)
    {
        string k = key.ToString();
        // A key never written reads as 0, so every reduction defaults to off.
        if (PlayerPrefs.HasKey(k))
        {
            return PlayerPrefs.GetInt(k);
        }
        else
        {
            return 0;
        }
    }

    #endregion

    /// <summary>
    /// Post-processing
    /// </summary>
    /// <param name="value"></param>
    private void SetDisablePostEffect(bool value)
    {
        // Nothing is applied without a current camera. The caller has already stored the flag, and
        // the next single-mode scene load reapplies it.
        if (UIRoot.CurrentCamera == null)
        {
            return;
        }

        var ppb = UIRoot.CurrentCamera.GetComponent<PostProcessingBehaviour>();

        if (ppb != null)
        {
            if (value)
            {
                // Backs up only a non-null profile, so disabling twice keeps the real profile
                // instead of overwriting the backup with null.
                if (ppb.profile != null)
                {
                    m_pppBackup = ppb.profile;
                }
                ppb.profile = null;
            }
            else if(m_pppBackup != null)
            {
                // Without a backup taken earlier, nothing is restored and the camera keeps its
                // current profile.
                ppb.profile = m_pppBackup;
            }
        }
    }

    /// <summary>
    /// Low resolution mode
    /// </summary>
    /// <param name="value"></param>
    private void SetLowResolutionMode(bool value)
    {
        Debug.Log("Current resolution is width: " + Screen.width + ", height: " + Screen.height + ", refresh: "+
                  Screen.currentResolution.refreshRate + " go to low res mode: " + value);

        if (value)
        {
            // Keeps the aspect ratio by scaling the current width to the target height,
            // multiplying before dividing to preserve integer precision: 1920×1080 with a 720
            // target gives 1920 × 720 / 1080 = 1280.
            Screen.SetResolution(Screen.width * m_LowResModeScreenHeightToDownscaleTo / Screen.height, m_LowResModeScreenHeightToDownscaleTo, true);
        }
        else
        {
            // Turning the mode off returns to the full-screen resolution captured in Awake.
            Screen.SetResolution(m_originalScreenRes.width, m_originalScreenRes.height, true);
        }

        Debug.Log("Low res mode active: " + value + ", new resolution is width: " + Screen.width + ", height: " + Screen.height + ", refresh: " +
                  Screen.currentResolution.refreshRate);
    }

    /// <summary>
    /// Flipping enabled runs OnDisable, which stores and applies all reductions off, or OnEnable,
    /// which redetects the device and reapplies them.
    /// </summary>
    public static void Toggle() => Instance.enabled = !Instance.enabled;

    #region LogInfo

    /// <summary>
    /// Dumps hardware details to the log. It goes through Instance, so it creates the manager if
    /// none exists. Memory and frequency are divided by 1024 to give the GB and GHz figures in the
    /// labels.
    /// </summary>
    public static void LogInfo()
    {
        string result = "OptimizeManager LogInfo :";
        result += "\nplatform : " + Application.platform;

        result += "\ncurrentResolution : " + Screen.currentResolution;
        result += "\nm_originalScreenRes : " + Instance.m_originalScreenRes;

        result += "\ngraphicsDeviceType : " + SystemInfo.graphicsDeviceType;
        result += "\nsystemMemorySize : " + (SystemInfo.systemMemorySize / 1024f).ToString("F2") + " GB";
        result += "\ngraphicsMemorySize : " + SystemInfo.graphicsMemorySize + " MB";
        result += "\nprocessorCount : " + SystemInfo.processorCount;
        result += "\nprocessorFrequency : " + (SystemInfo.processorFrequency / 1024f).ToString("F2") + "GHz";
        result += "\ngraphicsShaderLevel : " + SystemInfo.graphicsShaderLevel;
        result += "\ngraphicsUVStartsAtTop : " + SystemInfo.graphicsUVStartsAtTop;
        result += "\nmaxCubemapSize : " + SystemInfo.maxCubemapSize;
        result += "\nmaxTextureSize : " + SystemInfo.maxTextureSize;

        Debug.Log(result);

        result = "Graphics info";

        result += "\ngraphicsDeviceID : " + SystemInfo.graphicsDeviceID;
        result += "\ngraphicsDeviceName : " + SystemInfo.graphicsDeviceName;
        result += "\ngraphicsDeviceVendor : " + SystemInfo.graphicsDeviceVendor;
        result += "\ngraphicsDeviceVendorID : " + SystemInfo.graphicsDeviceVendorID;
        result += "\ngraphicsDeviceVersion : " + SystemInfo.graphicsDeviceVersion;
        result += "\ngraphicsMultiThreaded : " + SystemInfo.graphicsMultiThreaded;

        Debug.Log(result);

        result = "Other info";

        result += "\ndeviceModel : " + SystemInfo.deviceModel;
        result += "\ndeviceName : " + SystemInfo.deviceName;
        result += "\ndeviceType : " + SystemInfo.deviceType;
        result += "\ndeviceUniqueIdentifier : " + SystemInfo.deviceUniqueIdentifier;
        result += "\nnpotSupport : " + SystemInfo.npotSupport;
        result += "\noperatingSystem : " + SystemInfo.operatingSystem;
        result += "\noperatingSystemFamily : " + SystemInfo.operatingSystemFamily;
        result += "\nprocessorType : " + SystemInfo.processorType;
        result += "\nsupportedRenderTargetCount : " + SystemInfo.supportedRenderTargetCount;
        result += "\nsupports2DArrayTextures : " + SystemInfo.supports2DArrayTextures;
        result += "\nsupports3DRenderTextures : " + SystemInfo.supports3DRenderTextures;
        result += "\nsupports3DTextures : " + SystemInfo.supports3DTextures;
        result += "\nsupportsAccelerometer : " + SystemInfo.supportsAccelerometer;
        result += "\nsupportsAudio : " + SystemInfo.supportsAudio;
        result += "\nsupportsComputeShaders : " + SystemInfo.supportsComputeShaders;
        result += "\nsupportsCubemapArrayTextures : " + SystemInfo.supportsCubemapArrayTextures;
        result += "\nsupportsGyroscope : " + SystemInfo.supportsGyroscope;
        result += "\nsupportsImageEffects : " + SystemInfo.supportsImageEffects;
        result += "\nsupportsInstancing : " + SystemInfo.supportsInstancing;
        result += "\nsupportsLocationService : " + SystemInfo.supportsLocationService;
        result += "\nsupportsMotionVectors : " + SystemInfo.supportsMotionVectors;
        result += "\nsupportsRawShadowDepthSampling : " + SystemInfo.supportsRawShadowDepthSampling;
        result += "\nsupportsRenderToCubemap : " + SystemInfo.supportsRenderToCubemap;
        result += "\nsupportsShadows : " + SystemInfo.supportsShadows;
        result += "\nsupportsSparseTextures : " + SystemInfo.supportsSparseTextures;
        result += "\nsupportsVibration : " + SystemInfo.supportsVibration;
        result += "\nusesReversedZBuffer : " + SystemInfo.usesReversedZBuffer;

        result += "\nRenderTextureFormat.ARGB32 : " + SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32);

        result += "\nTextureFormat.ARGB32 : " + SystemInfo.SupportsTextureFormat(TextureFormat.ARGB32);

        Debug.Log(result);
    }

    #endregion


    /// <summary>
    /// Called once game data is initialised, when Awake found it not yet ready.
    /// </summary>
    void OnGameDataInitialised()
    {
        AnalyticsEvent_PerformanceAnalysis();
    }

    /// <summary>
    /// Record performance statistics
    /// </summary>
    void AnalyticsEvent_PerformanceAnalysis()
    {
        // Builds two summary strings and sends one event. The average frame rate is whatever has
        // been measured so far, which is 0 when the event is sent straight from Awake.
        string extraInfo = P_GameManager.instance.GetBuildAndVersionNumber() +
                           $", OS: {SystemInfo.operatingSystem}, OS family: {SystemInfo.operatingSystemFamily}" +
                           $", battery lvl: {SystemInfo.batteryLevel}, pro type: {SystemInfo.processorType}" +
                           $", pro count: {SystemInfo.processorCount}" +
                           $", default screen res: {m_originalScreenRes.width}x{m_originalScreenRes.height}";

        string performanceInfo = $"Device name: {SystemInfo.deviceName}, refresh rate: {Screen.currentResolution.refreshRate}" +
                                 $", graphics name: {SystemInfo.graphicsDeviceName}, graphics ver: {SystemInfo.graphicsDeviceVersion}" +
                                 $", graphics mem: {SystemInfo.graphicsMemorySize}, system mem: {SystemInfo.systemMemorySize}";

        P_AnalyticsManager.instance.MiscEvent("PerformanceAnalysis", new Dictionary<string, object>()
        {
            {"AutoSwitchedToLowResMode", GetOptimize(OptimizeKey.LowResolution)},
            {"AverageFPS", GetAverageFPS()},
            {"ScreenHeight", Screen.height },
            {"ScreenWidth", Screen.width },
            {"DeviceModel", SystemInfo.deviceModel },
            {"DeviceType", SystemInfo.deviceType },
            {"DeviceExtraInfo", extraInfo},
            {"DevicePerformanceInfo", performanceInfo}
        });
    }

}
