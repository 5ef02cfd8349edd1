using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(Rigidbody2D))]
public class GrappleScript : MonoBehaviour
{

	private enum PhysicsMode
	{
		DirectlyChangeVelocity = 0,
		SimpleAddForce = 1,
		DeltaAddForce = 2,
		DeltaAddForceWithMomentum = 3,
		CalcDesiredForce = 4
	}


	private FMOD.Studio.EventInstance m_SoundEventSwoosh;

	private bool m_SwooshPlaying = false;

	#region Inspector Shown Properties: General
	public float m_DistanceFromTop = 999999;

	[SerializeField]
	private int m_MaxNumRopeBends = 20;

	[SerializeField]
	private float grapplingHookRange = 50.0f;

	[SerializeField]
	private bool allowRotation = true;

	[SerializeField]
	private bool ropeCollisions = true;

	[SerializeField]
	private PhysicsMode m_PhysicsMode = PhysicsMode.DeltaAddForce;

	[SerializeField]
	private float ropeBendTolerance = 0.01f;

	[SerializeField]
	private float m_ReelInSpeedMax = 60.0f;		// Measured is units per second

	[SerializeField]
	private float m_DesiredRopeLength = 6.0f;

	[SerializeField]
	private float m_RopeLengthWhereSpeedIsMax = 16.0f;

	[SerializeField]
	private float m_RopeLengthWhereItWillBreak = 50.0f;

	[SerializeField]
	private float m_FractionOfPreviousSpeedToUseForDelta = 1.0f;

	[SerializeField]
	private float m_FractionOfCurrentVelocityToPreserve = 0.2f;

	[SerializeField]
	private float m_TimeToAccelerate = 1.0f;		// Measured in seconds

	[SerializeField]
	private float m_MinimumSpeedToApplyForcesAt;

	[SerializeField]
	private float m_SpeedBoostOnInitialGrappleConnect = 20.0f;

	[SerializeField]
	private float m_TimeToBoostFor;

	[SerializeField]
	private float m_TimeToFullSpeedOnConnectingToLightObj = 0.7f;

	[SerializeField]
	private float m_ReelInSpeedModifierForWhenCatAttached = 1.4f;

	[SerializeField]
	private float m_MinSpeedForSwooshSound = 15.0f;

	[SerializeField]
	private float m_SpeedWhereSwooshSoundAtMax = 40.0f;

	[SerializeField]
	private float m_ShuntImpulseMagWhenStuckOnLedgeOffGrapple = 10000.0f;

	[SerializeField]
	private float m_ShuntAngularVelocityToApply = 300.0f;	// degrees per second

	#endregion

	#region Inspector Set Properties: Background Variables (not meant to be changed in the inspector)

	[SerializeField]
	private AnimationCurve m_ReelInSpeedOverTimeForFirstConnectingToDynamic;

	[SerializeField]
	private AnimationCurve m_SpeedToRopeLength;		// This curve has a domain whereby 0 represents m_DesiredRopeLength and 1 represents m_RopeLengthWhereSpeedIsMax

	[SerializeField]
	private AnimationCurve m_SpeedToRopeLengthPullingInObjects;

	[SerializeField]
	private AnimationCurve m_SpeedBoostToRopeLength;

	[SerializeField]
	public GrappleHook m_GrappleHookEnd;	// The game object that flies toward the target point and is the first pivot for the rope
	#endregion

	#region Private Properties
	public Vector2 m_LastSafeGrapplePosition { get; private set; }
	public bool m_GrappleAttached { get; private set; }
	public Vector3 m_LastFirePosition;

	private LineRenderer m_Rope;				// Our rope's visual representation
	private Rigidbody2D m_RigidBody;			// Our player's rigidbody

	private PlayerController m_PlayerController;

	private List<bool> m_CurrentSwingDirection;	// Keeps track of if the latest attachments are clockwise or counter-clockwise from the player object, but the only value stored on index zero is the constant relationship between the first attachment and the player
	public Vector2 m_CurrentActivePivot;		// The most recent attachment of the rope to the world
	public float m_CurrentDesiredReelInSpeed { get; private set; }

	private float distanceToPivot = 0;		// How far we are away from the most recent attachment point
	private float currentTrueRopeLength = 0.0f;
	public List<Vector3> m_PivotList { get; private set; }			// List of points where the rope makes a bend

	public bool m_DynamicObjAlreadyInMotion = false;
	private DynamicObject m_DynamicObjectConnectedTo;
	private bool m_ConnectedToDynamicObject;
	private bool m_DynamicObjConnectedToIsLightObj = false;

	Vector2 m_GrappleLaunchPosOffset;

	bool m_GrappleFiringOut = false;			// Still flying out from player

	// Used to implement a minimum time that the player gets to use their initial speed boost
	private float m_TimeIntoCurrentBoost = 0.0f;
	private float m_TimeGrappleConnected = 0.0f;
	bool m_MovingAllTheWayToTarget = false;
	private bool m_SurfaceIsHardIce = false;

