/*
 * Makes a trigger area drag physical objects downward. On entry it gives an impulse torque and
 * tells the object, and the mission system too if the object is the player. While the object
 * stays, it pushes its velocity toward a downward target with optional sideways drift and breaks
 * any grapple the player has attached. On exit it tells the object again. Heavy objects get
 * scaled-down torque and force. Each frame the first material's texture offset scrolls. The
 * pooling overrides repool the waterfall, correct mirrored scale on spawn and start the ambient
 * sound on reset.
 */
using UnityEngine;

public class Waterfall : SceneObject
{
	#region Inspector.
	
	[SerializeField]
	private Renderer	m_WaterWithAnimatingUvs	= null;
	
	[SerializeField]
	private Transform	m_SoundPosition			= null;
	[SerializeField]
	private bool		m_ApplySideWaysForce	= false;
	
	#endregion	// Inspector.

	#region Member variables.
	
	private Vector2	m_UvOffset				= Vector2.zero;
	
	[SerializeField]
	private float	m_ForceDownward							= 20.0f;
    [SerializeField]
    private float	m_ForceToTheSideMax						= 10.0f;
    [SerializeField]
	private float	m_WaterAnimRate							= 2.0f;
    [SerializeField]
    private float	m_TorqueOnBeingPulledDown				= 200.0f;
	[SerializeField]
	private float	m_TimeToAccelerateToWaterfallForce		= 0.25f;
	[SerializeField]
	private float	m_AmountToScaleDownForceForLargeObjects	= 0.2f;
	[SerializeField]
	private string	m_TextureName							= "_MainTex";
	#endregion	// Member variables.
	
	#region Unity callbacks.
	
	protected override void Awake()
	{
		base.Awake();

		Util.WarnIfObjectNull(() => m_WaterWithAnimatingUvs);
		// The first material is the one LateUpdate scrolls.
		Util.WarnIfObjectNull(() => m_WaterWithAnimatingUvs.materials[0]);
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		// Only child colliders named Collision_Main or Collision_Dead count, and the
		// PhysicalObject is looked up on their parent.
		switch (other.name)
		{
			case "Collision_Main":
			case "Collision_Dead":

				var	physicalObject	= other.transform.parent.GetComponent<PhysicalObject>();
				if (physicalObject != null)
				{
					float	torque	= m_TorqueOnBeingPulledDown;
					// With the defaults, a heavy object gets 200 × 0.2 = 40 impulse torque instead
					// of 200.
					if (physicalObject.m_RigidBody.mass > LevelManager.instance.m_MassAboveWhichObjectConsideredHeavy)
					{
						torque	*= m_AmountToScaleDownForceForLargeObjects;
					}

					physicalObject.m_RigidBody.AddTorque(torque, ForceMode2D.Impulse);
					physicalObject.WaterfallEntered(this);
					if (physicalObject.tag == "Player")
					{
						P_MissionManager.OnEventEnterWaterfall(this);
					}
				}
			break;
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		switch (other.name)
		{
			case "Collision_Main":
			case "Collision_Dead":
				var	physicalObject	= other.transform.parent.GetComponent<PhysicalObject>();
				if (physicalObject != null)
				{
					physicalObject.WaterfallLeft();
				}
			break;
		}
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		switch (other.name)
		{
			case "Collision_Main":
			case "Collision_Dead":
				var physicalObject	= other.transform.parent.GetComponent<PhysicalObject>();
				if (physicalObject != null)
				{
					float		forceSideways		= 0.0f;
					if (m_ApplySideWaysForce)
					{
						// The noise input is the level's play time alone, so every object in the
						// waterfall gets the same drift at a given moment; subtracting 0.5 lets it
						// point either way.
						forceSideways	= (Util.PerlinNoise(LevelManager.instance.GetTimeBeenPlayingLevel(), 0.0f) - 0.5f) * m_ForceToTheSideMax;
					}

					var		desiredVelocity		= new Vector2(forceSideways, -m_ForceDownward);
					// The force works like a spring on the velocity error. Example: velocity (0,
					// -5) against the desired (0, -20) leaves (0, -15); with mass 1 and 0.25 s,
					// the force is (0, -60), enough to close the gap in 0.25 s if held.
					var 	force				= desiredVelocity - physicalObject.m_RigidBody.velocity;
					if (physicalObject.m_RigidBody.mass > LevelManager.instance.m_MassAboveWhichObjectConsideredHeavy)
					{
						force				*= m_AmountToScaleDownForceForLargeObjects;
					}

					physicalObject.m_RigidBody.AddForce(physicalObject.m_RigidBody.mass * force / m_TimeToAccelerateToWaterfallForce, ForceMode2D.Force);
					var	playerController	= other.transform.parent.GetComponent<PlayerController>();
					if (playerController != null && playerController.m_Grapple.m_GrappleAttached)
					{
						// This is checked on every physics step inside the trigger, so the player
						// cannot stay grappled here.
						playerController.DisconnectFromGrapple();
					}
				}
			break;
		}
	}
	
	private void LateUpdate()
	{
		// The offset advances even while the renderer is disabled, so the scroll carries on from
		// the right place when it is enabled again.
		m_UvOffset.y	+= (m_WaterAnimRate * Time.deltaTime);
		if (m_WaterWithAnimatingUvs.enabled)
		{
			m_WaterWithAnimatingUvs.materials[0].SetTextureOffset(m_TextureName, m_UvOffset);
		}
	}
	#endregion	// Unity callbacks.
	
	#region Member functions.
	
	private void StartSounds()
	{
		SoundManager.Instance.PlayEvent("event:/FX/Enviro/MountainAmbienceWaterfall", m_SoundPosition, 0.0f);
	}
	
	#endregion	// Member functions.
	
	protected override void TidyUpOnSubSceneRemoved()
	{
		if (EndlessModeManager.instance.ShouldThisObjectBeTidiedUp(gameObject))
		{
			Waterfall	temp	= this;
			// The root is deactivated only if the reference is still set after repooling and a
			// root exists.
			PoolManager.RepoolObject(null, ref temp);

			if (temp != null && m_ObjectRoot != null)
			{
				m_ObjectRoot.SetActive(false);
			}
		}
	}
	
	protected override void SetupFromSpawned()
	{
		base.SetupFromSpawned();

		// A mirrored parent makes the world scale negative. Example: parent x -1 and local x 1
		// give lossy -1, so local becomes -1 and lossy becomes 1. With a positive parent and a
		// negative local x, the local x flips to positive.
		if (transform.lossyScale.x < 0.0f)
		{
			var	scale	= transform.localScale;
			scale.x		= -scale.x;
			transform.localScale	= scale;
		}
	}
	
	protected override void Reset()
	{
		base.Reset();
		
		// The ambient sound starts only here, after the base reset, so each reset starts it anew
		// at m_SoundPosition.
		StartSounds();
	}
}
