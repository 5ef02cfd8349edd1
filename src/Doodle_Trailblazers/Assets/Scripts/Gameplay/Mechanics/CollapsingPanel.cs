/*
 * A panel that starts a one-way collapse when a grapple connects to it or when
 * PerformTriggeredAction is called from outside. The collapse begins with a sound, a camera shake,
 * the "GrappleConnected" animation and cracking. After a delay scaled by the panel's area and the
 * endless-mode fall rate, CR_BeginCollapasingAfterDelay plays the loosening sound and debris
 * particles, then the "Collapsing" animation. AnimTrig_BeginShattering shatters the panel, and
 * AnimTrig_FinishedCollapsingAnimation hides it, releases any attached grapple and disables its
 * collider. m_StartedCollapsing blocks a second trigger until Reset, which stops the coroutine,
 * returns the debris to the pool and restores the panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins;


public class CollapsingPanel : DynamicObject, ITriggerable {

	[SerializeField]
	private Animator m_Animator;
	[SerializeField]
	private bool m_TriggerOnGrappleConnect = true;

	private Vector2 m_VelocityLastFrame;
	[SerializeField]
	private Renderer m_Renderer;
	private float m_LastTimeVelocityRecorded=0;
	/// <summary>
	/// Set by PerformTriggeredAction and cleared only by Reset; while set, IsCurrentlyInMotion
	/// reports true.
	/// </summary>
	private bool m_StartedCollapsing = false;
	[SerializeField]
	private Shatterable m_ShatterableObj;
	[SerializeField]
	private Crackable m_CrackableObj;

	public bool m_Shattered { private set; get; }
	public bool m_Collapsed = false;
	// particle
	private ParticleSystem m_ParticlesDebrisPrefab;
	private ParticleSystem m_ParticlesDebris;
	[SerializeField]
	private MeshFilter m_PanelMesh;


	[SerializeField]
	private MeshCollider m_Collider;
	[SerializeField]
	[HideInInspector]
	private float m_MeshSize2D = 0;

	public bool m_HasPickup = false;
	public System.Action m_FallingAnimation;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		m_ParticlesDebrisPrefab = LevelManager.instance.m_Prefab_CollapsingPanelRubbleParticles;
		if(m_MeshSize2D == 0)
		{
			MeshFilter meshFilter = GetComponentInParent<MeshFilter>();
			if(meshFilter != null)
			{
				m_MeshSize2D = Util.CalculateArea(meshFilter.sharedMesh);
			}
		}

		m_Collapsed = false;
	}

	private void OnDisable()
	{
		// Returning the debris to the pool is deferred to the next frame rather than done inside
		// OnDisable itself.
		UIRoot.CallAtNextFrame(()=>{
			PoolManager.RepoolObject(m_ParticlesDebrisPrefab, ref m_ParticlesDebris);
		});
	}

	public void SetMeshSize(float meshSize)
	{
		m_MeshSize2D = meshSize;
	}

	public override void GrappleConnected(GrappleScript grapple)
	{
		base.GrappleConnected(grapple);

		if(m_TriggerOnGrappleConnect)
		{
			PerformTriggeredAction();
		}
	}
		
	public void PerformTriggeredAction()
	{
		if(!m_StartedCollapsing)
		{
			m_StartedCollapsing = true;
			string dtSnowPanelCollapseSound = "event:/FX/Enviro/SnowPanelConnect";
			SoundManager.Instance.PlayOneShotSound( dtSnowPanelCollapseSound, transform );
			CameraShaker.instance.StartCamShake(ShakeType.CollapsingPanelGrappleConnected, gameObject);

			if(m_Animator!=null)
			{
				m_Animator.enabled = true;
				m_Animator.Play("GrappleConnected");
			}

			// Started by name so that Reset can stop it with the same string.
			StartCoroutine("CR_BeginCollapasingAfterDelay");

			if(m_HasPickup)
			{
				// Invoked with no null check, so m_FallingAnimation has to be assigned whenever
				// m_HasPickup is true.
				m_FallingAnimation();
			}
		}
	}

	public override bool IsCurrentlyInMotion()
	{
		if(m_StartedCollapsing)
		{
			return true;
		}
		return false;
	}

	public void AnimTrig_FinishedCollapsingAnimation()
	{
		// m_CrackableObj and m_Collider are used below without null checks, so both serialized
		// references must be set.
		m_Renderer.enabled = false;
		if(m_IsGrappleAttachedToMe)
		{
			m_ConnectedGrapple.RetractGrappleLineBackToPlayer();
			GlobalEvents.OnGrappleDisconnectedFromPanelCollapsing();
		}

		if(m_Animator!=null)
		{
			m_Animator.enabled = false;
		}
		m_CrackableObj.StopCracking();
		m_Collider.enabled = false;
	}
	public void AnimTrig_BeginShattering()
	{
		if(m_ShatterableObj!=null)
		{
			Shatter();
		}
	}
	private void Shatter()
	{
		CameraShaker.instance.StartCamShake(ShakeType.CollapsingPanelShatter, gameObject);
		m_ShatterableObj.Shatter();
		m_Shattered = true;
	}

	IEnumerator CR_BeginCollapasingAfterDelay()
	{

		float collapseRateModifierSize = 1;
		float collapseRateModifierEndless = 1;

		if(m_MeshSize2D != 0)
		{
			// The curve's input is the size relative to the approximate maximum: an area of 50
			// with a maximum of 100 evaluates the curve at 0.5.
			collapseRateModifierSize = LevelManager.instance.m_CollapsingPanelCollapseSpeedOverSizeFactor.Evaluate(m_MeshSize2D/LevelManager.instance.m_CollapsingPanelApproxMaxSizeForDefaultFallTime);
		}

		if(LevelManager.instance.m_GameMode == GameMode.Endless)
		{
			collapseRateModifierEndless = EndlessModeManager.instance.m_CurrentCollapsingPanelFallRateModifier;
		}

		// A size modifier of 0.8, a base time of 2 s and an endless modifier of 1.6 give 0.8 * 2 /
		// 1.6 = 1 s, so a higher endless rate shortens the wait.
		float delayBeforeShatter = collapseRateModifierSize * LevelManager.instance.m_TimeBeforeCollapsingPanelStartsToFallAtMaxSize / collapseRateModifierEndless;

		m_CrackableObj.Crack();
		yield return new WaitForSeconds(delayBeforeShatter);
		string dtSnowPanelCollapseSound = "event:/FX/Enviro/SnowPanelComesOffSmall";
		if (m_MeshSize2D > LevelManager.instance.m_CollapsingPanelSizeAboveWhichWePlayBigCollapseSound)
		{
			dtSnowPanelCollapseSound = "event:/FX/Enviro/SnowPanelComesOffBig";
		}
		SoundManager.Instance.PlayOneShotSound( dtSnowPanelCollapseSound, transform );
		// Setup Rubble Particles
		if(m_ParticlesDebris == null)
		{
			// Reuses the instance already held if there is one; otherwise it takes a new one from
			// the pool.
			m_ParticlesDebris = PoolManager.GetPoolObject(m_ParticlesDebrisPrefab, transform);
		}
		if(m_ParticlesDebris!=null)
		{
			// ShapeModule is a struct that writes through to its particle system, so setting mesh
			// here makes the debris emit from the panel's shape.
			ParticleSystem.ShapeModule shape = m_ParticlesDebris.shape;
			shape.mesh = m_PanelMesh.mesh;
			m_ParticlesDebris.Play();
		}

		CameraShaker.instance.StartCamShake(ShakeType.CollapsingPanelComeLoose, gameObject);
		m_Collapsed = true;
		if(m_Animator!=null)
		{
			m_Animator.enabled = true;
			m_Animator.Play("Collapsing");
		}

		if(m_CameraClipObject!=null)
		{
			m_CameraClipObject.m_dontHide = true;
		}

		yield return new WaitForSeconds(5f);
		PoolManager.RepoolObject(m_ParticlesDebrisPrefab, ref m_ParticlesDebris);

	}

	protected override void Reset()
	{
		base.Reset();
		// The coroutine is stopped before the flag is cleared, so a pending delay cannot collapse
		// a panel that has already been reset.
		StopCoroutine("CR_BeginCollapasingAfterDelay");
		m_StartedCollapsing = false;
		if(m_Animator!=null)
		{
			// The animator is put back in its idle pose and then disabled, so it stays still until
			// the next trigger enables it.
			m_Animator.Play("NoMotion");
			m_Animator.enabled = false;
		}
		PoolManager.RepoolObject(m_ParticlesDebrisPrefab, ref m_ParticlesDebris);
		m_Renderer.enabled = true;
		m_Collider.enabled = true;
		m_Shattered = false;
		m_Collapsed = false;
		ResetPositionAndRotation();
	}
}
