using System.Linq.Expressions;
using UnityEngine;
using System.Collections;

/// <summary>
/// Explosive states run Normal, FuseSparking, Exploding, Exploded. Reset always returns to Normal.
/// </summary>
public class Explosive : PhysicalDestructible, ITriggerable
{
    public delegate void ExplosiveAction();
    /// <summary>
    /// Static, so one subscriber hears every explosive. It is raised only by explosives with
    /// m_ExplosionCausesAvalanche set.
    /// </summary>
    public static event ExplosiveAction OnExploded;

    // sound
    FMOD.Studio.EventInstance m_SoundEventFuse;


	enum ExplosionState {
		Normal,
		FuseSparking,
		Exploding,
		Exploded
	};

	ExplosionState m_ExplosionState;

	ObjectShaker m_ObjectShaker;
	/// <summary>
	/// Cached so later code checks a bool instead of the shaker reference.
	/// </summary>
	bool m_HasObjectShaker = false;

	//Objects
	[SerializeField]
	GameObject m_MeshNormal;
	[SerializeField]
	GameObject m_MeshExploded;
	[SerializeField]
	ParticleSystem m_ParticlesFuse;
	[SerializeField]
	ParticleSystem m_ParticlesExplosionBlast;
	[SerializeField]
	ParticleSystem m_ParticlesExplosionDebris;
	[SerializeField]
	ParticleSystem m_ParticlesExplosionSmokeTrail;
	[SerializeField]
	Collider2D m_BlastProximityCollider;
	[SerializeField]
	GameObject m_ExplosionCentrePointMarker;
	[SerializeField]
	bool m_ExplosionCausesAvalanche;

	//Force
	[SerializeField]
	AnimationCurve m_ExplosionForceOverDist;
	/// <summary>
	/// Compared against the change in squared speed, squared. With 2 the threshold is 4: going from
	/// rest to 2.1 gives 4.41 and triggers, while 3 to 3.6 gives 3.96 and does not.
	/// </summary>
	[SerializeField]
	float m_SpeedChangeThatDefinesShunt = 2f;
	/// <summary>
	/// Peak force. The curve value is multiplied by this.
	/// </summary>
	[SerializeField]
	float m_MaxExplosionForce = 6f;
	/// <summary>
	/// Fuse length. Awake also copies it to the object shaker's duration.
	/// </summary>
	[SerializeField]
	float m_ExplosionTimer = 2f;


	// This is the amount of time between the particle effect being played and the explosion colliders activating which allow the explosive to affect other objects
	[SerializeField]
	float m_DelayBeforeExplosionImpact = 0.1f;
	/// <summary>
	/// How long the blast collider stays enabled after it switches on.
	/// </summary>
	[SerializeField]
	float m_TimeActualExplosionLastsFor = 0.5f;

	// Object destruction stuff
	[SerializeField]
	float m_BlastRadiusDeathDistance = 4f;
	/// <summary>
	/// Ice collapsers shatter within this range. Other destructibles die only within the smaller
	/// death distance.
	/// </summary>
	[SerializeField]
	float m_BlastRadiusDestructionDistance = 8f;
	/// <summary>
	/// Normalises distance for the force curve. At 3 units the curve is read at 0.5. Beyond 6 units
	/// the input goes above 1.
	/// </summary>
	[SerializeField]
	float m_DistFromExplosionWhereForceIsMinimum = 6f;
	[SerializeField]
	float m_AngularVelocityFromExplosion = 460f;
	[SerializeField]
	float m_AngularVelocityToSelfFromExplosion = 500f;
	[SerializeField]
	float m_UpwardForceToSelfFromExplosion = 14f;
	/// <summary>
	/// After Reset, FixedUpdate does nothing for this long, so repositioning does not register as a
	/// shunt.
	/// </summary>
	[SerializeField]
	float m_TimeToIgnoreUpdateForOnReset = 1f;





	protected override void Awake() {
		base.Awake();

		// Warn if object is null
		Util.WarnIfObjectNull(() => m_MeshNormal);
		Util.WarnIfObjectNull(() => m_MeshExploded);
		Util.WarnIfObjectNull(() => m_ParticlesFuse);
		Util.WarnIfObjectNull(() => m_ParticlesExplosionBlast);
		Util.WarnIfObjectNull(() => m_ParticlesExplosionDebris);
		Util.WarnIfObjectNull(() => m_ParticlesExplosionSmokeTrail);
		Util.WarnIfObjectNull(() => m_BlastProximityCollider);


		// Object shaker
		ObjectShaker[] objectShakers = GetComponentsInChildren<ObjectShaker>();

		// GetComponentsInChildren also searches this object itself.
		if (objectShakers != null && objectShakers.Length > 0)
		{
			// checking all the objects under this game object incase we accidently place the object shaker on a child component
			if (objectShakers.Length > 1)
			{
				Debug.LogWarning("Found more than one object shaker on explosive, yet was only expecting one of them for the fuse. Only using first");
			}

			m_ObjectShaker = objectShakers[0];
			m_HasObjectShaker = true;

			//Also assign time to object shaker to match the fuse
			m_ObjectShaker.m_Duration = m_ExplosionTimer;
		}
	}