	// Measure of how far player traveled on climbs
	private Vector3 m_PosStartedClimbingFrom;
	public float m_MaxDistanceClimbedSoFar { get; private set; }

	// So we can measure how far from top the player ends
	Transform m_EndFlagTransform;	// Game object that sits at victory zone
	#endregion


	#region Unity Calls
	void Awake()
	{
		// Assigning all our private components
		m_Rope = GetComponent<LineRenderer>();
		m_Rope.SetPosition(0, transform.position);
		m_Rope.SetPosition(1, transform.position);
		m_PivotList = new List<Vector3>();
		m_CurrentSwingDirection = new List<bool>();

		m_RigidBody = GetComponent<Rigidbody2D>();

		m_PlayerController = GetComponent<PlayerController>();
		Util.WarnIfObjectNull(() => m_PlayerController);

		// Setup vars to reduce compuatation requirements
		if(m_GrappleHookEnd == null)
		{
			Debug.LogError("Grapple hook end has not been set, we are doomed.");
			return;
		}

		// Stored as a world difference here but applied later through TransformPoint as a local
		// offset.
		m_GrappleLaunchPosOffset = m_GrappleHookEnd.transform.position - transform.position;
	}

	// Use this for initialization
	void Start()
	{
		// These are static events, so OnDestroy must remove the same handlers.
		GlobalEvents.OnStartedClimbingMountain += HandleEventStartedClimbingMountain;
		GlobalEvents.OnPlayerKilled += HandleEventPlayerKilled;
		GrappleHook.OnGrappleConnectedToTarget += HandleEventGrappleConnectedToTarget;

		LevelEnd.OnConnectedToEndMarker += HandleEventConnectedToEndMarker;

		// If there is an end marker, get the transform to support calculating how far from it the player was when tehy died
		if (LevelManager.instance.m_GameMode != GameMode.Endless)
		{
			LevelEnd levelEnd = FindObjectOfType<LevelEnd>();
			if (levelEnd != null)
			{
				m_EndFlagTransform = levelEnd.gameObject.transform;
			}
			else
			{
				Debug.LogError("Cannot find levelEnd object to get transform from");
			}
		}
	}

	private void OnDestroy()
	{
		GlobalEvents.OnStartedClimbingMountain -= HandleEventStartedClimbingMountain;
		GlobalEvents.OnPlayerKilled -= HandleEventPlayerKilled;
		GrappleHook.OnGrappleConnectedToTarget -= HandleEventGrappleConnectedToTarget;
		LevelEnd.OnConnectedToEndMarker -= HandleEventConnectedToEndMarker;
	}

