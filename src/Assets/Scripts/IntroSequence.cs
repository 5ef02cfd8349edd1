/*
 * Drives the helicopter and intro camera at level start, level end, player resurrection and
 * endless help. StartSequence plays the helicopter fly-in while blending the intro camera toward
 * the main camera. It then records the offset from this object's parent to the helicopter's player
 * marker and raises OnFinishedIntroSequence. Subscribed global events move the parent and replay
 * helicopter animations, and a resurrection flies it in from the left before raising
 * OnPlayerResurrectionFinished. Resurrection placement uses the recorded offset, which stays a
 * zero vector until an intro has finished.
 */
using System.Collections;
using System.Linq;
using FMOD.Studio;
using UnityEngine;

public class IntroSequence : MonoBehaviour 
{
    public delegate void IntroSequenceAction();
    public delegate void PlayerResurrectionAction(Vector2 position);

    /* Start of static fields */
    public static event IntroSequenceAction OnFinishedIntroSequence;
    /// <summary>
    /// EndlessEndMarker listens to this to decide whether to trigger after the player reappears.
    /// </summary>
    public static event PlayerResurrectionAction OnPlayerResurrectionFinished;

    /* Start of private static fields */
    private static string m_HeliFlyToReadyPosAnimName = "Helicopter_FlyToReadyPosition";
    private static string m_HeliFlyAwayAfterIntroAnimName = "Helicopter_FlyAwayAfterIntro";
    private static string m_HeliFlyHoverAtPositionAnimName = "Helicopter_HoverAtReadyPosition";
    private static string m_HeliFlyInOnFinishingLevelAnimName = "Helicopter_FlyInOnFinishingLevel";
    private static string m_HeliFlyEndlessHelpAnimName = "Helicopter_EndlessHelp";

    /* Start of none static fields */
    [SerializeField]
    private Animator m_HeliFlyToReadPosAnim;
    [SerializeField]
    private Rigidbody m_HeliRigidBody;
    [SerializeField]
    private Camera m_IntroCamera;
    [SerializeField]
    private AnimationCurve m_CameraPosOverTime;   
    private EventInstance m_SoundEventHeliFly;
    private PlayerInHelicopter m_playerPH;


    private float m_InitialFOV;
    private Vector3 m_BackupOfParentPosition;
    private PlayerController m_Player;
    private Transform m_PlayerParentBackup;
    /// <summary>
    /// Set at the end of the intro as the parent position minus the helicopter's player marker
    /// position. It is added to the last safe grapple position on resurrection.
    /// </summary>
    private Vector3 m_OriginalOffsetFromHeliPlayerPosToBaseStartPos;
  
    private Camera m_TargetCamera = null;
    private float m_TargetCamPositionBackupZ;
    private float m_AnimDuration = 0f;
    private IEnumerator m_HeliFly;

    /// <summary>
    /// Sent to all game objects before the application is started.
    /// </summary>
    void Awake()
    {
        Util.WarnIfObjectNull((() => m_IntroCamera));
        Util.WarnIfObjectNull((() => m_IntroCamera.transform.parent));

        m_BackupOfParentPosition = transform.parent.position;

        m_Player = FindObjectOfType<PlayerController>();
        Util.WarnIfObjectNull((() => m_Player));
        Util.WarnIfObjectNull((() => m_Player.transform.parent));

        // The player is parented to the helicopter while waiting and is returned to this parent
        // when climbing starts.
        m_PlayerParentBackup = m_Player.transform.parent;

    }

    // Use this for initialization
    void Start()
    {
        GlobalEvents.OnStartedClimbingMountain += HandleEventStartedClimbingMountain;
        GlobalEvents.OnPlayerStartingLevel += HandleEventStartingLevel;

        LevelManager.OnPlayerResurrecting += HandleEventPlayerResurrected;
        LevelEnd.OnReachingEndMarker += HandleEventReachedEndMarker;
        
        m_TargetCamera = Camera.main;

        Util.WarnIfObjectNull((() => m_TargetCamera));
        m_TargetCamPositionBackupZ = Camera.main.transform.position.z;

        m_InitialFOV = m_IntroCamera.fieldOfView;

        // Camera.main only finds enabled cameras, so the main camera is cached above before being
        // disabled. This leaves the intro camera to render.
        Camera.main.enabled = false;
    }

