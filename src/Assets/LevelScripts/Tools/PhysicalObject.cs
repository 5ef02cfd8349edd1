/*
 * A Rigidbody2D level object that reacts to physics contacts, grapple pulls, avalanche particle
 * hits, capture by an animal and waterfalls. OnCollisionEnter2D measures contact energy, tracks
 * contact with static surfaces, plays an impact sound scaled by that energy and limited in how
 * often it plays, then passes the collision to the static onGetCollision2D callback. Connecting a
 * grapple starts a coroutine that spins the object and adds force every physics step while the
 * grapple stays attached. A pooled splash particle system is borrowed on entering a waterfall and
 * returned on leaving, on Deactivate, on Reset and on disable. Reset depends on the rigidbody,
 * main collider and original kinematic state that Awake caches.
 */
using FMOD.Studio;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody2D))]
public class PhysicalObject : DynamicObject {
  // sound related
  protected string m_SoundNameCollisionImpact = "event:/FX/Enviro/ObjectHitsGround";

  /// <summary>
  /// Kept so that entering a waterfall again stops the previous loop before a new one starts.
  /// </summary>
  private EventInstance m_SoundEventInsideWaterfall;

  // grapple pulling
  public float m_ReelInSpeedFactor = 1.0f;
  [SerializeField] protected float m_TimeToAccelerateWhenGrapplePulling = 1.0f;

  /// <summary>
  /// Used by IsCurrentlyInMotion, where a speed at or below this value counts as stationary.
  /// </summary>
  [SerializeField] protected float m_SpeedUnderWhichShouldBeStationary = 0.6f;

  // physics forces
  [SerializeField] protected float m_ImpulseForceScaleFactor = 1.0f;

  [SerializeField] private float m_AvalancheHitForceDownward = 450f;
  [SerializeField] private float m_AvalancheHitForceHorizontalMax = 100f;
  [SerializeField] private float m_MaxVelocityFromAvalancheHit = 15f;
  /// <summary>
  /// Per-object timestamp that limits how often OnHitByAvalanche can apply force.
  /// </summary>
  private float m_LastTimeHitByAvalanche;

  /// <summary>
  /// Energy at which the sound factor reaches 1. For example, 12.5 gives 0.5.
  /// </summary>
  [SerializeField] private float m_CollisionEnergyAtMaxInjury = 25f;
  [SerializeField] protected float m_MinEnergyNeededForCollisionAtAll = 1f;
  [SerializeField] protected float m_MinSpeedNeededForCollisionEvent = 1f;

  // particle effects/animations
  [SerializeField] public float m_AngularVelocityToApplyOnGrapplingAnObject = 800f;
  /// <summary>
  /// The pooled instance currently borrowed. It is null while none is held, and RepoolObject
  /// receives it by ref.
  /// </summary>
  protected ParticleSystem m_ParticleSystemSplashedInsideWaterfall;
  [SerializeField] private ParticleSystem m_ParticlePrefabSplashedInsideWaterfall;
  
  /// <summary>
  /// Collider that capture and release switch off and on. Reset sets it to the main collider.
  /// </summary>
  public Collider2D m_ActiveCollider { get; protected set; }
  protected Collider2D m_ColliderMain;

  public Rigidbody2D m_RigidBody { get; protected set; }

  public bool m_OriginalKinematicState { get; protected set; }

  public bool m_CaughtByAnimal { get; protected set; }
  public Animal m_AnimalThatHasCaughtMe { get; protected set; }

  public float m_TimeLastPlayedImpactWithSurfaceSound { get; protected set; }
  /// <summary>
  /// Set on contact with a static surface and cleared on leaving one.
  /// </summary>
  public bool m_TouchingGround { get; private set; }

  // this handy dandy guy sends out a collision event
  public static System.Action <Collision2D> onGetCollision2D = null;

  protected override void Awake() {
    base.Awake();

    m_RigidBody = GetComponent<Rigidbody2D>();

    // Collider
    var colTransform = transform.Find("Collision_Main");
    // Expects a child named Collision_Main that carries the main collider.
    Util.WarnIfObjectNull(() => colTransform);
    m_ColliderMain = colTransform.gameObject.GetComponent<Collider2D>();
    Util.WarnIfObjectNull(() => m_ColliderMain);

    m_OriginalKinematicState = m_RigidBody.isKinematic;

    Util.WarnIfObjectNull(() => m_ParticlePrefabSplashedInsideWaterfall);
    PoolManager.InitPool(m_ParticlePrefabSplashedInsideWaterfall, 3, 3);
  }