	// Update is called once per physics frame
	void FixedUpdate()
	{
		// Check for max rope length
		if (currentTrueRopeLength > m_RopeLengthWhereItWillBreak)
		{
			Debug.Log("Rope just broke from exceeding max length of: " +m_RopeLengthWhereItWillBreak + ", retracting back to player");
			RetractGrappleLineBackToPlayer();
			currentTrueRopeLength = 0.0f;
			return;
		}


		if (m_GrappleAttached)
		{
			// Rope Stuff
			bool firstPivotAdded = false;
			// The anchor becomes pivot 0 only on the first attached physics step after a connect,
			// because release clears the list. The flag set here also restarts the boost timer
			// below.
			if (m_PivotList.Count == 0)		/* Add very first one because need it for next if block */
			{
				m_PivotList.Add(m_CurrentActivePivot);
				firstPivotAdded = true;
			}

			if (ropeCollisions)
			{
				bool pivotHappenedThisFrame;
				RaycastHit2D raycastAtLastPivot;
				// The ray starts at the player and runs toward the newest pivot, so a hit gives
				// the obstruction nearest the player, where the next bend goes.
				pivotHappenedThisFrame = LinePositionsAreObstructed(m_PivotList[m_PivotList.Count - 1], transform.position, out raycastAtLastPivot);
				if (pivotHappenedThisFrame)
				{
					AddRopeBendIfMeetsRequirements(raycastAtLastPivot);
				}
				// The swing-direction list stays one shorter than the pivot list, so its entry i
				// belongs to pivot i + 1. When the player crosses to the other side of the newest
				// bend, the rope has unwrapped from that corner, and the pivot and its direction
				// are dropped together.
				if (m_CurrentSwingDirection.Count > 0 && m_CurrentSwingDirection[m_CurrentSwingDirection.Count - 1] != isBendClockwise(m_PivotList.Count - 1))
				{
					//detangle if needed
					m_PivotList.RemoveAt(m_PivotList.Count - 1);
					m_CurrentSwingDirection.RemoveAt(m_CurrentSwingDirection.Count - 1);
				}
				if (m_CurrentSwingDirection.Count > 0)
				{
					// Runs after the removal above, which may have emptied the direction list,
					// hence the count check first. If the player's side of pivot 1 no longer
					// matches the recorded one, bend 1 is dropped.
					if (m_CurrentSwingDirection[0] != isBendClockwise(1))
					{
						m_PivotList.RemoveAt(1);
						m_CurrentSwingDirection.RemoveAt(0);
					}
					else if (m_PivotList.Count >= 2)
					{
						//detangle if needed
						bool linesAreObstructed;
						// With only two pivots the anchor is tested against the player, otherwise
						// against pivot 2. A clear line means bend 1 no longer touches anything
						// and can be removed.
						if (m_PivotList.Count == 2)
						{
							linesAreObstructed = LinePositionsAreObstructed(m_PivotList[0], transform.position);
						}
						else
						{
							linesAreObstructed = LinePositionsAreObstructed(m_PivotList[0], m_PivotList[2]);
						}
						// Double check that the rope makes sense and has not tangled itself, this is very cheap and handles ledge corner cases well
						if (!linesAreObstructed)
						{
							m_PivotList.RemoveAt(1);
							m_CurrentSwingDirection.RemoveAt(0);
						}
					}
				}
			}

			// Distance and direction calculations
			Vector2 directionToPivot = m_PivotList[m_PivotList.Count - 1] - transform.position;
			distanceToPivot = directionToPivot.magnitude;

			// Change direction vars to unit vectors
			directionToPivot = directionToPivot.normalized;

			// Movement Stuff
			float currentSpeedTowardsPivot = Vector2.Dot(m_RigidBody.velocity, directionToPivot);


			NeutraliseGravity(directionToPivot);

			// Taut line calculations and overriding physics
			currentTrueRopeLength = GetTotalRopeLength();

			if (allowRotation == false)
			{
				// Points the player's up axis at the newest pivot.
				transform.rotation = Quaternion.FromToRotation(Vector2.up, directionToPivot);
			}


            Vector2 distanceChange = new Vector2(0, 0);
			float actualLengthToUse = m_DesiredRopeLength;
			if (m_MovingAllTheWayToTarget)
			{
				actualLengthToUse = 0.0f;
			}
			// Rope length is mapped so that 0 is the target length and 1 is
			// m_RopeLengthWhereSpeedIsMax. For example, a length of 11 with target 6 and max 16
			// gives 0.5, and the curve value is scaled by m_ReelInSpeedMax. When moving all the
			// way to the target, the target is 0, so the input is 11 / 16.
			// m_RopeLengthWhereSpeedIsMax must differ from the target or the input divides by
			// zero.
			float desiredReelInSpeed = m_SpeedToRopeLength.Evaluate((currentTrueRopeLength - actualLengthToUse) / (m_RopeLengthWhereSpeedIsMax - actualLengthToUse)) * m_ReelInSpeedMax;

			

			if (m_PlayerController.m_Behaviour == BehaviourState.CaughtByAnimalAndSwinging)
			{
				desiredReelInSpeed *= m_ReelInSpeedModifierForWhenCatAttached;
			}


			// Calc how much more speed we should give now that we are boosting one last time at the end of the grapple stuff, as long as conditions for it being valid are met
			if (firstPivotAdded == true)
			{ 
				m_TimeIntoCurrentBoost = 0.0f;
			}
			if (m_TimeIntoCurrentBoost < m_TimeToBoostFor)
			{ 
				// The boost curve input is rope length as a multiple of the target length, for
				// example 12 / 6 = 2. The boost lasts m_TimeToBoostFor seconds of physics steps,
				// so a value of 0 disables it.
				float percentExtraSpeedToMakeCurRopeLengthEnd0 = m_SpeedBoostToRopeLength.Evaluate(currentTrueRopeLength / actualLengthToUse);
				float extraSpeedToApply = percentExtraSpeedToMakeCurRopeLengthEnd0 * m_SpeedBoostOnInitialGrappleConnect;
				desiredReelInSpeed += extraSpeedToApply;
				m_TimeIntoCurrentBoost += Time.fixedDeltaTime;
			}

			// Check if grapple is attached to light obj, and apply new reel in speed if it has, as well as update the members tracking how long it has had this new limit
			if (m_TimeToFullSpeedOnConnectingToLightObj > 0.0f &&
				m_ConnectedToDynamicObject &&
				m_DynamicObjConnectedToIsLightObj &&
				Time.time < m_TimeGrappleConnected + m_TimeToFullSpeedOnConnectingToLightObj)
			{
				// Ramps from 0 to 1 over the light-object window. For example, 0.35 s after
				// connecting with a 0.7 s window gives 0.5. The > 0 guard above keeps this from
				// dividing by zero.
				float fractionOfMaxSpeed = (Time.time - m_TimeGrappleConnected) / m_TimeToFullSpeedOnConnectingToLightObj;
				float newDesiredSpeedFraction = m_ReelInSpeedOverTimeForFirstConnectingToDynamic.Evaluate(fractionOfMaxSpeed);

				desiredReelInSpeed *= newDesiredSpeedFraction;
			}


			if (DebugHud.m_DebugMode == DebugMode.Grapple)
			{
				DebugHud.AddDebugTextLineUpdate("Number of joints in the rope : " + m_PivotList.Count);
				DebugHud.AddDebugTextLineUpdate(m_CurrentActivePivot + " : m_CurrentActivePivot");
				DebugHud.AddDebugTextLineUpdate("True Current Rope length : " + currentTrueRopeLength);
				DebugHud.AddDebugTextLineUpdate("distanceToPivot : " + distanceToPivot);
				DebugHud.AddDebugTextLineUpdate("actual speedTowardsPivot : " + currentSpeedTowardsPivot);
				DebugHud.AddDebugTextLineUpdate("Desired Reel in speed : " + desiredReelInSpeed);

                DebugHud.AddDebugTextLineUpdate("Player velocity x : " + m_RigidBody.velocity.x.ToString("F2") + ", velocity y: " + m_RigidBody.velocity.y.ToString("F2"));


				DebugHud.EndDebugTextOutputThisFrame(DebugMode.Grapple);
			}

			m_CurrentDesiredReelInSpeed = desiredReelInSpeed;

			// Below the threshold no reel force is applied, but gravity along the rope was already
			// neutralised and the desired speed is still published.
			if (desiredReelInSpeed > m_MinimumSpeedToApplyForcesAt)
			{
				switch (m_PhysicsMode)
				{
					case PhysicsMode.DirectlyChangeVelocity:
						// Directly change velocity
						distanceChange = desiredReelInSpeed * directionToPivot;
						m_RigidBody.velocity += distanceChange;
						break;
					case PhysicsMode.SimpleAddForce:
						// Simply add force
						distanceChange = desiredReelInSpeed * directionToPivot;
						m_RigidBody.AddForce(distanceChange * m_TimeToAccelerate);
						break;
					case PhysicsMode.DeltaAddForce:
						// Calc deltas and add correspnding force
						float deltaSpeed = desiredReelInSpeed - (currentSpeedTowardsPivot * m_FractionOfPreviousSpeedToUseForDelta);
						Vector2 vectorChange = deltaSpeed * directionToPivot;
						m_RigidBody.AddForce(m_RigidBody.mass * vectorChange / m_TimeToAccelerate);
						break;
					case PhysicsMode.DeltaAddForceWithMomentum:
						// Calc deltas, Calc a speed to take from existing momentum that is not tangental 
						deltaSpeed = desiredReelInSpeed - (currentSpeedTowardsPivot);
						vectorChange = deltaSpeed * directionToPivot;

						// Set vector for remaining momentum
						float momentumSpeed = m_FractionOfCurrentVelocityToPreserve * m_RigidBody.velocity.magnitude;
						Vector2 momentumVector = momentumSpeed * m_RigidBody.velocity.normalized;
						Vector2 momentumVectorChange = vectorChange + momentumVector;

						m_RigidBody.AddForce(m_RigidBody.mass * momentumVectorChange / m_TimeToAccelerate);
						break;
					case PhysicsMode.CalcDesiredForce:

						break;
				}
			}
		}
    }

