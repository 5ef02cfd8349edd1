/*
 * Runs an animal's behaviour state machine on top of LivingThing. Each Update, while the animal is
 * in a passive state (None, Idle, Sliding, Airborne or Falling), it re-picks the state from ground
 * contact, motion and tilt, and then runs the idle-sound timer if the result is Idle.
 * ChangeBehaviourState wraps the base transition. Only when the base accepts a change does it
 * cross-fade the matching Animator state, and for some states it swaps the sound held in
 * m_SoundEventAnimalVoice. Every voice sound stops the instance held in that field before storing
 * the new one. A tilted, motionless animal is hopped and rotated upright by a coroutine, which
 * then hands control back to the state selection.
 */
using System.Linq.Expressions;
using UnityEngine;
using System.Collections;

public class Animal : LivingThing {

     // Sound
    protected FMOD.Studio.EventInstance m_SoundEventAnimalVoice;

    /// <summary>
    /// Default voice event paths played by the handlers below; they are protected fields, so
    /// derived classes can assign other paths.
    /// </summary>
    protected string m_SoundEventNameIdle = "event:/FX/Goat/Idle";
    protected string m_SoundEventNameDazed = "event:/FX/Goat/Dazed";
    protected string m_SoundEventNameFalling = "event:/FX/Goat/Falls";
    protected string m_SoundEventNameDies = "event:/FX/Goat/Dies";
    protected string m_SoundEventNameGrappled = "event:/FX/Goat/Grappled";
    protected string m_SoundEventNameBurnt = "event:/FX/Goat/Burnt";
    protected string m_SoundEventNameKicked = "event:/FX/Goat/Kicked";
    protected string m_SoundEventNameGetBackUp = "event:/FX/Goat/GetBackUpright";
    protected string m_SoundEventNameFallsOutLevel = "event:/FX/Goat/FallOutLevel";

	[SerializeField]
	float m_DelayBeforeGettingBackUpright = 1f;
	[SerializeField]
	float m_HopImpulseForceToGetBackOnFeet = 500f;
	[SerializeField]
	float m_RotationSpeedOnGettingBackUp = 1f;
	/// <summary>
	/// Compared with the dot product of the body's up and world up, which is the cosine of the
	/// tilt: 0.8 means a tilt up to about 37 degrees counts as upright.
	/// </summary>
	[SerializeField]
	float m_FractionOfUpNeededToBeUpright = 0.8f;

	/// <summary>
	/// Absolute Time.time of the next idle roll. It starts at 0, so the first Idle update rolls at
	/// once.
	/// </summary>
	float m_TimeToNextPlayIdle;
	[SerializeField]
	float m_MinTimeBetweenIdleSound = 4.5f;
	[SerializeField]
	float m_MaxTimeBetweenIdleSound = 8f;

	/// <summary>
	/// Idle sounds stay silent until AllowAnimalToMakeIdleSounds(true) is called; the idle timer
	/// still advances meanwhile.
	/// </summary>
	bool m_AllowedToMakeIdleSounds = false;
    

	[SerializeField]
	float m_SpeedInAirAtWhichConsideredFalling = 15f;

	[HideInInspector]
	public bool m_ShowDebugInfoForThisAnimal = false;


	[SerializeField]
	protected Animator m_Animator;

	[SerializeField]
	protected Collider2D m_AttackZoneTriggerCollider;

	protected override void Awake() {
		base.Awake ();

		Util.WarnIfObjectNull(() => m_Animator);
		
        // Replaces the inherited collision grunt event path with the kicked sound, after
        // base.Awake has run.
        m_SoundNameCollisionImpactGrunt = "event:/FX/Goat/Kicked";
	}
	
	protected override void Update() {
		base.Update ();


		if (m_ShowDebugInfoForThisAnimal)
		{
			DebugHud.AddDebugTextLineUpdate(name + ": behaviour is: " + m_Behaviour);
		}

		if (m_ShowDebugInfoForThisAnimal)
		{
			DebugHud.AddDebugTextLineUpdate("m_TouchingGround: " + m_TouchingGround);
		}

        // Only these passive states are re-evaluated here; states such as Hopping, Attacking,
        // Dazed or GettingBackUp are not changed by Update.
        switch (m_Behaviour)
        {
            case BehaviourState.None:
            case BehaviourState.Idle:
            case BehaviourState.Sliding:
            case BehaviourState.Airborne:
            case BehaviourState.Falling:
                UpdateToMostAppropriateNormalState();
                break;
        }

		// Reads m_Behaviour again after the first switch may have changed it, so an animal that
		// just became Idle runs its idle check in the same frame.
		switch (m_Behaviour) {
        case BehaviourState.Idle:
            UpdateIdleBehaviour ();
            break;
		case BehaviourState.Sliding:
			break;
		case BehaviourState.Airborne:
			break;
		case BehaviourState.Falling:
			break;
		}
	}