  protected virtual void OnCollisionEnter2D(Collision2D collisionInfo) {
    // Contacts from these two layers are ignored completely: no ground flag, no sound and no
    // broadcast.
    if (collisionInfo.gameObject.layer != LevelManager.instance.m_LayerIgnoredFromGrappleRaycasts && 
      collisionInfo.gameObject.layer != LevelManager.instance.m_LayerForStalactiteShatterFragments) { // probably not needed, but just a safety!
      // Projects the relative velocity onto the first contact normal. With normal (0,1) and
      // relative velocity (3,5) this gives 5, so glancing contacts give less energy than head-on
      // ones.
      float collisionEnergy = Vector3.Dot(collisionInfo.contacts[0].normal, collisionInfo.relativeVelocity) * 1f;
      bool collidedWithStaticSurface = IsThisCollisionStaticSurface(collisionInfo);

      if (collidedWithStaticSurface) {
        m_TouchingGround = true;
      }

      if (collisionEnergy > m_MinEnergyNeededForCollisionAtAll) {
        // Compares squared values to avoid a square root. With the default of 1, the object must
        // move faster than 1 unit/s.
        if (m_RigidBody.velocity.sqrMagnitude > m_MinSpeedNeededForCollisionEvent * m_MinSpeedNeededForCollisionEvent) {
          ImpactWithSurface(collisionEnergy, collidedWithStaticSurface);
        }
      }

      if (onGetCollision2D != null) {
        onGetCollision2D(collisionInfo);
      }
    }
  }

  protected virtual void OnCollisionExit2D(Collision2D collisionInfo) {
    if (IsThisCollisionStaticSurface(collisionInfo)) {
      m_TouchingGround = false;
    }
  }

  private void OnDisable() {
    UIRoot.CallAtNextFrame(() => {
      PoolManager.RepoolObject(m_ParticlePrefabSplashedInsideWaterfall, ref m_ParticleSystemSplashedInsideWaterfall);
    });
  }

  /// <summary>
  /// Collision energy scaled so that m_CollisionEnergyAtMaxInjury and above gives 1.
  /// </summary>
  /// <returns>The collision energy sound factor.</returns>
  protected float GetCollisionEnergySoundFactor(float collisionEnergy) {
    // Clamps at the maximum so the factor stays at or below 1. For example, 40 becomes 25 → 1, and
    // 10 → 0.4. Callers only pass energy above m_MinEnergyNeededForCollisionAtAll.
    var finalCollisionEnergy = collisionEnergy;
    if (finalCollisionEnergy > m_CollisionEnergyAtMaxInjury)
      finalCollisionEnergy = m_CollisionEnergyAtMaxInjury;
    var soundFactor = (float)finalCollisionEnergy / m_CollisionEnergyAtMaxInjury;
    return soundFactor;
  }
  
  protected virtual void ImpactWithSurface(float collisionEnergy, bool collidedWithStaticSurface) {
    // Uses a shared minimum interval from LevelManager, compared against this object's own last
    // play time.
    if (Time.time > m_TimeLastPlayedImpactWithSurfaceSound + LevelManager.instance.m_MinTimeBetweenSurfaceImpactSounds) {
      var soundFactor = GetCollisionEnergySoundFactor(collisionEnergy);
      string impactSound = GetImpactWithSurfaceSound();
      var eventInstance = SoundManager.Instance.PlayEvent(impactSound, transform);
      // The FMOD "velocity" parameter receives the clamped 0–1 factor.
      var soundManagerParameter = new SoundManagerParameter("velocity", soundFactor);
      SoundManager.Instance.UpdateEventParameter(eventInstance, soundManagerParameter);
      m_TimeLastPlayedImpactWithSurfaceSound = Time.time;
    }
  }

  /// <summary>
  /// Override point that lets subclasses choose a different impact event.
  /// </summary>
  protected virtual string GetImpactWithSurfaceSound() {
    return m_SoundNameCollisionImpact;
  }

  /// <summary>
  /// A surface counts as static if it is on the ungrappleable layer or carries a Collapser
  /// component.
  /// </summary>
  private bool IsThisCollisionStaticSurface(Collision2D collisionInfo) {
    if (collisionInfo.gameObject.layer == LevelManager.instance.m_LayerUngrappleableSurface) {
      return true;
    }
    else {
      Collapser potentialCollidedCollapser = collisionInfo.gameObject.GetComponent<Collapser>();
      if (potentialCollidedCollapser != null) { 
        return true;
      }
    }

    return false;    
  }