    // Update is called once per graphics frame
    void Update()
	{
		if (m_GrappleHookEnd == null)
		{
			Debug.LogError("Got to update in grapple script and hook end is null! Disconnecting from grapple for safety");
			RetractGrappleLineBackToPlayer();
		}

		RenderRope();

		// Update first pivot if we are connected to a dynamic object
		if (m_ConnectedToDynamicObject && m_GrappleAttached && m_PivotList.Count > 0)
		{
			// The hook end is parented to the dynamic object, so pivot 0 copies its position every
			// frame and keeps its own z. While there are no bends, the active pivot follows it
			// too.
			m_PivotList[0] = new Vector3(m_GrappleHookEnd.transform.position.x, m_GrappleHookEnd.transform.position.y, m_PivotList[0].z);
			if (m_PivotList.Count == 1)
			{
				m_CurrentActivePivot = m_PivotList[0];
			}
			// NOTE: I don't know why, but the lines connecting the pivots weren't updating in sync, so I made the LineRenderer positions update every frame, even though when it's not attached to an object at times it's not necessary
		}


		// Only play if we are not swinging - swinging can have its own pieces
		if (!m_SwooshPlaying)
		{
			if (m_GrappleAttached)
			{
				// Mostly for the nice illusion of it acclerating, hence significant pauses before it goes
				if (m_RigidBody.velocity.magnitude > m_MinSpeedForSwooshSound)
				{
					m_SoundEventSwoosh = SoundManager.Instance.PlayEvent(PlayerController.GetSoundEventPath(CharFXEvent.Swinging), transform, 0.0f);
					m_SwooshPlaying = true;
				}
			}
		}
		// oh no! time to stop!
		else if (m_GrappleAttached == false || m_RigidBody.velocity.magnitude < m_MinSpeedForSwooshSound)
		{
			SoundManager.Instance.StopEvent(m_SoundEventSwoosh, true);
			m_SwooshPlaying = false;
		}
		// Updateing volume to sound proper alignment with speed
		else
		{
			// The volume parameter is clamped to 0–1. For example, speed 20 with a max of 40 gives
			// 0.5. The swoosh starts above m_MinSpeedForSwooshSound and stops below it, so a speed
			// exactly at the threshold keeps the current state.
			float speedFraction = m_RigidBody.velocity.magnitude / m_SpeedWhereSwooshSoundAtMax;
			if (speedFraction > 1.0f)
			{
				speedFraction = 1.0f;
			}

			SoundManagerParameter param = new SoundManagerParameter("velocity", speedFraction);
			SoundManager.Instance.UpdateEventParameter(m_SoundEventSwoosh, param);
		}

	}

