using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GrappleScript))]
[RequireComponent(typeof(PlayerController))]
public class GrappleInputManager : MonoBehaviour {
	public static GrappleInputManager Instance { get; private set; }

	[SerializeField] private float z_MaxDistForZDepthRaycast = 100f;
	[SerializeField] private bool m_GrappleConnectAnywhere = true;

	[SerializeField] private bool m_GrappleConnectAnywhereHitsSolidObstacles = true;

	[SerializeField] private bool m_AllowManualDisconnectFromRope = true;
	[SerializeField] private float m_TimeToStayOnHardSnowSurface = .9f;
	[SerializeField] private float m_PlayerZTransitionTimeOnStartingClimbing = 1f;
	[SerializeField] private AnimationCurve m_PlayerPosZTransitionOnStartingClimbing;

	private GrappleScript m_Grapple;
	private PlayerController m_Player;

	private Camera m_Camera;
	private float m_CamDistanceFromPlayer;


	void Awake() {
		m_Grapple = GetComponent<GrappleScript>();
		m_Player = GetComponent<PlayerController>();
		m_Camera = Camera.main;

		Instance = this;
	}

	void Update() {
		// Taps are ignored while paused or dazed. With the debug flag on, a player caught by an
		// animal cannot tap free.
		if (!LevelManager.instance.IsGamePaused() && m_Player.m_Behaviour != BehaviourState.Dazed) {
			if (LevelManager.instance.m_DebugPreventEscapeFromCats == true && m_Player.m_Behaviour == BehaviourState.CaughtByAnimal) {
				// do nothing
			}
			else {
				switch (LevelManager.instance.m_GameState) {
					case GameState.ReadyToStart:
					case GameState.Normal:
						ProcessGrappleInput();
						break;
					case GameState.LevelWaitBeforeStartSequence:
						if (IsValidTap()) {
							LevelManager.instance.SkipWaitBeforeStartSequence();
						}
						break;
					case GameState.DeathSequence:
					case GameState.LevelStartSequence:
					case GameState.LevelEndSequence:
					case GameState.SuckToEndMarkerSequence:
						// do nothing until it changes back to normal
						break;
				}
			}
		}


		// Debug keys are only checked outside full release builds and when the level allows them.
		// They are checked even while paused, so Space can also unpause.
		if (!P_GameManager.instance.IsFullReleaseBuild()) {
			if (LevelManager.instance.m_DebugKeyCommandsAllowed && Input.GetKeyDown(KeyCode.Space)) {
				LevelManager.instance.TogglePauseState();
			}

			if (LevelManager.instance.m_DebugKeyCommandsAllowed && Input.GetKeyDown(KeyCode.R)) {
				LevelManager.instance.ReStartLevel();
			}

			if (LevelManager.instance.m_DebugKeyCommandsAllowed && Input.GetKeyDown(KeyCode.D)) {
				DebugHud.ToggleInGameHud();
			}

			if (LevelManager.instance.m_DebugKeyCommandsAllowed && Input.GetKeyDown(KeyCode.Q)) {
				m_Grapple.RetractGrappleLineBackToPlayer();
			}

			if (LevelManager.instance.m_DebugKeyCommandsAllowed && Input.GetKeyDown(KeyCode.Alpha1)) {
				DebugHud.instance.ChangeDebugMode(DebugMode.Grapple);
			}

			if (LevelManager.instance.m_DebugKeyCommandsAllowed && Input.GetKeyDown(KeyCode.Alpha2)) {
				DebugHud.instance.ChangeDebugMode(DebugMode.Player);
			}

			if (LevelManager.instance.m_DebugKeyCommandsAllowed && Input.GetKeyDown(KeyCode.Alpha3)) {
				DebugHud.instance.ChangeDebugMode(DebugMode.Camera);
			}

			if (LevelManager.instance.m_DebugKeyCommandsAllowed && Input.GetKeyDown(KeyCode.Alpha4)) {
				DebugHud.instance.ChangeDebugMode(DebugMode.Animals);
			}
		}
	}


	void OnDestroy() {
		Instance = null;
	}

	/// <summary>
	/// A tap is a left button press this frame that is not over UI.
	/// </summary>
	private bool IsValidTap() {
		if (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject()) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only the first touch, and only in the frame it began, is tested against UI. Any other input
	/// returns false.
	/// </summary>
	bool IsPointerOverUIObject() {
	    if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) {
	        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
	    }
	    return false;
	}

