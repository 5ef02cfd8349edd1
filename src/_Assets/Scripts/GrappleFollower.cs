/*
 * Makes a 3D main-body rigidbody chase a 2D body object and, while the grapple is out, makes a
 * second arm rigidbody chase a 2D grapple point. Each FixedUpdate, MoveRigidBodyToPosition either
 * snaps a body onto its target when it is too far away, or pulls it toward a velocity scaled by
 * distance, and then eases its rotation toward the target's. Static GrappleHook launch and return
 * events set m_GrappleLaunchedOut and hide or show the hook mesh. Nothing moves until
 * InitialiseWithObjectsToFollow has stored two non-null targets.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class GrappleFollower : MonoBehaviour {
	
	
	
	
	bool m_CanFollow = true;
	[SerializeField] float m_MainBodySpeedToFollowAt = 2000;
	[SerializeField] float m_GrappleArmSpeedToFollowAt = 1000;
	[SerializeField] float m_MainBodyRotationTrackingRateGrappleNotConnected = 7.0f;
	[SerializeField] float m_GrappleArmRotationTrackingRate = 10f;
	
	

	
	
	/// <summary>
	/// Gap beyond which a body is snapped onto its target. It is also the divisor for follow speed,
	/// so it must stay above zero.
	/// </summary>
	[SerializeField] float m_DistanceFromTargetToUseTeleport = 10.0f;
	
	/// <summary>
	/// While true, the arm follows its target and the main body stops turning.
	/// </summary>
	bool m_GrappleLaunchedOut = false;
	
	
	GameObject m_2DCharacterBodyToFollow;
	GameObject m_2DGrapplePosForArmToFollow;
	Rigidbody m_3DRigidBodyMainBody;
	[SerializeField] Rigidbody m_3DRigidBodyGrappleArm;
	
	[SerializeField] Renderer m_GrappleHookMesh;
	
	
	[SerializeField] bool m_UseMoveToPositionDirectly = false;


	
	public float BodyRotationOffGrapple {
		get {
			return m_MainBodyRotationTrackingRateGrappleNotConnected;
		}
		set {
			m_MainBodyRotationTrackingRateGrappleNotConnected = value;
		}
	}
	
	
	void Start () 
	{
		m_3DRigidBodyMainBody = GetComponent<Rigidbody>();
		
		Util.WarnIfObjectNull( () => m_3DRigidBodyGrappleArm );
		Util.WarnIfObjectNull( () => m_GrappleHookMesh );

		// These are static events that outlive this component, so OnDestroy removes the same
		// handlers.
		GrappleHook.OnGrappleLaunchedOut += HandleEventGrappleLaunchedOut;
		GrappleHook.OnGrappleReturnedToPlayer += HandleEventGrappleReturnedToPlayer;

	}
	
	
	void OnDestroy () {
		GrappleHook.OnGrappleLaunchedOut -= HandleEventGrappleLaunchedOut;
		GrappleHook.OnGrappleReturnedToPlayer -= HandleEventGrappleReturnedToPlayer;
	}
	
	void FixedUpdate () 
	{
		if ( m_CanFollow )
		{
			if ( m_2DCharacterBodyToFollow != null )
			{
				// A rate of zero makes the Slerp factor zero, so while the grapple is out the main
				// body keeps its current rotation.
				float bodyRotationRateToUse = 0;
				if ( !m_GrappleLaunchedOut )
				{
					bodyRotationRateToUse = m_MainBodyRotationTrackingRateGrappleNotConnected;
				}
				
				MoveRigidBodyToPosition( m_3DRigidBodyMainBody, m_2DCharacterBodyToFollow, m_MainBodySpeedToFollowAt, bodyRotationRateToUse, true );
				if ( m_GrappleLaunchedOut )
				{
					MoveRigidBodyToPosition( m_3DRigidBodyGrappleArm, m_2DGrapplePosForArmToFollow, m_GrappleArmSpeedToFollowAt, m_GrappleArmRotationTrackingRate, true );
				}
			}
		}
	}
	
	
	
	public void SetHookMesh(Renderer m_meshRender){
		m_GrappleHookMesh = m_meshRender;
	}
	
	public void InitialiseWithObjectsToFollow(GameObject bodyToFollow, GameObject grappleToFollow)
	{
		if ( bodyToFollow == null)
		{
			Debug.LogError("m_ObjectToFollow is null, nothing to follow");
			return;
		}
		
		if ( grappleToFollow == null)
		{
			Debug.LogError("grappleToFollow is null, no grapple to follow");
			return;
		}
		
		m_2DCharacterBodyToFollow = bodyToFollow;
		m_2DGrapplePosForArmToFollow = grappleToFollow;
		
		m_CanFollow = true;
	}
	
	
	
	void MoveRigidBodyToPosition(Rigidbody rigidBody3D, GameObject objectToFollow, float speedToFollowAt, float rotationTrackingRate, bool teleportIfTooFar)
	{
	    var distance = Vector3.Distance(rigidBody3D.transform.position, objectToFollow.transform.position);
	
	    
	    // Copies the target's pose and zeroes both velocities so that no leftover momentum carries
	    // the body past the target.
	    if (teleportIfTooFar && distance > m_DistanceFromTargetToUseTeleport)
		{
			Debug.Log(GetInstanceID() + " Teleporting as object follower for obj: " + rigidBody3D.name + " distance target ojb: " + distance + " greater than m_DistanceFromTargetToUseTeleport: " + m_DistanceFromTargetToUseTeleport);
		
			rigidBody3D.transform.position = objectToFollow.transform.position;
			rigidBody3D.transform.rotation = objectToFollow.transform.rotation;
			
			rigidBody3D.velocity = new Vector3(0, 0, 0);
			rigidBody3D.angularVelocity = new Vector3(0, 0, 0);
		}
		else
		{
		
			if ( m_UseMoveToPositionDirectly )
			{
				rigidBody3D.MovePosition( objectToFollow.transform.position );
			}
			else
			{
				if (distance > m_DistanceFromTargetToUseTeleport) {
					distance = m_DistanceFromTargetToUseTeleport;
				}
				
				// For example, with a threshold of 10, a gap of 5 and a speed of 2000, the desired
				// speed toward the target is 1000.
				var distanceFactor = (distance / m_DistanceFromTargetToUseTeleport) * speedToFollowAt;
				
				
				var distVector = (objectToFollow.transform.position - rigidBody3D.transform.position);
				var dirVector = distVector.normalized;
				
				
				var desiredVel = distanceFactor * dirVector;
				var diffVelocity = desiredVel - rigidBody3D.velocity;
				
				// Acceleration mode ignores mass, and the velocity gap shrinks each step by that
				// gap times the fixed step, so this is a damped pull rather than a jump.
				rigidBody3D.AddForce( diffVelocity, ForceMode.Acceleration );
			}
		
	
			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so a rate of 10 with a
			// 0.02 step closes 20% of the remaining angle per step.
			rigidBody3D.transform.rotation 	= Quaternion.Slerp(rigidBody3D.transform.rotation, objectToFollow.transform.rotation, Time.deltaTime * rotationTrackingRate);
		}
	}
	
	
	
	void HandleEventGrappleLaunchedOut()
	{
		m_GrappleHookMesh.enabled = false;
		m_GrappleLaunchedOut = true;
	}
	
	void HandleEventGrappleReturnedToPlayer()
	{
		m_GrappleHookMesh.enabled = true;
		m_GrappleLaunchedOut = false;
	}
	

}