  private void OnParticleCollision(GameObject other) {
    // Only particles from a system whose parent has an Avalanche component count as hits.
    if (other.transform.parent != null) {
      Avalanche parent = other.transform.parent.GetComponent<Avalanche>();
      if (parent != null) {
        OnHitByAvalanche(other);
      }
    }
  }

  protected virtual void OnHitByAvalanche(GameObject avalancheParticleSys) {
    if (Time.time > m_LastTimeHitByAvalanche + LevelManager.instance.m_MinTimeBetweenAvalancheCollisionsOnObjects) {
      m_LastTimeHitByAvalanche = Time.time;
      // Random horizontal impulse in [-100,100] and a downward impulse of 450 with the defaults.
      Vector2 force = new Vector2(UnityEngine.Random.Range(-m_AvalancheHitForceHorizontalMax, m_AvalancheHitForceHorizontalMax), -m_AvalancheHitForceDownward);
      // If the object is already faster than 15, the downward part drops to 10% (450 → 45). The
      // horizontal part is unchanged.
      if (m_RigidBody.velocity.magnitude > m_MaxVelocityFromAvalancheHit) {
        force.y *= 0.1f;
      }
      m_RigidBody.AddForce(force, ForceMode2D.Impulse);
    }
  }

  public override void GrappleConnected(GrappleScript grapple) {
    base.GrappleConnected(grapple);

    // Started by name so that StopCoroutine with the same string in GrappleDisconnected can halt
    // it.
    StartCoroutine("CR_MoveTowardsGrappleSource");
  }

  public override void GrappleDisconnected() {
    base.GrappleDisconnected();

    StopCoroutine("CR_MoveTowardsGrappleSource");
  }

  IEnumerator CR_MoveTowardsGrappleSource() {
    // Waits one physics step before reading the grapple's pivot list.
    yield return new WaitForFixedUpdate();
      
    if (m_ConnectedGrapple.m_PivotList.Count < 1) {
      Debug.LogWarning("No pivot points in list, aborting attempt at pulling physical object towards player");
      yield break;
    }

    // A reel factor of zero turns off pulling for this object.
    if (m_ReelInSpeedFactor == 0) {
      yield break;
    }

    // Spin scales inversely with mass relative to a normal object. An object twice the normal mass
    // gets 800 / 2 = 400.
    var angularVelocityToApply = m_AngularVelocityToApplyOnGrapplingAnObject / (m_RigidBody.mass / LevelManager.instance.m_MassOfANormalObject);
    var objectToPlayer = transform.position - m_ConnectedGrapple.transform.position;
    // An object left of the grapple's transform spins the opposite way.
    if (objectToPlayer.x < 0) {
      angularVelocityToApply = -angularVelocityToApply;
    }
    m_RigidBody.angularVelocity = angularVelocityToApply;
    while (m_IsGrappleAttachedToMe) {
      Vector2 deltaVelocityToPlayer = m_ConnectedGrapple.CalcVelocityToPullInConnectedObj(this);
      // The force is mass × Δv / time. With the default time of 1, Δv is reached after about one
      // second of steady force, and smaller times accelerate faster.
      m_RigidBody.AddForce((m_RigidBody.mass * deltaVelocityToPlayer) / m_TimeToAccelerateWhenGrapplePulling, ForceMode2D.Force);
      yield return new WaitForFixedUpdate();
    }
  }

  public override bool IsCurrentlyInMotion() {
    // Strictly greater, so a speed exactly at the threshold counts as stationary.
    return m_RigidBody.velocity.magnitude > m_SpeedUnderWhichShouldBeStationary ? true : false;
  }

  public virtual void ApplyImpulseForce(Vector2 sourcePosition, float impulseForce, float angularVelocityToApply) {
    // Points from the source toward the object, so the push is away from the source.
    Vector2 forceDir = (m_RigidBody.position - sourcePosition).normalized;

    // stop object first
    m_RigidBody.velocity = new Vector2(0, 0);

    if (m_ImpulseForceScaleFactor != 0) {
      // Multiplying by mass makes the velocity change independent of mass: it equals forceDir ×
      // scale × impulseForce.
      m_RigidBody.AddForce(m_RigidBody.mass * forceDir * m_ImpulseForceScaleFactor * impulseForce, ForceMode2D.Impulse);
    }

    if (angularVelocityToApply != 0) {
      // The spin sign follows which side the source is on, and spin is reduced for heavier objects
      // as in the grapple pull.
      if (forceDir.x < 0) {
        m_RigidBody.angularVelocity = angularVelocityToApply / (m_RigidBody.mass / LevelManager.instance.m_MassOfANormalObject);
      }
      else {
        m_RigidBody.angularVelocity = -angularVelocityToApply / (m_RigidBody.mass / LevelManager.instance.m_MassOfANormalObject);
      }
    }
  }

