using UnityEngine;
using UnityEngine.PostProcessing;
using System.Linq.Expressions;
using FMODUnity;


/// <summary>
/// Moves the main camera every FixedUpdate toward a lagging follow point plus an orientation
/// offset. It also applies the shake offsets that CameraShaker accumulates between ticks. Awake
/// sets Instance unconditionally, so the last manager to wake is the one others reach.
/// </summary>
public class CameraManager : MonoBehaviour
{

	[SerializeField]
	Camera m_MainCamera;	//Normal camera that should be attached to the player. Leave this slot blank on the prefab to search the scene for an existing camera
							//(existing camera in the scene would be main camera).

	[SerializeField]
	Camera m_BackgroundCamera;
	PostProcessingProfile m_PostProcessProfileLocalInstance = null;
	public Camera MainCamera { get { return m_MainCamera; } }
	public Camera BackgroundCamera { get { return m_BackgroundCamera; } }
	/// <summary>
	/// Width over height, so portrait screens give values below 1. It is read once in Awake, and
	/// GetOrientationOffset compares it against the two ratios below.
	/// </summary>
	public float m_DeviceAspectRatio { get; private set; } //Used to build UI relative to size of game window

	PlayerController m_Player = null;	//Camera follows our player
	public Camera UICamera { get; private set; }	//Reference to the UI camera.

	[SerializeField]
	Camera m_CameraUI;

	public static CameraManager Instance { get; private set; }	//This class is completely Singlton to prevent unneccesary GetComponent overhead.
																//If there is to be more than one camera manager, this should be changed to set instance to only the main camera

    [SerializeField]
    Vector3 
		m_OriginalCameraRotation;


    UnityStandardAssets.ImageEffects.Grayscale m_GrayScaleEffect = null;

	[SerializeField]
	bool m_LockToLandscapeForEditorTesting = false;	//Default is portrait for windows but landscape is easier to test levels with

	[SerializeField]
	bool m_AllowOrientationSwitching = false;

    [SerializeField]
	AnimationCurve m_CamTrackSpeedToDist;
	[SerializeField]
	AnimationCurve m_CamTrackSpeedToTimeOnStartingToClimb;

	/// <summary>
	/// Between this ratio and m_AspectRatioIphoneX the portrait z offset is interpolated linearly;
	/// see GetOrientationOffset.
	/// </summary>
	float m_StandardAspectRatio = 0.5625f;
	float m_AspectRatioIphoneX = 0.46182266f;
	[SerializeField]
	float m_CamZOffsetIphoneX = -46f;

	[SerializeField]
	Vector3 m_OffsetFromPlayerPortrait = new Vector3(0, 7f, -39f);
	[SerializeField]
	Vector3 m_OffsetFromPlayerLandscape = new Vector3(0, 4.6f, -24f);

    [SerializeField]
	float m_MaxCameraRotationAngle = 45f;  //When dying, rotate camera to follow player's rotation up to 'this' angle

    [SerializeField]
	float m_MaxPlayerMovementTrackingSpeed = 60f;
    [SerializeField]
	float m_DeathSequencePlayerRotationTrackingRate = 1.5f;
    [SerializeField]
	float m_DistWhereTrackingSpeedIsMax = 10f;
	[SerializeField]
	float m_CamInterpolateTimeOnFirstGrappleMountain = 2f;

    [SerializeField]
	float m_CamLookAheadFactor = 1f;	//Velocity multiplied by this value to determine distance ahead the camera looks to the player

	[SerializeField]
	float m_FOVNormal = 80f;
	[SerializeField]
	float m_FOVStartSequence = 80f;
	[SerializeField]
	float m_FOVDeathSequence = 50f;
	[SerializeField]
	float m_FOVEndSequence = 55f;
	[SerializeField]
	float m_FOVInterpolationRate = 2f;
	[SerializeField]
	float m_EndSequenceTrackingSpeedModifier = 0.5f;
	[SerializeField]
	float m_SaturationValueOnFail = 0.45f;
	[SerializeField]
	Vector3 m_OffsetFromLevelEndPosToFocusOn = new Vector3(0, -5f, 0);
	[SerializeField]
	Vector3 m_AudioListenerOffsetFromPlayer = new Vector3(0, 0, 30f);