	#endregion

	// Get length of last piece of rope between player and the previous pivot
	public float GetRopeLengthOfLastPiece()
	{
		if (m_PivotList.Count == 0)
		{
			return 0.0f;
		}

		return Vector2.Distance(m_PivotList[m_PivotList.Count - 1], transform.position);
	}

	public float GetTotalRopeLength()
	{
		float currentRopeLength = 0.0f;

		if (m_PivotList.Count <= 1)
		{
			currentRopeLength = GetRopeLengthOfLastPiece();
		}
		else
		{
			// Rope distance = sum of rope bends
			for (int i = 1; i < m_PivotList.Count; ++i)
			{
				currentRopeLength += Vector2.Distance(m_PivotList[i - 1], m_PivotList[i]);
			}
			// + player distance from last bend
			currentRopeLength += GetRopeLengthOfLastPiece();
		}
		return currentRopeLength;
	}

	private void RenderRope()
	{
		if (m_GrappleFiringOut)
		{
			m_Rope.positionCount = 2;
			m_Rope.SetPosition(0, transform.TransformPoint(m_GrappleLaunchPosOffset));
			m_Rope.SetPosition(1, m_GrappleHookEnd.transform.position);
		}
		else if (m_GrappleAttached)
		{
			int targetEndpoint;
			if (m_PivotList.Count == 0)
			{
				m_Rope.positionCount = 2;
				targetEndpoint = 1;
			}
			else
			{
				// Point 0 is the launch point and the last point is the hook end, which stands for
				// pivot 0. The points between hold the bends from newest to oldest. With 3 pivots
				// that is 4 points: launch, pivot 2, pivot 1, hook.
				m_Rope.positionCount = 1 + m_PivotList.Count;
				targetEndpoint = m_PivotList.Count;
			}
			m_Rope.SetPosition(0, transform.TransformPoint(m_GrappleLaunchPosOffset));
			m_Rope.SetPosition(targetEndpoint, m_GrappleHookEnd.transform.position);

			for (int i = 0; i < m_PivotList.Count - 1; i++)
			{
				m_Rope.SetPosition(i + 1, m_PivotList[m_PivotList.Count - 1 - i]);
			}
		}
	}

	private bool AddRopeBendIfMeetsRequirements(RaycastHit2D hit)
	{
		// The cap counts the anchor too, so at most m_MaxNumRopeBends - 1 real bends exist.
		if (m_PivotList.Count >= m_MaxNumRopeBends)
		{
			Debug.LogWarning("Number of rope bends has hit the maximum (" + m_MaxNumRopeBends + "), cannot create any more bends");
			return false;
		}

		// If the hit objects has a parent that is a dynamic rigidbody, then we can't add a pivot because that object is still in motion
		if (hit.collider.transform.parent != null)
		{
			DynamicObject dynamicObject = hit.collider.transform.parent.GetComponent<DynamicObject>();
			if (dynamicObject != null)
			{
				if (dynamicObject.IsCurrentlyInMotion())
				{
					return false;
				}
			}
		}

		// Check whether we need to make a new pivot
		if (Vector2.Distance(hit.point, m_PivotList[m_PivotList.Count - 1]) > ropeBendTolerance)
		{
			Vector3 newPosition = hit.point;
			Transform hitTransform = hit.transform;
			// The pivot sits on the line from the hit object's origin through the hit point,
			// pushed 0.01 further out so later rays from it do not start inside the collider. For
			// example, origin (0, 0) and hit (2, 0) give (2.01, 0).
			Vector3 differenceToNewPos = newPosition - hitTransform.position;
			Vector3 directionToBendPos = differenceToNewPos.normalized;

			// Get the world position of the hit transform, adjusted by the hit point converted to the local position, 
			// plus some margin so we don't hit the wall
			Vector3 pivotPosition = hitTransform.position + directionToBendPos * (differenceToNewPos.magnitude + 0.01f);
			m_CurrentActivePivot = pivotPosition;
			m_PivotList.Add(m_CurrentActivePivot);
			m_CurrentSwingDirection.Add(isBendClockwise(m_PivotList.Count - 1));

			return true;
		}

		return false;
	}