  public virtual void CaughtByAnimal(Animal animal) {
    m_AnimalThatHasCaughtMe = animal;
    // The collider stays off while an animal holds the object.
    m_ActiveCollider.enabled = false;
    m_CaughtByAnimal = true;
  }

  public virtual void ReleasedByAnimal() {
    m_ActiveCollider.enabled = true;
    m_CaughtByAnimal = false;
  }

  public virtual void WaterfallEntered(Waterfall waterfall) {
    if (m_SoundEventInsideWaterfall.isValid()) {
      SoundManager.Instance.StopEvent(m_SoundEventInsideWaterfall, true);
    }
    m_SoundEventInsideWaterfall = SoundManager.Instance.PlayEvent("event:/FX/Enviro/ObjectOnWaterfall", transform);

    // Reuses the already borrowed splash system instead of taking another from the pool.
    if (m_ParticleSystemSplashedInsideWaterfall == null) {
      m_ParticleSystemSplashedInsideWaterfall = PoolManager.GetPoolObject<ParticleSystem>(m_ParticlePrefabSplashedInsideWaterfall, transform);
    }
    if (m_ParticleSystemSplashedInsideWaterfall != null) {
      m_ParticleSystemSplashedInsideWaterfall.Play();
    }
  }

  public virtual void WaterfallLeft() {
    SoundManager.Instance.StopEvent(m_SoundEventInsideWaterfall, true);
    PoolManager.RepoolObject(m_ParticlePrefabSplashedInsideWaterfall, ref m_ParticleSystemSplashedInsideWaterfall);
  }

  public virtual void Deactivate() {
    m_RigidBody.velocity = new Vector3(0, 0);
    m_RigidBody.angularVelocity = 0;
    // With no root, the object is moved sideways by the level's offset. Otherwise the whole root
    // is deactivated.
    if (m_ObjectRoot == null) {
      transform.position = new Vector2(transform.position.x + LevelManager.instance.m_XTeleportOffsetForObjectsFallenOutOfLevel, transform.position.y);
    } else {
      m_ObjectRoot.SetActive(false);
    }
    // Made kinematic and put to sleep so it stays where it was left until Reset.
    m_RigidBody.isKinematic = true;
    m_RigidBody.Sleep();
    PoolManager.RepoolObject(m_ParticlePrefabSplashedInsideWaterfall , ref m_ParticleSystemSplashedInsideWaterfall);
  }

  protected override void Reset() {
    base.Reset();
    m_RigidBody.velocity = new Vector3(0, 0);
    m_RigidBody.angularVelocity = 0;
    m_RigidBody.sleepMode = RigidbodySleepMode2D.StartAwake;
    PoolManager.RepoolObject(m_ParticlePrefabSplashedInsideWaterfall, ref m_ParticleSystemSplashedInsideWaterfall);
    // The main collider must be enabled and set as active before ReleasedByAnimal, which
    // re-enables m_ActiveCollider.
    m_ColliderMain.enabled = true;
    m_ActiveCollider = m_ColliderMain;
    if (m_CaughtByAnimal) {
      ReleasedByAnimal();
    }
    // Restores whatever kinematic state the rigidbody had in Awake, undoing Deactivate.
    m_RigidBody.isKinematic = m_OriginalKinematicState;
    // The check runs only on objects active in the hierarchy, because Unity cannot start a
    // coroutine on an inactive object.
    if (m_ActiveInEndlessMode && gameObject.activeInHierarchy) {
      StartCoroutine("CR_SafetyCheckToSeeIfPlayerResetInside");
    }
  }

  private IEnumerator CR_SafetyCheckToSeeIfPlayerResetInside() {
    bool touching = false;
    int numTimesChecked = 0;
    // Checks up to four times, once at the end of each frame, and stops as soon as an overlap is
    // found.
    while (!touching && numTimesChecked < 4) {
      // An overlap with the "IgnoredFromGrappleRaycasts" layer right after reset disables this
      // object.
      if (m_RigidBody.IsTouchingLayers(LayerMask.GetMask(new string[1] { "IgnoredFromGrappleRaycasts" }))) {
        Debug.Log("-----> " + this.name + " is touching player on reset, disabling it to avoid player getting stuck");
        gameObject.SetActive(false);
        touching = true;
      }

      yield return new WaitForEndOfFrame();
      numTimesChecked++;
    }
  }
}