    void OnDestroy()
    {
        GlobalEvents.OnStartedClimbingMountain -= HandleEventStartedClimbingMountain;
        GlobalEvents.OnPlayerStartingLevel -= HandleEventStartingLevel;
        LevelManager.OnPlayerResurrecting -= HandleEventPlayerResurrected;
        LevelEnd.OnReachingEndMarker -= HandleEventReachedEndMarker;
    }

    /// <summary>
    /// Fills only helicopter references left unset in the inspector, taking them from
    /// LevelManager's helicopter. Does nothing before LevelManager exists.
    /// </summary>
    private void GetHelicopterObject()
    {
        if(LevelManager.instance == null)
        {
            return;
        }

        HelicopterDisplay heli = LevelManager.instance.Helicopter;

        if (m_HeliFlyToReadPosAnim == null)
        {
            m_HeliFlyToReadPosAnim = heli.GetComponent<Animator>();
        }
        if (m_HeliRigidBody == null)
        {
            m_HeliRigidBody = heli.GetComponent<Rigidbody>();
        }
    }

    private void SetupPlayerInHelicopter()
    {
        // Creates the PlayerInHelicopter once from the player's gadget, and after that only
        // reactivates it.
        if (m_playerPH == null && m_Player != null && m_Player.m_GadgetInPlayer != null)
        {
            m_playerPH = PlayerInHelicopter.Create(m_Player.m_GadgetInPlayer.gameObject);
        }

        if (m_playerPH != null)
        {
            m_playerPH.Active = true;
        }
    }

    public void StartSequence()
    {
        StartCoroutine("CR_RunIntroSequence");
    }

    IEnumerator CR_RunIntroSequence()
    {
        // Waits frame by frame for LevelManager, which GetHelicopterObject and the offset
        // calculation below need.
        while (LevelManager.instance == null)
        {
            yield return null;
        }

        GetHelicopterObject();
        m_AnimDuration = Util.GetAnimationClipLength(m_HeliFlyToReadPosAnim, m_HeliFlyToReadyPosAnimName);

        m_SoundEventHeliFly = SoundManager.Instance.PlayEvent(SFXLib.FX.HeliFlying, m_HeliRigidBody.transform);
        m_HeliFlyToReadPosAnim.Play(m_HeliFlyToReadyPosAnimName);

        float timeStartedIntroSequence = Time.time;
        float targetFOV = m_TargetCamera.fieldOfView;

        // Puts the main camera back on its saved z so the blend aims at that depth.
        m_TargetCamera.transform.position = new Vector3(m_TargetCamera.transform.position.x, m_TargetCamera.transform.position.y, m_TargetCamPositionBackupZ);
        Vector3 initialCamPos = m_IntroCamera.transform.position;
        Quaternion initialCamRot = m_IntroCamera.transform.rotation;

        yield return null;

        SetupPlayerInHelicopter();
        while (Time.time < (timeStartedIntroSequence + m_AnimDuration))
        {
            yield return new WaitForEndOfFrame();

            // Example: with a 4 s clip, 2 s after the start the curve is evaluated at 0.5. The
            // loop ends once 4 s have passed.
            float interpolationFraction = m_CameraPosOverTime.Evaluate((Time.time - timeStartedIntroSequence) / m_AnimDuration);

            if(interpolationFraction > 1f)
            {
                interpolationFraction = 1f;
            }

            // The target transform is read each frame, so the blend follows the main camera if it
            // moves. Vector3.Slerp also interpolates the vectors' lengths.
            m_IntroCamera.transform.position = Vector3.Slerp(initialCamPos, m_TargetCamera.transform.position, interpolationFraction);
            m_IntroCamera.transform.rotation = Quaternion.Slerp(initialCamRot, m_TargetCamera.transform.rotation, interpolationFraction);
            m_IntroCamera.fieldOfView = Mathf.Lerp(m_InitialFOV, targetFOV, interpolationFraction);
        }

        m_IntroCamera.enabled = false;    
        m_OriginalOffsetFromHeliPlayerPosToBaseStartPos = transform.parent.position - LevelManager.instance.Helicopter.m_playerMarker.position;
        SendEventFinishedIntroSequence();
    }

