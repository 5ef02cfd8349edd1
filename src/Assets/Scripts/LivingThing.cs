/*
 * Provides shared creature behaviour: a state held in m_Behaviour, plus reactions to impacts,
 * being caught, being hit with force and dying. State changes normally go through
 * ChangeBehaviourState, which refuses any state but None once the creature is dead and stamps
 * m_TimeLastChangedState on each real change. Hard impacts against static surfaces can daze,
 * injure or kill. Dazing and the reaction to forced hits run as coroutines that restore normal
 * behaviour after a delay. Kill and Reset stop the daze coroutine and clear its particles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LivingThing : PhysicalDestructible
{
    [SerializeField]
    private float m_DazedTimeAfterImpact = 1.5f;

    [SerializeField]
    private float m_AngularVelocityFromHittingSurfaceHard = 250f;

    [SerializeField]
    private float m_WaitBeforeApplyingSpinOnHardImpact = 0.15f;

    [SerializeField]
    private float m_AngularVelocityFromHittingHazard = 400f;

    [SerializeField]
    private float m_AvalancheDownwardKnockoffForceMag = 3f;

    [SerializeField]
    protected float m_CollisionEnergyMinToCauseInjury = 10f;

    [SerializeField]
    protected float m_CollisionEnergyNeededToDaze = 27f;

    [SerializeField]
    protected float m_CollisionEnergyThatCausesCatToDrop = 20f;

    [SerializeField]
    private ParticleSystem m_ParticlePrefabDazed;
    [SerializeField]
    private Transform m_ParticlesDazedPosition;

    private ParticleSystem m_ParticleSystemDazed;

    /// <summary>
    /// InjuryFromImpact plays this event name; unless a subclass assigns another, this default text
    /// is what reaches the sound manager.
    /// </summary>
    protected string m_SoundNameCollisionImpactGrunt = "living thing class spawned incorrectly";

    /// <summary>
    /// The setter is private, so subclasses change state through ChangeBehaviourState and its dead
    /// check; only ResetState writes the state directly.
    /// </summary>
    public BehaviourState m_Behaviour { get; private set; }
    /// <summary>
    /// Subclasses read this for timing; for example, Goat waits this long plus its minimum gap
    /// before hopping.
    /// </summary>
    public float m_TimeLastChangedState { get; protected set; }

    protected override void Awake()
    {
        base.Awake();
        Util.WarnIfObjectNull(() =>  m_ParticlePrefabDazed);
        Util.WarnIfObjectNull(() =>  m_ParticlesDazedPosition);
        this.m_ParticleSystemDazed = UnityEngine.Object.Instantiate<ParticleSystem>(this.m_ParticlePrefabDazed, this.m_ParticlesDazedPosition, false);
    }

	protected override void ImpactWithSurface (float collisionEnergy, bool collidedWithStaticSurface){
		base.ImpactWithSurface (collisionEnergy, collidedWithStaticSurface);
		// Only static surfaces count, and a dead or feeding creature ignores impacts. With the
		// default thresholds (daze 27, injury 10), energy 30 both dazes and injures, and energy 15
		// only injures. Energy 30 while already dazed kills the creature and then still runs the
		// injury step.
		if (this.m_Behaviour != BehaviourState.Dead && this.m_Behaviour != BehaviourState.Feeding && collidedWithStaticSurface) {
            if (collisionEnergy > m_CollisionEnergyNeededToDaze)
            {
                Debug.Log("Object: " + this.name + " impact with surface with collision energy: " + collisionEnergy + ", which is enough to cause daze : " + m_CollisionEnergyNeededToDaze);
                if (this.m_Behaviour == BehaviourState.Dazed)
                {
                    this.Kill(CauseOfDeath.HitSurfaceHardWhenDazed);
                }
                else
                {
                    this.ImpactWithSurfaceHardEnoughToDaze();
                }
            }
            if (collisionEnergy > this.m_CollisionEnergyMinToCauseInjury)
            {
                this.InjuryFromImpact(collisionEnergy);
            }
        }
	}

	protected virtual void InjuryFromImpact(float collisionEnergy){
        // Above m_CollisionEnergyThatCausesCatToDrop while the creature is being swung, the
        // catching animal is told; this runs even when the sound below is skipped.
        if (collisionEnergy > m_CollisionEnergyThatCausesCatToDrop && m_Behaviour == BehaviourState.CaughtByAnimalAndSwinging){
            m_AnimalThatHasCaughtMe.OnSwingerHittingSurfaceHard();
		}
        // The grunt plays only while the level exists and is in its normal game state.
        if (LevelManager.instance == null || LevelManager.instance.m_GameState != GameState.Normal) return;

        float collisionEnergyFactor = GetCollisionEnergySoundFactor(collisionEnergy);
        FMOD.Studio.EventInstance eventInstanceImpactGrunt = SoundManager.Instance.PlayEvent(m_SoundNameCollisionImpactGrunt, transform, 0);
        SoundManagerParameter velocityParameter = new SoundManagerParameter("velocity", collisionEnergyFactor);
        SoundManager.Instance.UpdateEventParameter(eventInstanceImpactGrunt, velocityParameter);
    }

	protected virtual void ImpactWithSurfaceHardEnoughToDaze(){
		// Stopping first restarts the daze timer rather than running two daze coroutines at once.
		base.StopCoroutine ("CR_MakeDazed");
		base.StartCoroutine ("CR_MakeDazed");
	}

	protected override void ImpactWithEnoughEnergyToDestroy(){
        // Destruction from impact energy goes ahead only while the creature is touching ground;
        // otherwise the call does nothing.
        if (this.m_TouchingGround) {
			base.ImpactWithEnoughEnergyToDestroy ();
		}
	}

	private IEnumerator CR_MakeDazed(){
		this.ChangeBehaviourState(BehaviourState.Dazed);
        this.m_ParticleSystemDazed.Play();

		yield return new WaitForSeconds (this.m_WaitBeforeApplyingSpinOnHardImpact);
		// The spin direction follows horizontal velocity: moving right gives positive spin, and
		// moving left or standing still gives negative spin.
		if (this.m_RigidBody.velocity.x > 0) {
			this.m_RigidBody.angularVelocity =  this.m_AngularVelocityFromHittingSurfaceHard;
		} else {
			this.m_RigidBody.angularVelocity = -this.m_AngularVelocityFromHittingSurfaceHard;
		}
		yield return new WaitForSeconds (this.m_DazedTimeAfterImpact);
        this.StopDazedEffects(true);
        this.ReturnToNormalBehaviour();
	}

    protected virtual void StopDazedEffects(bool fadeAway)
    {
        this.m_ParticleSystemDazed.Stop();
        this.m_ParticleSystemDazed.Clear();
        // Stop and Clear always run; only a full reset rewinds the particle time as well.
        if (!fadeAway)
        {
            this.m_ParticleSystemDazed.time = 0f;
        }
    }

	protected virtual bool ChangeBehaviourState(BehaviourState newState){
		// Once the creature is dead, only None is accepted, so ReturnToNormalBehaviour can still
		// run on it.
		if (this.m_Behaviour == 	BehaviourState.Dead && newState != BehaviourState.None) {
			Debug.Log("Trying to set state to " + newState + " but living thing: " + this.name + ", id: " + this.GetInstanceID() + " is actually dead. Doing nothing");
			return false;
		}
		// Returns true only on a real change, so setting the same state again does not restart the
		// state timer.
		if (newState != this.m_Behaviour) {
			this.m_Behaviour = newState;
			this.m_TimeLastChangedState = Time.time;
			return true;
		} else {
			return false;
		}
	}

	public override void CaughtByAnimal(Animal animal){
		base.CaughtByAnimal (animal);
		this.ChangeBehaviourState(BehaviourState.CaughtByAnimal);
	}

	public override void ReleasedByAnimal(){
		base.ReleasedByAnimal ();
		this.ReturnToNormalBehaviour ();
	}

	/// <summary>
	/// Mirrors the whole object by negating its x scale; two calls restore the original facing.
	/// </summary>
	protected void SwapDirection(){
		this.transform.localScale = new Vector3(-this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z);
	}

	public override void Kill(CauseOfDeath causeOfDeath){
		base.Kill (causeOfDeath);

		// Stopping the daze coroutine keeps its delayed ReturnToNormalBehaviour from switching a
		// dead creature to None, and the particles are reset at once.
		base.StopCoroutine ("CR_MakeDazed");
        this.StopDazedEffects(false);
        this.ChangeBehaviourState(BehaviourState.Dead);
		switch (causeOfDeath) {
		case CauseOfDeath.HitSurfaceHard:
			this.m_RigidBody.velocity = new Vector3 (0,0);
			this.m_RigidBody.angularVelocity = 0;
			break;
		case CauseOfDeath.HitSurfaceHardWhenDazed:
			break;
		case CauseOfDeath.DeathZone:
			// Keeps the current spin direction but sets a fixed speed; zero spin counts as
			// negative. HitHardByObject, Exploded and ExceededMaxTemperature use the same rule.
			if (this.m_RigidBody.angularVelocity > 0) {
				this.m_RigidBody.angularVelocity = this.m_AngularVelocityFromHittingHazard;
			} else {
				this.m_RigidBody.angularVelocity = -this.m_AngularVelocityFromHittingHazard;
			}
			break;
		case CauseOfDeath.Crushed:
			break;
		case CauseOfDeath.HitHardByObject:
			if (this.m_RigidBody.angularVelocity > 0) {
				this.m_RigidBody.angularVelocity = this.m_AngularVelocityFromHittingHazard;
			} else {
				this.m_RigidBody.angularVelocity = -this.m_AngularVelocityFromHittingHazard;
			}
			break;
		case CauseOfDeath.Avalanche:
			// Applies an impulse of mass times gravity times the factor: mass 2, gravity (0,
			// -9.81) and factor 3 give (0, -58.86).
			this.m_RigidBody.AddForce(this.m_RigidBody.mass * Physics2D.gravity * this.m_AvalancheDownwardKnockoffForceMag, ForceMode2D.Impulse);
			break;
        case CauseOfDeath.Exploded:
            if (this.m_RigidBody.angularVelocity > 0)
            {
                this.m_RigidBody.angularVelocity = this.m_AngularVelocityFromHittingHazard;
            }
            else
            {
                this.m_RigidBody.angularVelocity = -this.m_AngularVelocityFromHittingHazard;
            }
            break;
        case CauseOfDeath.SelfExploded:
            break;
        case CauseOfDeath.ExceededMaxTemperature:
            if (this.m_RigidBody.angularVelocity > 0)
            {
                this.m_RigidBody.angularVelocity = this.m_AngularVelocityFromHittingHazard;
            }
            else
            {
                this.m_RigidBody.angularVelocity = -this.m_AngularVelocityFromHittingHazard;
            }
            break;
        default:
			break;
		}
	}

	/// <summary>
	/// None is the hand-off to normal behaviour and is the one state accepted after death.
	/// </summary>
	protected virtual void ReturnToNormalBehaviour(){
		this.ChangeBehaviourState(BehaviourState.None);
	}

	protected virtual void ResetState(){
		// Writing the state directly skips the dead check, so a dead creature is revived. Because
		// the state is then Idle, the move to None counts as a change and restamps the time.
		this.m_Behaviour = BehaviourState.Idle;
		this.ReturnToNormalBehaviour ();
	}

	protected virtual void UpdateToMostAppropriateNormalState(){
		this.ChangeBehaviourState(BehaviourState.Idle);
	}

	//OVERWRITES

	public override void ApplyImpulseForce (Vector2 sourcePosition, float impulseForce, float angularVelocityToApply)
	{
		base.ApplyImpulseForce (sourcePosition, impulseForce, angularVelocityToApply);
		base.StartCoroutine ("CR_ReactionToHitWithForce");

	}
	private IEnumerator CR_ReactionToHitWithForce(){
		// A swinging creature tells its catcher before its state is replaced.
		if (this.m_Behaviour == BehaviourState.CaughtByAnimalAndSwinging) {
			this.m_AnimalThatHasCaughtMe.OnSwingerHittingSurfaceHard();
		}
		this.ChangeBehaviourState(BehaviourState.FlyingFromImpact);
		yield return new WaitForSeconds (1f);
		// Returns to normal only if nothing else changed the state during that second.
		if (this.m_Behaviour == BehaviourState.FlyingFromImpact) {
			this.ReturnToNormalBehaviour();
		}
	}

	public override void Deactivate(){
		base.Deactivate ();
		this.ChangeBehaviourState (BehaviourState.Deactivated);
	}

	protected override void Reset(){
		base.Reset ();
		// Any pending daze is cancelled and its particles are fully reset before the state is
		// reset.
		base.StopCoroutine ("CR_MakeDazed");
        this.StopDazedEffects(false);
		this.ResetState ();
	}
}