    /// <summary>
    /// Once Exploding or Exploded, the shunt check and the base speed check both stop.
    /// </summary>
    protected override void FixedUpdate() {
        if (m_Alive && Time.time > m_TimeLastReset + m_TimeToIgnoreUpdateForOnReset)
        {
            if (m_ExplosionState == ExplosionState.Normal || m_ExplosionState == ExplosionState.FuseSparking)
            {
                // Is current state dependant on Normal - because we dont want to allow the explosion to be re-triggered when it is already fusing or exploding
                if (m_ExplosionState == ExplosionState.Normal)
                {
                    // Is it required to be here because we do a shunt slap check.

                    //Triggered Action - shunt checking
                    if (Mathf.Abs(m_RigidBody.velocity.sqrMagnitude - m_SqrVelocityLastFrame) > m_SpeedChangeThatDefinesShunt * m_SpeedChangeThatDefinesShunt)
                    {
                        PerformTriggeredAction();
                    }
                }
                //SPEED CHECK AND DESTROY
                base.FixedUpdate();
            }


        }
    }

	// COLLISION WITH OTHER OBJECTS
    void OnTriggerEnter2D(Collider2D other)
    {
		// Allow the other object to be damaged if it is within the explosion blast area
		if (m_ExplosionState == ExplosionState.Exploding)
		{
			// Only colliders with these names count. Their components are read from the collider's
			// parent.
			switch (other.name)
			{
			case "Collision_Main":
            case "Collision_Dead":
				// Cause chain explosive reaction and trigger other nearby explosions
				Collapser otherCollapser = other.transform.parent.GetComponent <Collapser> ();
				if (otherCollapser != null)
				{
						otherCollapser.PerformTriggeredAction();
				}

				//Impulse other object
				PhysicalObject physObject = other.transform.parent.GetComponent <PhysicalObject> ();
				if (physObject != null)
				{
					Vector2 vectorToObj = (Vector2)physObject.m_RigidBody.position - m_RigidBody.position;
					float distFromExplosion = Vector2.Distance (physObject.m_RigidBody.position, m_RigidBody.position);

					//Line of sight check
					RaycastHit2D hit = Physics2D.Raycast (m_RigidBody.position, vectorToObj, distFromExplosion, ~LevelManager.instance.m_LayersToIgnoreFromExplosionBlockingRaycast);
					// The ray skips the ignored layers. If the first hit is the target's own
					// collider, the distance shrinks to the contact point. Any other collider
					// blocks the blast, and no force is applied.
					bool isObscured = false;
					if (hit.collider != null)
					{
						if (hit.collider.GetInstanceID () == other.GetInstanceID ())
						{
							distFromExplosion = Vector2.Distance(hit.point, m_RigidBody.position);
						}
						else
						{
							isObscured = true;
						}
					}

					if (!isObscured)
					{
						// Example: 3 units away with the defaults gives curve(0.5) times 6.
						float explosionForce = m_ExplosionForceOverDist.Evaluate (distFromExplosion / m_DistFromExplosionWhereForceIsMinimum) * m_MaxExplosionForce;

						// The push comes from the centre marker, not the rigidbody position.
						physObject.ApplyImpulseForce ((Vector2) m_ExplosionCentrePointMarker.transform.position, explosionForce, m_AngularVelocityFromExplosion);


                        // Provide BDM callback if the target is the player
                        if (physObject is PlayerController)
                        {
                            P_MissionManager.OnEventExplosiveHitPalyer();

                        }

						// Destroy if close enough and icicles - they are immune to the PhysicalDestructible Kill() function
						if (otherCollapser != null)
						{
							// A Collapser that is not ice gets only the triggered action and the
							// push, never a kill.
							IceCollapser otherIceCollapser = other.transform.parent.GetComponent <IceCollapser> ();
							if (otherIceCollapser != null && distFromExplosion < m_BlastRadiusDestructionDistance)
							{
								otherIceCollapser.Exploded(vectorToObj.normalized * explosionForce);
							}
						}
						else
						{
							// Destroy object if close enough - will cause grapple to drop
							PhysicalDestructible physDestructible = other.transform.parent.GetComponent <PhysicalDestructible> ();
							// Only destructibles that are alive and inside the death distance are
							// killed.
							if (physDestructible != null && physDestructible.m_Alive && distFromExplosion < m_BlastRadiusDeathDistance)
							{
								physDestructible.Kill(CauseOfDeath.Exploded);
							}
						}
					}
				}
				break;
			}
		}

    }

    /// <summary>
    /// Only a living explosive lights its fuse.
    /// </summary>
    public void PerformTriggeredAction() {
        if (m_Alive)
        {
            m_ExplosionState = ExplosionState.FuseSparking;
            StartCoroutine("CR_ExplodeAfterTimer");
        }
        else
        {
            Debug.LogWarning("Trying to trigger Explosive: " + name + " but it is dead i.e. exploded already");
        }
    }