	private bool isBendClockwise(int pivotIndex)
	{
		Vector2 origin = transform.position;
		Vector2 playerVector = (Vector2)m_PivotList[pivotIndex] - origin;
		Vector2 pivotVector = (Vector2)(m_PivotList[pivotIndex - 1] - m_PivotList[pivotIndex]);
		// This is the z of the 2D cross product of (pivot − player) and (previous pivot − pivot).
		// pivotIndex must be at least 1.
		float crossZ = playerVector.y * pivotVector.x - playerVector.x * pivotVector.y;
		return (crossZ < 0);
	}

	private bool LinePositionsAreObstructed(Vector2 firstLinePosition, Vector2 secondLinePosition)
	{
		RaycastHit2D hit = new RaycastHit2D();
		return LinePositionsAreObstructed(firstLinePosition, secondLinePosition, out hit);
	}

	private bool LinePositionsAreObstructed(Vector2 firstLinePosition, Vector2 secondLinePosition, out RaycastHit2D hit)
	{
		Vector2 directionToNextPivot = firstLinePosition - secondLinePosition;
		float mag = directionToNextPivot.magnitude;
		Vector2 dir = directionToNextPivot.normalized;

		// The ray runs from the second point to the first over their exact distance. Layers in
		// m_LayersToIgnoreFromGrappleRaycasts are excluded through the bitwise complement.
		hit = Physics2D.Raycast(secondLinePosition, dir, mag, ~LevelManager.instance.m_LayersToIgnoreFromGrappleRaycasts);
		if (hit.collider == null)
		{
			return false;
		}

		// If the hit objects has a parent that is a dynamic rigidbody, then we can't add a pivot because that object is still in motion
		if (hit.collider.transform.parent != null)
		{
			DynamicObject dynamicObject = hit.collider.transform.parent.GetComponent<DynamicObject>();
			if (dynamicObject != null)
			{
				// A hit on a moving DynamicObject counts as unobstructed, but the out hit still
				// holds that collider.
				if (dynamicObject.IsCurrentlyInMotion())
				{
					return false;
				}
			}
		}


		return true;
	}

	public void RetractGrappleLineBackToPlayer()
	{
		if (m_GrappleAttached || m_GrappleFiringOut)
		{
			SoundManager.Instance.PlayOneShotSound(PlayerController.GetSoundEventPath(CharFXEvent.RetractingGrapple), transform);

			ResetGrappleToPlayer();
		}
	}

	// Instantly brings it back, no sound, no retract
	public void ResetGrappleLineBackToPlayerImmediately()
	{
		if (m_GrappleAttached || m_GrappleFiringOut)
		{
			ResetGrappleToPlayer();
		}
	}


	/// <summary>
	/// Rope state is cleared first, then the dynamic object link, which restores the hook's parent,
	/// and only then is the hook returned.
	/// </summary>
	private void ResetGrappleToPlayer()
	{
		ReleaseGrappleRope();

		DisconnectGrappleFromAttachedObject(); // Needed for collapser stuff

		m_GrappleHookEnd.ReturnGrappleEndToPlayer();
	}

	private void ReleaseGrappleRope()
	{
		m_SurfaceIsHardIce = false;
		m_GrappleAttached = false;
		m_GrappleFiringOut = false;
		m_PivotList.Clear();
		m_CurrentSwingDirection.Clear();
		m_Rope.positionCount = 1;
		m_Rope.SetPosition(0, transform.position);

		if (!allowRotation)
		{
			m_RigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
			m_RigidBody.constraints = RigidbodyConstraints2D.None;
		}
	}

	private void DisconnectGrappleFromAttachedObject()
	{
		// The flag makes GrappleDisconnected run once per connection.
		if (m_ConnectedToDynamicObject)
		{
			m_GrappleHookEnd.ResetParentToOriginal();
			m_ConnectedToDynamicObject = false;
			m_DynamicObjectConnectedTo.GrappleDisconnected();
		}
	}

	private void RecordLastSafeGrapplePosition(Vector2 lastSafePos)
    {
		m_LastSafeGrapplePosition = lastSafePos;
	}
	#region Event Handling

