/*
 * Plays the helicopter rescue: a LineRenderer rope drops from a random point beside and above the
 * camera toward a target, grabs the given object by reparenting it onto the hook anchor, bounces
 * through an impact point and is pulled back up. StartRescue computes the points, resets state and
 * starts OnPlayAni, which waits a delay before enabling the drop; Update then advances drop,
 * impact and pull-up in that order, each timed by m_t and shaped by its AnimationCurve.
 * EndRescueSequence fires the taken-up callback, stops the sound, puts the object back where it
 * was and resets all flags; it also runs when a new rescue or a level start interrupts an active
 * one. On the first rescue per saved game data a helicopter prefab plays a fly-in animation and a
 * longer delay applies.
 */
using System;
using System.Collections;
using UnityEngine;
public class Rescue : MonoBehaviour
{
    /// <summary>
    /// Name of the scene object Setup looks for before loading the prefab from Resources.
    /// </summary>
    private const string K_RESCUE_NAME = "RescueManager";
    private const string K_RESCUE_PREFAB_PATH = "Rescue/RescueManager";

    [SerializeField] private Transform m_HelicopterHookTransform;
    [SerializeField] private Renderer m_HelicopterHookOpenRenderer;
    [SerializeField] private Renderer m_HelicopterHookClosedRenderer;
    [SerializeField] private Renderer m_HelicopterStaircase;
    [SerializeField] private Transform m_HeliHookCharacterAnchor;
    /// <summary>
    /// Drop, pull-up and impact durations in seconds; each phase's progress is elapsed time divided
    /// by its duration.
    /// </summary>
    [SerializeField] private float m_TravelTimeDown;
    [SerializeField] private float m_TravelTimeUp;
    [SerializeField] private float m_TravelTimeImpact;
    /// <summary>
    /// Scales the origin-to-grab vector to find the impact point; e.g. 1.2 puts it 20% further
    /// along the rope than the grab point.
    /// </summary>
    [SerializeField] private float m_ImpactExtensionFactor;
    /// <summary>
    /// E.g. 0.5 stops the hook halfway between the rope origin and the requested target.
    /// </summary>
    [SerializeField] private float m_FractionAlongLineThatWeGrabPickup;
    /// <summary>
    /// The origin lies this far left or right of the camera, between the min and max.
    /// </summary>
    [SerializeField] private float m_RopeOffsetXMin = 15f;
    [SerializeField] private float m_RopeOffsetXMax = 30f;
    /// <summary>
    /// Every rope point is placed at this z.
    /// </summary>
    [SerializeField] private float m_LineSafeOffsetZ = 3f;

    [SerializeField] private float m_DelayBeforeSendingOutLine;
    [SerializeField] private float m_DelayBeforeSendingOutLineWhenHeliFliesIn;

    /// <summary>
    /// Height of the rope origin above the camera.
    /// </summary>
    [SerializeField] private float m_height_line;
    private GameObject m_Helicopter;
    private static Rescue _instance;
    private LineRenderer m_line;
    private Transform m_camera;
    private Animator m_HeliFlyToReadPosAnim;
    private bool m_ropeStart;
    private bool m_ropeBack;
    private bool m_shake;
    /// <summary>
    /// True for a rescue that spawned the fly-in helicopter; picks the longer delay and makes
    /// OnPlayAni destroy that helicopter afterwards.
    /// </summary>
    private bool m_first;
    Action m_HookConnectedAction;
    Action m_TakenUpToHeliAction;
    private Vector3 m_target;
    private Vector3 m_origin;
    private Vector3 m_shakepos;
    private Vector3 m_temp;
    private Transform m_pickup, m_BackupOfPickupsParent;
    private Vector3 m_PickupBackupOfPosition;
    private Quaternion m_PickupBackupOfRotation;
    /// <summary>
    /// Incremented by each StartRescue; OnPlayAni captures it so a coroutine still waiting from an
    /// older rescue won't start the rope of a newer one.
    /// </summary>
    private int m_RescueId;

    [SerializeField] private AnimationCurve m_LineYPosOverTime_Drop = default;

    [SerializeField] private AnimationCurve m_LineYPosOverTime_Impact = default;