	/// <summary>
	/// Explodes after the timer only if still FuseSparking. A Reset, or an earlier Kill from
	/// another blast, changes the state and prevents a second Kill.
	/// </summary>
	IEnumerator CR_ExplodeAfterTimer() {

		// sound
        m_SoundEventFuse = SoundManager.Instance.PlayEvent("event:/FX/Enviro/DynamiteFizzes", transform);


		m_ParticlesFuse.Play ();

		if (m_HasObjectShaker)
		{
			m_ObjectShaker.StartShake();
		}

		yield return new WaitForSeconds (m_ExplosionTimer);

		if (m_ExplosionState == ExplosionState.FuseSparking)
		{
            SoundManager.Instance.StopEvent(m_SoundEventFuse);

			m_ParticlesFuse.Stop ();

			if (m_HasObjectShaker)
			{
				m_ObjectShaker.StopShake();
			}


			Kill (CauseOfDeath.SelfExploded);
		}
	}

	/// <summary>
	/// Also stops the fuse, since another blast can kill the explosive mid-fuse. Particles and
	/// camera shake start first. The blast collider opens after the impact delay and closes after
	/// the blast duration.
	/// </summary>
	IEnumerator CR_PersistentExplosion()
	{
		m_ExplosionState = ExplosionState.Exploding;

		SoundManager.Instance.PlayOneShotSound("event:/FX/Enviro/DynamiteExplodes", transform);
        SoundManager.Instance.StopEvent(m_SoundEventFuse);


        m_ParticlesFuse.Stop ();
		if (m_HasObjectShaker)
		{
			m_ObjectShaker.StopShake();
		}

		m_ParticlesExplosionBlast.Play ();
		m_ParticlesExplosionDebris.Play ();
		m_ParticlesExplosionSmokeTrail.Play ();

		CameraShaker.instance.StartCamShake (ShakeType.ExplosionDynamite, gameObject);

        if (m_ExplosionCausesAvalanche)
        {
            SendEventExploded();
        }

        yield return new WaitForSeconds (m_DelayBeforeExplosionImpact);
		m_BlastProximityCollider.enabled = true; // enable explosion collider
        
		yield return new WaitForSeconds (m_TimeActualExplosionLastsFor);
		m_ExplosionState = ExplosionState.Exploded;
		m_BlastProximityCollider.enabled = false; // disable explosion collider as we are now not exploding at this time

	}


    /// <summary>
    /// Every kill cause explodes. Self-explosion adds an upward impulse scaled by mass, which gives
    /// a speed change of 14 whatever the mass, plus a random spin direction.
    /// </summary>
    public override void Kill(CauseOfDeath causeOfDeath) {
        base.Kill(causeOfDeath);

		// Apply random force if self-exploded to make it go all Mission Impossible
		if (causeOfDeath == CauseOfDeath.SelfExploded)
		{
			//Apply upward force
			m_RigidBody.AddForce (m_RigidBody.mass * Vector2.up * m_UpwardForceToSelfFromExplosion, ForceMode2D.Impulse);

			//Apply random angular force that clockwise or anti-clockwise
			if (Util.Random(1,2) == 1)
			{
				m_RigidBody.angularVelocity = m_AngularVelocityToSelfFromExplosion;
			}
			else
			{
				m_RigidBody.angularVelocity = -m_AngularVelocityToSelfFromExplosion;
			}
		}

		// Bring back grapple
		if (m_IsGrappleAttachedToMe)
		{
			m_ConnectedGrapple.ResetGrappleLineBackToPlayerImmediately();
		}


		// Started by name so Reset can stop it by name.
		StartCoroutine("CR_PersistentExplosion");

		Util.SetVisible(m_MeshNormal, false );
		Util.SetVisible(m_MeshExploded, true );
    }


    protected override void Reset() {
        base.Reset();

		if (m_ExplosionState != ExplosionState.Normal)
		{
			// Stopping by string only affects coroutines started with that string, which is how
			// both are started here.
			StopCoroutine("CR_ExplodeAfterTimer");
			StopCoroutine("CR_PersistentExplosion");

			// deactivate meshes
			Util.SetVisible(m_MeshNormal, true );
			Util.SetVisible(m_MeshExploded, false );
			
			if (m_HasObjectShaker)
			{
				m_ObjectShaker.StopShake();
			}

			//Fuse particles
			m_ParticlesFuse.Stop ();
			m_ParticlesFuse.Clear ();
			m_ParticlesFuse.time = 0f;

			//Explosion particles
			m_ParticlesExplosionBlast.Clear ();
			m_ParticlesExplosionBlast.time = 0f;
			m_ParticlesExplosionDebris.Clear ();
			m_ParticlesExplosionDebris.time = 0f;
			m_ParticlesExplosionSmokeTrail.Clear ();
			m_ParticlesExplosionSmokeTrail.time = 0f;

			//Disable explosion commuicating collider
			m_BlastProximityCollider.enabled = false;

			// Clearing the last-frame speed keeps the first check after reset from seeing a shunt.
			m_SqrVelocityLastFrame = 0f;
		}

		//Reset to normal
		m_ExplosionState = ExplosionState.Normal;
    }

    public void SendEventExploded()
    {
        // The event is null when nothing has subscribed.
        if (OnExploded != null)
        {
            OnExploded();
        }
    }
}
