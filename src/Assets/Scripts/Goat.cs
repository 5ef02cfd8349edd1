/*
 * Runs a goat that stands idle, hops from side to side at random intervals and kicks objects that
 * enter its attack trigger. Idle updates schedule hops through m_TimeToNextPlayIdleInteruption,
 * and the static collapser event pushes that time later. The hop and the kick run as coroutines
 * that set a behaviour state, wait, and then act only if that state is still current, so a change
 * such as being dazed or killed cancels the rest. The attack zone is disabled while a kick plays
 * and is re-enabled afterwards unless the goat died. Kicks, goats being kicked and crush deaths
 * are reported to the mission manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Goat : Animal
{
    [SerializeField]
    private ParticleSystem m_Prefab_ParticleSystemKickImpact;

    [SerializeField]
    private float m_DelayBeforeKickHasImpact = 0.02f;

    [SerializeField]
    private float m_TimeToPlayReactionFor = 1.0f;

    /// <summary>
    /// Absolute game time, compared with Time.time, before which no idle hop can start.
    /// </summary>
    private float m_TimeToNextPlayIdleInteruption = 1.0f;

    [SerializeField]
    private float m_TimeBetweenMovementsMin = 2.0f;

    [SerializeField]
    private float m_TimeBetweenMovementsMax = 4.0f;


    [SerializeField]
    private float m_HopStrength = 300f;

    [SerializeField]
    private float m_HopVelocityFactorXMin = 0.1f;

    [SerializeField]
    private float m_HopVelocityFactorXMax = 0.2f;

    [SerializeField]
    private float m_ForceToKickAt = 20f;

    [SerializeField]
    private float m_AngularVelocityToApplyOnKick = 400f;

    /// <summary>
    /// Flipped on every hop, so hops alternate direction; false means the next hop goes toward
    /// positive x.
    /// </summary>
    private bool m_FacingRight = false;

    private float m_HopAnimDuration;

    [SerializeField]
    private float m_TimeToAvoidHoppingAfterCollapserTriggered = 5f;

    private ParticleSystem m_ParticlesKickImpact;

    protected override void Awake()
    {
        base.Awake();

        Util.WarnIfObjectNull(() => this.m_Prefab_ParticleSystemKickImpact);

        // The kick particles are parented to the rigidbody's transform with local coordinates
        // kept, so they follow the goat; the kick coroutine moves them to the contact point before
        // playing.
        this.m_ParticlesKickImpact = UnityEngine.Object.Instantiate<ParticleSystem>(this.m_Prefab_ParticleSystemKickImpact, this.m_RigidBody.transform, false);
        // CR_Hop uses this length to know when the hop animation has finished.
        this.m_HopAnimDuration = Util.GetAnimationClipLength(this.m_Animator, "GoatAmature|Hop");
    }

    protected override void Start(){
 	    base.Start();
        // OnCollapserTriggered is reached through the type name, so it is a static event;
        // OnDestroy removes the handler so a destroyed goat is not called.
        Collapser.OnCollapserTriggered += HandleEventCollapserTriggered;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Collapser.OnCollapserTriggered -= HandleEventCollapserTriggered;
    }

	protected override void ImpactWithSurface(float collisionEnergyFactor, bool collidedWithStaticSurface){
        base.ImpactWithSurface(collisionEnergyFactor, collidedWithStaticSurface);
        if (m_ShowDebugInfoForThisAnimal)
        {
            UnityEngine.Debug.Log(this.name + ": collisionEnergyFactor: " + collisionEnergyFactor);
        }
	}

	//COLLISIONS

	void OnTriggerEnter2D(Collider2D other){
		// The double negative means that the goat may kick only while it is Idle, Airborne,
		// Falling or Hopping.
		if ((this.m_Behaviour != BehaviourState.Idle && this.m_Behaviour != BehaviourState.Airborne && 
			this.m_Behaviour != BehaviourState.Falling && this.m_Behaviour != BehaviourState.Hopping) == false) {

            switch (other.name)
            {
                case "Collision_Main":
                case "Collision_Dead":
                    PhysicalObject objectInAttackZone = other.transform.parent.GetComponent<PhysicalObject>();
                    if (objectInAttackZone != null && !objectInAttackZone.m_CaughtByAnimal)
                    {
                        if (objectInAttackZone.tag == "Player")
                        {
                            // If player has anti animal balloon, do not kick them
                            if (P_GadgetManager.AntiAnimal(this)) return;
                        }
                        // An object whose parent carries a Collapser is never kicked.
                        Collapser collapserHead = other.transform.parent.GetComponent<Collapser>();
                        if (collapserHead == null)
                        {
                            Kick(objectInAttackZone);
                        }
                    }
                    break;
            }
        } else {
			// Turning the trigger off and on makes objects that still overlap it count as new
			// entries. Something that entered while the goat was busy is then checked again,
			// instead of being ignored until it leaves and comes back.
			this.m_AttackZoneTriggerCollider.enabled = false;
			this.m_AttackZoneTriggerCollider.enabled = true;
		}
	}

    private void Kick(PhysicalObject objectKicked)
    {
        // Any current voice event stops before the kick sound, and the kick coroutine later starts
        // the angry voice in its place.
        SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice, false);
        SoundManager.Instance.PlayOneShotSound("event:/FX/Goat/Kick", transform);

        if (objectKicked.tag == "Player")
            P_MissionManager.OnEventKickedByGoat();
        else if (objectKicked.GetComponent<Goat>() != null)
            P_MissionManager.OnEventGoatBeenKicked();

        StartCoroutine("CR_KickAndReturnToNormalState", objectKicked);
    }

	protected override void UpdateIdleBehaviour(){
        base.UpdateIdleBehaviour();
		// Both conditions must hold: at least m_TimeBetweenMovementsMin seconds since the last
		// state change, and the scheduled time has passed. With min 2 and max 4, a hop at t=10
		// sets the next possible hop to somewhere between t=12 and t=14.
		if (Time.time > this.m_TimeLastChangedState + this.m_TimeBetweenMovementsMin && 
			Time.time > this.m_TimeToNextPlayIdleInteruption) {
			StartCoroutine("CR_Hop");
			this.m_TimeToNextPlayIdleInteruption = Time.time + Util.Random(this.m_TimeBetweenMovementsMin, this.m_TimeBetweenMovementsMax);
		}
	}

	private IEnumerator CR_Hop(){
		this.ChangeBehaviourState(BehaviourState.Hopping);
		float timeBeforeLiftOff = 0.48f; //based on animation time to play before lift off
		yield return new WaitForSeconds(timeBeforeLiftOff);
		// If anything changed the state during the wind-up, the hop is dropped with no force
		// applied and no change of direction.
		if (this.m_Behaviour == BehaviourState.Hopping) {
			float hopDirectionX;
			hopDirectionX = Util.Random(this.m_HopVelocityFactorXMin, this.m_HopVelocityFactorXMax);
			if (this.m_FacingRight) {
				this.SwapDirection ();
				hopDirectionX = -hopDirectionX;
				this.m_FacingRight = false;
			} else {
				this.SwapDirection ();
				this.m_FacingRight = true;
			}
			Vector3 hopVelocity;
			// With strength 300 and a factor of 0.15, the impulse is (45, 300) or (-45, 300); the
			// vertical part is always the full strength.
			hopVelocity = (this.m_HopStrength * new Vector3 (hopDirectionX, 1f, 0f));
			this.m_RigidBody.AddForce ((Vector2)hopVelocity, ForceMode2D.Impulse);
			// Waits out the rest of the hop clip, so the whole hop lasts m_HopAnimDuration.
			yield return new WaitForSeconds (this.m_HopAnimDuration - timeBeforeLiftOff);
			if (this.m_Behaviour == BehaviourState.Hopping) {
				UpdateToMostAppropriateNormalState ();
			}
		}
	}

	private IEnumerator CR_KickAndReturnToNormalState(PhysicalObject objectKicked){
		this.ChangeBehaviourState(BehaviourState.Attacking);
		this.m_AttackZoneTriggerCollider.enabled = false;
		// Puts the impact particles halfway between the goat's body and the kicked object.
		this.m_ParticlesKickImpact.transform.position = ((objectKicked.transform.position - this.m_RigidBody.transform.position) * 0.5f) + this.m_RigidBody.transform.position;
		this.m_ParticlesKickImpact.Play ();
		yield return new WaitForSeconds (this.m_DelayBeforeKickHasImpact);

		// The impulse lands only if nothing else changed the state during the short delay.
		if (this.m_Behaviour == BehaviourState.Attacking) {

			objectKicked.ApplyImpulseForce (this.m_RigidBody.position, this.m_ForceToKickAt, this.m_AngularVelocityToApplyOnKick);
			yield return new WaitForSeconds (0.2f);
			SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice, false);
			m_SoundEventAnimalVoice = SoundManager.Instance.PlayEvent("event:/FX/Goat/Angry", transform, 0);
			yield return new WaitForSeconds (this.m_TimeToPlayReactionFor);
		}
		// Checked again because the waits above give other code time to change the state; a newer
		// state is left alone.
		if (this.m_Behaviour == BehaviourState.Attacking) {
			this.ReturnToNormalBehaviour ();
		}
		// A dead goat keeps its attack zone disabled.
		if (this.m_Behaviour != BehaviourState.Dead) {
			this.m_AttackZoneTriggerCollider.enabled = true;
		}

	}

	public override void Kill(CauseOfDeath causeOfDeath){
		base.Kill (causeOfDeath);
		switch (causeOfDeath) {
            case CauseOfDeath.Crushed:
            case CauseOfDeath.HitHardByObject:
                P_MissionManager.OnEventGoatKilledByCrush();
                break;
		}
	}

	protected override void Reset(){
		base.Reset ();
		this.m_ParticlesKickImpact.Stop ();
		this.m_ParticlesKickImpact.Clear ();
		this.m_ParticlesKickImpact.time = 0f;
	}

	private void HandleEventCollapserTriggered(){
		// Adds to the stored time, not to now. If the next hop was due at t=12 and the collapser
		// fires at t=11, the hop moves to t=17. If the due time has already passed, the goat gets
		// less than the full 5 seconds of delay.
		this.m_TimeToNextPlayIdleInteruption += m_TimeToAvoidHoppingAfterCollapserTriggered;
	}
}
