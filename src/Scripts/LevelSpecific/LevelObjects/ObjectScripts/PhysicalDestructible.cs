using System.Collections;
using System.Linq.Expressions;
using UnityEngine;
/// <summary>
/// Any object that is subject to destruction from too much heat
/// gets more dangerous when hot.
/// </summary>
public class PhysicalDestructible : PhysicalObject {
    /// <summary>
    /// The particles to spawn that represent a sizzling physical object.
    /// </summary>
    [SerializeField]
    private ParticleSystem m_ParticlePrefabSizzling;

    /// <summary>
    /// The max temperature this object can withstand.
    /// </summary>
    [SerializeField]
    private float m_MaxTempCanWithstand = 500;

    /// <summary>
    /// The time before cooling down after leaving heat.
    /// </summary>
    [SerializeField]
    private float m_TimeBeforeCoolingDownAfterLeavingHeat = 0.5f;

    /// <summary>
    /// How fast the object will cool back down after not being hot.
    /// </summary>
    [SerializeField]
    private float m_TemperatureReturnToNormalRate = 200;

    /// <summary>
    /// The number of seconds the object with burn for, after it dies of overheating.
    /// </summary>
    [SerializeField]
    private float m_TimeToBurnForAfterDeathFromHeat = 4f;

    /// <summary>
    /// The fraction of the size the particles will be given before they 'die'.
    /// </summary>
    [SerializeField]
    private float m_SizzleParticlesFractionOfMaxSizeToStartAt = 0.3f;

    /// <summary>
    /// The speed at which this object can be destroyed (in other objects an animal attack).
    /// </summary>
    [SerializeField]
    protected float m_CollisionEnergyNeededToDestroy = 50; 

    /// <summary>
    /// Placeholder, replaced by PlayEvent in HeatUp.
    /// </summary>
    private FMOD.Studio.EventInstance m_SoundEventLavaBurn= new FMOD.Studio.EventInstance();

    /// <summary>
    /// The sizzling particle system component.
    /// </summary>
    private ParticleSystem m_ParticleSystemSizzling;

    /// <summary>
    /// This objects dead collider, which will replace the collider specified
    /// for when it is dead.
    /// </summary>
    private Collider2D m_ColliderDead;

    /// <summary>
    /// The base temperature this object is at in degrees C.
    /// </summary>
    private float m_BaseTemperature;

    /// <summary>
    /// The particle start size given for the particles when they are
    /// fully on (the normal background size).
    /// </summary>
    private float m_ParticlesSizzlingStartSizeMax;

    /// <summary>
    /// The particle size over time given for the particles when they are
    /// fully on (the normal background emission).
    /// </summary>
    private float m_ParticlesSizzlingEmissionMax;

    /// <summary>
    /// The current hot area instance that this object is inside of (could be null).
    /// </summary>
    protected LavaPatch m_currentLavaPatch;

    /// <summary>
    /// The heat transfer rate of the collider we are currently heating up with.
    /// </summary>
    private float m_HeatTransferRateOfCurrentHotArea;

    /// <summary>
    /// This holds the number of objects that are touching me in this frame.
    /// </summary>
    protected int m_NumObjectsTouchingMeThisFrame;

    /// <summary>
    /// This holds the number of objects that are touching me in the last frame.
    /// Used in determining the collision energy with objects being a frame late due to unitys collision calculations.
    /// </summary>
    public int m_NumObjectsTouchingMeLastFrame { get; private set; }

    /// <summary>
    /// The squared velocity from last frame, used to determine rate of change of deceleration
    /// when we are hit with something.
    /// </summary>
    public float m_SqrVelocityLastFrame { get; protected set; }

    /// <summary>
    /// The last time the player got burnt.
    /// </summary>
    public float m_LastTimeGotBurnt { get; protected set; }

    /// <summary>
    /// This objects temperature in degrees C.
    /// </summary>
    public float m_Temperature { get; protected set; }

    /// <summary>
    /// Defines if this object is alive or dead (are colliders live or dead).
    /// </summary>
    public bool m_Alive { get; protected set; }

    /// <summary>
    /// Fetch our dead collider and spawn the sizzling particles.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Must be a direct child named exactly "Collision_Dead".
        GameObject colliderDeadObj = transform.Find("Collision_Dead").gameObject;
        Util.WarnIfObjectNull(() => (colliderDeadObj));
        m_ColliderDead = colliderDeadObj.GetComponent<Collider2D>();
        Util.WarnIfObjectNull(() => (m_ColliderDead));

