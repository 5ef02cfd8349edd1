using UnityEngine;
using System.Collections;
using Relief.Collections.DictionaryExtensions;
using DG.Tweening;
using Relief;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using SlungLibrary.PubSub;

public class MountainCat : Animal
{
    // Variables - Private

    private Transform m_PreysOriginalParentTransform;

    // Properties

    public PhysicalObject m_CapturedPrey { get; protected set; }

    private float m_TimeStartedPouncing;

    private int m_CollisionOriginalLayer;

    private bool m_StartedKillWarningAnim;

    // Inspector Fields

    [SerializeField]
    protected Collider2D m_CatchTargetTriggerCollider;

    [SerializeField]
    protected GameObject m_PreyAttachPosPlayer;

    [SerializeField]
    protected GameObject m_PreyAttachPosNonPlayerObjects;

    // Configurables
    //_____________________________

    // Main Src
    [SerializeField]
    private float m_MaxLengthOfPounceBeforeFall = 2f;

    [SerializeField]
    private float m_TimeToDealWithCapturedPrey = 1.5f;

    [SerializeField]
    private float m_DelayBeforePounceStarts = 0.02f;

    [SerializeField]
    private float m_DelayBeforeCaughtPreyChecksGroundContact = 0.2f;

    [SerializeField]
    private float m_DelayBeforePounceChecksForHittingSurface = 0.2f;

    [SerializeField]
    private float m_DelayOnReturnToHuntingAfterLosingPrey = 2f;

    [SerializeField]
    private float m_DelayOnReleasingPreyAfterReceivingImpulse = 0.6f;

    [SerializeField]
    private float m_DelayOnReleasingPreyDuringLongPounce = 0.2f;

    [SerializeField]
    private float m_DelayOnReleasingPreyAfterDying = 0.3f;

    [SerializeField]
    private float m_MaxTimeHangOntoSwingerBeforeKill = 12.0f;

    [SerializeField]
    private float m_MaxTimeHangOntoSwingerBeforeStartKillWarningAnim = 9.2f;

    [SerializeField]
    private float m_ForceToSpitOutPreyAt = 250f;

    [SerializeField]
    private float m_AngularVelocityForSpittingOutPrey = 300f;

    [SerializeField]
    private float m_TorqueOnPouncing = 20f;

    [SerializeField]
    private float m_TorqueOnFallingFromPouncing = 100f;

    [SerializeField]
    private float m_MinimumYVelocityCanPounceAt = 0.02f;

    // Jump Main

    [SerializeField]
    private float m_FractionOfTargetVelocityToUseForPrediction = 0.4f;

    [SerializeField]
    private float m_PounceStrengthMax = 600f;

    [SerializeField]
    private float m_DistToTargetWherePounceStrengthIsMax = 4f;

    [SerializeField]
    private AnimationCurve m_PounceStrengthOverDistance;

    [SerializeField]
    private AnimationCurve m_MassOverTimeWhilstHangingOntoSwinger;

    [SerializeField]
    private float m_SpeedLossRequiredToShakeOffCat = 13f;

    // Unity Methods

    protected override void Awake()
    {
        base.Awake();

        Util.WarnIfObjectNull(() => m_CatchTargetTriggerCollider);

        Util.WarnIfObjectNull(() => m_PreyAttachPosPlayer);

        Util.WarnIfObjectNull(() => m_PreyAttachPosNonPlayerObjects);

        // Cached before any coroutine switches the collider to the grapple-ignored layer. Capture
        // and hanging restore it from here.
        m_CollisionOriginalLayer = m_ColliderMain.gameObject.layer;

        m_SoundEventNameIdle = "event:/FX/Cat/Idle";

        m_SoundEventNameDazed = "event:/FX/Cat/Dazed";

        m_SoundEventNameFalling = "event:/FX/Cat/Falls";

        m_SoundEventNameDies = "event:/FX/Cat/Dies";

        m_SoundEventNameGrappled = "event:/FX/Cat/Grappled";

        m_SoundEventNameBurnt = "event:/FX/Cat/Burnt";

        m_SoundEventNameKicked = "event:/FX/Cat/Kicked";

        m_SoundEventNameGetBackUp = "event:/FX/Cat/GetBackUpright";

        m_SoundEventNameFallsOutLevel = "event:/FX/Cat/FallOutLevel";

        m_SoundNameCollisionImpactGrunt = "event:/FX/Cat/Kicked";
    }

