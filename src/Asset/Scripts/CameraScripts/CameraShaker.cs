using UnityEngine;
using System.Collections;


//Camera shakes are called from more or less everywhere throughout the codebase. To prevent interplay between classes, there's this separate 
//'CameraShaker' class that controls everything related to the camera shake effect, including shake types and configurations.
//Anyone calling for a camera shake just does "CameraShaker.instance.StartCamShake (ShakeType.WhateverShakeTheyWant);"

[RequireComponent(typeof(CameraManager))]
public class CameraShaker : MonoBehaviour
{
    static CameraShaker _instance = null;
    public static CameraShaker instance
    {
        get
        {
            return _instance;
        }
    }
    CameraManager m_CameraManager;
    /// <summary>
    /// Checked only when a shake coroutine starts; running shakes stop only through StopCamShake or
    /// StopAllCamShakes.
    /// </summary>
    public bool m_ShakeSystemActive = true;



    [System.Serializable]
    public class CamShakeConfig
    {
        [HideInInspector]
        public bool m_IsShakeRunning = false;
        [HideInInspector]
        public bool m_ContinueShaking = false;
        [System.NonSerialized]
        public int m_ShakeId = 0;
        public ShakeType m_ShakeType;
        public bool m_ShakePosition;
        public bool m_UseOnlyPositiveValuesForPosition;
        public AnimationCurve m_NormalisedIntensityOverTime;
        public AnimationCurve m_NormalisedIntensityOverDistance;


        public bool m_StartNewShakeIfCalledAgain = true;
        public bool m_ShakeRotation = true;

        public float m_Duration = 3;

        public float m_ShakeIntensityPosition = 0.5f;
        public float m_ShakeIntensityRotation = 0.5f;

        public Vector3 m_PositionScaleXYZ = new Vector3(1, 1, 1);
        public Vector3 m_RotationScaleXYZ = new Vector3(1, 1, 1);

        public float m_PositionNoiseFrequency = 10;
        public float m_RotationNoiseFrequency = 10;
    }
    [SerializeField]
    CamShakeConfig[] m_CamShakes;

    [SerializeField]
    float m_NoiseDisplacementInputY = 100;      //Used to assure random noise looks and feels different every call

    [SerializeField]
    float m_DistAtWhichIntensityIsMinimum = 50;