        if (m_ParticlePrefabSizzling != null)
        {
            // Parented with its local pose kept. The prefab's constant emission rate and start
            // size are recorded as the 100% values that Update scales down.
            m_ParticleSystemSizzling = (ParticleSystem)Instantiate(m_ParticlePrefabSizzling, transform, false);
            m_ParticlesSizzlingEmissionMax = m_ParticleSystemSizzling.emission.rateOverTime.constant;
            m_ParticlesSizzlingStartSizeMax = m_ParticleSystemSizzling.main.startSize.constant;
        }
    }

    /// <summary>
    /// Record the velocity from last frame so that collisions occuring can know the change in velocity.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        // Only tracked while alive, so after death these values freeze at their last readings.
        if (m_Alive)
        {
            m_SqrVelocityLastFrame = m_RigidBody.velocity.sqrMagnitude;
            m_NumObjectsTouchingMeLastFrame = m_NumObjectsTouchingMeThisFrame;
            // OnCollisionStay2D increments during the physics step, so the last-frame count holds
            // the previous step's contacts.
            m_NumObjectsTouchingMeThisFrame = 0;
        }
    }
    protected virtual void Update()
    {
        // While paused, heating, cooling and effect updates are all skipped.
        if (LevelManager.instance.IsGamePaused())
        {
            SoundManager.Instance.StopEvent(m_SoundEventLavaBurn, true);
            return;
        }

        // Checks temperature and updates necraniation effects.
        if (m_Alive)
        {
            if (DebugHud.m_DebugMode == DebugMode.Player)
            {
                PlayerController player = GetComponent<PlayerController>();
                if (player != null)
                {
                    DebugHud.AddDebugTextLineUpdate("Player Temp : " + m_Temperature);
                    DebugHud.EndDebugTextOutputThisFrame(DebugMode.Player);
                }
            }
            // Heat this object if it is hotter then it was now.
            if (m_currentLavaPatch)
            {
                // Adds the full rate once per rendered frame, not scaled by deltaTime, so heating
                // depends on frame rate.
                HeatUp(m_HeatTransferRateOfCurrentHotArea);
            }
            // Cool down over time.
            else if (m_Temperature > m_BaseTemperature)
            {
                // Cooling starts only after the delay since the last heat. With defaults, 300
                // degrees above base waits 0.5 s, then takes 1.5 s at 200 per second.
                if (Time.time > m_LastTimeGotBurnt + m_TimeBeforeCoolingDownAfterLeavingHeat)
                {
                    m_Temperature -= m_TemperatureReturnToNormalRate * Time.deltaTime;
                    if (m_Temperature < m_BaseTemperature)
                    {
                        m_Temperature = m_BaseTemperature;
                    }
                }
            }
            // Cool down.
            else if (m_ParticleSystemSizzling != null && m_ParticleSystemSizzling.isEmitting)
            {
                // Effects stop only once the temperature is back at base.
                OnCooledDownToNormal();
            }

            if (m_ParticleSystemSizzling != null && m_ParticleSystemSizzling.isPlaying)
            {
                // The sound gets the raw fraction. The particles get it remapped to range from 0.3
                // to 1. For example, 250 / 500 = 0.5 becomes 0.5 * 0.7 + 0.3 = 0.65, and a cold
                // object still shows 0.3 of full size and rate.
                float tempFrac = m_Temperature / m_MaxTempCanWithstand;
                SoundManagerParameter Param = new SoundManagerParameter("hot", tempFrac);
                SoundManager.Instance.UpdateEventParameter(m_SoundEventLavaBurn, Param);

                // Keep the particle fraction small until objects reach X% of their max temp.
                tempFrac = (tempFrac * (1f - m_SizzleParticlesFractionOfMaxSizeToStartAt)) + m_SizzleParticlesFractionOfMaxSizeToStartAt;

                var emission = m_ParticleSystemSizzling.emission;
                // The module and curve are struct copies, so the curve must be assigned back for
                // the change to take effect.
                ParticleSystem.MinMaxCurve emissionOffsetRateOverTime = emission.rateOverTime;
                emissionOffsetRateOverTime.constant = m_ParticlesSizzlingEmissionMax * tempFrac;
                emission.rateOverTime = emissionOffsetRateOverTime;

                var main = m_ParticleSystemSizzling.main;
                main.startSizeMultiplier = m_ParticlesSizzlingStartSizeMax * tempFrac;
            }
        }
    }

    protected virtual void OnCollisionStay2D(Collision2D collisionInfo)
    {
        m_NumObjectsTouchingMeThisFrame++;
    }

    protected override void ImpactWithSurface(float collisionEnergy, bool collidedWithStaticSurface)
    {
        base.ImpactWithSurface(collisionEnergy, collidedWithStaticSurface);

        // Only static surfaces can destroy this object, and only while it is alive.
        if (m_Alive && collidedWithStaticSurface && HitWithEnoughEnergyToDestroy(collisionEnergy))
        {
            Debug.Log("Object: " + name + " impact with surface with collision energy: " + collisionEnergy + ", which is greater than energy needed to destroy : "
                + m_CollisionEnergyNeededToDestroy);

            ImpactWithEnoughEnergyToDestroy();
        }
    }

    protected virtual bool HitWithEnoughEnergyToDestroy(float collisionEnergy)
    {
        if (collisionEnergy > m_CollisionEnergyNeededToDestroy)
        {
            return true;
        }

        return false;
    }

    protected virtual void ImpactWithEnoughEnergyToDestroy()
    {
        Kill(CauseOfDeath.HitSurfaceHard);
    }

    // PUBLIC FUNCTIONS

    public virtual void OnHotAreaEntered(float degreesToHeatPerFrame, LavaPatch lavaPatch)
    {
        m_currentLavaPatch = lavaPatch;
        m_HeatTransferRateOfCurrentHotArea = degreesToHeatPerFrame;
    }

    public virtual void OnHotAreaLeft(LavaPatch lavaPatch)
    {
        // Clears the current patch whichever patch is passed in.
        m_currentLavaPatch = null;
    }

    protected virtual void OnCooledDownToNormal()
    {
        SoundManager.Instance.StopEvent(m_SoundEventLavaBurn, true);
        m_ParticleSystemSizzling.Stop();
    }

    public virtual void HeatUp(float degrees)
    {
        // Not clamped. Crossing the maximum is handled by Kill below.
        m_Temperature += degrees;
        m_LastTimeGotBurnt = UnityEngine.Time.time;

        // The sound starts only when the particles are not playing yet, so per-frame calls do not
        // restart it. With no particle system, no burn sound plays.
        if (m_ParticleSystemSizzling != null && !m_ParticleSystemSizzling.isPlaying)
        {
            m_SoundEventLavaBurn = SoundManager.Instance.PlayEvent("event:/FX/Enviro/ObjectOnLava", transform);
            m_ParticleSystemSizzling.Play();
        }

        // m_Alive is false after Kill, so this fires once. The coroutine is named so Reset can
        // stop it by name.
        if (m_Alive && m_Temperature > m_MaxTempCanWithstand)
        {
            Kill(CauseOfDeath.ExceededMaxTemperature);
            StartCoroutine("CR_StopBurningAfterDelay");
        }
    }

    IEnumerator CR_StopBurningAfterDelay()
    {
        yield return new WaitForSeconds(m_TimeToBurnForAfterDeathFromHeat);
        // Skipped if the object was brought back to life within the delay.
        if (!m_Alive && m_ParticlePrefabSizzling != null)
        {
            SoundManager.Instance.StopEvent(m_SoundEventLavaBurn, true);
            m_ParticleSystemSizzling.Stop();
            ParticleSystem.MainModule main = m_ParticleSystemSizzling.main;
            main.startSizeMultiplier = 0f;
        }
    }

    public virtual void Kill(CauseOfDeath causeOfDeath)
    {
        // Cleared first, so the virtual OnHotAreaLeft and WaterfallLeft run with the object
        // already dead.
        m_Alive = false;
        if (m_currentLavaPatch)
        {
            OnHotAreaLeft(m_currentLavaPatch);
        }
        WaterfallLeft();

        // A cat pounce keeps the main collider physically enabled, yet the dead collider still
        // becomes the active one.
        if (causeOfDeath != CauseOfDeath.PouncedOnByCat)
        {
            m_ColliderMain.enabled = false;
            m_ColliderDead.enabled = true;
        }
        m_ActiveCollider = m_ColliderDead;
    }

    protected override void Reset()
    {
        base.Reset();

        m_Alive = true;
        m_ColliderDead.enabled = false;
        m_SqrVelocityLastFrame = 0f;

        // Lava
        m_Temperature = m_BaseTemperature;
        // Called even when no patch is current, so overrides also run their leave logic on every
        // reset.
        OnHotAreaLeft(m_currentLavaPatch);
        if (m_ParticlePrefabSizzling != null)
        {
            // Stopped first so a pending burn timeout cannot clear the effects after the reset.
            StopCoroutine("CR_StopBurningAfterDelay");
            m_ParticleSystemSizzling.Stop();
            m_ParticleSystemSizzling.Clear();
            ParticleSystem.MainModule main = m_ParticleSystemSizzling.main;
            main.startSizeMultiplier = 0f;
        }
    }
}