    /// <summary>
    /// Only colliders named "Collision_Main" or "Collision_Dead" count, and the target is their
    /// parent object. In Idle an entry starts a pounce, in Attacking it captures, and in any other
    /// state it only re-arms the attack zone trigger.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        bool reenableDetectionTrigger = false;
        switch (m_Behaviour)
        {
            case BehaviourState.Idle:
                switch (other.name)
                {
                    case "Collision_Main":
                    case "Collision_Dead":
                        PhysicalObject target = GetTargetIfValid(other.transform.parent.gameObject);

                        //check that cat isnt pouncing through world geometry before deciding to pounce at target
                        if (target != null)
                        {
                            // fire raycast to see if target is visible
                            Vector2 DirToTarget = target.m_RigidBody.position - (Vector2)m_PreyAttachPosNonPlayerObjects.transform.position;
                            float DistanceToTarget = Vector2.Distance(target.m_RigidBody.position, (Vector2)m_PreyAttachPosNonPlayerObjects.transform.position);
                            // The ray starts at the non-player attach point and skips the layers
                            // in the cat attack ignore mask. It is limited to the distance to the
                            // target, so a wall behind the target does not count.
                            RaycastHit2D hit = Physics2D.Raycast(m_PreyAttachPosNonPlayerObjects.transform.position, DirToTarget, DistanceToTarget, ~LevelManager.instance.m_LayersToIgnoreFromCatAttackRaycast);

                            // if we hit something that is not the physical object we activated the cat trigger collider on, then we cant see the target
                            bool invisible = false;
                            // A hit on the collider that entered the trigger means the target is
                            // in view. No hit at all also means it is in view.
                            if (hit.collider != null && hit.collider.GetInstanceID() != other.GetInstanceID())
                            {
                                invisible = true;
                                reenableDetectionTrigger = true;
                            }

                            if(!invisible)
                            {
                                // The string overload of StartCoroutine passes exactly one
                                // argument, so the target is the only input.
                                StartCoroutine("CR_PounceAndReturnToNormalState", target);
                            }
                        }
                        break;
                }
                break;

            case BehaviourState.Attacking:
                if (m_Behaviour == BehaviourState.Attacking)
                {
                    switch (other.name)
                    {
                        case "Collision_Main":
                        case "Collision_Dead":
                            PhysicalObject target = GetTargetIfValid(other.transform.parent.gameObject);

                            if (target != null)
                            {
                                // Returning here leaves the attack zone alone, since it is not
                                // re-armed in Attacking anyway.
                                if (target.tag == "Player")
                                {
                                    if (P_GadgetManager.AntiAnimal(this))
                                    {
                                        // block player attack if player has an active anti-cat field
                                        return;
                                    }
                                }

                                StartCoroutine("CR_CapturePrey", target);
                            }
                            break;
                    }
                }
                break;

            default:
                reenableDetectionTrigger = true;
                break;
        }