    float m_lastCamShakeStartTime;
    /// <summary>
    /// Applies across all shake types, not per type.
    /// </summary>
    float m_camShakeProtectTIme = 1.2f;


    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(this.gameObject);
        }
        m_CameraManager = GetComponent<CameraManager>();
        m_lastCamShakeStartTime = 0;
    }

    void Start()
    {
        LevelEnd.OnReachedEndOfLevelScreen += HandleEventEndScreenReached;
        GlobalEvents.OnPlayerStartingLevel += HandleEventStartingLevel;
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;

        LevelEnd.OnReachedEndOfLevelScreen -= HandleEventEndScreenReached;
        GlobalEvents.OnPlayerStartingLevel -= HandleEventStartingLevel;
    }

    //Optional overloads that don't require a game object, so a seed and shake type can be passed in without needing to care about distance
    //calculations.
    public void StartCamShake(ShakeType shakeType, GameObject objectThatTriggeredShake, int seed)
    {
        //Some shake effects are caused by environmenta geometry and get called on start, end, exit etc once per collider. Only
        //need to one bounce though. As a fail safe, don't allow shakes to happen more often than the protect time
        if (!CamShakeEnabled())
            return;

        StartCoroutine(CR_ProcessCamShake(shakeType, seed, objectThatTriggeredShake));
    }

    public void StartCamShake(ShakeType shakeType, GameObject objectThatTriggeredShake)
    {
        int seed = Util.GetNextSeed();
        StartCamShake(shakeType, objectThatTriggeredShake, seed);
    }

    public void StartCamShake(ShakeType shakeType, int seed)
    {
        StartCamShake(shakeType, null, seed);
    }

    public void StartCamShake(ShakeType shakeType)
    {
        StartCamShake(shakeType, null);
    }

    IEnumerator CR_ProcessCamShake(ShakeType shakeType, int randomSeed, GameObject objectThatTriggeredShake)
    {
        CamShakeConfig camShake = GetShakeConfigFromType(shakeType);
        if (camShake == null)
            yield break;

        if (m_ShakeSystemActive == false)
            yield break;

        // With restarts allowed, a new run starts beside the old one, and both add offsets until
        // the older one's duration passes.
        if (camShake.m_IsShakeRunning == true && camShake.m_StartNewShakeIfCalledAgain == false)
        {
            Debug.LogWarning("ProcessShake: shake " + shakeType + " is already running, and m_StartNewShakeIfCalledAgain is set to false. Ignoring this shake request");
            yield break;
        }

        camShake.m_IsShakeRunning = true;
        camShake.m_ContinueShaking = true;
        int shakeId = ++camShake.m_ShakeId;

        float startTime = Time.time;
        float timeSinceShakeStarted = 0;

        float finalShakeIntensity = 0;



        while (camShake.m_ContinueShaking == true)//FrameWaits until stopped
        {
            // Time normalised to 0-1 over m_Duration.
            float currentNormalizedShakeIntensity = camShake.m_NormalisedIntensityOverTime.Evaluate(timeSinceShakeStarted / camShake.m_Duration);

            //If the shake is from a specific object, then the intensity of the shake source at different distances can be determined
            //by a second 'intensity over distance' curve. Example: permanent shakes intensify the closer the player is to the 
            //'shake' object.
            if (objectThatTriggeredShake != null)
            {
                // Two-dimensional distance, so the camera's z offset from the player does not
                // count.
                Vector2 shakeObjectPosition = objectThatTriggeredShake.transform.position;
                float distBetweenMainCamAndShakeObject = Vector2.Distance(shakeObjectPosition, m_CameraManager.MainCamera.transform.position);

                currentNormalizedShakeIntensity *= camShake.m_NormalisedIntensityOverDistance.Evaluate(distBetweenMainCamAndShakeObject / m_DistAtWhichIntensityIsMinimum);
            }

            if (camShake.m_ShakePosition == true)
            {
                finalShakeIntensity = currentNormalizedShakeIntensity * camShake.m_ShakeIntensityPosition;

                float positionShakeDispPerfectNoiseOffset = -0.5f;    //By default, perfect noise should be from -0.5f to 0.5f (and not 0 to 1, 0 to 10, etc).
                if (camShake.m_UseOnlyPositiveValuesForPosition == true)
                    positionShakeDispPerfectNoiseOffset = 0f;

                Vector3 currentShakeOffset = finalShakeIntensity * new Vector3
                (
                    (Util.PerlinNoise(timeSinceShakeStarted * camShake.m_PositionNoiseFrequency, randomSeed) + positionShakeDispPerfectNoiseOffset) * camShake.m_PositionScaleXYZ.x,
                    (Util.PerlinNoise(timeSinceShakeStarted * camShake.m_PositionNoiseFrequency, randomSeed + m_NoiseDisplacementInputY) + positionShakeDispPerfectNoiseOffset) * camShake.m_PositionScaleXYZ.y,
                    (Util.PerlinNoise(timeSinceShakeStarted * camShake.m_PositionNoiseFrequency, randomSeed + (m_NoiseDisplacementInputY * 2)) + positionShakeDispPerfectNoiseOffset) * camShake.m_PositionScaleXYZ.z
                    );

                m_CameraManager.ApplyAdditionalTranslation(currentShakeOffset);
            }

            if (camShake.m_ShakeRotation == true)
            {
                finalShakeIntensity = currentNormalizedShakeIntensity * camShake.m_ShakeIntensityRotation;

                // Euler degrees: with intensity 0.5 and a noise sample of 0.9, an axis turns (0.9
                // - 0.5) * 0.5 = 0.2° times its scale.
                Vector3 currentShakeRotationOffsetEuler = new Vector3
                (
                    camShake.m_RotationScaleXYZ.x * (Util.PerlinNoise(timeSinceShakeStarted * camShake.m_RotationNoiseFrequency, randomSeed) - 0.5f) * finalShakeIntensity,
                    camShake.m_RotationScaleXYZ.y * (Util.PerlinNoise(timeSinceShakeStarted * camShake.m_RotationNoiseFrequency, randomSeed + m_NoiseDisplacementInputY) - 0.5f) * finalShakeIntensity,
                    camShake.m_RotationScaleXYZ.z * (Util.PerlinNoise(timeSinceShakeStarted * camShake.m_RotationNoiseFrequency, randomSeed + (m_NoiseDisplacementInputY * 2)) - 0.5f) * finalShakeIntensity
                    );
                m_CameraManager.ApplyAdditionalRotation(Quaternion.Euler(currentShakeRotationOffsetEuler));

            }

            // One step per rendered frame; CameraManager consumes the summed offset on its next
            // fixed tick.
            yield return null;  //Does not continue on from here until the camera manager has processed the position changes.



            // Time.time is scaled time, so shakes pause while the time scale is 0.
            timeSinceShakeStarted = Time.time - startTime;

            if (timeSinceShakeStarted > camShake.m_Duration)
            {
                // A superseded run leaves without touching the shared flags, so the newer run
                // keeps going.
                if (shakeId != camShake.m_ShakeId)
                    yield break;
                camShake.m_ContinueShaking = false;
            }
        }

        camShake.m_IsShakeRunning = false;
    }

    public void StopCamShake(ShakeType shakeType)
    {
        CamShakeConfig camShake = GetShakeConfigFromType(shakeType);
        if (camShake != null)
        {
            if (camShake.m_IsShakeRunning == true)
            {
                // Stops every run of this type at its next check, since they all read the same
                // flag.
                camShake.m_ContinueShaking = false;
                camShake.m_IsShakeRunning = false;
            }
            else
                Debug.Log("No cam shake of type " + shakeType + " is currently running so can't stop one.");
        }
    }

    public void StopAllCamShakes()
    {
        for (int i = 0; i < m_CamShakes.Length; i++)
        {
            m_CamShakes[i].m_ContinueShaking = false;
            m_CamShakes[i].m_IsShakeRunning = false;
        }
    }

    /// <summary>
    /// A missing type logs an error and returns null, and callers drop the shake.
    /// </summary>
    CamShakeConfig GetShakeConfigFromType(ShakeType shakeType)
    {
        for (int i = 0; i < m_CamShakes.Length; i++)
        {
            if (m_CamShakes[i].m_ShakeType == shakeType)
                return m_CamShakes[i];
        }
        Debug.LogError("Could not find camera shake: " + shakeType + " in the settings array in CameraShaker.");
        return null;
    }

    //There are a lot of cam shakes that get called by the environment per-collider. For example, a cloud will call force impulse
    //in OnCollisionEnter. Shake should only be called once, even though the cloud might have five colliders, hence there needs
    //to be some protection against shake stacking like this
    bool CamShakeEnabled()
    {

        // Zero means no shake has been accepted yet, so the first request always passes.
        if (m_lastCamShakeStartTime == 0)  //Initial start of camera shake system
        {
            m_lastCamShakeStartTime = Time.timeSinceLevelLoad;
            return true;
        }

        float timeSinceLastShake = Time.timeSinceLevelLoad - m_lastCamShakeStartTime;

        // Strictly greater, so a request exactly 1.2 s after the last one is still refused.
        if (timeSinceLastShake > m_camShakeProtectTIme)
        {
            m_lastCamShakeStartTime = Time.timeSinceLevelLoad;
            return true;
        }




        return false;
    }

    void HandleEventEndScreenReached()
    {
        // Blocks new shakes as well as stopping running ones; HandleEventStartingLevel re-enables
        // them and clears stale flags.
        m_ShakeSystemActive = false;
        StopAllCamShakes();
    }

    void HandleEventStartingLevel()
    {
        m_ShakeSystemActive = true;
        StopAllCamShakes();
    }
}
