/*
 * Flies a grapple hook in a straight line from a launch point to a target, swapping between a
 * travelling and a connected renderer, and raises static events when it launches, connects and
 * returns. LaunchGrapple stores the target on the dummy end transform and starts travel. Update
 * then advances the hook each frame until it arrives, snaps it to the target and plays the connect
 * effects. The reparenting methods move the hook's parent under another transform and back under
 * the grandparent captured in Start. A player death hides both renderers and sends the returned
 * event, except when the cause is a failed challenge.
 */
using UnityEngine;
using System.Linq.Expressions;

public class GrappleHook : SceneObject {

	private static string m_GrappleComeLooseAnimName = "GrappleHookComeLoose";

	private FMOD.Studio.EventInstance m_SoundEventLaunchGrapple;
	[SerializeField] private GameObject m_GrappleHookTravellingObj;
	[SerializeField] private GameObject m_GrappleHookConnectedObj;
	private Renderer m_GrappleHookTravellingRenderer;
	private Renderer m_GrappleHookConnectedRenderer;

	private Transform m_OriginalParent;
	private Vector3 m_OriginalScale;
	private Quaternion m_OriginalRotation;

	[SerializeField] private float m_GrappleFireOutSpeed = 100f;
	[SerializeField] private AnimationCurve m_GrappleSpeedModifierOverDist;

	[SerializeField] private Transform m_DummyEndTarget;

	private Vector3 m_GrappleLaunchPos;
	[SerializeField] private ParticleSystem m_ParticlesConnectGrappleSnow;

	private float m_CurrentGrappleDistanceFromLaunchPos;
	private float m_InitialDistanceOfGrappleToTarget;
	private bool m_GrappleTravellingToTarget = false;

	private Animator m_GrappleHookAnimator;

	/// <summary>
	/// Each Send method checks its event for null first, so raising it with no subscribers does
	/// nothing.
	/// </summary>
	public delegate void GrappleHookLaunchAction();
	public static event GrappleHookLaunchAction OnGrappleLaunchedOut;
	public void SendEventGrappleLaunchedOut() {
		if (OnGrappleLaunchedOut != null) {
			OnGrappleLaunchedOut();
		}
	}

	public static event GrappleHookLaunchAction OnGrappleReturnedToPlayer;
	public void SendEventGrappleReturnedToPlayer() {
		if (OnGrappleReturnedToPlayer != null) {
			OnGrappleReturnedToPlayer();
		}
	}

	public delegate void GrappleHookAction(Vector2 pointConnectedTo);
	public static event GrappleHookAction OnGrappleConnectedToTarget;
	public void SendEventGrappleConnectedToTarget(Vector2 pointConnectedTo) {
		if (OnGrappleConnectedToTarget != null) {
			OnGrappleConnectedToTarget(pointConnectedTo);
		}
	}


	/// <summary>
	/// Renderers are read from the two serialized objects, so both must be assigned for the later
	/// enable and disable calls.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		Util.WarnIfObjectNull(() => m_GrappleHookTravellingObj);
		Util.WarnIfObjectNull(() => m_GrappleHookConnectedObj);
		m_GrappleHookTravellingRenderer = m_GrappleHookTravellingObj.GetComponent<Renderer>();
		m_GrappleHookConnectedRenderer = m_GrappleHookConnectedObj.GetComponent<Renderer>();
		Util.WarnIfObjectNull(() => m_GrappleHookTravellingRenderer);
		Util.WarnIfObjectNull(() => m_GrappleHookConnectedRenderer);
		Util.WarnIfObjectNull(() => m_DummyEndTarget);
		Util.WarnIfObjectNull(() => m_ParticlesConnectGrappleSnow);