        // Turning the attack zone trigger off and on lets trigger entry be checked again for
        // colliders still inside it, so a target that was blocked from view gets another chance
        // once the line of sight clears.
        if (reenableDetectionTrigger)
        {
            // work around for monkeys interaction bug where a tiny body part would be disabled by external logic for multiple triggered objects/
            // And this would disable them forver as the anmimals only check this once.
            m_AttackZoneTriggerCollider.enabled = false;
            m_AttackZoneTriggerCollider.enabled = true;
        }
    }

    /// <summary>
    /// Only the Idle state starts a new voice. When the base rejects the change, nothing is played
    /// and false is returned.
    /// </summary>
    protected override bool ChangeBehaviourState(BehaviourState newState)
    {
        if (base.ChangeBehaviourState(newState))
        {
            switch (newState)
            {
                case BehaviourState.Idle:
                    SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice);
                    m_SoundEventAnimalVoice = SoundManager.Instance.PlayEvent(m_SoundEventNameIdle, transform);
                    break;
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    // events

    public override void OnHotAreaEntered(float heatTransferRate, LavaPatch lavaPatch)
    {
        if (m_Behaviour == BehaviourState.CapturingPrey)
        {
            //release player after delay so player slides across the ground
            UIRoot.CallAtNextFrame(() =>
            {
                this.LetGoOfPrey(true);
                this.ReturnToNormalBehaviour();
            }
            , new WaitForSeconds(0.6f));
        }

        base.OnHotAreaEntered(heatTransferRate, lavaPatch);
    }

    // Helper Methods

    private PhysicalObject GetTargetIfValid(GameObject attackTarget)
    {
        // This returns null for collapsers and cats, the cat itself included, and otherwise
        // returns the PhysicalObject if there is one.
        Collapser collapser = attackTarget.GetComponent<Collapser>();
        if (collapser != null)
        {
            //dont hunt collapsers
            return null;
        }

        MountainCat cat = attackTarget.GetComponent<MountainCat>();
        if (cat != null)
        {
            //dont hunt other cats
            return null;
        }

        PhysicalObject physicalObject = attackTarget.GetComponent<PhysicalObject>();
        if (physicalObject != null)
        {
            return physicalObject;
        }

        return null;
    }

    protected override void InjuryFromImpact(float collisionEnergy)
    {
        base.InjuryFromImpact(collisionEnergy);

        if (collisionEnergy > m_CollisionEnergyThatCausesCatToDrop)
        {
            // The escape event is raised only when the dropped prey is the player.
            bool isPlayer = m_CapturedPrey != null && m_CapturedPrey.tag.Equals("Player");
            LetGoOfPrey(isPlayer);
        }
    }

    protected override void ImpactWithSurfaceHardEnoughToDaze()
    {
        // The prey is released before the base daze handling runs.
        LetGoOfPrey(true);
        base.ImpactWithSurfaceHardEnoughToDaze();
    }

    // coroutines

    private IEnumerator CR_PounceAndReturnToNormalState(PhysicalObject target)
    {
        this.ChangeBehaviourState(BehaviourState.Attacking);

        m_TimeStartedPouncing = Time.time;

        // The attack zone stays off so no second pounce can start. The catch trigger stays on so
        // contact during the flight captures the target.
        m_AttackZoneTriggerCollider.enabled = false;
        m_CatchTargetTriggerCollider.enabled = true;

        yield return new WaitForSeconds(m_DelayBeforePounceStarts);

        SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice);
        m_SoundEventAnimalVoice = SoundManager.Instance.PlayEvent("event:/FX/Cat/Jumps", transform);

        // Pre pounce logic

        Vector2 predictedTargetPos = target.m_RigidBody.velocity * this.m_FractionOfTargetVelocityToUseForPrediction + target.m_RigidBody.position;
        Vector2 pounceDirection = (predictedTargetPos - this.m_RigidBody.position).normalized;

        // Don't let cat pounce at a negative Y velocity, otherwise even if we kill player we will then always just fall at player and not pounce and drag them back with us (can happen if 
        // player is already falling and cat pounces downwards)
        if (pounceDirection.y < m_MinimumYVelocityCanPounceAt)
        {
            pounceDirection.y = m_MinimumYVelocityCanPounceAt;
        }

        float distFromPlayer = Vector3.Distance(target.transform.position, transform.position);
        // The curve input is distance as a fraction of the full-strength distance. With the
        // defaults, 2 units gives Evaluate(0.5) * 600, so a curve value of 0.75 gives an impulse
        // of 450.
        float pounceStrengh = m_PounceStrengthOverDistance.Evaluate(distFromPlayer / m_DistToTargetWherePounceStrengthIsMax) * m_PounceStrengthMax;
        m_RigidBody.AddForce(pounceDirection * pounceStrengh, ForceMode2D.Impulse);
        m_RigidBody.AddTorque(m_TorqueOnPouncing, ForceMode2D.Impulse);

        bool pouncedForTooLong = false;

        // Allow cat's main collider to contact with other collider's we're pouncing, but check that we have left the ground, as we will want to angle sprite toward freefall angle after we hit a surface while still holding onto prey
        yield return new WaitForSeconds(m_DelayBeforePounceChecksForHittingSurface);

        while (true)
        {
            if (this.m_Behaviour == BehaviourState.Dead)
            {
                break;
            }

            // The loop ends on death, on landing or stopping, or after the maximum pounce time. A
            // capture mid-flight does not end it.
            if (this.m_TouchingGround || IsCurrentlyInMotion() == false)
            {
                //debug
                if (m_ShowDebugInfoForThisAnimal)
                {
                    DebugHud.AddDebugTextLineLasting("Pouncing: quitting out of pounce as landed");
                }

                P_MissionManager.OnEventMountainCatLeapAndMiss();
                break;
            }

            if (Time.time > m_TimeStartedPouncing + m_MaxLengthOfPounceBeforeFall)
            {
                //debug
                if (m_ShowDebugInfoForThisAnimal)
                {
                    DebugHud.AddDebugTextLineLasting("Pouncing: quitting out of pounce as been in air too long");
                }
                pouncedForTooLong = true;
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        // if we have been pouncing so long that have passed our max time to hang on the prey then release the prey and apply some angular velocity towards freefall rotation
        if (pouncedForTooLong && m_CapturedPrey != null)
        {
            StartCoroutine("CR_ReleasePreyAfterDelay", m_DelayOnReleasingPreyDuringLongPounce);

            // Add some torque that will just add some realism to our pounce missing. As ideally we would like the cat to land on its feet after 
            // hitting the side of a wall while holding onto some prey.
            m_RigidBody.AddTorque(m_TorqueOnFallingFromPouncing, ForceMode2D.Impulse);
            ReturnToNormalBehaviour();
        }

        // disable catch trigger until next pounce
        m_CatchTargetTriggerCollider.enabled = false;

        //if our target has entered our state then its from a race condition as we were waiting before starting pounce
        if (this.m_Behaviour == BehaviourState.Attacking)
        {
            Debug.LogFormat("<color=red>----------------------- Mountain cat catch prey missing -------------------------</color>");

            // otherwise return us to normal behaviour, if pouncing didnt work try again
            ReturnToNormalBehaviour();
        }

        // The capture and dealing coroutines restart hunting themselves. Starting it here too
        // would re-enable the attack zone too early.
        if (this.m_Behaviour != BehaviourState.CapturingPrey && this.m_Behaviour != BehaviourState.DealingWithCapturedPrey)
        {
            // in all our states we need to wait a little bit before reactivating our ability to attack other targets again
            StartCoroutine("CR_ReturnToHuntingAfterDelay");
        }
    }

    private IEnumerator CR_CapturePrey(PhysicalObject prey)
    {
        ChangeBehaviourState(BehaviourState.CapturingPrey);

        Debug.LogFormat("-------------------CR_CapturePrey : {0}----------------------", this.gameObject.name);

        // change layer of collider player is attached to, to not collide with player or player grapple so player can walk around whilst cat still drags them
        m_ColliderMain.gameObject.layer = LevelManager.instance.m_LayerIgnoredFromGrappleRaycasts;

        // Stop firing trigger collier now we are capturing so we cant get any more prey
        m_CatchTargetTriggerCollider.enabled = false;

        // check that prey isnt currently being used by another grab action and is belonging to another animal
        if (prey.m_CaughtByAnimal)
        {
            prey.m_AnimalThatHasCaughtMe.OnPreyBeingStolenByOtherAnimal(this);
        }
        else
        {
            LivingThing livingThing = prey.GetComponent<LivingThing>();
            if (livingThing != null && livingThing.m_Behaviour == BehaviourState.CaughtByAnimalAndSwinging)
            {
                livingThing.m_AnimalThatHasCaughtMe.OnSwingerBeingStolenByOtherAnimal(this);
            }
        }

        // as animal has taken control of the player we need to make sure its rigidbody is kinematic whilst taken so physics engine doesnt override cats forces on
        // player when being dragged around. Especially seen when dragged player hits a ledge
        prey.m_RigidBody.isKinematic = true;

        //either parent pushable to our mouth (but cache off original parent so we can put back later in case animal drops us)
        m_PreysOriginalParentTransform = prey.transform.parent;

        if (m_ShowDebugInfoForThisAnimal)
        {
            DebugHud.AddDebugTextLineLasting("Capturing prey object: " + prey.name);

            if (prey.transform.parent != null)
            {
                DebugHud.AddDebugTextLineLasting("Prey original parent: " + prey.transform.parent.name);
            }
        }

        if (prey.tag == "Player")
        {
            prey.transform.SetParent(m_PreyAttachPosPlayer.transform);
            Debug.Log("Captured prey is the player, using different offset");
        }
        else
        {
            prey.transform.SetParent(m_PreyAttachPosNonPlayerObjects.transform);
        }
        // Zeroing the local pose snaps the prey onto the attach point, whatever its offset was
        // before.
        prey.transform.localRotation = Quaternion.identity;
        prey.transform.localPosition = Vector3.zero;
        // Needed to get offset from prey

        m_CapturedPrey = prey;
        prey.CaughtByAnimal(this);

        while (m_Behaviour == BehaviourState.CapturingPrey)
        {
            // The delay is timed from the start of the pounce, not from the capture, so a late
            // catch may check for ground contact at once.
            if (Time.time > m_TimeStartedPouncing + m_DelayBeforeCaughtPreyChecksGroundContact)
            {
                // Check for landing isnt done straight away, because as we are overlapping the collider surface we are pouncing (to allow catching a falling player) we may
                // not cross exit IsCurrentlyInMotion() - it will just read back as true. We need to cross our velcity to 0 by applying pounce forc against the surface we hit
                // first before the m_TouchingGround flag will be set, otherwise it would register us as being in motion when actually we just haven't applied our counter physics
                // force yet 
                if (m_TouchingGround && IsCurrentlyInMotion() == false)
                {
                    // Delay a frame to let all of the caught state execution through first
                    yield return new WaitForEndOfFrame();

                    if (m_CapturedPrey != null)
                    {
                        LivingThing livingThingToKill = m_CapturedPrey.GetComponent<LivingThing>();
                        if (livingThingToKill != null)
                        {
                            // The prey is released before it is killed, in the same order as in
                            // CR_HangOntoSwinger.
                            LetGoOfPrey(false);
                            livingThingToKill.Kill(CauseOfDeath.PouncedOnByCat);
                        }

                        Debug.LogFormat("<color=#cyan>-------------------------> Kill Player</color>");
                    }

                    // The local prey reference is passed on because LetGoOfPrey has already
                    // cleared m_CapturedPrey.
                    StartCoroutine("CR_DealWithCapturedPrey", prey);
                    break;
                }
            }
            yield return new WaitForEndOfFrame();
        }

        // If a grapple connected during the capture, the state is now HangingOntoSwinger.
        // CR_HangOntoSwinger then owns the collider layer and the restart of hunting, so neither
        // is touched here.
        if (m_Behaviour != BehaviourState.HangingOntoSwinger)
        {
            // we are on ground either killing prey or flinging them away, so go back to normal collider layer
            m_ColliderMain.gameObject.layer = m_CollisionOriginalLayer;
        }

        // DealingWithCapturedPrey and HangingOntoSwinger each start their own hunting delay when
        // they end. Starting one here as well would re-arm the attack zone early.
        if (this.m_Behaviour != BehaviourState.DealingWithCapturedPrey && this.m_Behaviour != BehaviourState.HangingOntoSwinger)
        {
            // in all our states we need to wait a little bit before reactivating our ability to attack other targets again
            StartCoroutine("CR_ReturnToHuntingAfterDelay");
        }
    }

    private IEnumerator CR_HangOntoSwinger(PhysicalObject swingingObject)
    {
        this.ChangeBehaviourState(BehaviourState.HangingOntoSwinger);

        // stop the cat voice playing and instead play struggling with cat voice
        string SoundEventStrugglingWithCat = PlayerController.GetSoundEventPath(CharFXEvent.StrugglingWithCat);
        SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice);
        FMOD.Studio.EventInstance soundEventCatVoiceStruggle = SoundManager.Instance.PlayEvent(SoundEventStrugglingWithCat, transform);

        // change layer of collider cat is attached to, to not collide with player or player grapple so player can walk around whilst cat still drags them
        m_ColliderMain.gameObject.layer = LevelManager.instance.m_LayerIgnoredFromGrappleRaycasts;

        float timeStartedHangingOntoSwinger = Time.time;
        float originalMass = m_RigidBody.mass;
        float velocityLastFrame = m_RigidBody.velocity.sqrMagnitude;

        while (m_Behaviour == BehaviourState.HangingOntoSwinger)
        {
            //check if velocity has changed a lot too much, if so drop prey
            if (Mathf.Abs(velocityLastFrame - m_RigidBody.velocity.sqrMagnitude) > (m_SpeedLossRequiredToShakeOffCat * m_SpeedLossRequiredToShakeOffCat))
            {
                LetGoOfSwinger();
                break;
            }
            else
            {
                velocityLastFrame = m_RigidBody.velocity.sqrMagnitude; ;
            }

            bool pullingDown = !P_GadgetManager.IsGadgetAvailabled(GadgetType.ExtraGripHook);
            if (pullingDown)
            {
                // Mass scales only while the player lacks ExtraGripHook. The curve input runs from
                // 0 at the start to 1 at the kill time, so 6 s into a 12 s hold evaluates at 0.5.
                // The original mass is restored when the loop ends.
                m_RigidBody.mass = originalMass * this.m_MassOverTimeWhilstHangingOntoSwinger.Evaluate((Time.time - timeStartedHangingOntoSwinger) / m_MaxTimeHangOntoSwingerBeforeKill);
            }

            // The warning animation plays once per hold, at 9.2 s with the defaults, which is
            // before the 12 s kill. The flag is reset after the loop, so the next hold can warn
            // again.
            if (Time.time > timeStartedHangingOntoSwinger + m_MaxTimeHangOntoSwingerBeforeStartKillWarningAnim && m_StartedKillWarningAnim == false)
            {
                m_StartedKillWarningAnim = true;
                m_Animator.CrossFade("KillingGrabbedSwinger", 0.1f);
            }

            if (Time.time > timeStartedHangingOntoSwinger + m_MaxTimeHangOntoSwingerBeforeKill)
            {
                LivingThing livingThingToKill = swingingObject.GetComponent<LivingThing>();
                if (livingThingToKill != null)
                {
                    // Do this before death so cat doesnt go into awake state
                    LetGoOfPrey(false);
                    livingThingToKill.Kill(CauseOfDeath.KilledByCatHangingOn);
                }

                StartCoroutine("CR_DealWithCapturedPrey", swingingObject);
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        m_StartedKillWarningAnim = false;

        //stop struggling sound
        SoundManager.Instance.StopEvent(soundEventCatVoiceStruggle);
        SoundManager.Instance.StopEvent(m_SoundEventAnimalVoice, true);

        // Return back to old player layer if we are no longer swinging
        m_ColliderMain.gameObject.layer = m_CollisionOriginalLayer;

        m_RigidBody.mass = originalMass;

        if (this.m_Behaviour != BehaviourState.DealingWithCapturedPrey)
        {
            StartCoroutine("CR_ReturnToHuntingAfterDelay");
        }
    }

    /// <summary>
    /// Non-living prey is spat out after the wait. For living prey the cat keeps waiting until its
    /// own state changes or the prey is found not dead.
    /// </summary>
    private IEnumerator CR_DealWithCapturedPrey(PhysicalObject prey)
    {
        this.ChangeBehaviourState(BehaviourState.DealingWithCapturedPrey);

        // the amount of time we wait with our prey in our mouth
        yield return new WaitForSeconds(m_TimeToDealWithCapturedPrey);

        LivingThing livingThing = prey.GetComponent<LivingThing>();

        // is pushable or grapple hook
        if (livingThing == null)
        {
            LetGoOfPrey(false);
            // The prey is released first so it is no longer kinematic or parented to the cat,
            // since a kinematic body would not respond to the spit-out impulse.
            prey.ApplyImpulseForce(transform.position, m_ForceToSpitOutPreyAt, m_AngularVelocityForSpittingOutPrey);
        }
        else // is a living thing
        {
            // Continue to wait whilst dealing with the captured prey, bailing out if the prey is somehow not dead
            while (this.m_Behaviour == BehaviourState.DealingWithCapturedPrey)
            {
                yield return new WaitForEndOfFrame();

                if (m_ShowDebugInfoForThisAnimal)
                {
                    DebugHud.AddDebugTextLineLasting("CR_DealWithCapturedPrey: eating captured prey");
                }

                if (livingThing.m_Behaviour != BehaviourState.Dead)
                {
                    Debug.Log("Cat is trying to eat something that is not dead - this should never be the case, " + livingThing.name + " should already be dead if in cats mouth. Exiting DealWithCatpuredPrey state");
                    break;
                }
            }
        }

        ReturnToNormalBehaviour();

        // in all our states we need to wait a little bit before reactivating our ability to attack other targets again
        StartCoroutine("CR_ReturnToHuntingAfterDelay");
    }

    /// <summary>
    /// isEscaped only raises the mission escape event, and it does so even when nothing is held.
    /// The prey is restored only if it is still marked as caught, but the reference is cleared
    /// either way.
    /// </summary>
    private void LetGoOfPrey(bool isEscaped = false)
    {
        if (isEscaped == true)
        {
            P_MissionManager.OnEventEscapedFromMountainCat();
        }

        if (m_CapturedPrey != null)
        {
            if (m_CapturedPrey.m_CaughtByAnimal)
            {
                m_CapturedPrey.ReleasedByAnimal();

                m_CapturedPrey.m_RigidBody.isKinematic = false;

                // Put player back to original parent
                m_CapturedPrey.transform.SetParent(m_PreysOriginalParentTransform);

                // add some of cats velocity when letting go so movement feels reasonable
                m_CapturedPrey.m_RigidBody.velocity = this.m_RigidBody.velocity;
                m_CapturedPrey.m_RigidBody.angularVelocity = m_RigidBody.angularVelocity;
            }

            // Let go of prey
            m_CapturedPrey = null;
        }
    }

    /// <summary>
    /// This only acts while the cat is hanging. Changing state there ends the CR_HangOntoSwinger
    /// loop, which then does the cleanup.
    /// </summary>
    private void LetGoOfSwinger()
    {
        if (this.m_Behaviour == BehaviourState.HangingOntoSwinger)
        {
            // Let it go and go back to normal behaviour
            this.ReturnToNormalBehaviour();
            P_MissionManager.OnEventEscapedFromMountainCat();
        }
    }

    /// <summary>
    /// The attack zone is re-enabled only after this delay, and never once the cat is dead.
    /// </summary>
    private IEnumerator CR_ReturnToHuntingAfterDelay()
    {
        yield return new WaitForSeconds(m_DelayOnReturnToHuntingAfterLosingPrey);

        //only reactivate our trigger if still alive
        if (m_Behaviour != BehaviourState.Dead)
        {
            m_AttackZoneTriggerCollider.enabled = true;
        }
    }

    // events

    public override void OnPreyConnectingGrappleWhilstCaptured()
    {
        // Keep the reference, because LetGoOfPrey sets m_CapturedPrey to null.
        PhysicalObject prey = m_CapturedPrey;

        LetGoOfPrey(false);
        StartCoroutine("CR_HangOntoSwinger", prey);
    }

    public override void OnPreyBeingStolenByOtherAnimal(Animal stealer)
    {
        base.OnPreyBeingStolenByOtherAnimal(stealer);

        LetGoOfPrey(true);
        this.ReturnToNormalBehaviour();

        Debug.Log("Prey was stolen from animal " + this.name + " by animal " + stealer.name + ". " + this.name + "'s state is " + this.m_Behaviour);

        P_MissionManager.OnEventPlayerBeingBiteByOtherAnimal();
    }

    public override void OnSwingerBeingStolenByOtherAnimal(Animal stealer)
    {
        base.OnSwingerBeingStolenByOtherAnimal(stealer);

        LetGoOfSwinger();

        Debug.Log("Swinger was stolen from animal " + this.name + " by animal " + stealer.name + ". " + this.name + "'s state is " + this.m_Behaviour);

        P_MissionManager.OnEventPlayerBeingBiteByOtherAnimal();
    }

    public override void OnSwingerHittingSurfaceHard()
    {
        LetGoOfSwinger();
    }

    public override void WaterfallEntered(Waterfall waterfall)
    {
        base.WaterfallEntered(waterfall);

        // Cat caught player, is being carried, and then flies into a waterfall, we need them to let go of player
        LetGoOfPrey(true);
        this.ReturnToNormalBehaviour();
    }

    public override void ApplyImpulseForce(Vector2 sourcePosition, float impulseForce, float angularVelocityToApply)
    {
        base.ApplyImpulseForce(sourcePosition, impulseForce, angularVelocityToApply);

        // Every impulse schedules a release, even when no prey is held, in which case LetGoOfPrey
        // does nothing.
        StartCoroutine("CR_ReleasePreyAfterDelay", m_DelayOnReleasingPreyAfterReceivingImpulse);
    }

    private IEnumerator CR_ReleasePreyAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        LetGoOfPrey(false);
    }

    public override void Kill(CauseOfDeath causeOfDeath)
    {
        base.Kill(causeOfDeath);

        // Allow a little time to pass for death animation before releasing prey
        if (gameObject.activeInHierarchy == true)
        {
            StartCoroutine("CR_ReleasePreyAfterDelay", m_DelayOnReleasingPreyAfterDying);
        }

        // no more attacking
        m_CatchTargetTriggerCollider.enabled = false;
    }

    protected override void Reset()
    {
        base.Reset();

        LetGoOfPrey(false);
        m_CatchTargetTriggerCollider.enabled = false;
    }
}