    float m_DefaultPostProcessSaturation;
    bool m_DefaultPostProcessColorGradingActiveState;	//(Usually inactive, so we should deactivate/activate it when changing saturation)

    bool m_CameraHasGrayscaleEffect = false;	//Optional grayscale effect, script searches for it on awake
    bool m_CameraHasPostProcessBehaviour = false;  //Optional post process behaviour that can effect saturation, subtle vignette effect, etc
    float m_FOVCurrent;					//Smooth interpolation between different field of views over time
	Vector3 m_LastUsedOrientationOffset;
    Quaternion m_BaseCameraRotationLastFrame;
    /// <summary>
    /// Its z is whatever the last writer set: the start-sequence branch zeroes it, and the tracking
    /// branch moves only x and y.
    /// </summary>
    Vector3 m_LaggingBehindCamPos = new Vector3(0, 0, 0);   //Where the cam was in previous frame, used to calculate distance and tracking speed over time

    Vector3 m_ShakeAdjustmentPosition = new Vector3(0, 0, 0);   //CameraShaker applies additional offsets to our transform to shake it. Adjust the clean copy, then apply
	Quaternion m_ShakeAdjustmentRotation = new Quaternion(0, 0, 0, 1);  //NOte that these transforms are not the actualy cameras, but a (clean) copy off the player's focus (ie without rotation, with depth changes)
	Vector3 m_PositionTrackedLastFrame;
	Vector3 m_EndSequencePosition;

	bool m_AdjustForAdditionalTranslationThisFrame = false;
	bool m_AdjustForRotationThisFrame = false;
    bool m_AdjustedForRotationPreviousFrame = false;
	int m_DebugNumPositionShakesExecuting;
	int m_DebugNumRotationShakesExecuting;
	
	//------------------

	void Awake()
	{
		Instance = this;
		Util.WarnIfObjectNull(() => m_CameraUI);
		UICamera = m_CameraUI;

		// Must run before GetOrientationOffset below, which reads this ratio.
		m_DeviceAspectRatio = (float)Screen.width / (float)Screen.height;

		Debug.Log ("Screen width: " + Screen.width + ", Screen height: " + Screen.height + ", screen aspect ratio is: " + m_DeviceAspectRatio);

		// Every later line dereferences m_MainCamera, so one of the two sources has to yield a
		// camera.
		if(m_MainCamera == null)	//If no cameraview is assigned in the inspector (for the prefab), get existing
			m_MainCamera = Camera.main;

		m_LastUsedOrientationOffset = GetOrientationOffset();
		// This is the offset alone, relative to the origin, until the first FixedUpdate adds a
		// follow point.
		m_MainCamera.transform.position = m_LastUsedOrientationOffset;

        //This camera manager transform may live invisible at the origin. 
        //However, the main camera should look in a certain way!
        m_MainCamera.transform.rotation = Quaternion.Euler(m_OriginalCameraRotation);



        m_GrayScaleEffect = GetComponent<UnityStandardAssets.ImageEffects.Grayscale>();
        
		if (m_GrayScaleEffect != null)
        {
            m_CameraHasGrayscaleEffect = true;
        }

        m_MainCamera.fieldOfView = m_FOVNormal;

        RenderSettings environmentFog = FindObjectOfType<RenderSettings>();

		//Post process is not supported on all devices (eg the min requirement for ios version isn't met) so allow optimising off this feature
		//(Another consideration: the post process this game uses is very limited, only colorgrading (saturation) and overall subtle vognette)

		if (environmentFog != null && OptimizeManager.GetOptimize(OptimizeKey.DisablePostProcessing) == false)	
        {
            PostProcessingBehaviour postProcessBehaviour = m_CameraUI.GetComponent<PostProcessingBehaviour>();
            if(postProcessBehaviour != null)
			{
                postProcessBehaviour.profile = environmentFog.m_PostProcessingProfileRef;
                m_PostProcessProfileLocalInstance = Instantiate(postProcessBehaviour.profile);
                postProcessBehaviour.profile = m_PostProcessProfileLocalInstance;	//Using a local copy allows us to modify profile variables at runtime without fear of editing the actual profile

                m_CameraHasPostProcessBehaviour = true;

                // Defaults are read from the copy so TurnOffDesaturationDeathEffect can restore
                // them after the death effect changed them.
                m_DefaultPostProcessSaturation = this.m_PostProcessProfileLocalInstance.colorGrading.settings.basic.saturation;
                m_DefaultPostProcessColorGradingActiveState = this.m_PostProcessProfileLocalInstance.colorGrading.enabled;
            }
			else
                Debug.LogWarning("UI camera has no post proces behaviour component");
        }
        else
		{
            Debug.LogWarning("No rendersettings found, cannot get post processing profile to put onto ui camera");
        }

		StudioListener studioListener = m_MainCamera.GetComponentInChildren<StudioListener>();

		Util.WarnIfObjectNull (()=>studioListener);
		// The warning above does not return, so a listener must exist under the main camera.
		studioListener.transform.position = m_AudioListenerOffsetFromPlayer;
		
    }