    public void StartEndlessHelpSequence()
    {
        StartCoroutine(CR_EndlessHelp());
    }

    /// <summary>
    /// Flies the helicopter to the player with the endless help animation and keeps the parent on
    /// the player for 2.5 s. It then kills the player with SOS, puts them in the helicopter and
    /// resets them for gameplay, and hides the helicopter 2.5 s later.
    /// </summary>
    IEnumerator CR_EndlessHelp()
    {
        RunHeliFlySequence(m_Player.transform.position, m_HeliFlyEndlessHelpAnimName);

        float t = Time.time;

        while ((Time.time - t) < 2.5f)
        {
            transform.parent.position = m_Player.transform.position;
            yield return null;
        }

        m_Player.Kill(CauseOfDeath.SOS);
        SetupPlayerInHelicopter();
        m_Player.ResetForGameplay();

        yield return new WaitForSeconds(2.5f);

        Util.SetVisible(m_HeliRigidBody.gameObject, false);        
    }


    void HandleEventStartedClimbingMountain()
    {
        // Returns the player to its original parent so it no longer moves with the helicopter.
        m_Player.gameObject.transform.SetParent(m_PlayerParentBackup);

        if(m_playerPH != null)
        {
            m_playerPH.Active = false;
        }

        // Started by name so that level start and RunHeliFlySequence can cancel it with
        // StopCoroutine by name.
        StartCoroutine("CR_FlyHeliAway");
    }

    IEnumerator CR_FlyHeliAway()
    {
        yield return new WaitForSeconds(1f);

        // One second after climbing starts, the sound's "stop" parameter is set to 1 while the
        // fly-away animation plays. The event is stopped and the helicopter hidden 3 s later.
        SoundManagerParameter paramStop = new SoundManagerParameter(
                               "stop", 1.0f);
        SoundManager.Instance.UpdateEventParameter(m_SoundEventHeliFly, paramStop);
        m_HeliFlyToReadPosAnim.Play(m_HeliFlyAwayAfterIntroAnimName);


        yield return new WaitForSeconds(3f);
        SoundManager.Instance.StopEvent(m_SoundEventHeliFly, true);

        Util.SetVisible(m_HeliRigidBody.gameObject, false);
    }

    private void HandleEventPlayerResurrected()
    {
        Vector2 lastSafeGrapplePosition = m_Player.m_Grapple.m_LastSafeGrapplePosition;

        // Example: a last safe grapple at (10, 5) with an offset of (-2, 3) puts the parent at (8,
        // 8), keeping its z.
        Vector2 resurrectPos = lastSafeGrapplePosition + (Vector2)m_OriginalOffsetFromHeliPlayerPosToBaseStartPos;

        Debug.Log("HandleEventPlayerResurrected. m_LastSafeGrapplePosition: " + lastSafeGrapplePosition + " original offset from heli: " + m_OriginalOffsetFromHeliPlayerPosToBaseStartPos + "final ressurect pos: " + resurrectPos);
        this.transform.parent.position = new Vector3(resurrectPos.x, resurrectPos.y, this.transform.parent.position.z);

        StartCoroutine(CR_Resurrect(lastSafeGrapplePosition));
    }

