/*
 * Gives the player a single inflating shield bubble. On Init, the ball visual is moved under the
 * player's parent, the inflate sound and shield effect start, and the OnBubbleGrowing coroutine
 * begins. That coroutine scales this object up frame by frame, waits, and marks the bubble
 * complete. After the protection time it pops the bubble and calls OnBubbleBroken, which destroys
 * everything and clears the singleton. The first collision reported through the static
 * PhysicalObject event makes the ball follow the player and turns it toward the contact point.
 * After completion, touching any object whose name contains "_Env2D" breaks the bubble early.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Gadget_InflatingZorbBall : GadgetBase
{
    public static float ActivatedEnergy = 13f;

    private static Gadget_InflatingZorbBall _instance;

    [SerializeField]
    GameObject m_ball = null;

    [SerializeField]
    private float m_TimeProtectedFor = 0.9f;
    [SerializeField]
    private float m_TimeToFadeOutVFX = 0.45f;

    [SerializeField]
    private ParticleSystem m_shieldFX;

    /// <summary>
    /// True only while the growth loop in OnBubbleGrowing runs.
    /// </summary>
    bool m_isBubbleGrowing;

    /// <summary>
    /// With no initializer this is 0 unless set on the prefab, in which case the bubble counts as
    /// complete right after growing.
    /// </summary>
    [SerializeField]
    private float m_TimeTakenToExpand;
    /// <summary>
    /// True from the end of the expand wait until OnBubbleBroken; OnCollisionEnter2D only breaks
    /// the bubble while it is set.
    /// </summary>
    bool m_isBubbleComplete;


    [SerializeField]
    private float m_maxSize = 1.0f;
    [SerializeField]
    private float m_initSize = 0.1f;
    /// <summary>
    /// Added once per frame, not per second. Example: from 0.1 to a maximum of 1.0, eleven frames
    /// give 0.98 and the twelfth gives 1.06, which is clamped to 1.0 and ends the loop.
    /// </summary>
    [SerializeField]
    private float m_growingSpeed = 0.08f;

    GameObject m_hitTarget;

    PlayerController m_pc;

    /// <summary>
    /// Kept so the inflate sound can be stopped at the pop or on an early break; isValid is checked
    /// before each stop.
    /// </summary>
    FMOD.Studio.EventInstance m_sfxBubble;

    /// <summary>
    /// Stays false until the first collision event; Update only moves the ball to the player while
    /// it is true.
    /// </summary>
    private bool m_showBall = false;

    //-----------------------------------
    public static void Setup(PlayerController pc)
    {
        if (_instance != null)
        {
            return;
        }
        // Setup assigns the singleton here and Init assigns it again, so IsInActivated reports
        // true as soon as creation succeeds.
        _instance = UIRoot.CurrentSceneMenu.CreateInstance<Gadget_InflatingZorbBall>();
        if (_instance != null)
        {
            _instance.Init(pc);
        }

    }

    public static void Clean()
    {
        if (_instance == null)
        {
            return;
        }
        Destroy(_instance.gameObject);
        _instance = null;
    }

    public static bool IsInActivated
    {
        get { return _instance != null; }
    }

    void Awake()
    {
        // The event is static, so it keeps a reference to this handler until OnDestroy removes it.
        PhysicalObject.onGetCollision2D += onGetCollision2D;
    }

    void OnDestroy()
    {
        PhysicalObject.onGetCollision2D -= onGetCollision2D;
    }
    //-----------------------------------

    public override void Init(PlayerController pc)
    {
        base.Init(pc);
        _instance = this;

        m_pc = pc;

        // Moving the ball out from under this object keeps it from being scaled by the growth;
        // Update copies the player's position onto it instead.
        m_ball.transform.SetParent(pc.transform.parent);

        SetParent(pc);
        // Name this object for ease of debugging.
        gameObject.name = "Gadget_InflatingZorbBall";

        m_isBubbleGrowing = false;

        m_sfxBubble = SoundManager.Instance.PlayEvent(SFXLib.FX.Gadgets_InflatableBallInflate, this.transform);

        if (m_shieldFX != null)
        {
            m_shieldFX.gameObject.SetActive(true);
        }


        StartCoroutine("OnBubbleGrowing");
    }

    void Update()
    {
        if (m_showBall && m_pc != null)
        {
            m_ball.transform.position = m_pc.transform.position;
        }
    }

    private void onGetCollision2D(Collision2D collisionInfo)
    {
        // Only the first event after creation is handled; m_showBall stays true until
        // OnBubbleBroken, which destroys the object.
        if (!m_showBall)
        {
            m_showBall = true;
            Debug.LogFormat("FX ------ On Collision 2D Enter:{0}", collisionInfo.contacts[0].point);
            var hitpoint = new Vector2(collisionInfo.contacts[0].point.x, collisionInfo.contacts[0].point.y);
            if (m_ball)
                SetShieldAngle(hitpoint);
        }
    }


    IEnumerator OnBubbleGrowing()
    {
        m_isBubbleGrowing = true;
        m_isBubbleComplete = false;

        float sc = m_initSize;

        // The growth scales this gadget object; the ball's own scale is only touched in
        // OnBubbleBroken.
        this.transform.localScale = Vector3.one * m_initSize;

        while (m_isBubbleGrowing)
        {
            sc += m_growingSpeed;

            if (sc > m_maxSize)
            {
                sc = m_maxSize;
                m_isBubbleGrowing = false;
            }

            this.transform.localScale = Vector3.one * sc;

            yield return null;
        }

        // Pins the scale to exactly m_maxSize after the clamped loop.
        this.transform.localScale = Vector3.one * m_maxSize;

        yield return new WaitForSeconds(m_TimeTakenToExpand);

        m_isBubbleComplete = true;

        yield return new WaitForSeconds(m_TimeProtectedFor);

        if (m_sfxBubble.isValid())
        {
            SoundManager.Instance.StopEvent(m_sfxBubble, true);
        }

        //FMOD Inflate Pop
        SoundManager.Instance.PlayEvent(SFXLib.FX.Gadgets_InflatableBallPop, transform.position);

        // The scale drops back to m_initSize at the pop, before the fade-out wait.
        this.transform.localScale = Vector3.one * m_initSize;
        yield return new WaitForSeconds(m_TimeToFadeOutVFX);


        // OnBubbleBroken destroys this game object, which also ends this coroutine.
        OnBubbleBroken();

        yield return null;
    }


    /// <summary>
    /// Returns early once the singleton or the ball is already cleared, so a second call, such as
    /// an early break followed by the coroutine's own call, does nothing. Otherwise it stops the
    /// sound, hides the shield effect, destroys the ball and this object, and resets all state.
    /// </summary>
    void OnBubbleBroken()
    {
        if (_instance == null)
        {
            return;
        }

        if (m_ball == null)
        {
            return;
        }

        m_isBubbleGrowing = false;
        m_isBubbleComplete = false;

        m_ball.transform.localScale = Vector3.one * m_initSize;

        if (m_sfxBubble.isValid())
        {
            SoundManager.Instance.StopEvent(m_sfxBubble, true);
        }

        m_shieldFX.gameObject.SetActive(false);

        m_hitTarget = null;
        Destroy(m_ball);
        m_ball = null;
        _instance = null;
        m_showBall = false;

        Destroy(gameObject);
    }

    bool InDuration()
    {
        return false;
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Substring match on the other object's name, not a layer or tag check.
        if (other.gameObject.name.Contains("_Env2D"))
        {
            if (m_isBubbleComplete)
                OnBubbleBroken();
        }
    }

    /// <summary>
    /// Takes the unsigned angle between up and the vector from the player to the target (reversed
    /// when the target is on the left) and signs it by side. Example: player at (0,0) and target at
    /// (1,1) give the vector (1,1), an angle of 45 and rot.z=-45.
    /// </summary>
    void SetShieldAngle(Vector2 target)
    {
        Vector2 pos = new Vector2(m_player.transform.position.x, m_player.transform.position.y);

        Vector2 angle;
        Vector3 rot = m_ball.transform.localEulerAngles;
        if (pos.x < target.x)
        {
            angle = target - pos;
            float a = Vector2.Angle(Vector3.up, angle);
            rot.z = -a;
        }
        else
        {
            angle = pos - target;
            float a = Vector2.Angle(Vector3.up, angle);
            rot.z = a;
        }

        m_ball.transform.localEulerAngles = rot;
    }

    void OnHitObject(GameObject obj)
    {
        // Check
        if (obj.transform.parent != null)
        {
            PolyMesh thing = obj.transform.parent.GetComponent<PolyMesh>();
            if (thing != null)
            {
                return;
            }
            Goat goat = obj.transform.parent.GetComponent<Goat>();
            if (goat != null)
            {
                return;
            }
            MountainCat cat = obj.transform.parent.GetComponent<MountainCat>();
            if (cat != null)
            {
                return;
            }
            Explosive explosive = obj.transform.parent.GetComponent<Explosive>();
            if (explosive != null)
            {
                return;
            }
        }
    }
}