    void Start()
    {
        m_Player = FindObjectOfType<PlayerController>();
        // FixedUpdate reads m_Player in every game state, so a scene without a PlayerController
        // cannot be tracked.
        if (m_Player == null)
        {
            Debug.LogError ("No object of type PlayerController has been found, camera cannot follow anything");
        }


		LevelEnd levelEnd = FindObjectOfType<LevelEnd>();
		// Without a LevelEnd, m_EndSequencePosition stays at the zero vector and the end sequence
		// heads there.
		if (levelEnd != null)
		{
			m_EndSequencePosition = levelEnd.m_AutoSuckLocationPos + m_OffsetFromLevelEndPosToFocusOn;
		}


        
        // Every subscription here is removed in OnDestroy; keep the two lists in step.
        GlobalEvents.OnPlayerKilled += HandleEventPlayerKilled;
        LevelManager.OnStartSequenceFinished += HandleEventStartSequenceFinished;
        PlayerController.OnPlayerResetComplete += HandleEventPlayerResetComplete;
        IntroSequence.OnPlayerResurrectionFinished += HandleEventPlayerResurrectionFinished;
        m_FOVCurrent = m_FOVStartSequence;

    }

    void OnDestroy()
    {
        Instance = null;

        GlobalEvents.OnPlayerKilled -= HandleEventPlayerKilled;
        LevelManager.OnStartSequenceFinished -= HandleEventStartSequenceFinished;
        PlayerController.OnPlayerResetComplete -= HandleEventPlayerResetComplete;
        IntroSequence.OnPlayerResurrectionFinished -= HandleEventPlayerResurrectionFinished;
    }