    IEnumerator CR_Resurrect(Vector3 playerResurrectedPos)
    {
        Debug.Log("CR_Resurrect");
        Transform helicopter = m_HeliRigidBody.transform.parent;

        Vector3 target = helicopter.position;
        // The helicopter starts 10 units left of its place, with z set to 0 by the two-argument
        // constructor. It moves right 0.1 per frame, about 100 frames, ending at the target x or
        // up to 0.1 past it.
        Vector3 origin = new Vector3(helicopter.position.x - 10, helicopter.position.y);
        helicopter.position = origin;

        m_HeliFlyToReadPosAnim.Play(m_HeliFlyToReadyPosAnimName);

        while (helicopter.position.x < target.x)
        {
            helicopter.position = new Vector3(helicopter.position.x + 0.1f, helicopter.position.y);
            yield return new WaitForEndOfFrame();
        }
        SendEventPlayerResurrectionFinished(playerResurrectedPos);
    }

    void HandleEventStartingLevel()
    {
        // Cancels a pending fly-away so it cannot hide the helicopter after the level starts.
        StopCoroutine("CR_FlyHeliAway");
        transform.parent.position = m_BackupOfParentPosition;
        GetHelicopterObject();
        m_HeliFlyToReadPosAnim.Play(m_HeliFlyHoverAtPositionAnimName);
        
        PLAYBACK_STATE sustainedState;

        // The flying sound is replayed only when the existing handle is valid but no longer
        // playing. An invalid handle leaves it silent.
        if (m_SoundEventHeliFly.isValid())
        {
            m_SoundEventHeliFly.getPlaybackState(out sustainedState);

            if (sustainedState != PLAYBACK_STATE.PLAYING)
            {
                m_SoundEventHeliFly = SoundManager.Instance.PlayEvent(SFXLib.FX.HeliFlying, m_HeliRigidBody.transform);
            }
        }

        Util.SetVisible(m_HeliRigidBody.gameObject, true);

        // The player is placed on the helicopter's marker and parented to the rigidbody, so it
        // moves with the hover animation.
        m_Player.transform.position = LevelManager.instance.Helicopter.m_playerMarker.position;
        m_Player.transform.rotation = LevelManager.instance.Helicopter.m_playerMarker.rotation;

        m_Player.transform.SetParent(m_HeliRigidBody.transform);
        SetupPlayerInHelicopter();
    }

    void HandleEventReachedEndMarker(Vector3 levelEndMarkerPos)
    {
        RunHeliFlySequence(levelEndMarkerPos, m_HeliFlyInOnFinishingLevelAnimName);
    }

    /// <summary>
    /// Shared by the end marker and endless help. It moves the parent to the given point, plays the
    /// given animation, restores the flying sound as level start does, and shows the helicopter.
    /// </summary>
    void RunHeliFlySequence(Vector3 levelEndMarkerPos, string animName)
    {
        StopCoroutine("CR_FlyHeliAway");
        transform.parent.position = levelEndMarkerPos;
        GetHelicopterObject();
        m_HeliFlyToReadPosAnim.Play(animName);

        PLAYBACK_STATE sustainedState;

        if (m_SoundEventHeliFly.isValid())
        {
            m_SoundEventHeliFly.getPlaybackState(out sustainedState);

            if (sustainedState != PLAYBACK_STATE.PLAYING)
            {
                m_SoundEventHeliFly = SoundManager.Instance.PlayEvent(SFXLib.FX.HeliFlying, m_HeliRigidBody.transform);
            }
        }

        Util.SetVisible(m_HeliRigidBody.gameObject, true);
    }

    public void SendEventFinishedIntroSequence()
    {
        // Raised only when there are subscribers, since invoking a null event throws.
        if (OnFinishedIntroSequence != null)
        {
            OnFinishedIntroSequence();
        }
    }

    public void SendEventPlayerResurrectionFinished(Vector2 position)
    {
        if (OnPlayerResurrectionFinished != null)
        {
            OnPlayerResurrectionFinished(position);
        }
    }
}