    [SerializeField] private AnimationCurve m_LineYPosOverTime_PullUp = default;
    /// <summary>
    /// Elapsed time in the current phase, reset to 0 at each phase change.
    /// </summary>
    private float m_t;
    FMOD.Studio.EventInstance m_SoundEventHeliFly;

    [SerializeField] private HelicopterDisplay m_PrefabHelicopter = null;
    private HelicopterDisplay m_SpawnedHelicopter = null;

    [SerializeField] private Transform m_HelicopterPosition = null;
    private Animator m_HelicopterAnim = null;
    private Vector3 m_HeliHookCharacterAnchorPositionBackup;
    private Quaternion m_HeliHookCharacterAnchorRotationBackup;

    private static string m_HeliFlyInBeforeRescueAnimName = "Helicopter_FlyInBeforeRescue";


    public delegate void RescueAction();
    public static event RescueAction OnFirstRescued;

    public void SendEventOnFirstRescue()
    {
        if (OnFirstRescued != null)
            OnFirstRescued();
    }
    public static Rescue instance
    {
        get
        {
            return _instance;
        }
    }


    /// <summary>
    /// The first instance becomes the singleton and is kept across scene loads; a second copy
    /// destroys its own GameObject.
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
        }
        DontDestroyOnLoad(gameObject);

        Util.WarnIfObjectNull(() => m_HelicopterHookTransform);
        Util.WarnIfObjectNull(() => m_HelicopterHookOpenRenderer);
        Util.WarnIfObjectNull(() => m_HelicopterHookClosedRenderer);
        Util.WarnIfObjectNull(() => m_HeliHookCharacterAnchor);
        Util.WarnIfObjectNull(() => m_HelicopterStaircase);
    }
    /// <summary>
    /// Does nothing when an instance exists; otherwise uses a scene object with the manager's name
    /// or instantiates the prefab.
    /// </summary>
    public static void Setup()
    {
        if (_instance == null)
        {
            GameObject rescue = GameObject.Find(K_RESCUE_NAME);
            if (rescue == null)
            {
                rescue = Instantiate<GameObject>(Resources.Load<GameObject>(K_RESCUE_PREFAB_PATH));
                rescue.name = K_RESCUE_NAME;
            }
            _instance = rescue.GetComponent<Rescue>();
        }
    }
    /// <summary>
    /// Collapses the rope onto this object and hides hook and staircase; the anchor's local pose is
    /// saved so each rescue can restore it.
    /// </summary>
    void Start()
    {
        GlobalEvents.OnPlayerStartingLevel += HandleEventPlayerStartingLevel;

        m_line = GetComponent<LineRenderer>();
        m_line.SetPosition(0, transform.position);
        m_line.SetPosition(1, transform.position);
        m_HelicopterHookOpenRenderer.enabled = false;
        m_HelicopterHookClosedRenderer.enabled = false;
        m_HelicopterStaircase.enabled = false;
        m_ropeStart = false;
        m_shake = false;
        m_ropeBack = false;
        m_first = false;
        m_HeliHookCharacterAnchorPositionBackup = m_HeliHookCharacterAnchor.transform.localPosition;
        m_HeliHookCharacterAnchorRotationBackup = m_HeliHookCharacterAnchor.transform.localRotation;
    }

    void OnDestroy()
    {
        GlobalEvents.OnPlayerStartingLevel -= HandleEventPlayerStartingLevel;
    }

    /// <summary>
    /// An active rescue is ended first, firing its taken-up callback. E.g. camera at (0, 10),
    /// offset -20 and height 5 give origin (-20, 15); with target (10, 0) and fraction 0.5 the hook
    /// stops at (-5, 7.5), and extension 1.2 puts the impact point at (-2, 6).
    /// </summary>
    public void StartRescue(Vector3 targetPostion, GameObject pickup, Action takenUpToHeliAction = null, Action hookConnectedAction = null)
    {
        if (m_pickup != null)
        {
			EndRescueSequence();
        }
		m_camera = Camera.main.transform;
		float rand1 = UnityEngine.Random.Range(-m_RopeOffsetXMax, -m_RopeOffsetXMin);
		float rand2 = UnityEngine.Random.Range(m_RopeOffsetXMin, m_RopeOffsetXMax);
		float rand3 = UnityEngine.Random.Range(0.0f, 1.0f);
		// Left or right side is chosen with equal chance.
		float offsetx = rand3 < 0.5f ? rand1 : rand2;

		m_origin = new Vector3(m_camera.position.x + offsetx, m_camera.position.y + m_height_line, m_LineSafeOffsetZ);
        m_target = m_origin + (new Vector3(targetPostion.x, targetPostion.y, m_LineSafeOffsetZ) - m_origin) * m_FractionAlongLineThatWeGrabPickup;
        Vector3 shake = m_origin + ((m_target - m_origin) * m_ImpactExtensionFactor);
        m_shakepos = new Vector3(shake.x, shake.y, m_LineSafeOffsetZ);
        // Points the hook's up axis back at the origin so it lies along the rope.
        m_HelicopterHookTransform.up = m_origin - m_target;
        m_HeliHookCharacterAnchor.transform.localPosition = m_HeliHookCharacterAnchorPositionBackup;
        m_HeliHookCharacterAnchor.transform.localRotation = m_HeliHookCharacterAnchorRotationBackup;
        m_line.SetPosition(0, m_origin);
        m_line.SetPosition(1, m_origin);
        m_HookConnectedAction = hookConnectedAction;
        m_TakenUpToHeliAction = takenUpToHeliAction;
        m_t = 0;
        m_ropeStart = false;
        m_ropeBack = false;
        m_shake = false;

        // Reads and clears the saved flag, so the fly-in helicopter appears once per game data.
        m_first = P_GameManager.instance.m_GameData.m_FirstShowHelicopter;
        if (m_first)
        {
            P_GameManager.instance.m_GameData.m_FirstShowHelicopter = false;
            m_SpawnedHelicopter = Instantiate<HelicopterDisplay>(m_PrefabHelicopter, m_HelicopterPosition);
            m_HelicopterAnim = m_SpawnedHelicopter.GetComponent<Animator>();
			m_HelicopterPosition.position = new Vector3(m_camera.position.x, m_camera.position.y, 0f);
			m_HelicopterPosition.gameObject.SetActive(true);
            m_HelicopterAnim.StopPlayback();
            m_HelicopterAnim.Play(m_HeliFlyInBeforeRescueAnimName);
        }
        // A non-null m_pickup marks a rescue as active for Update, StartRescue and the level-start
        // handler.
        m_pickup = pickup.transform;
        m_SoundEventHeliFly = SoundManager.Instance.PlayEvent(SFXLib.FX.HeliFlying, transform, 0);
        m_RescueId++;
        // The rope stays collapsed at the origin until OnPlayAni sets m_ropeStart after the delay.
        StartCoroutine(OnPlayAni());
    }

    IEnumerator OnPlayAni()
    {
        float delay = m_DelayBeforeSendingOutLine;
        if (m_first) delay = m_DelayBeforeSendingOutLineWhenHeliFliesIn;
        int rescueId = m_RescueId;

        yield return new WaitForSeconds(delay);

        // Skips starting the rope if a newer rescue began or this one ended during the wait.
        if (rescueId == m_RescueId && m_pickup != null)
        {
            m_ropeStart = true;
            m_HelicopterHookOpenRenderer.enabled = true;
            m_HelicopterHookClosedRenderer.enabled = false;
            SoundManager.Instance.PlayEvent(SFXLib.FX.HeliHookGrabbingSurvivor, transform, 1.6f);
        }

        // Waits frame by frame while the fly-in state is still playing, then removes the spawned
        // helicopter.
        if (m_first)
        {
            while (m_HelicopterAnim.GetCurrentAnimatorStateInfo(0).IsName(m_HeliFlyInBeforeRescueAnimName))
            {
                yield return new WaitForEndOfFrame();
            }
            Destroy(m_SpawnedHelicopter.gameObject);
        }
    }
    /// <summary>
    /// Phases are driven by their own flags in the order drop, impact, pull-up. Finishing the drop
    /// returns, so impact begins next frame; finishing the impact lets pull-up begin in the same
    /// frame with m_t at 0.
    /// </summary>
    void Update()
    {
        if (m_line == null || m_pickup == null)
        {
            return;
        }
        if (m_ropeStart)
        {
            m_t += Time.deltaTime;
            // Progress can pass 1 on the last frame; the curve is sampled there before the end
            // check snaps the rope to m_target.
            float i = m_t / m_TravelTimeDown;
            float curveTValue = m_LineYPosOverTime_Drop.Evaluate(i);
            m_temp = Vector3.Lerp(m_origin, m_target, curveTValue);
            m_line.SetPosition(1, m_temp);
            m_HelicopterHookTransform.position = m_temp;

            if (i >= 1)
            {
                m_line.SetPosition(1, m_target);

                // Saves parent and world pose so EndRescueSequence can return the object exactly
                // where it was.
                m_BackupOfPickupsParent = m_pickup.parent;
                m_PickupBackupOfPosition = m_pickup.transform.position;
                m_PickupBackupOfRotation = m_pickup.transform.rotation;
                m_pickup.SetParent(m_HeliHookCharacterAnchor);
                // Fixed local pose of the carried object on the hook anchor.
                m_pickup.transform.localPosition = new Vector3(0.32f, -0.7f, 0f);
                m_pickup.transform.localEulerAngles = new Vector3(0f, 300f, 0f);
                m_HelicopterHookOpenRenderer.enabled = false;
                m_HelicopterHookClosedRenderer.enabled = true;
                m_ropeStart = false;
                m_t = 0;
                m_shake = true;
                // Sets the fly sound's "stop" parameter to 1 once the object is grabbed.
                SoundManagerParameter param = new SoundManagerParameter("stop", 1f);
                SoundManager.Instance.UpdateEventParameter(m_SoundEventHeliFly, param);

                if (m_HookConnectedAction != null)
                {
                    m_HookConnectedAction();
                }
                return;
            }
        }

        if (m_shake)
        {
            m_t += Time.deltaTime;
            float i = m_t / m_TravelTimeImpact;
            float curveTValue = m_LineYPosOverTime_Impact.Evaluate(i);
            // The impact curve's value decides where the hook sits between the grab and impact
            // points.
            m_temp = Vector3.Lerp(m_target, m_shakepos, curveTValue);
            m_line.SetPosition(1, m_temp);
            m_HelicopterHookTransform.position = m_temp;

            if (i >= 1)
            {
                m_shake = false;
                m_ropeBack = true;
                m_t = 0;
            }
        }

        if (m_ropeBack)
        {
            m_t += Time.deltaTime;
            float i = m_t / m_TravelTimeUp;
            float curveTValue = m_LineYPosOverTime_PullUp.Evaluate(i);
            // Reverses from the impact point back to the origin, after which the rescue ends.
            m_temp = Vector3.Lerp(m_shakepos, m_origin, curveTValue);
            m_line.SetPosition(1, m_temp);
            m_HelicopterHookTransform.position = m_temp;

            if (i >= 1)
            {
                m_ropeBack = false;
                m_t = 0;

                EndRescueSequence();
            }
        }
    }

    /// <summary>
    /// The taken-up callback runs before the object is restored, so it still finds the object on
    /// the hook. Runs at the end of pull-up or when another rescue or a level start interrupts.
    /// </summary>
    private void EndRescueSequence()
    {
        if (m_TakenUpToHeliAction != null)
        {
            m_TakenUpToHeliAction();
        }

        if (m_SoundEventHeliFly.isValid())
        {
            SoundManager.Instance.StopEvent(m_SoundEventHeliFly, true);
        }

        m_line.SetPosition(0, transform.position);
        m_line.SetPosition(1, transform.position);

        // The object is restored only if a parent was recorded at grab time.
        if (m_BackupOfPickupsParent != null)
        {
            m_pickup.parent = m_BackupOfPickupsParent;
            m_pickup.transform.position = m_PickupBackupOfPosition;
            m_pickup.transform.rotation = m_PickupBackupOfRotation;
            m_BackupOfPickupsParent = null;
        }

        m_pickup = null;
        m_ropeStart = false;
        m_shake = false;
        m_ropeBack = false;
        m_HookConnectedAction = null;
        m_TakenUpToHeliAction = null;
        m_HelicopterHookOpenRenderer.enabled = false;
        m_HelicopterHookClosedRenderer.enabled = false;
    }

    /// <summary>
    /// A level starting mid-rescue ends it with the same cleanup and callback.
    /// </summary>
    void HandleEventPlayerStartingLevel()
    {
        if (m_pickup != null)
        {
            EndRescueSequence();
        }
    }
}