	/// <summary>
	/// In portrait-only mode the z offset is kept for ratios at or above m_StandardAspectRatio and
	/// fixed to m_CamZOffsetIphoneX below m_AspectRatioIphoneX. Between the two it is interpolated
	/// linearly. Example with the defaults: ratio 0.5 gives (0.5 - 0.4618) / (0.5625 - 0.4618) ≈
	/// 0.379, inverted 0.621, so z = -39 + 0.621 * -7 ≈ -43.35.
	/// </summary>
	Vector3 GetOrientationOffset()
	{
		if (m_AllowOrientationSwitching == false)
		{
			Vector3 orientationOffset = m_OffsetFromPlayerPortrait; //By default, no changing of orientation and adjustment of the camera is allowed. We use portrait orientation default

			float cameraZOffset = orientationOffset.z;	//Unless aspect ratio is lower than stanard portrait aspect, in this case we start moving the cam back closer and closer to have the field of view cover the entire screen on narrower screens.

			if(m_DeviceAspectRatio < m_StandardAspectRatio)	//Narrow screen
            {
				if (m_DeviceAspectRatio < m_AspectRatioIphoneX) 
					cameraZOffset = m_CamZOffsetIphoneX;
				else
				{
	                float totalDistBetweenAspectRatios = m_StandardAspectRatio - m_AspectRatioIphoneX;

	                float editableDist = m_CamZOffsetIphoneX - orientationOffset.z;

	                float currentAspectRatioDist = m_DeviceAspectRatio - m_AspectRatioIphoneX;

	                float currentRatioPercent = currentAspectRatioDist / totalDistBetweenAspectRatios;
	                float currentRatioPercentInverted = (1.0f - (float)currentRatioPercent);

	                cameraZOffset = orientationOffset.z + (currentRatioPercentInverted * editableDist);
	            }

                orientationOffset = new Vector3(orientationOffset.x, orientationOffset.y, cameraZOffset);
            }

            return orientationOffset;
		}

		else
        {
			// Starts from the last offset, so an orientation matching neither branch keeps the
			// previous one. The landscape lock wins over a portrait reading.
			Vector3 orientationOffsetToUse = m_LastUsedOrientationOffset;
			//Normal gameplay is in portrait orientation, debug runs in the editor may be done in portrait to see the entire level
			//But iPhone X and other funky ratios should use landscape

			//It should also be possible to turn off
			if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight || m_LockToLandscapeForEditorTesting == true)
			{
	            orientationOffsetToUse = m_OffsetFromPlayerLandscape;
	            if (DebugHud.m_DebugMode == DebugMode.Camera)
	                DebugHud.AddDebugTextLineUpdate("Device in landscape mode, offset " + m_OffsetFromPlayerLandscape);
	        }
	        if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
	        {
	        	if (m_LockToLandscapeForEditorTesting == false)
				{
		            orientationOffsetToUse = new Vector3(m_OffsetFromPlayerPortrait.x, m_OffsetFromPlayerPortrait.y, m_OffsetFromPlayerPortrait.z);
		            if (DebugHud.m_DebugMode == DebugMode.Camera)
		                DebugHud.AddDebugTextLineUpdate("Device in portrait mode, offset " + m_OffsetFromPlayerPortrait);
		        }
		        }
	        return orientationOffsetToUse;
	    }
	}

    void FixedUpdate()
    {
        // While the camera is disabled there is no tracking, FOV change or shake processing;
        // HandleEventStartSequenceFinished enables it. Shake offsets queued meanwhile stay pending
        // until the first processed tick.
        if (this.m_MainCamera.enabled == false)
        {
            return;
        }

        Vector3 orientationOffset = GetOrientationOffset();

        Vector3 positionToTrack;
        Vector3 newPositionThisFrame = new Vector3(0, 0, 0);
		float currentTrackingSpeed = 0;

        switch (LevelManager.instance.m_GameState)
        {
			case GameState.DeathSequence:
				// Limits how far the camera turns toward the player. The x/y part of the look
				// vector is clamped to |tan(angle) * z|, which keeps the look direction within
				// m_MaxCameraRotationAngle of the z axis. Example: 45° with z 39 allows at most 39
				// units sideways.
				Vector3 distOfRotLookDir = m_Player.m_RigidBody.transform.position - m_MainCamera.transform.position;
				float zDist = distOfRotLookDir.z;
				float heightFactor = Mathf.Abs(Mathf.Tan(m_MaxCameraRotationAngle / 180f * Mathf.PI) * zDist);

				distOfRotLookDir.z = 0.0f;
				distOfRotLookDir = Vector3.ClampMagnitude(distOfRotLookDir, heightFactor);
				distOfRotLookDir.z = zDist;

				Quaternion targetRotation = Quaternion.LookRotation(distOfRotLookDir);

				// Inside FixedUpdate Time.deltaTime is the fixed step, so with a 0.02 s step and
				// rate 1.5 each tick covers 3% of the remaining angle. The start rotation is the
				// one HandleEventPlayerKilled stored.
				Quaternion rotationChosenThisFrame = Quaternion.Slerp(m_BaseCameraRotationLastFrame, targetRotation, Time.deltaTime * m_DeathSequencePlayerRotationTrackingRate);
				// Pre-multiplied by the inverse original rotation because ProcessCameraRotation
				// puts Euler(m_OriginalCameraRotation) back in front of the accumulated
				// adjustment. Going through the shake path composes it with any shakes queued this
				// tick.
				ApplyAdditionalRotation(Quaternion.Inverse(Quaternion.Euler(m_OriginalCameraRotation)) * rotationChosenThisFrame);
				m_BaseCameraRotationLastFrame = rotationChosenThisFrame;
				// The last live target is stored every tick below, so this freezes on where the
				// player was.
				positionToTrack = m_PositionTrackedLastFrame;   //Continue tracking cam on player's death

				// Eases toward the death FOV: 4% of the gap per tick at rate 2 and a 0.02 s step.
				m_FOVCurrent = Mathf.Lerp(m_FOVCurrent, m_FOVDeathSequence, Time.deltaTime * m_FOVInterpolationRate);
				break;
			case GameState.LevelEndSequence:
				m_FOVCurrent = Mathf.Lerp(m_FOVCurrent, m_FOVEndSequence, Time.deltaTime * m_FOVInterpolationRate);

				positionToTrack = m_EndSequencePosition;
				break;
			default:
				m_FOVCurrent = m_FOVNormal;	//Always resets camera state to normal

				// Looks ahead along the velocity: with factor 1, a speed of 10 units/s puts the
				// target 10 units ahead of the body.
				positionToTrack = (Vector3)(m_Player.m_RigidBody.velocity * m_CamLookAheadFactor) + m_Player.m_RigidBody.transform.position;
				break;
		}


		m_MainCamera.fieldOfView = m_FOVCurrent;
		m_PositionTrackedLastFrame = positionToTrack;

		// States not listed leave the lagging position where it is.
		switch (LevelManager.instance.m_GameState)
        {
            case GameState.LevelStartSequence:
            case GameState.ReadyToStart:
                // Pinned to the initial focus point so the first tracked tick starts from there,
                // with z zeroed.
                m_LaggingBehindCamPos = new Vector3(LevelManager.instance.m_CameraInitialPlayerFocusPos.position.x, LevelManager.instance.m_CameraInitialPlayerFocusPos.position.y, 0);
            break;

			case GameState.Normal:
			case GameState.SuckToEndMarkerSequence:
			case GameState.LevelEndSequence:
			case GameState.DeathSequence:

                // Only x and y are chased; depth comes from the orientation offset.
                Vector3 distVector = new Vector3(positionToTrack.x - m_LaggingBehindCamPos.x, positionToTrack.y - m_LaggingBehindCamPos.y, 0);
                // Speed = curve(dist / m_DistWhereTrackingSpeedIsMax) * max speed. Example: 5
                // units behind with the max-speed distance at 10 evaluates the curve at 0.5, and a
                // curve value of 0.5 then gives 30 units/s. Inputs above 1 follow the curve's wrap
                // mode.
                currentTrackingSpeed = m_CamTrackSpeedToDist.Evaluate(distVector.magnitude / m_DistWhereTrackingSpeedIsMax) * m_MaxPlayerMovementTrackingSpeed;

				//First grapple is fired onto a higher mount and camera follows the player somewhat faster
                if (Time.time < LevelManager.instance.m_TimeFirstFiredGrappleOntoMountain + m_CamInterpolateTimeOnFirstGrappleMountain)
                {
                    // Runs from 0 when the grapple fired to just under 1 after
                    // m_CamInterpolateTimeOnFirstGrappleMountain seconds; the condition above
                    // keeps it below 1.
                    float percentThroughTime = (Time.time - LevelManager.instance.m_TimeFirstFiredGrappleOntoMountain) / m_CamInterpolateTimeOnFirstGrappleMountain;
                    currentTrackingSpeed *= m_CamTrackSpeedToTimeOnStartingToClimb.Evaluate(percentThroughTime);
                }

                if (LevelManager.instance.m_GameState == GameState.LevelEndSequence)
                    currentTrackingSpeed *= m_EndSequenceTrackingSpeedModifier;

                // Each tick moves speed * dt along the direction, not limited to the remaining
                // distance. At zero distance normalized is the zero vector, so the point stays
                // put.
                Vector3 directionVector = distVector.normalized;
               Vector3 timedDirectionVectorAdjusted = directionVector * Time.deltaTime * currentTrackingSpeed;

				m_LaggingBehindCamPos = m_LaggingBehindCamPos + timedDirectionVectorAdjusted;
				


                break;

            default:

                break;
        }

        if (DebugHud.m_DebugMode == DebugMode.Camera)
        {
            DebugHud.AddDebugTextLineUpdate("Positional shakes this frame: " + m_DebugNumPositionShakesExecuting);
            DebugHud.AddDebugTextLineUpdate("Rotational shakes: " + m_DebugNumRotationShakesExecuting);
		}

		if (DebugHud.m_ForceCameraToFollowExactly)
		{
			newPositionThisFrame = m_Player.m_RigidBody.transform.position + orientationOffset;
		}
		else
		{
			newPositionThisFrame = m_LaggingBehindCamPos + orientationOffset;
		}

        if (DebugHud.m_DebugMode == DebugMode.Camera)
        {
            DebugHud.AddDebugTextLineUpdate(m_Player.m_RigidBody.transform.position + " : Player pos");
            DebugHud.AddDebugTextLineUpdate(newPositionThisFrame + " : Cam pos new");
            DebugHud.AddDebugTextLineUpdate(m_LaggingBehindCamPos + " : Lagging behind cam pos");
            DebugHud.AddDebugTextLineUpdate("CurrentTrackingSpeed: " + currentTrackingSpeed);
        }


        // Both calls consume and clear the shake accumulators. Shakes queued during one frame
        // therefore act on the next fixed tick only, and further fixed ticks in that frame see
        // none.
        ProcessCameraTranslation(newPositionThisFrame);
		ProcessCameraRotation();


		// Kept for the reset and resurrection handlers, which snap the camera using it.
		m_LastUsedOrientationOffset = orientationOffset;
    }


	/// <summary>
	/// Adds the shake offset summed since the last tick, then clears it.
	/// </summary>
	void ProcessCameraTranslation(Vector3 newPosition)
	{
		if (m_AdjustForAdditionalTranslationThisFrame)
		{
			m_MainCamera.transform.position = new Vector3(newPosition.x + m_ShakeAdjustmentPosition.x, newPosition.y + m_ShakeAdjustmentPosition.y, newPosition.z + m_ShakeAdjustmentPosition.z);
			m_AdjustForAdditionalTranslationThisFrame = false;

			m_DebugNumPositionShakesExecuting = 0;

			m_ShakeAdjustmentPosition.x = 0;
			m_ShakeAdjustmentPosition.y = 0;
			m_ShakeAdjustmentPosition.z = 0;
		}
		else 
			m_MainCamera.transform.position = new Vector3(newPosition.x, newPosition.y, newPosition.z);
	}

	/// <summary>
	/// Applies the composed adjustment on top of the original rotation. On the first tick without
	/// an adjustment the original rotation is restored once; after that the rotation is left alone.
	/// </summary>
	void ProcessCameraRotation()
	{
		if (m_AdjustForRotationThisFrame)
		{
			m_MainCamera.transform.rotation = Quaternion.Euler(m_OriginalCameraRotation) * m_ShakeAdjustmentRotation;
			m_AdjustForRotationThisFrame = false;
            m_AdjustedForRotationPreviousFrame = true;

			m_DebugNumRotationShakesExecuting = 0;
			m_ShakeAdjustmentRotation.x = 0;
			m_ShakeAdjustmentRotation.y = 0;
			m_ShakeAdjustmentRotation.z = 0;
			m_ShakeAdjustmentRotation.w = 1;
		}
		else
        {
            if (m_AdjustedForRotationPreviousFrame == true)
            {
                m_MainCamera.transform.rotation = Quaternion.Euler(m_OriginalCameraRotation);
                m_AdjustedForRotationPreviousFrame = false;
            }
        }
	}

	//Called by cameraShaker
	public void ApplyAdditionalTranslation(Vector3 shakePos)
	{
		m_AdjustForAdditionalTranslationThisFrame = true;

		m_ShakeAdjustmentPosition.x += shakePos.x;
		m_ShakeAdjustmentPosition.y += shakePos.y;
		m_ShakeAdjustmentPosition.z += shakePos.z;

		m_DebugNumPositionShakesExecuting++;
	}

	/// <summary>
	/// Right-multiplied onto the accumulator, so adjustments compose in call order, and for
	/// quaternions that order matters.
	/// </summary>
	public void ApplyAdditionalRotation(Quaternion shakeRot)
	{
		m_AdjustForRotationThisFrame = true;
		m_ShakeAdjustmentRotation = m_ShakeAdjustmentRotation * shakeRot;
		m_DebugNumRotationShakesExecuting++;
	}
	

    /// <summary>
    /// Resets both the visible rotation and the slerp start, so the death sequence turns from the
    /// original rotation.
    /// </summary>
    void HandleEventPlayerKilled (CauseOfDeath causeOfDeath)
    {
        m_MainCamera.transform.rotation = Quaternion.Euler(m_OriginalCameraRotation);
        m_BaseCameraRotationLastFrame = Quaternion.Euler(m_OriginalCameraRotation);
    }
    void HandleEventPlayerResetComplete ()
    {
        // Snaps the camera and its lagging point together so the tracker does not sweep across the
        // level after a reset.
        m_MainCamera.transform.position = LevelManager.instance.m_CameraInitialPlayerFocusPos.position + m_LastUsedOrientationOffset;
        m_LaggingBehindCamPos = LevelManager.instance.m_CameraInitialPlayerFocusPos.position;
    }
    /// <summary>
    /// Post processing takes precedence; the grayscale effect is used only when no post processing
    /// behaviour was set up.
    /// </summary>
    public void TurnOnDesaturationDeathEffect ()
    {
        if (m_CameraHasPostProcessBehaviour == true)
        {
            // Settings is read as a copy, so the edited value must be assigned back to take
            // effect.
            ColorGradingModel.Settings colorGradingTest = m_PostProcessProfileLocalInstance.colorGrading.settings;
            colorGradingTest.basic.saturation = m_SaturationValueOnFail;
            m_PostProcessProfileLocalInstance.colorGrading.settings = colorGradingTest;
            // Saturation only shows while colour grading is enabled;
            // TurnOffDesaturationDeathEffect restores the stored enabled state.
            if (m_PostProcessProfileLocalInstance.colorGrading.enabled == false)
                m_PostProcessProfileLocalInstance.colorGrading.enabled = true;
        }
        else if (m_CameraHasGrayscaleEffect == true)
        {
            m_GrayScaleEffect.enabled = true;
        }
    }

    public void TurnOffDesaturationDeathEffect ()
    {
        if (m_CameraHasPostProcessBehaviour == true)
        {
            ColorGradingModel.Settings colorGradingTest = m_PostProcessProfileLocalInstance.colorGrading.settings;
            colorGradingTest.basic.saturation = m_DefaultPostProcessSaturation;
            m_PostProcessProfileLocalInstance.colorGrading.enabled = m_DefaultPostProcessColorGradingActiveState;
            m_PostProcessProfileLocalInstance.colorGrading.settings = colorGradingTest;
        }
        else if (m_CameraHasGrayscaleEffect == true)
        {
            m_GrayScaleEffect.enabled = false;
        }
    }
    
    void HandleEventPlayerResurrectionFinished(Vector2 position){
            m_MainCamera.transform.position = (Vector3)position + m_LastUsedOrientationOffset;
            // The Vector2 converts with z = 0.
            m_LaggingBehindCamPos = position;
    }

    void HandleEventStartSequenceFinished ()
    {
       this.m_MainCamera.enabled = true;
    }

}