	public void AttachRopeOnHookReachingTarget(Vector2 grapplePoint)
	{
		Gadget_ExtraGripHook.TriggerHookSound(0.0f);

		if (m_ConnectedToDynamicObject)
		{
			// GetComponent order sets the grab sound priority: panel, ice collapser, collapser,
			// living thing, then the rest. Shattered panels and ice collapsers cancel the hook and
			// retract instead of connecting.
			CollapsingPanel panel = m_DynamicObjectConnectedTo.GetComponent<CollapsingPanel>();
			if (panel != null)
			{
				if (panel.m_Shattered)
				{
					Debug.Log("Not connecting to collapsing panel, already shattered: " + panel.name);
					m_GrappleHookEnd.CancelGrappleTravellingToTarget();
					RetractGrappleLineBackToPlayer();
					return;
				}
				else
				{
					// Different sound and controller vibrations
					SoundManager.Instance.PlayOneShotSound("event:/FX/Enviro/GrabSnow", transform);

					RecordLastSafeGrapplePosition(grapplePoint);
				}
			}
			else // Panels and Ice collapsers have different sounds and vibrations (lower priority)
			{
				IceCollapser iceCollapser = m_DynamicObjectConnectedTo.GetComponent<IceCollapser>();
				if (iceCollapser != null)
				{
					if (iceCollapser.m_Shattered)
					{
						Debug.Log("Not connecting to Ice collapser, already shattered: " + iceCollapser.name);
						m_GrappleHookEnd.CancelGrappleTravellingToTarget();
						RetractGrappleLineBackToPlayer();
						return;
					}
					else
					{
						// Different sound and controller vibrations
						SoundManager.Instance.PlayOneShotSound("event:/FX/Enviro/GrabIcicle", transform);
					}
				}
				// Collapsers (again, not caught by the most recent check)
				else
				{
					Collapser collapser = m_DynamicObjectConnectedTo.GetComponent<Collapser>();
					if (collapser != null)
					{
						// Different sound and controller vibrations
						SoundManager.Instance.PlayOneShotSound("event:/FX/Enviro/GrabLooseRock", transform);
					}
					else
					{
						LivingThing livingThing = m_DynamicObjectConnectedTo.GetComponent<LivingThing>();
						if (livingThing != null)
						{
							// Different sound and controller vibrations
							SoundManager.Instance.PlayOneShotSound("event:/FX/Enviro/GrabLivingThing", transform);
						}
						else
						{
							// Different sound and controller vibrations
							SoundManager.Instance.PlayOneShotSound("event:/FX/Enviro/GrabDynamite", transform);
						}
					}
				}
			}


			m_DynamicObjectConnectedTo.GrappleConnected(this);
		}
		else
		{
			// Different sound and controller vibrations
			if (m_SurfaceIsHardIce)
			{
				SoundManager.Instance.PlayOneShotSound("event:/FX/Enviro/GrabHardIce", transform);
				m_GrappleHookEnd.ConnectToHardIce();

				P_MissionManager.OnEventTouchHardIce();

			}
			else
			{
				SoundManager.Instance.PlayOneShotSound("event:/FX/Enviro/GrabSnow", transform);

				P_MissionManager.OnEventTouchBackgroundSnow();

			}

			RecordLastSafeGrapplePosition(grapplePoint);
		}

		// Attach state, the connect time used by the light-object ramp, and climb stats change
		// only while the hook is still flying out. Sounds and GrappleConnected above run
		// regardless.
		if (m_GrappleFiringOut)
		{
			// Connected, only do once of course
			m_GrappleFiringOut = false;
			m_CurrentActivePivot = grapplePoint;
			m_GrappleAttached = true;

			// Give a temp speed boost for the jump
			m_TimeGrappleConnected = Time.time;

			// Measure max distance climbed this time (just used for win/lose stats, doesn't actually affect game physics)
			float climbDistTraveled = (m_RigidBody.transform.position - m_PosStartedClimbingFrom).magnitude;
			if (climbDistTraveled > m_MaxDistanceClimbedSoFar)
			{
				m_MaxDistanceClimbedSoFar = climbDistTraveled;
			}

			if (LevelManager.instance.m_GameMode != GameMode.Endless)
			{
				// m_EndFlagTransform is only assigned outside Endless mode, and only when a
				// LevelEnd exists.
				m_DistanceFromTop = (m_EndFlagTransform.position - m_RigidBody.transform.position).magnitude;
			}
		}
	}

	public float GetGrapplingHookRange()
	{
		return grapplingHookRange;
	}

	private void NeutraliseGravity(Vector2 directionToPivot)
	{
		// Cancels only the part of gravity along the rope and leaves the tangential part for
		// swinging. For example, gravity (0, -9.81) with scale 1 and the rope pointing straight up
		// gives a force of (0, 9.81).
		m_RigidBody.AddForce(directionToPivot * Vector2.Dot(Physics2D.gravity * m_RigidBody.gravityScale, directionToPivot) * -1.0f);
	}

	// Connects grapple, including a small delay, so instead of having the camera jitter at the beginning we get the first part of the dynamics swing
	public void AttachToDynamicObject(DynamicObject target)
	{
		m_DynamicObjectConnectedTo = target;
		m_ConnectedToDynamicObject = true;
		P_MissionManager.OnEventTouchDynamicObject(target);

		m_DynamicObjConnectedToIsLightObj = false;
		// Record which dynamic objects are already in motion for future swings with them
		PhysicalObject phys = m_DynamicObjectConnectedTo.GetComponent<PhysicalObject>();
		if (phys != null)
		{
			m_DynamicObjAlreadyInMotion = false;

			// Objects lighter than the level threshold get the reel-in ramp. A non-kinematic body
			// counts as already in motion.
			if (phys.m_RigidBody.mass < LevelManager.instance.m_MassAboveWhichObjectConsideredHeavy)
			{
				m_DynamicObjConnectedToIsLightObj = true;
			}

			if (!phys.m_RigidBody.isKinematic)
			{
				m_DynamicObjAlreadyInMotion = true;
			}
		}

		//Change the root pivot's parent to the targetDynamicObject, so that we can keep track of its movements while we are swinging from it (so we don't freeze into the air)
		m_GrappleHookEnd.SetNewParent(m_DynamicObjectConnectedTo.gameObject.transform);


	}