		m_GrappleHookAnimator = GetComponentInChildren<Animator>();
		Util.WarnIfObjectNull( () => m_GrappleHookAnimator);
	}


	// Use this for initialization
	protected override void Start() {
		base.Start();
		// Stores the grandparent, so the hook is expected to sit under a parent that itself has a
		// parent; ResetParentToOriginal moves that parent back here.
		m_OriginalParent = transform.parent.transform.parent;
		m_OriginalScale = transform.localScale;
		m_OriginalRotation = transform.localRotation;
		GlobalEvents.OnPlayerKilled += HandleEventPlayerKilled;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		GlobalEvents.OnPlayerKilled -= HandleEventPlayerKilled;
	}

	// Update is called once per frame
	void Update() {
		if (m_GrappleTravellingToTarget) {
			// The curve is sampled at the fraction of the distance already covered, from 0 at
			// launch to 1 on arrival, so it shapes speed along the flight.
			float multiplier = m_GrappleSpeedModifierOverDist.Evaluate(m_CurrentGrappleDistanceFromLaunchPos/m_InitialDistanceOfGrappleToTarget);

			// With speed 100, multiplier 1 and a 0.016 second frame, the hook advances 1.6 units,
			// so a 10 unit shot arrives on the seventh frame.
			m_CurrentGrappleDistanceFromLaunchPos += Time.deltaTime * m_GrappleFireOutSpeed * multiplier;
			if (m_CurrentGrappleDistanceFromLaunchPos >= m_InitialDistanceOfGrappleToTarget) {
				// On arrival the position is snapped to the target rather than left at the
				// overshoot, then travel stops and the connected mesh is shown.
				transform.position = m_DummyEndTarget.position;
				m_GrappleTravellingToTarget = false;
				SendEventGrappleConnectedToTarget(m_DummyEndTarget.position);
				m_GrappleHookTravellingRenderer.enabled = false;
				m_GrappleHookConnectedRenderer.enabled = true;
				CameraShaker.instance.StartCamShake(ShakeType.ConnectGrappleSnow);

				m_ParticlesConnectGrappleSnow.Play();
			}
			else {
				// The position is rebuilt from the launch point each frame instead of stepped, so
				// it always lies on the line from launch to target.
				Vector3 direction = m_DummyEndTarget.position - m_GrappleLaunchPos;
				transform.position = m_GrappleLaunchPos + direction.normalized * m_CurrentGrappleDistanceFromLaunchPos;
			}
		}
	}

	public void HookScaleSet(float scale) {
		Vector3 groupScale = new Vector3(scale, scale, scale);
		m_GrappleHookTravellingObj.transform.localScale = groupScale;
		m_GrappleHookConnectedObj.transform.localScale = groupScale;
	}

	public void ConnectToHardIce() {
		m_GrappleHookAnimator.Play(m_GrappleComeLooseAnimName);
	}


	public void LaunchGrapple(Vector3 initialPosition, Vector3 target) {
		SendEventGrappleLaunchedOut();

		// Stops any earlier launch sound first so that repeated launches do not layer their
		// sounds.
		SoundManager.Instance.StopEvent(m_SoundEventLaunchGrapple);
		m_SoundEventLaunchGrapple = SoundManager.Instance.PlayEvent(PlayerController.GetSoundEventPath(CharFXEvent.ShootingOutGrapple), transform);
		m_GrappleHookConnectedRenderer.enabled = false;
		m_GrappleHookTravellingRenderer.enabled = true;
		Vector3 direction = target - initialPosition;
		m_GrappleHookTravellingObj.transform.rotation = Quaternion.LookRotation(direction);
		// Rotate is relative, so this random turn of up to 120 degrees adds to the previous one on
		// every launch.
		m_GrappleHookConnectedObj.transform.Rotate(Vector3.forward, Random.Range(0f, 120f));


		m_GrappleLaunchPos = initialPosition;
		transform.position = initialPosition;
		m_DummyEndTarget.transform.position = target;
		m_GrappleTravellingToTarget = true;
		// Measured after the hook is placed at the launch point, so it is the full
		// launch-to-target distance that Update divides by.
		m_InitialDistanceOfGrappleToTarget = Vector3.Distance(transform.position, target);
		m_CurrentGrappleDistanceFromLaunchPos = 0;
		CameraShaker.instance.StartCamShake(ShakeType.LaunchGrapple);
	}

	/// <summary>
	/// Only halts travel; the hook stays where it stopped and the renderers are left as they are.
	/// </summary>
	public void CancelGrappleTravellingToTarget() {
		m_GrappleTravellingToTarget = false;
	}

	/// <summary>
	/// The hook is detached first so that resetting and moving its parent does not carry the hook
	/// along; it is then reattached and its scale and rotation restored.
	/// </summary>
	public void ResetParentToOriginal() {
		Transform oldParent = transform.parent;
		transform.SetParent(null);
		oldParent.transform.SetParent(m_OriginalParent);
		oldParent.transform.localPosition = new Vector3(0, 0, 0);
		oldParent.transform.localScale = new Vector3(1, 1, 1);
		oldParent.transform.localRotation = Quaternion.identity;

		transform.SetParent(oldParent);
		transform.localScale = m_OriginalScale;
		transform.localRotation = m_OriginalRotation;
	}

	public void SetNewParent(Transform newParent) {
		Transform oldParent = transform.parent;
		transform.SetParent(null);
		// The parent's local transform is zeroed before it moves under the new parent, while it is
		// still attached to its previous one.
		oldParent.transform.localPosition = new Vector3(0, 0, 0);
		oldParent.transform.localScale = new Vector3(1, 1, 1);
		oldParent.transform.localRotation = Quaternion.identity;

		oldParent.transform.SetParent(newParent);

		transform.SetParent(oldParent);
	}


	// Reset the grapple back when the grapple is returned to the player.
	public void ReturnGrappleEndToPlayer() {
		m_GrappleHookConnectedRenderer.enabled = false;
		m_GrappleHookTravellingRenderer.enabled = false;
		SendEventGrappleReturnedToPlayer();
	}

	private void HandleEventPlayerKilled(CauseOfDeath causeOfDeath) {
		// Challenge-failed deaths leave the hook where it is.
		if (causeOfDeath != CauseOfDeath.ChallengeFailed) {
			ReturnGrappleEndToPlayer();
		}
	}

	protected override void Reset() {
		base.Reset();
		// Stopping, clearing and rewinding time makes the next connect play the snow burst from
		// its start.
		m_ParticlesConnectGrappleSnow.Stop();
		m_ParticlesConnectGrappleSnow.Clear();
		m_ParticlesConnectGrappleSnow.time = 0;
	}


	/// <summary>
	/// Each mesh is assigned only when that renderer's object has a MeshFilter; otherwise it is
	/// skipped.
	/// </summary>
	public void SetHookMesh(Mesh travellingMesh, Mesh connectedMesh) {
		MeshFilter grappleHookMesh = null;
		grappleHookMesh = m_GrappleHookTravellingRenderer.GetComponent<MeshFilter>();
		if (grappleHookMesh != null) {
			grappleHookMesh.mesh = travellingMesh;
		}

		grappleHookMesh = m_GrappleHookConnectedRenderer.GetComponent<MeshFilter>();
		if (grappleHookMesh != null) {
			grappleHookMesh.mesh = connectedMesh;
		}
	}

}
