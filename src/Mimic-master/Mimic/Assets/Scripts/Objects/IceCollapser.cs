/*
 * Makes a Collapser shatter once, either when it hits a surface with enough collision energy or
 * when an explosion calls Exploded. Shattering plays a sound, breaks the Shatterable, moves the
 * physics collider to a grapple-ignored layer, retracts any attached grapple and stops falling
 * checks. A coroutine then makes the body kinematic and turns both colliders off after a number of
 * fixed steps. Reset restores the colliders, the layer and the shattered flag.
 */
using System.Linq.Expressions;
using UnityEngine;
using System.Collections;

public class IceCollapser : Collapser {

    [SerializeField]
    Shatterable m_ShatterableObj;

	[SerializeField]
    Collider2D m_ColliderPhysics;
	[SerializeField]
    Collider2D m_ColliderTrigger;
	/// <summary>
	/// Saved in Awake so Reset can restore the collider's layer after a shatter moves it.
	/// </summary>
	int m_LayerBackup;

	[SerializeField]
	int m_NumFramesWaitOnRemovingCollisionOnCrush = 4;

	[SerializeField]
	float m_FragmentForceOnExplosionFactor = 0.6f;

	[SerializeField]
	float m_CollisionEnergyNeededToShatter = 8.5f;

	public bool m_Shattered{get;private set;}

    protected override void Awake()
    {
        base.Awake();

		m_LayerBackup = gameObject.layer;
		m_Shattered = false;

		m_SoundNameCollapserBreakingFree = "event:/FX/Enviro/IciclePulledOut";
    }

	protected override void Start() {
		base.Start();

		// Set rubble prefab
		m_ParticlesRubblePrefab = LevelManager.instance.m_Prefab_IceCollapserRubbleParticles;
	}

    /// <summary>
    /// After shattering, every impact is ignored, including the base handling. With the default
    /// limit, an energy of 9 shatters and an energy of 8 goes to the base.
    /// </summary>
    protected override void ImpactWithSurface(float collisionEnergy, bool collidedWithStaticSurface)
    {
		if (!m_Shattered)
		{
			if (collisionEnergy > m_CollisionEnergyNeededToShatter)
			{
				PlaySurfaceImpactCamShake();
				// Fragments take the pre-impact velocity from the last frame.
				Shatter(m_VelocityLastFrame, m_NumFramesWaitOnRemovingCollisionOnCrush);
			}
			else
			{
				base.ImpactWithSurface(collisionEnergy, collidedWithStaticSurface);
			}
		}
    }



	public void Exploded(Vector2 explosionImpactVelocity)
	{
		// The blast velocity is scaled, e.g. (10, 0) times 0.6 gives (6, 0). A delay of 0 lets the
		// coroutine finish inside this call, so collisions are removed at once.
		Shatter(explosionImpactVelocity * m_FragmentForceOnExplosionFactor, 0);
	}

	void Shatter(Vector2 shatterVelocity, int numFramesDelayBeforeCollisionRemoval)
	{
		// Later calls do nothing until Reset clears the flag.
		if (!m_Shattered)
		{
			m_Shattered = true;
			
			StartCoroutine("CR_TurnOffCollisionsAfterDelay", numFramesDelayBeforeCollisionRemoval);
			
			// Play shatter sound effect
			SoundManager.Instance.PlayOneShotSound("event:/FX/Enviro/IcicleShatter", transform);
			
			m_ShatterableObj.Shatter(shatterVelocity);
			
			// Move physics collider to a layer ignored by grapple raycasts
			m_ColliderPhysics.gameObject.layer = LevelManager.instance.m_LayerIgnoredFromGrappleRaycasts;
			
			// If it is held and just shattered then retract the grapple towards player so it doenst hit against the fragments
			if (m_IsGrappleAttachedToMe)
			{
				m_ConnectedGrapple.RetractGrappleLineBackToPlayer();
			}
			
			m_PerformingFallingChecks = false;

			WaterfallLeft();
		}
	}

	IEnumerator CR_TurnOffCollisionsAfterDelay(int numFramesDelayBeforeCollisionRemoval)
	{
		for (int i = 0; i < numFramesDelayBeforeCollisionRemoval; i++)
		{
			yield return new WaitForFixedUpdate ();
		}

		m_RigidBody.isKinematic = true;
		m_RigidBody.Sleep ();

		m_ColliderPhysics.enabled = false;
		m_ColliderTrigger.enabled = false;
	}

	// override function to check if stalactites can be spawned

	protected override bool DisableInEndlessModeIfNotAllowed(EndlessBaseConfig endlessBaseConfig)
	{
		// The parent is deactivated only when stalactites are not allowed. Without a parent the
		// object stays active and the method returns false.
		if (!endlessBaseConfig.m_AllowStalactites)
		{
			if (transform.parent != null)
			{
				transform.parent.gameObject.SetActive (false);
				return true;
			}
		}

		return false;
	}

    protected override void Reset()
    {
        base.Reset();
		// Stopping the pending coroutine keeps a delayed shatter from turning off the colliders
		// restored below.
		StopCoroutine ("CR_TurnOffCollisionsAfterDelay");

		m_ColliderPhysics.enabled = true;
		m_ColliderTrigger.enabled = true;
		m_ColliderPhysics.gameObject.layer = m_LayerBackup;
		m_Shattered = false;
    }
}
