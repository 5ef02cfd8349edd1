/*
 * Controls the player character's reactions to hazards, tying a spawned visual model and a grapple
 * line to the physics body. Start spawns a separate swingable character model at the player's
 * pose. It applies the current character's skin to that model, the hook and the line renderer,
 * then binds a GrappleFollower to two attach joints. Avalanche hits, dazing impacts, kicks and
 * animal captures call DisconnectFromGrapple, which does nothing while an extra-grip gadget is
 * active or the game state is not Normal. Outcomes are announced through three static events,
 * raised by the SendEvent helpers, with a null check so that no subscribers means no call. Sound
 * paths come from GetSoundEventPath, and the static subscriptions made in Start are removed in
 * OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles the public API for the player character.
/// </summary>
[RequireComponent(typeof(GrappleScript))]
public class PlayerController : LivingThing
{
    /// <summary>
    /// Is raised when the player is caught by his injury.
    /// </summary>
    public static event PlayerKillAction OnPlayerKilled;
    /// <summary>
    /// Is raised when the player has been reset back into play.
    /// </summary>
    public static event PlayerAction OnPlayerResetComplete;
    /// <summary>
    /// Is raised when the player has a collision with a hard surface hard enough to cause injury.
    /// </summary>
    public static event PlayerCollisionAction OnPlayerInjuryCollision;
    /// <summary>
    /// The grapple script component attached to us.
    /// </summary>
    public GrappleScript m_Grapple { get; private set; }
    /// <summary>
    /// The gadget in player.
    /// </summary>
    public GadgetInPlayer m_GadgetInPlayer { get; private set; }

    /// <summary>
    /// The time since the player last disconnected from the grapple deliberately.
    /// </summary>
    public float m_LastTimeDisconnectedFromGrapple { get; private set; }

    /// <summary>
    /// Over this much change in speed when hit by an avalanche, the player is injured
    /// and knocked off of their grapple.
    /// </summary>
    [UnityEngine.SerializeField]
    private float m_AvalancheSpeedThatDisconnectsGrapple = 10f;

    /// <summary>
    /// Sets the minimum time before the player will lose their grapple attachment again from an avalanche again.
    /// Stops a player being knocked off of their grapple to fall again when already falling from an avalance.
    /// </summary>
    [UnityEngine.SerializeField]
    private float m_MinTimeBetweenKnockOffGrappleFromAvalance = 0.84f;

    /// <summary>
    /// Used in HitWithEnoughEnergyToDestroy instead of the general m_CollisionEnergyNeededToDestroy
    /// threshold while the grapple is attached.
    /// </summary>
    [UnityEngine.SerializeField]
    private float m_CollisionEnergyNeededToDestroyWhenOnLine = 45f;


    /// <summary>
    /// Spawned when the player is rocketed, loads the character so we dont have to have it in our game world.
    /// </summary>
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_SwingableCharacter;
    /// <summary>
    /// Both attach joints must be assigned for Start to call InitialiseWithObjectsToFollow; if
    /// either is null, an error is logged and the spawned model is not bound to the player.
    /// </summary>
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_AttachJointCharacter;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_AttachJointGrapple;

    /// <summary>
    /// Moved to the tapped position by ShowParticleGrappleForbid and must carry a ParticlesForbid
    /// component.
    /// </summary>
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_ObjectGrappleForbid;

    /// <summary>
    /// Gets its travelling and connected meshes from the skin in Start, but only when game data
    /// exists.
    /// </summary>
    [UnityEngine.SerializeField]
    private GrappleHook m_GrappleHook;

    /// <summary>
    /// These start as default instances and are replaced by what PlayEvent returns; StopEvent is
    /// called on them in OnLevelPause, Reset and Kill even if no sound has been played yet.
    /// </summary>
    protected FMOD.Studio.EventInstance m_SoundEventPlayerVoiceBurning = new FMOD.Studio.EventInstance();
    protected FMOD.Studio.EventInstance m_SoundEventDazedCartoonEffect = new FMOD.Studio.EventInstance();

    /// <summary>
    /// Found among the spawned model's children in Start; it stays null if the model prefab is
    /// missing.
    /// </summary>
    private GrappleFollower m_GrappleFollower;

    /// <summary>
    /// Built lazily on the first GetSoundEventPath call and shared by all instances; for each
    /// character id it lists the events that have a character-specific voice variant.
    /// </summary>
    private static Dictionary<string, List<CharFXEvent>> m_CharacterSoundDict;
    private static Dictionary<string, string> m_CharacterSoundPrefix;
    const string CHARACTER_SOUND_EVENT_HEADER = "event:/FX/Character/";

    protected override void Awake()
    {
        base.Awake();

        m_Grapple = GetComponent<GrappleScript>();

        // These paths are resolved once, in Awake, so the character id current at that moment
        // picks the voice folder; without game data they fall back to the generic path.
        m_SoundNameCollisionImpactGrunt = GetSoundEventPath(CharFXEvent.HitWallGrunt);
        m_SoundNameCollisionImpact = GetSoundEventPath(CharFXEvent.HitWall);

        // Hard-coded to 18 for the player each time Awake runs.
        m_CollisionEnergyMinToCauseInjury = 18f;
    }

    protected override void Start()
    {
        base.Start();

        // A missing prefab skips spawning, skinning and follower setup entirely; the event
        // subscriptions at the end of Start still happen.
        if (m_SwingableCharacter == null)
        {
            Debug.LogError("Could not spawn swingable character, was not specified in player controller");
        }
        else
        {
            GameObject charSwingable = Instantiate(m_SwingableCharacter, transform.position, transform.rotation);
            // Skinning runs only when game data exists; otherwise the spawned model keeps its
            // prefab meshes and materials.
            if (P_GameManager.instance.m_GameData != null)
            {
                PlayerSkinConfigItem skin = Global.PlayerSkinConfig.GetSKinConfig(P_GameManager.instance.m_GameData.m_CurrentCharId);
                CharacterSkin skinData = skin.CharacterSkin;
                var lineRenderer = transform.GetComponent<LineRenderer>();

                // Start and end take the same skin colour, so the line has no gradient.
                lineRenderer.startColor = skinData.LineColor;
                lineRenderer.endColor = skinData.LineColor;

                m_GadgetInPlayer = charSwingable.GetComponent<GadgetInPlayer>();
                m_GadgetInPlayer.SetHookMesh(skinData.GrappleMesh, skinData.HookMesh);

                m_GrappleHook.SetHookMesh(skinData.GrappleHookTravelling, skinData.GrappleHookConnected);

                // Only direct children of the spawned model are checked for SkinnedMeshRenderer;
                // deeper descendants keep their meshes.
                for (int i = 0; i < charSwingable.transform.childCount; i++)
                {
                    var renderer = charSwingable.transform.GetChild(i).GetComponent<SkinnedMeshRenderer>();
                    if (renderer != null)
                    {
                        renderer.sharedMesh = skinData.CharacterMesh;

                        if (skinData.ExtraMat != null)
                        {
                            // The renderer ends with exactly two materials: its first existing
                            // material followed by ExtraMat, and any others are dropped.
                            List<Material> mats = new List<Material>();
                            mats.Add(renderer.materials[0]);
                            mats.Add(skinData.ExtraMat);

                            renderer.materials = mats.ToArray();
                        }
                    }
                }

                if (skin.vfxObjects != null && skin.vfxObjects.Length > 0)
                {
                    foreach (var item in skin.vfxObjects)
                    {
                        m_GadgetInPlayer.AddVFX(item);
                    }
                    
                }
            }

            // m_GadgetInPlayer is fetched again here, so it is set whether or not the skinning
            // branch ran.
            m_GrappleFollower = charSwingable.GetComponentInChildren<GrappleFollower>();
            m_GadgetInPlayer = charSwingable.GetComponent<GadgetInPlayer>();

            // The checks run in order, and only the first missing piece is logged.
            if (m_GrappleFollower == null)
            {
                Debug.LogError("Cannot get spawned character mesh to follow player since there is no grapple follower on it");
            }
            else if (m_AttachJointCharacter == null)
            {
                Debug.LogError(
                    "No attach joint for main character specified, cannot get the character mesh to follow the player");
            }
            else if (m_AttachJointGrapple == null)
            {
                Debug.LogError("No attach joint specified for grapple arm, cannot get the character mesh to follow the player");
            }
            else
            {
                m_GrappleFollower.InitialiseWithObjectsToFollow(m_AttachJointCharacter, m_AttachJointGrapple);
            }
        }

        // These are static events, so the matching unsubscriptions in OnDestroy keep a destroyed
        // player from still receiving them.
        GrappleHook.OnGrappleConnectedToTarget += HandleEventGrappleConnectedToTarget;
        LevelEnd.OnConnectedToEndMarker += HandleEventConnectedToEndMarker;
        GlobalEvents.OnLevelPause += OnLevelPause;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GrappleHook.OnGrappleConnectedToTarget -= HandleEventGrappleConnectedToTarget;
        LevelEnd.OnConnectedToEndMarker -= HandleEventConnectedToEndMarker;
        GlobalEvents.OnLevelPause -= OnLevelPause;
    }

    /// <summary>
    /// Example: with character id "1000152" and HitWallGrunt the result is
    /// "event:/FX/Character/Pigman/HitWallGrunt"; with "1000153" and HitWallGrunt, which is not in
    /// that id's list, it is "event:/FX/Character/HitWallGrunt". The generic path is also used when
    /// the game manager or its game data is null.
    /// </summary>
    public static string GetSoundEventPath(CharFXEvent fxEvent)
    {
        if (m_CharacterSoundPrefix == null)
        {
            m_CharacterSoundPrefix = new Dictionary<string, string>() 
            {
                {"1000151" , "Female/" }, 
                {"1000152" , "Pigman/" }, 
                {"1000153" , "Lily/" }
            };
        }

        if (m_CharacterSoundDict == null)
        {
            m_CharacterSoundDict = new Dictionary<string, List<CharFXEvent>>()
            {
                { "1000151" , new List<CharFXEvent>(){CharFXEvent.HitWallGrunt, CharFXEvent.LeptOnByCat, CharFXEvent.PlayerFallingOut, CharFXEvent.PlayerKicked, CharFXEvent.PlayerOnLava, CharFXEvent.StrugglingWithCat, CharFXEvent.LevelFinished } },
                { "1000152" , new List<CharFXEvent>(){CharFXEvent.HitWallGrunt, CharFXEvent.PlayerFallingOut, CharFXEvent.LevelFinished } },
                { "1000153" , new List<CharFXEvent>(){CharFXEvent.LevelFinished } }
            };
        }

        string charPath = string.Empty;
        if (P_GameManager.instance != null && P_GameManager.instance.m_GameData != null)
        {
            string charID = P_GameManager.instance.m_GameData.m_CurrentCharId;

            // All three lookups must succeed for the character folder to be inserted; an unknown
            // id or an event without a variant leaves charPath empty.
            if (m_CharacterSoundDict.ContainsKey(charID) && m_CharacterSoundDict[charID].Contains(fxEvent) && m_CharacterSoundPrefix.ContainsKey(charID))
            {
                charPath = m_CharacterSoundPrefix[charID];
            }
        }

        // The enum member's name, via ToString, is the final path segment.
        string fxEventPath = CHARACTER_SOUND_EVENT_HEADER + charPath + fxEvent.ToString();

        return fxEventPath;
    }

    /// <summary>
    /// Left empty, so the base class's position and rotation reset does not run for the player.
    /// </summary>
    protected override void ResetPositionAndRotation()
    {
    }

    public override void OnHotAreaEntered(float heatTransferRate, LavaPatch lavaPatch)
    {
        base.OnHotAreaEntered(heatTransferRate, lavaPatch);
        // Any burning voice already playing is stopped first, so re-entering lava never leaves two
        // running; the new voice is attached to the main camera.
        SoundManager.Instance.StopEvent(m_SoundEventPlayerVoiceBurning, false);
        m_SoundEventPlayerVoiceBurning = SoundManager.Instance.PlayEvent(GetSoundEventPath(CharFXEvent.PlayerOnLava), Camera.main.transform);
        P_MissionManager.OnEventEnterLava(lavaPatch);
    }

    public override void OnHotAreaLeft(LavaPatch lavaPatch)
    {
        base.OnHotAreaLeft(lavaPatch);

        SoundManager.Instance.StopEvent(m_SoundEventPlayerVoiceBurning, true);
        P_MissionManager.OnEventLeaveLave(lavaPatch);
    }

    protected override void OnHitByAvalanche(GameObject avalancheParticleSys)
    {
        base.OnHitByAvalanche(avalancheParticleSys);

        // Choose to apply a fixed amount of health damage instead of a quantisized amount based on velocity
        if (m_Behaviour != BehaviourState.Dead && m_Behaviour != BehaviourState.CaughtByAnimalAndSwinging)
        {
            // This compares the change in squared speed, not the change in speed, against the
            // threshold squared. Example with a threshold of 10: going from speed 12 (144) to
            // speed 4 (16) gives 128 > 100, which counts as a hit even though the speed fell by
            // only 8.
            if (Mathf.Abs(m_SqrVelocityLastFrame - m_RigidBody.velocity.sqrMagnitude) > m_AvalancheSpeedThatDisconnectsGrapple * m_AvalancheSpeedThatDisconnectsGrapple)
            {
                SendEventPlayerInjuryCollision(1f);

                // m_LastTimeDisconnectedFromGrapple is set by every successful
                // DisconnectFromGrapple, including daze and kick. With 0.84 s, a second hit inside
                // that window still injures but does not disconnect again.
                if (Time.time > m_LastTimeDisconnectedFromGrapple + m_MinTimeBetweenKnockOffGrappleFromAvalance)
                {
                    DisconnectFromGrapple();
                }
            }
        }
    }

    /// <summary>
    /// The player disconnects from the grapple and falls.
    /// </summary>
    public void DisconnectFromGrapple()
    {
        // Both guards return before the retraction, so the timestamp below is only updated when a
        // disconnect actually happens.
        if (P_GadgetManager.ExtraGripHookActived())
        {
            return;
        }

        if (LevelManager.instance.m_GameState != GameState.Normal)
        {
            return;
        }

        m_Grapple.RetractGrappleLineBackToPlayer();
        m_LastTimeDisconnectedFromGrapple = Time.time;
    }

    public void ShowParticleGrappleForbid(Vector3 pos)
    {
        // The forbid sound and particles show only while the forced tutorial guide has not ended.
        if (!TutorialManager.Instance.IsForceGuideEnd())
        {
            SoundManager.Instance.PlayEvent(SFXLib.FX.NegativeTap, pos);
            m_ObjectGrappleForbid.transform.position = new Vector3(pos.x, pos.y, pos.z);
            m_ObjectGrappleForbid.GetComponent<ParticlesForbid>().Show();
        }
    }


    protected override void ImpactWithSurface(float collisionEnergy, bool collidedWithStaticSurface)
    {
        base.ImpactWithSurface(collisionEnergy, collidedWithStaticSurface);
        // The gadget manager is told about every impact's energy after the base handling, whether
        // or not it injured.
        P_GadgetManager.PlayerHitWithSuface(collisionEnergy);
    }

    protected override void InjuryFromImpact(float collisionEnergyFactor)
    {
        base.InjuryFromImpact(collisionEnergyFactor);

        // The camera shakes before the injury event is raised with the same factor the base injury
        // used.
        CameraShaker.instance.StartCamShake(ShakeType.WallCollision);
        SendEventPlayerInjuryCollision(collisionEnergyFactor);
    }

    protected override bool HitWithEnoughEnergyToDestroy(float collisionEnergy)
    {
        // Example with defaults of 50 and 45: an energy of 48 does not destroy a player who is off
        // the line, but does destroy one whose grapple is attached, since only the threshold
        // differs.
        float overridenSpeedWhenMaintainingGrapple = m_CollisionEnergyNeededToDestroy;
        if (m_Grapple.m_GrappleAttached)
        {
            overridenSpeedWhenMaintainingGrapple = m_CollisionEnergyNeededToDestroyWhenOnLine;
        }

        if (collisionEnergy > overridenSpeedWhenMaintainingGrapple)
        {
            return true;
        }

        return false;
    }

    protected override void ImpactWithSurfaceHardEnoughToDaze()
    {
        // Gadget protection returns before the camera shake, the base daze, the daze sound and the
        // disconnect.
        if (P_GadgetManager.PlayerProtectedFormDizzy())
        {
            return;
        }

        CameraShaker.instance.StartCamShake(ShakeType.WallCollisionHeavy);

        base.ImpactWithSurfaceHardEnoughToDaze();
        // The instance is kept so StopDazedEffects and Reset can stop it.
        m_SoundEventDazedCartoonEffect = SoundManager.Instance.PlayEvent(GetSoundEventPath(CharFXEvent.Dazed), transform);
        DisconnectFromGrapple();
    }

    protected override void StopDazedEffects(bool fadeAway)
    {
        base.StopDazedEffects(fadeAway);
        SoundManager.Instance.StopEvent(m_SoundEventDazedCartoonEffect, fadeAway);
    }

    public override void ApplyImpulseForce(Vector2 sourcePosition, float impulseForce, float angularVelocityToApply)
    {
        // The kick sound plays and the grapple is released before the impulse is applied; the
        // injury event then uses a fixed factor of 0.5.
        SoundManager.Instance.PlayOneShotSound(GetSoundEventPath(CharFXEvent.PlayerKicked), transform);
        DisconnectFromGrapple();
        base.ApplyImpulseForce(sourcePosition, impulseForce, angularVelocityToApply);

        CameraShaker.instance.StartCamShake(ShakeType.KickedByGoat);

        SendEventPlayerInjuryCollision(0.5f);
    }

    public void ApplyPushbackForce(Vector2 sourcePosition, float impulseForce, float angularVelocityToApply)
    {
        // Calls the base impulse directly, so a pushback skips the kick sound, grapple disconnect,
        // camera shake and injury event of the override.
        base.ApplyImpulseForce(sourcePosition, impulseForce, angularVelocityToApply);
    }

    public override void CaughtByAnimal(Animal animal)
    {
        // The mission event is raised before the base capture handling runs.
        if (animal is MountainCat)
        {
            P_MissionManager.OnEventCaughtByMountainCat();
        }

        base.CaughtByAnimal(animal);

        // The active collider is re-enabled after the base capture handling.
        m_ActiveCollider.enabled = true;

        DisconnectFromGrapple();
    }

    /// <summary>
    /// Started by name from HandleEventGrappleConnectedToTarget. It pins the animal's rigidbody to
    /// the player with a FixedJoint2D and polls once per frame while the animal keeps the
    /// HangingOntoSwinger state.
    /// </summary>
    IEnumerator CR_AnimalHangingOntoPlayer()
    {
        ChangeBehaviourState(BehaviourState.CaughtByAnimalAndSwinging);
        // A local copy, so the loop keeps watching this animal even if m_AnimalThatHasCaughtMe
        // changes.
        Animal animalThatCaughtMe = m_AnimalThatHasCaughtMe;

        var attachJoint = GetComponent<FixedJoint2D>();
        if (attachJoint != null)
        {
            attachJoint.connectedBody = animalThatCaughtMe.m_RigidBody;
            attachJoint.enabled = true;
        }
        else
        {
            Debug.LogError("Cannot attach animal to hang from player as player has no FixedJoint2D");
        }

        while (animalThatCaughtMe.m_Behaviour == BehaviourState.HangingOntoSwinger)
        {
            yield return new WaitForEndOfFrame();
        }

        if (attachJoint != null)
        {
            // The loop runs for as long as m_Alive is false, so the joint stays connected until
            // the player is alive again.
            while (!m_Alive)
            {
                // Need to disconnect the animal from hanging off of us at the end of the frame in which the player died due
                // to it being used in collision checks for the player.
                yield return new WaitForEndOfFrame();
            }

            attachJoint.connectedBody = null;
            attachJoint.enabled = false;
        }

        // Default behvaviour, we can come out this way in case the enum has changed to dead and back again this frame.
        if (m_Behaviour == BehaviourState.CaughtByAnimalAndSwinging)
        {
            // Normal behaviour is restored only if nothing else has changed the state away from
            // swinging in the meantime.
            ReturnToNormalBehaviour();
        }
    }

    // EVENT HANDLERS
    private void HandleEventConnectedToEndMarker(Vector3 target)
    {
        SoundManager.Instance.PlayOneShotSound(GetSoundEventPath(CharFXEvent.LevelFinished), transform);
    }

    private void HandleEventGrappleConnectedToTarget(Vector2 target)
    {
        // This only acts while caught and not yet swinging; the animal is notified before the
        // hanging coroutine begins.
        if (m_Behaviour == BehaviourState.CaughtByAnimal)
        {
            m_AnimalThatHasCaughtMe.OnPreyConnectingGrappleWhilstCaptured();
            StartCoroutine("CR_AnimalHangingOntoPlayer");
        }
    }

    private void OnLevelPause(bool pause)
    {
        // The burning voice is stopped on both pause and unpause; on unpause it restarts only if
        // the player is still inside a lava patch.
        SoundManager.Instance.StopEvent(m_SoundEventPlayerVoiceBurning, false);
        if (!pause && m_currentLavaPatch != null)
        {
            m_SoundEventPlayerVoiceBurning = SoundManager.Instance.PlayEvent(GetSoundEventPath(CharFXEvent.PlayerOnLava), Camera.main.transform);
        }
    }

    public override void Kill(CauseOfDeath causeOfDeath)
    {
        // Kill is ignored outside the Normal game state.
        if (LevelManager.instance.m_GameState != GameState.Normal)
        {
            return;
        }

        // If either gadget check saves the player, Kill returns before any sound, event or base
        // death handling.
        if (P_GadgetManager.PlayerSavedFromDeath(causeOfDeath) ||
            P_GadgetManager.PlayerSavedWhenRocketFlying(causeOfDeath))
            return;

        SoundManager.Instance.StopEvent(m_SoundEventPlayerVoiceBurning, true);

        // The killed event is raised before base.Kill and carries the grapple's furthest distance
        // climbed.
        SendEventPlayerKilled(causeOfDeath, m_Grapple.m_MaxDistanceClimbedSoFar);
        base.Kill(causeOfDeath);

        // Only FallCliff has an extra sound; every other cause falls through with none.
        switch (causeOfDeath)
        {
            case CauseOfDeath.FallCliff:
                SoundManager.Instance.PlayEvent(GetSoundEventPath(CharFXEvent.PlayerFallingOut), transform);
                break;
        }
    }

    public void EnableForGameplay()
    {
        // The physics body becomes dynamic and the main collider is renamed back from the name
        // Reset gave it.
        m_RigidBody.isKinematic = false;
        m_ColliderMain.name = "Collision_Main";

        // Must do this to "reset" the collider locations so that they dont jump when we
        // do the rocket transition
        m_ColliderMain.enabled = false;
        m_ColliderMain.enabled = true;
    }

    /// <summary>
    /// Resets back into play.
    /// </summary>
    public void ResetForGameplay()
    {
        // A public entry point for the protected Reset.
        Reset();
    }

    /// <summary>
    /// Order: the base reset, then stopping the daze sound, snapping the line back, raising the
    /// reset-complete event, and finally renaming the collider. Listeners therefore run before the
    /// rename, and EnableForGameplay later restores the name.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();

        SoundManager.Instance.StopEvent(m_SoundEventDazedCartoonEffect, false);

        m_Grapple.ResetGrappleLineBackToPlayerImmediately();

        SendEventPlayerResetComplete();
        m_ColliderMain.name = "Collision_MainDeactivated";
    }

    public void SendEventPlayerKilled(CauseOfDeath causeOfDeath, float maxDistClimbedSoFar)
    {
        if (OnPlayerKilled != null)
        {
            OnPlayerKilled.Invoke(causeOfDeath, maxDistClimbedSoFar);
        }
    }

    public void SendEventPlayerResetComplete()
    {
        if (OnPlayerResetComplete != null)
        {
            OnPlayerResetComplete.Invoke();
        }
    }

    public void SendEventPlayerInjuryCollision(float impactForceFactor)
    {
        if (OnPlayerInjuryCollision != null)
        {
            OnPlayerInjuryCollision.Invoke(impactForceFactor);
        }
    }

    // DELEGATES
    public delegate void PlayerKillAction(CauseOfDeath causeOfDeath, float maxDistClimbedSoFar);
    public delegate void PlayerAction();
    /// <summary>
    /// Receives 1 from an avalanche hit, 0.5 from a kick, and the impact factor from
    /// InjuryFromImpact.
    /// </summary>
    public delegate void PlayerCollisionAction(float impactForce);
}