	// Let's us know the next time we hook it will cause icy effects
	public void AttachToHardIce()
	{
		m_SurfaceIsHardIce = true;
	}

	public void FireGrappleAtValidPosition(Vector3 target)
	{
		Vector3 positionToFireFrom = transform.TransformPoint(m_GrappleLaunchPosOffset);
		m_GrappleHookEnd.LaunchGrapple(positionToFireFrom, target);
		m_GrappleFiringOut = true;
		m_LastFirePosition = target;
		P_GameManager.instance.m_LastPlaceConnectedGrappleTo = target;
	}

	public Vector2 CalcVelocityToPullInConnectedObj(PhysicalObject connectedObj)
	{
		
		Vector2 calculatedVelocity = new Vector2(0.0f, 0.0f);

		if (!m_ConnectedToDynamicObject)
		{
			Debug.LogWarning("Cannot calculate velocity to pull in connected object because grapple not connected to any dynamic obj");
			return calculatedVelocity;
		}

		// Calc dir and speed reel in of the connected object currently has
		Vector2 dirToPull;
		// Pulls from the hook end toward the player, or toward the first bend when there is one.
		if (m_PivotList.Count < 2)
		{
			dirToPull = transform.position - m_GrappleHookEnd.transform.position;
		}
		else
		{
			dirToPull = m_PivotList[1] - m_GrappleHookEnd.transform.position;
		}
		Vector2 dirToPullNormalized = dirToPull.normalized;
		float curSpeed = Vector2.Dot(connectedObj.m_RigidBody.velocity, dirToPullNormalized);

		// Calc speed required based on evaluated rope length
		float desiredSpeed = m_SpeedToRopeLengthPullingInObjects.Evaluate(currentTrueRopeLength / m_RopeLengthWhereSpeedIsMax) * m_ReelInSpeedMax;

		// Decrease desired speed if the rigidbody has a higher mass
		desiredSpeed *= connectedObj.m_ReelInSpeedFactor;

		// Calc speed change difference
		float deltaSpeed = desiredSpeed - curSpeed;

		// Calc final velocity to apply
		calculatedVelocity = deltaSpeed * dirToPullNormalized;

		return calculatedVelocity;
	}

	public void TryingToLaunchGrappleAtInvalidPositionWhenNotSwinging(Vector2 clickedPosition)
	{
        // Check to see if the player is currently in a state of motion while standing still
        if (!m_PlayerController.IsCurrentlyInMotion())
		{
			// Then check to see if the player is not touching anything but ground, so they can't legitimately grapple there
			if (m_PlayerController.m_TouchingGround)
			{
				Vector2 dirToAcute = (clickedPosition - m_RigidBody.position).normalized;
				Vector2 posImpulse = dirToAcute * m_ShuntImpulseMagWhenStuckOnLedgeOffGrapple;
				// ForceMode2D.Force applied once acts for one physics step, adding magnitude *
				// fixedDeltaTime / mass to the speed.
				m_PlayerController.m_RigidBody.AddForce(posImpulse, ForceMode2D.Force);

				// Pushing left spins counter-clockwise and pushing right spins clockwise, so the
				// player rolls the way it is pushed.
				if (posImpulse.x < 0)
				{
					m_RigidBody.angularVelocity = m_ShuntAngularVelocityToApply;
				}
				else
				{
					m_RigidBody.angularVelocity = -m_ShuntAngularVelocityToApply;
				}
            }
        }
	}
	#endregion

	private void HandleEventStartedClimbingMountain()
	{
		RecordLastSafeGrapplePosition(m_PlayerController.m_RigidBody.transform.position);

		// Reset current max distance
		m_MaxDistanceClimbedSoFar = 0.0f;
		m_MovingAllTheWayToTarget = false;

		// Track the distance the player travels
		m_PosStartedClimbingFrom = m_RigidBody.position;
	}

	private void HandleEventPlayerKilled(CauseOfDeath causeOfDeath)
	{
		// Deaths from failed challenges keep the rope attached.
		if (causeOfDeath != CauseOfDeath.ChallengeFailed)
		{
			ResetGrappleLineBackToPlayerImmediately();
		}
	}

	private void HandleEventGrappleConnectedToTarget(Vector2 target)
	{
		AttachRopeOnHookReachingTarget(target);
	}

	private void HandleEventConnectedToEndMarker(Vector3 target)
	{
		// Set before firing so the next reel-in uses a target length of 0. Starting a new climb
		// clears it.
		m_MovingAllTheWayToTarget = true;
		ResetGrappleLineBackToPlayerImmediately();
		FireGrappleAtValidPosition(target);
	}
}
