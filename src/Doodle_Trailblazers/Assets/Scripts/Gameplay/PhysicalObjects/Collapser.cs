/*
 * A rock that stays kinematic until it is triggered by a grapple connecting, an avalanche hit, or
 * a fast physical object entering its trigger. Once triggered, it either plays a collapse
 * animation that later hands control to physics, or goes straight to physics when it has no
 * animator. While it falls, CR_FallingChecks records its velocity each frame. The trigger
 * callbacks compare those samples and the velocities of PhysicalDestructibles to kill or crush
 * them, or to knock a player off the grapple. The giant boulder variant also kills pinned
 * destructibles while it is nearly still, and plays a rolling sound. Reset makes the body
 * kinematic again, stops the coroutines by name, returns the rubble to the pool and restores the
 * pose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;
using DG.Tweening;
using DG.Tweening.Plugins;

public class Collapser : PhysicalObject, ITriggerable {

	//SOUND STUFF:
	private FMOD.Studio.EventInstance m_SoundEventBoulderStartedRolling;
	protected string m_SoundNameCollapserBreakingFree = "event:/FX/Enviro/RockPulledOut";
	protected string m_SoundNameCollisionImpactHeavy = "event:/FX/Enviro/RockHitsGroundLarge";


	//------------
	[SerializeField]
	private bool m_TriggerOnGrappleConnect = true;
	[SerializeField]
	protected Animator m_Animator;
	[SerializeField]
	private float m_PhysicalObjVelocityMagRequiredToTrigger = 5f;
	[SerializeField]
	private float m_MinImpactSpeedForHeavyCollision = 14f;
	[SerializeField]
	private float m_VelocityChangeNeededForImpactGrappleDisconnect = 14f;
	[SerializeField]
	private float m_VelocityChangeNeededForKillByImpact = 22f;
	[SerializeField]
	private int m_NumFramesDelayForDestructibleImpactCheck = 3;
	[SerializeField]
	private float m_ImpactSpeedThatResultsInCrush = 4f;
	[SerializeField]
	private float m_ChangeInVelocityNeededForCrush = 3f;
	/// <summary>
	/// The longest age a velocity sample may have and still be used in the crush check; once
	/// falling checks stop, the samples go stale.
	/// </summary>
	[SerializeField]
	private float m_TimeOverWhichVelocityCheckInvalid = 0.05f;
	private float m_LastTimeVelocityRecorded = 0f;
	[SerializeField]
	private float m_TimePlayerImpactEventValidFor = 0.05f;
	private float m_LastTimeHadValidCrushImpactEvent = 0f;
	[SerializeField]
	private int m_NumFramesDelayForCollisionCheck = 4;
	[SerializeField]
	private float m_SpeedUnderWhichBoulderConsideredStationary = 0.6f;
	[SerializeField]
	private float m_SpeedLossThatTriggersHeavyHit = 20f;
	[SerializeField]
	private float m_CollisionEnergyNeededForCamShake = 15;

	private bool m_StartedCollapsing = false;
	[SerializeField]
	private bool m_TriggeredOnHardPhysicalObjImpact = false;
	[SerializeField]
	private bool m_IsGiantScaryBoulderOfDeath = false;

	public delegate void CollapserAction();
	public static event CollapserAction OnCollapserTriggered;

	protected ParticleSystem m_ParticlesRubblePrefab;
	protected ParticleSystem m_ParticlesRubble;
	[SerializeField]
	private MeshFilter m_MainMesh;

	protected Vector2 m_VelocityLastFrame;
	/// <summary>
	/// Clearing this ends the CR_FallingChecks loop; Reset uses it for that.
	/// </summary>
	protected bool m_PerformingFallingChecks = false;

	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();
		m_SoundNameCollisionImpact = "event:/FX/Enviro/RockHitsGround";
	}

	protected override void Start()
	{
		base.Start();

		m_ParticlesRubblePrefab = LevelManager.instance.m_Prefab_CollapserRubbleParticles;
	}


	private void OnTriggerEnter2D(Collider2D other)
	{
		if(m_TriggeredOnHardPhysicalObjImpact && !m_StartedCollapsing)
		{
			switch(other.name)
			{
				case "Collision_Main":
					// Expects a collider named "Collision_Main" to have a parent transform that
					// carries the component.
					PhysicalObject physicalObj = other.transform.parent.GetComponent<PhysicalObject>();
					if(physicalObj!=null)
					{
						if(physicalObj.m_RigidBody.velocity.sqrMagnitude > m_PhysicalObjVelocityMagRequiredToTrigger*m_PhysicalObjVelocityMagRequiredToTrigger)
						{
							PerformTriggeredAction();
						}
					}
					break;
			}
		}

		if(IsInPhysicsMotion())
		{
			switch(other.name)
			{
				case "Collision_Main":
					PhysicalDestructible physicalDestructible = other.transform.parent.GetComponent<PhysicalDestructible>();
					if(physicalDestructible!=null)
					{
						StartCoroutine("CR_CollisionImpactWithDestructible", physicalDestructible);
					}
					break;
			}
		}
	}

	/// <summary>
	/// Acts only when the collapser is moving fast. It samples the destructible's velocity, waits a
	/// few fixed steps and measures the change. A change from (0,0) to (15,10) gives 325, which is
	/// above 14² = 196 but below 22² = 484, so a player is dropped from the grapple but not killed.
	/// </summary>
	IEnumerator CR_CollisionImpactWithDestructible(PhysicalDestructible physicalDestructible)
	{
		if(m_RigidBody.velocity.sqrMagnitude > m_MinImpactSpeedForHeavyCollision*m_MinImpactSpeedForHeavyCollision)
		{
			Vector2 initialVelocity = physicalDestructible.m_RigidBody.velocity;


			for(int i=0; i<m_NumFramesDelayForDestructibleImpactCheck; i++)
			{
				yield return new WaitForFixedUpdate();
			}

			// A destructible that died during the wait is left alone.
			if(physicalDestructible.m_Alive)


			{
				Vector2 currentVelocity = physicalDestructible.m_RigidBody.velocity;
				float changeInVelocitySqrMag = (initialVelocity-currentVelocity).sqrMagnitude;
				if(changeInVelocitySqrMag > m_VelocityChangeNeededForKillByImpact*m_VelocityChangeNeededForKillByImpact)
				{
					physicalDestructible.Kill(CauseOfDeath.HitHardByObject);
				}
				else if(changeInVelocitySqrMag > m_VelocityChangeNeededForImpactGrappleDisconnect*m_VelocityChangeNeededForImpactGrappleDisconnect)
				{
					PlayerController playerController = physicalDestructible.GetComponent<PlayerController>();
					if(playerController!=null)
					{
						playerController.DisconnectFromGrapple();
					}
				}
			}
		}
	}


	private void OnTriggerStay2D(Collider2D other)
	{
		if(IsInPhysicsMotion())
		{
			switch(other.name)
			{
			    case "Collision_Main":
					if(m_IsGiantScaryBoulderOfDeath)
					{
						// A giant boulder that is nearly still kills a destructible that two or
						// more objects are touching, that is, one pinned against something.
						if(m_RigidBody.velocity.sqrMagnitude < m_SpeedUnderWhichBoulderConsideredStationary*m_SpeedUnderWhichBoulderConsideredStationary)
						{
							PhysicalDestructible physicalDestructible = other.transform.parent.GetComponent<PhysicalDestructible>();
							if(physicalDestructible!=null)
							{
								if(physicalDestructible.m_Alive)
								{
									if(physicalDestructible.m_NumObjectsTouchingMeLastFrame >= 2)
									{
										physicalDestructible.Kill(CauseOfDeath.HitHardByObject);
									}
								}
							}
						}						
					}
					// Every stay callback with a valid crush event starts a new check coroutine
					// for the destructible.
					if(IsCrushImpactEventValid())
					{
						PhysicalDestructible physicalDestructible = other.transform.parent.GetComponent<PhysicalDestructible>();
						if(physicalDestructible!=null)
						{
							if(physicalDestructible.m_Alive)
							{
								StartCoroutine("CR_CheckIfDestructibleCrushed", physicalDestructible);
							}
						}
					}
					break;
		   }
		}
	}

	private void OnDisable()
	{
		UIRoot.CallAtNextFrame(()=>{
			PoolManager.RepoolObject(m_ParticlesRubblePrefab, ref m_ParticlesRubble);
		});
	}

	protected override void ImpactWithSurface(float collisionEnergy, bool collidedWithStaticSurface)
	{
		base.ImpactWithSurface(collisionEnergy, collidedWithStaticSurface);
		if(collisionEnergy > m_CollisionEnergyNeededForCamShake)
		{
			PlaySurfaceImpactCamShake();
		}
	}

	protected void PlaySurfaceImpactCamShake()
	{
		CameraShaker.instance.StartCamShake(ShakeType.LargeObjectHitGround, gameObject);
	}

	protected override string GetImpactWithSurfaceSound()
	{
		string sound = null;
		if(m_RigidBody.mass<LevelManager.instance.m_MassAboveWhichPlayHeavyImpactSounds)
		{
			sound = m_SoundNameCollisionImpact;
		}
		else
		{
			sound = m_SoundNameCollisionImpactHeavy;
		}
		return sound;
	}

	/// <summary>
	/// True only after triggering, once the animator is off (physics has control) and the body is
	/// no longer kinematic.
	/// </summary>
	private bool IsInPhysicsMotion()
	{
		if(m_StartedCollapsing == false)
		{
			return false;
		}
		else if(m_Animator!=null)
		{
			if(m_Animator.enabled == true)
			{
				return false;
			}
		}
		if(m_RigidBody.isKinematic == true)
		{
			return false;
		}

		return true;
	}

	private bool IsCrushImpactEventValid()
	{
		bool validImpactEvent = false;
		// A crush result recorded within the window counts as valid again without a new
		// comparison.
		if(Time.time-m_LastTimeHadValidCrushImpactEvent < m_TimePlayerImpactEventValidFor)
		{
			validImpactEvent = true;
		}
		if(m_RigidBody.velocity.sqrMagnitude > m_ImpactSpeedThatResultsInCrush*m_ImpactSpeedThatResultsInCrush)
		{			
			// Only a fresh sample from CR_FallingChecks is compared. The timestamp is refreshed
			// whenever the comparison runs, whatever its result.
			if(Time.time-m_LastTimeVelocityRecorded < m_TimeOverWhichVelocityCheckInvalid)
			{				
				validImpactEvent = Util.AreTheseTwoVectorsDifferentEnough2D(m_RigidBody.velocity, m_VelocityLastFrame, m_ChangeInVelocityNeededForCrush);
				m_LastTimeHadValidCrushImpactEvent = Time.time;
			}
		}
		return validImpactEvent;
	}

	/// <summary>
	/// Checks over up to m_NumFramesDelayForCollisionCheck fixed steps whether two or more objects
	/// are touching the destructible, and kills it as crushed if so. It stops early if the
	/// destructible dies some other way.
	/// </summary>
	IEnumerator CR_CheckIfDestructibleCrushed(PhysicalDestructible physicalDestructible)
	{
		for(int i=0; i<m_NumFramesDelayForCollisionCheck; i++)
		{
			if(physicalDestructible.m_NumObjectsTouchingMeLastFrame >= 2)
			{
				physicalDestructible.Kill(CauseOfDeath.Crushed);
				yield break;
			}
			else
			{
				yield return new WaitForFixedUpdate();
				if(physicalDestructible.m_Alive==false)
				{
					yield break;
				}
			}
		}
	}	

	public override void GrappleConnected(GrappleScript grapple)
	{
		if(m_TriggerOnGrappleConnect)
		{
			PerformTriggeredAction();
		}
		base.GrappleConnected(grapple);
	}
		


	public void PerformTriggeredAction()
	{
		if(!m_StartedCollapsing)
		{
			m_StartedCollapsing = true;

			if(m_CameraClipObject!=null)
			{
				m_CameraClipObject.m_dontHide = true;
			}
			SendEventCollapserTriggered();

			if(m_Animator!=null)
			{
				SoundManager.Instance.PlayOneShotSound( m_SoundNameCollapserBreakingFree, transform );

				m_Animator.enabled = true;
			
				// Mass below the threshold plays "Collapsing"; mass at or above it plays
				// "CollapsingLarge".
				if(m_RigidBody.mass<LevelManager.instance.m_MassAboveWhichCollapserUseLargeAnim)
				{
					m_Animator.Play("Collapsing");
				}
				else
				{
					m_Animator.Play("CollapsingLarge");
				}
			}
			else
			{
				// With no animator the rock falls at once; with one, physics starts only when
				// AnimTrig_SwitchControlToPhysics runs.
				FallUsingPhysics();
			}

			if(m_ParticlesRubble == null)
			{
				m_ParticlesRubble = PoolManager.GetPoolObject(m_ParticlesRubblePrefab, transform);
			}
			if(m_ParticlesRubble!=null)
			{
				ParticleSystem.ShapeModule shape = m_ParticlesRubble.shape;
				shape.mesh = m_MainMesh.mesh;
				m_ParticlesRubble.Play();
			}

			CameraShaker.instance.StartCamShake(ShakeType.FallingRockComeLoose, gameObject);

			if(m_IsGiantScaryBoulderOfDeath)
			{
				m_SoundEventBoulderStartedRolling = SoundManager.Instance.PlayEvent( "event:/FX/Enviro/BoulderRolls", transform );
				CameraShaker.instance.StartCamShake(ShakeType.GiantBoulderRolling, gameObject);
			}
		}

		// This lies outside the guard, so every call, repeated triggers included, schedules the
		// rubble's return to the pool 5 seconds later.
		UIRoot.CallAtNextFrame(()=>{
			PoolManager.RepoolObject(m_ParticlesRubblePrefab, ref m_ParticlesRubble);
		},new WaitForSeconds(5f));
	}

	public void AnimTrig_SwitchControlToPhysics()
	{
		if(m_Animator!=null)
		{
			m_Animator.enabled = false;
		}
		else
		{
			Debug.LogWarning("Something weird going on - we are calling a function that should be called by the animation only, yet there is no animator present. On collapser "+name);
		}
		FallUsingPhysics();
	}

	private void FallUsingPhysics()
	{
		m_RigidBody.isKinematic = false;
		m_RigidBody.WakeUp();

		StartCoroutine("CR_FallingChecks");
	}

	/// <summary>
	/// Records the velocity and its time each frame for as long as the body is awake and the flag
	/// is set. These are the samples that IsCrushImpactEventValid compares against.
	/// </summary>
	IEnumerator CR_FallingChecks()
	{
		m_PerformingFallingChecks = true;
		while(m_RigidBody.IsAwake() && m_PerformingFallingChecks)
		{			
			m_VelocityLastFrame = m_RigidBody.velocity;
			m_LastTimeVelocityRecorded = Time.time;
			yield return new WaitForEndOfFrame();
		}
		m_PerformingFallingChecks = false;
		// Zeroing the sample on exit keeps old velocities from being compared later.
		m_VelocityLastFrame.x = 0;
		m_VelocityLastFrame.y = 0;

	}

	protected override void OnHitByAvalanche(GameObject avalancheParticleSys)
	{
		base.OnHitByAvalanche(avalancheParticleSys);
		PerformTriggeredAction();
	}

	public override void Deactivate()
	{
		base.Deactivate();
		if(m_IsGiantScaryBoulderOfDeath)
		{
			SoundManager.Instance.StopEvent( m_SoundEventBoulderStartedRolling );
		}
		gameObject.SetActive(false);
	}

	protected override bool DisableInEndlessModeIfNotAllowed(EndlessBaseConfig endlessBaseConfig)
	{
		// When endless mode forbids collapsing rocks, the parent object is switched off and true
		// is returned; a rock with no parent stays active and false is returned.
		if(endlessBaseConfig.m_AllowCollapsingRocks==false)
		{
			if(transform.parent!=null)
			{
				transform.parent.gameObject.SetActive(false);
				return true;
			}
		}
		return false;
	}

	protected override void Reset()
	{
		base.Reset();
		// Reactivated because Deactivate switches the object off.
		gameObject.SetActive(true);

		m_StartedCollapsing = false;

		m_RigidBody.isKinematic = true;
		m_PerformingFallingChecks = false;
		m_VelocityLastFrame.x = 0;
		m_VelocityLastFrame.y = 0;

		base.StopCoroutine("CR_CollisionImpactWithDestructible");
		base.StopCoroutine("CR_CheckIfDestructibleCrushed");
		base.StopCoroutine("CR_FallingChecks");

		PoolManager.RepoolObject(m_ParticlesRubblePrefab, ref m_ParticlesRubble);

		if(m_Animator!=null)
		{
			// The animator is enabled just long enough to set the "NoMotion" state, then disabled
			// again so the kinematic rock rests until it is triggered.
			if(m_ActiveInEndlessMode && gameObject.activeInHierarchy)
			{
				m_Animator.enabled = true;
				m_Animator.Play("NoMotion");
				m_Animator.enabled = false;
			}
		}
		ResetPositionAndRotation();
	}
	public override bool IsCurrentlyInMotion()
	{
		// Unlike the collapsing panel, a triggered rock stops counting as moving once its
		// rigidbody goes to sleep.
		if(m_StartedCollapsing && !m_RigidBody.IsSleeping())
		{
			return true;
		}
		return false;
	}
	public float GetMovementSpeed()
	{
		return m_RigidBody.velocity.magnitude;
	}

	public void SendEventCollapserTriggered()
	{
		if(OnCollapserTriggered != null)
		{
			OnCollapserTriggered();
		}
	}
}