    protected override bool ChangeBehaviourState(BehaviourState newState)
    {
        // Store last state to avoid fast animation transition during fly and get up animations
        BehaviourState lastState = m_Behaviour;

        // Animation and sound side effects run only when the base accepts the change; a rejected
        // change returns false and plays nothing.
        if (base.ChangeBehaviourState(newState))
        {
            switch (newState)
            {
                case BehaviourState.None:
                case BehaviourState.Idle:
                    m_Animator.CrossFade("Idle", 0.3f);
                    break;
                case BehaviourState.Sliding:
                    m_Animator.CrossFade("Sliding", 0.3f);
                    break;
                case BehaviourState.Airborne:
                    // If we are inititing an airborne state due to getting back up, then we will let the swap occur to air bourne instantly
                    if (lastState != BehaviourState.GettingBackUp)
                    {
                        m_Animator.CrossFade("Airborne", 0.2f);
                    }
                    break;
                case BehaviourState.Hopping:
                    m_Animator.CrossFade("Hop", 0.15f);
                    break;
                case BehaviourState.GettingBackUp:
                    break;
                case BehaviourState.Falling:
                    // Stops the current voice before storing the falling sound, so the field
                    // always holds the latest instance.
                    SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice);
                    m_SoundEventAnimalVoice = SoundManager.Instance.PlayEvent(m_SoundEventNameFalling, transform); // sound


                    m_Animator.CrossFade("Falling", 0.15f);
                    break;
                case BehaviourState.Attacking:
                    // Play starts the Attack clip immediately, with no cross-fade.
                    m_Animator.Play("Attack");
                    break;
                case BehaviourState.DealingWithCapturedPrey:
                    m_Animator.CrossFade("DealWithCapturedPrey", 0.25f);
                    break;
                case BehaviourState.HangingOntoSwinger:
                    m_Animator.CrossFade("HangingOntoSwinger", 0.2f);
                    break;
                case BehaviourState.Dazed:

                    SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice);
                    m_SoundEventAnimalVoice = SoundManager.Instance.PlayEvent(m_SoundEventNameDazed, transform); // sound

                    m_Animator.CrossFade("Dazed", 0.1f);
                    break;
                case BehaviourState.FlyingFromImpact:

                    SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice);
                    m_SoundEventAnimalVoice = SoundManager.Instance.PlayEvent(m_SoundEventNameKicked, transform); // sound