	private void ProcessGrappleInput() {

		if (IsValidTap()) {
			// find the touch pos
			m_CamDistanceFromPlayer = m_Grapple.transform.position.z - m_Camera.transform.position.z;

			Vector3 rayStart = new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_CamDistanceFromPlayer);
			Vector3 touchPos = m_Camera.ScreenToWorldPoint(rayStart);

			Vector3 tempDummyTouchPos = touchPos;

			bool grappleAttached = false;
			bool hitSolidSurface = false;
			bool hitDynamic = false;
			bool attachToIce = false;
			DynamicObject dynamicObject = null;
			Vector3 contactPoint = new Vector3(0, 0, 0);


			float grapplePossibleRange = m_Grapple.GetGrapplingHookRange();

			if (m_GrappleConnectAnywhere) {
				// Vector2 drops z, so range is checked in the xy plane only.
				float distFromPlayerToTouchPos = Vector2.Distance(touchPos, transform.position);
				if (distFromPlayerToTouchPos > grapplePossibleRange) {
					Debug.Log("Trying to connect the grapple to the touched position but the distance is greater than " + grapplePossibleRange);
				}
				else {
					// try raycasting on the layers of the solid potential hook targets,
					if (m_GrappleConnectAnywhereHitsSolidObstacles) {
						Vector2 direction = (Vector2)touchPos - (Vector2)transform.position;
						// The 2D ray stops at the touch distance, so only obstacles between the
						// player and the touch count. Layers in the ignore mask are removed by the
						// complement.
						RaycastHit2D target = Physics2D.Raycast(transform.position, direction, distFromPlayerToTouchPos, ~LevelManager.instance.m_LayersToIgnoreFromGrappleRaycasts);

						if (target.collider != null) {

							// An ungrappleable hit does not attach. Its point becomes the start of
							// the depth ray below.
							if (target.collider.gameObject.layer != LevelManager.instance.m_LayerUngrappleableSurface) {
								// if we hit something along the way, we dun care anymore, just grapple onto it

								grappleAttached = true;
								contactPoint = target.point;

								DynamicObject dynObject = target.transform.GetComponent<DynamicObject>();
								if (dynObject != null) {
								 	hitDynamic = true;
									dynamicObject = dynObject;
								}
							}
							else {
								tempDummyTouchPos = target.point;
								hitSolidSurface = true;
							}
						}
					}


					if (!grappleAttached) {
						// when no direct hooks were found from the raycast above to get immediate hook result,

						Vector3 direction;
						Vector3 positionOfRayOrigin;
						float maxDistBeforeRayStops;
						// Behind an ungrappleable surface, search straight along +z from the hit
						// point, up to z_MaxDistForZDepthRaycast.
						if (hitSolidSurface) {
							positionOfRayOrigin = tempDummyTouchPos;
							direction = new Vector3(0, 0, 1); // we are looking for a target to hook onto behind the solid surface.
							maxDistBeforeRayStops = z_MaxDistForZDepthRaycast;
						}
						else {
							// otherwise use the camera position to touch position as the direction of the ray.
							positionOfRayOrigin = m_Camera.transform.position;
							direction = touchPos - m_Camera.transform.position;
							// The camera ray uses a fixed length of 60, not
							// z_MaxDistForZDepthRaycast.
							maxDistBeforeRayStops = 60;
						}

						RaycastHit raycastHit;
						bool castedRay = Physics.Raycast(positionOfRayOrigin, direction, out raycastHit, maxDistBeforeRayStops, ~LevelManager.instance.m_LayersToIgnoreFromGrappleRaycasts);

						if (castedRay && raycastHit.collider.gameObject.layer != LevelManager.instance.m_LayerUngrappleableSurface) {
							DynamicObject dynObject = null;
							// A DynamicObject on the parent takes priority over one on the hit
							// transform itself.
							if (raycastHit.transform.parent != null) {
								dynObject = raycastHit.transform.parent.GetComponent<DynamicObject>();
							}

							if (dynObject == null) {
								dynObject = raycastHit.transform.GetComponent<DynamicObject>();
							}

							if (dynObject != null) {
								// we found an object that we can attach onto, and this may be different from where the ray hits.
								hitDynamic = true;
								dynamicObject = dynObject;
							}

							// attach it onto the contact point, never further back than the hit object's Z pos.
							grappleAttached = true;
							contactPoint = raycastHit.point;

							// E.g. hit at z 5.2 on an object at z 5 attaches at z 5.
							if (contactPoint.z > raycastHit.transform.position.z) {
								contactPoint.z = raycastHit.transform.position.z;
							}

							// if the contact point of the object is a hard ice surface, make grapple stick to the ice for a short time before retracting
							if (raycastHit.collider.gameObject.layer == LevelManager.instance.m_LayerSurfaceHardIce) {
								attachToIce = true;
							}
						}
					}
				}
			}
			else {
				Debug.LogError("Unsupported code for grapple");
			}


			if (grappleAttached) {
				// if state is still ready to start, send the player soaring out when we connect the grapple to something!
				if (LevelManager.instance.m_GameState == GameState.ReadyToStart) {
					m_Player.EnableForGameplay();
					// Started by name so it can be stopped by name. Stopping first keeps a single
					// transition running.
					StopCoroutine("CR_MovePlayerSmoothlyToCorrectZ");
					StartCoroutine("CR_MovePlayerSmoothlyToCorrectZ");
					LevelManager.instance.StartedClimbingMountain();
				}

				// we need to attach the grapple to something.
				m_Grapple.ResetGrappleLineBackToPlayerImmediately();

				// Any pending ice timer is cancelled on every attach. Otherwise an earlier ice hit
				// could retract this new attachment.
				StopCoroutine("CR_DisconnectGrappleFromHardSurface");
				if (attachToIce) {
					// when hitting hard surface, only stay for less than a second before disconnecting from hard surface
					StartCoroutine("CR_DisconnectGrappleFromHardSurface");
					m_Grapple.AttachToHardIce();
				}

				m_Grapple.FireGrappleAtValidPosition(contactPoint);

				if (hitDynamic) {
					m_Grapple.AttachToDynamicObject(dynamicObject);
				}
				else {
					// Every non-dynamic hit, ice included, counts as touching snow.
					GlobalEvents.OnActionEvent.Invoke(ActionType.TouchSnow, 1);
				}

				GlobalEvents.OnGrappleConnectedToSomething.Invoke();
			}
			else {
				// The forbid particle shows on every failed tap. The wasted launch only happens
				// when not already attached.
				m_Player.ShowParticleGrappleForbid(touchPos);

				// if the player's tapping when the grapple is not attached, launch the grapple towards the invalid position.
				if (!m_Grapple.m_GrappleAttached) {
					m_Grapple.TryingToLaunchGrappleAtInvalidPositionWhenNotSwinging(touchPos);
				}
			}


		}
		else if (m_AllowManualDisconnectFromRope) {
			// debug to test OnGrappleReturnToPlayer event, by allowing retract back to player
			if (Input.GetMouseButtonUp(1)) {
				m_Grapple.RetractGrappleLineBackToPlayer();	
			}
		}
	}

	/// <summary>
	/// Z is scaled by the curve, so a curve value of 1 keeps the start z and 0 reaches z 0. E.g.
	/// start -4 with curve 0.5 gives -2. A zero duration skips the loop and leaves z unchanged.
	/// </summary>
	private IEnumerator CR_MovePlayerSmoothlyToCorrectZ() {
		float initialZ = m_Player.transform.position.z;
		float newZ = initialZ;
		float fractionOfTime = 0;
		float timeStarted = Time.time;
		float desiredEndTime = Time.time + m_PlayerZTransitionTimeOnStartingClimbing;
		while (Time.time < desiredEndTime) {
			fractionOfTime = (Time.time - timeStarted)/m_PlayerZTransitionTimeOnStartingClimbing;

			newZ = m_PlayerPosZTransitionOnStartingClimbing.Evaluate(fractionOfTime) * initialZ;

			m_Player.transform.position = new Vector3(m_Player.transform.position.x, m_Player.transform.position.y, newZ);
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Retracts from hard ice after m_TimeToStayOnHardSnowSurface seconds unless stopped by a new
	/// attach.
	/// </summary>
	private IEnumerator CR_DisconnectGrappleFromHardSurface() {
		yield return new WaitForSeconds(m_TimeToStayOnHardSnowSurface);

		m_Grapple.RetractGrappleLineBackToPlayer();
	}
}