                    // The impact flight reuses the Falling clip with a very short 0.05 second
                    // fade.
                    m_Animator.CrossFade("Falling", 0.05f);
                    break;
                case BehaviourState.Dead:
                    m_Animator.Play("Killed");
                    break;

			}
			
			return true;
		}

		return false;
	}

	

	public override void GrappleConnected (GrappleScript grapple)
	{
		base.GrappleConnected (grapple);



        // The base grapple handling runs even for a dead animal; only the grappled voice is
        // skipped.
        if (m_Behaviour != BehaviourState.Dead)
        {
            SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice);
            m_SoundEventAnimalVoice = SoundManager.Instance.PlayEvent(m_SoundEventNameGrappled, transform); // sound
        }
	}



    // HOT AREAS
    public override void OnHotAreaEntered(float heatTransferRate, LavaPatch lavaPatch)
    {
        base.OnHotAreaEntered(heatTransferRate, lavaPatch);

        SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice);
        // Each entry into a hot area restarts the burnt voice, replacing whatever was playing.
        m_SoundEventAnimalVoice = SoundManager.Instance.PlayEvent(m_SoundEventNameBurnt, transform); // sound
    }

    public override void OnHotAreaLeft(LavaPatch lavaPatch)
    {
        base.OnHotAreaLeft(lavaPatch);

        SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice, true);
    }





    /// <summary>
    /// Checks in order: alive, then airborne motion, then ground motion, then tilt. For example, an
    /// airborne animal moving at speed 10 (100, below 225) becomes Airborne. A still animal tilted
    /// 60 degrees (dot 0.5, below 0.8) starts getting back up. Otherwise it is Idle. A dead animal
    /// is set to Dead.
    /// </summary>
    protected override void UpdateToMostAppropriateNormalState()
    {
        if (m_Alive)
        {
            if (!m_TouchingGround && IsCurrentlyInMotion())
            {
                if (m_RigidBody.velocity.sqrMagnitude > m_SpeedInAirAtWhichConsideredFalling * m_SpeedInAirAtWhichConsideredFalling)
                {
                    ChangeBehaviourState(BehaviourState.Falling);
                }
                else
                {
                    ChangeBehaviourState(BehaviourState.Airborne);
                }
            }
            else if (IsCurrentlyInMotion())
            {
                ChangeBehaviourState(BehaviourState.Sliding);
            }
            else if (Vector3.Dot(m_RigidBody.transform.up, Vector3.up) < m_FractionOfUpNeededToBeUpright)
            {
                // The coroutine switches to GettingBackUp before its first yield, which is outside
                // the states Update re-evaluates. This stops the coroutine from being started
                // again on later frames, as long as the base accepts that change.
                StartCoroutine("CR_GetBackUpright");
            }
            else
            {
                ChangeBehaviourState(BehaviourState.Idle);
            }
        }
        else
        {
            ChangeBehaviourState(BehaviourState.Dead);
        }
    }

    public void AllowAnimalToMakeIdleSounds(bool allow)
    {
        m_AllowedToMakeIdleSounds = allow;
    }

    // Function tests if we have idled for a certain amount of time then plays a sound. Called in update
    protected virtual void UpdateIdleBehaviour()
    {
        // The next time is rescheduled whether or not sounds are allowed, so a change in
        // permission takes effect only at the next scheduled roll.
        if (Time.time > m_TimeToNextPlayIdle)
        {
            // Schedules the next roll a random 4.5 to 8 seconds ahead with the default limits.
            m_TimeToNextPlayIdle = Time.time + Util.Random(m_MinTimeBetweenIdleSound, m_MaxTimeBetweenIdleSound);
            
            if (m_AllowedToMakeIdleSounds)
            {
                SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice);
                m_SoundEventAnimalVoice = SoundManager.Instance.PlayEvent(m_SoundEventNameIdle, transform); // sound
            }

            
        }
    }
    
    /// <summary>
    /// Waits, plays the get-up voice, clears the Y rotation, then each frame hops if still and
    /// slerps the body towards facing world forward, until it is upright or the state changes.
    /// </summary>
    protected IEnumerator CR_GetBackUpright()
    {
        // Starts at 0, so the first still iteration can hop straight away.
        float timeNextAllowedToJump = 0;
        
        bool gotBackUpSuccessfully = false;
        
        // Entering GettingBackUp removes the animal from Update's re-evaluation while the
        // coroutine owns it.
        ChangeBehaviourState(BehaviourState.GettingBackUp);

        yield return new WaitForSeconds (m_DelayBeforeGettingBackUpright);


        SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice);
        m_SoundEventAnimalVoice = SoundManager.Instance.PlayEvent(m_SoundEventNameGetBackUp, transform); // sound
        
        
        Vector3 rotationReset = transform.localRotation.eulerAngles;
        // Keeps the X and Z euler angles and zeroes only Y before the rotation loop.
        rotationReset.y = 0;
        transform.localRotation = Quaternion.Euler (rotationReset);
        
        
        while (!gotBackUpSuccessfully)
        {
            
            // Any state change made elsewhere, such as death, ends the loop without re-running the
            // state selection.
            if (m_Behaviour != BehaviourState.GettingBackUp)
            {
                break;
            }
            
            //If the object is now up then break
            if (Vector3.Dot(m_RigidBody.transform.up, Vector3.up) > m_FractionOfUpNeededToBeUpright)
            {
                gotBackUpSuccessfully = true;
                break;
            }
            
            
            
            // If the object is down but not moving apply a force to get the object to stand back up
            if (!IsCurrentlyInMotion() && Time.time > timeNextAllowedToJump)
            {
                // The Vector3 force converts to Vector2, dropping Z.
                Vector2 appliedForce = Vector3.up * m_HopImpulseForceToGetBackOnFeet;
                m_RigidBody.AddForce(appliedForce, ForceMode2D.Impulse);
                // Limits hops to at most one per second.
                timeNextAllowedToJump = Time.time + 1f;
                
                m_Animator.Play("GetBackUpright");
            }
            
            
            if (m_ShowDebugInfoForThisAnimal)
            {
                DebugHud.AddDebugTextLineUpdate(name + ": current rotation: " + transform.rotation);
            }
            
            Quaternion targetRotation = Quaternion.FromToRotation(m_RigidBody.transform.forward, Vector3.forward);
            // Slerps by deltaTime times speed each frame. At 60 fps and speed 1, this covers about
            // 1/60 of the remaining angle per frame, so the rotation eases in.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * m_RotationSpeedOnGettingBackUp);
            
            
            if (m_ShowDebugInfoForThisAnimal)
            {
                DebugHud.AddDebugTextLineUpdate(name + ": targetRotation: " + targetRotation);
            }
            
            if (m_ShowDebugInfoForThisAnimal)
            {
                DebugHud.AddDebugTextLineUpdate(name + ": m_RigidBody.transform.forward: " + m_RigidBody.transform.forward);
            }
            
            if (m_ShowDebugInfoForThisAnimal)
            {
                DebugHud.AddDebugTextLineUpdate(name + ": Vector3.forward: " + Vector3.forward);
            }
            
            if (m_ShowDebugInfoForThisAnimal)
            {
                DebugHud.AddDebugTextLineUpdate("m_RotationSpeedOnGettingBackUp: " + m_RotationSpeedOnGettingBackUp);
            }
            
            
            // One loop pass per frame.
            yield return new WaitForEndOfFrame();
        }
        
        
        // Only a successful recovery re-selects a normal state; an aborted one leaves whatever
        // state interrupted it.
        if (gotBackUpSuccessfully)
        {
            UpdateToMostAppropriateNormalState();
        }
        
    }

	public override void ApplyImpulseForce(Vector2 sourcePosition, float impulseForce, float angularVelocityToApply) {
		base.ApplyImpulseForce (sourcePosition, impulseForce, angularVelocityToApply);
	}

	protected override void OnHitByAvalanche(GameObject avalancheParticle) {
		base.OnHitByAvalanche (avalancheParticle);

		// An avalanche kills only an animal that is neither Dead nor None.
		if (m_Behaviour != BehaviourState.Dead && m_Behaviour != BehaviourState.None)
		{
			Kill (CauseOfDeath.Avalanche);
		}

	}

	public override void CaughtByAnimal (Animal animal)
	{
		base.CaughtByAnimal (animal);
		// Physics simulation is off while the animal is held by a captor; ReleasedByAnimal turns
		// it back on.
		m_RigidBody.simulated = false;
	}

	public override void ReleasedByAnimal()
	{
		base.ReleasedByAnimal ();
		m_RigidBody.simulated = true;
    }

    /// <summary>
    /// These hooks are empty here; derived animals override them.
    /// </summary>
    public virtual void OnPreyConnectingGrappleWhilstCaptured()
    {
    }

    public virtual void OnPreyBeingStolenByOtherAnimal(Animal stealer)
    {
    }

    public virtual void OnSwingerBeingStolenByOtherAnimal(Animal stealer)
    {
    }

    public virtual void OnSwingerHittingSurfaceHard()
    {
    }


    public override void Kill(CauseOfDeath causeOfDeath)
    {
        base.Kill(causeOfDeath);

        SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice);

        // Falling out of the level gets its own sound and a log line; every other cause plays the
        // death voice.
        if (causeOfDeath == CauseOfDeath.ExittedLevel)
        {
            m_SoundEventAnimalVoice = SoundManager.Instance.PlayEvent(m_SoundEventNameFallsOutLevel, transform); // sound
            Debug.Log("falling out level, playing: " + m_SoundEventNameFallsOutLevel);
        }
        else
        {
            m_SoundEventAnimalVoice = SoundManager.Instance.PlayEvent(m_SoundEventNameDies, transform); // sound
        }

		// The attack trigger stays off while dead; Reset enables it again.
		m_AttackZoneTriggerCollider.enabled = false;
    }


	protected override void Reset() {
		base.Reset ();

		//Enable attack zone
		m_AttackZoneTriggerCollider.enabled = true;
	}
}
