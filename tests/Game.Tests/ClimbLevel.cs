using System;
using System.Reflection;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

// Test setup for the survivor, hazard and endless tests: a level scene is an engine scene that is not written, so
// these build the objects that scene would hold (LevelManager, the camera rig, the player, the level's objects)
// when it loads, with their serialized fields set as the scene sets them.
public static class ClimbLevel
{
    /// <summary>
    /// Combined with DeclaredOnly below, so each type in the chain is searched for its own fields
    /// only.
    /// </summary>
    const BindingFlags k_Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // Sets a serialized field (private ones too, declared on the type or a base type).
    public static void Set(object target, string field, object value)
    {
        // GetField on a derived type does not return a base type's private fields, so each base
        // type is searched in turn, the most derived first.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, k_Fields | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        // Throwing makes a renamed field fail the test at setup instead of leaving a default value
        // in place.
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, k_Fields | BindingFlags.DeclaredOnly);
            // A field of another type throws InvalidCastException here.
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static GameObject Node(string name, Transform parent, Vector3 position = default)
    {
        var go = new GameObject(name);
        // SetParent with false keeps local values; the next line then sets the world position, so
        // position is world-space with or without a parent.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.position = position;
        return go;
    }

    public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        // Fields are set after AddComponent; a component on an inactive hierarchy, as Load builds,
        // has not run Awake yet, so Awake sees them set.
        foreach (var (field, value) in fields) Set(c, field, value);
        return c;
    }

    public static ParticleSystem Particles(string name, Transform parent)
    {
        return Node(name, parent).AddComponent<ParticleSystem>();
    }

    // The colliders a physical object finds by name: the live one and the one it swaps to when it dies.
    public static Collider2D Colliders(GameObject go)
    {
        // The dead collider starts disabled; only Collision_Main is live and returned.
        Node("Collision_Dead", go.transform).AddComponent<CircleCollider2D>().enabled = false;
        return Node("Collision_Main", go.transform).AddComponent<CircleCollider2D>();
    }

    // A mountain cat as a level places it: its body, the zone it spots prey in and the trigger it catches them with.
    public static MountainCat MountainCat(Transform level, Vector3 position)
    {
        GameObject cat = Node("MountainCat", level, position);
        cat.AddComponent<Rigidbody2D>();
        Colliders(cat);
        Collider2D spot = Node("AttackZone", cat.transform).AddComponent<CircleCollider2D>();
        Collider2D catcher = Node("CatchTarget", cat.transform).AddComponent<CircleCollider2D>();
        spot.isTrigger = catcher.isTrigger = true;
        // The catch trigger starts disabled; only the attack zone detects at first.
        catcher.enabled = false;
        return Add<MountainCat>(cat,
            ("m_Animator", cat.AddComponent<Animator>()),
            ("m_AttackZoneTriggerCollider", spot),
            ("m_CatchTargetTriggerCollider", catcher),
            ("m_PreyAttachPosPlayer", Node("PreyAttachPosPlayer", cat.transform)),
            ("m_PreyAttachPosNonPlayerObjects", Node("PreyAttachPosNonPlayerObjects", cat.transform)),
            ("m_ParticlePrefabDazed", Particles("DazedParticles", cat.transform)),
            ("m_ParticlesDazedPosition", cat.transform));
    }

    // Loads the level through the game (as the map's LevelMenu does on a level request) and builds its objects under
    // one root, inactive while it is built and activated at once, as a scene's objects wake together.
    public static void Load(string levelId, Action<Transform> build)
    {
        // The handler matches on this name, so other scenes loading meanwhile are ignored.
        string sceneName = Global.LevelConfig.GetLevelById(levelId).name;
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = null;
        // The delegate is declared first as null so the lambda can unsubscribe itself by name.
        onLoaded = (scene, mode) =>
        {
            if (scene.name != sceneName) return;
            // Unsubscribed on the first match, so the level is built only once.
            SceneManager.sceneLoaded -= onLoaded;
            GameObject root = Node("Level", null);
            // Inactive while built, so no component runs Awake or OnEnable before its fields and
            // siblings exist.
            root.SetActive(false);
            build(root.transform);
            root.SetActive(true);
        };
        // Subscribed before the load call, so the event cannot be missed if it fires during that
        // call.
        SceneManager.sceneLoaded += onLoaded;
        P_GameManager.instance.LoadNormalGameLevel(levelId);
        GameBoot.FramesUntil(() => LevelManager.instance != null && LevelManager.instance.m_GameState == GameState.LevelWaitBeforeStartSequence);
        // the player taps to start the helicopter intro (a tap in the wait's first half second is ignored)
        for (int i = 0; i < 30; i++)
        {
            GameBoot.Frames(10);
            // Checked before each tap, so no extra tap lands once the intro has begun.
            if (LevelManager.instance.m_GameState != GameState.LevelWaitBeforeStartSequence) break;
            LevelManager.instance.SkipWaitBeforeStartSequence();
        }
        GameBoot.FramesUntil(() => LevelManager.instance.m_GameState == GameState.ReadyToStart);
    }

    // What a level scene always holds: the level manager, the camera rig, the helicopter intro and the player with
    // its tap input.
    // A normal level also has its end flag, at the top.
    public static PlayerController Basics(Transform level, Vector3 playerPos, Vector3? endFlagPos = null)
    {
        GameObject prefabs = Node("Prefabs", level);
        // Kept inactive so these templates never wake; they only serve as prefabs for the level.
        prefabs.SetActive(false);
        ParticleSystem dazed = Particles("DazedParticles", prefabs.transform);
        GameObject heli = Node("Helicopter", prefabs.transform);
        HelicopterDisplay display = heli.AddComponent<HelicopterDisplay>();
        display.m_playerMarker = Node("PlayerMarker", heli.transform).transform;
        display.m_meshAnchor = Node("MeshAnchor", heli.transform).transform;
        display.m_displayList = new[] { Node("Helicopter_1000", prefabs.transform) };
        heli.AddComponent<Rigidbody>();
        var flyIn = new AnimationClip { name = "Helicopter_FlyToReadyPosition", m_Length = 0.5f };
        heli.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(flyIn);

        GameObject intro = Node("IntroSequence", Node("IntroRoot", level, playerPos).transform);
        IntroSequence introSequence = Add<IntroSequence>(intro, ("m_IntroCamera", Node("IntroCamera", intro.transform).AddComponent<Camera>()));
        GameObject heliPos = Node("HelicopterPosition", level, playerPos);
        Add<LevelManager>(Node("LevelManager", level),
            ("m_IntroSequence", introSequence),
            ("m_TimeTakenForDeathSequence", 2f),
            ("m_CameraInitialPlayerFocusPos", Node("CameraFocus", level, playerPos).transform),
            ("m_PrefabHelicopter", display),
            ("m_HelicopterPosition", heliPos.transform));

        // The camera starts 7 above and 39 behind the player.
        GameObject cam = Node("Main Camera", level, playerPos + new Vector3(0, 7, -39));
        // Camera.main finds the camera by the MainCamera tag.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // FMOD 3D events need a StudioListener to be heard.
        Node("Listener", cam.transform).AddComponent<StudioListener>();
        Add<CameraManager>(cam, ("m_CameraUI", Node("UICamera", level).AddComponent<Camera>()));
        cam.AddComponent<CameraShaker>();

        // Only a normal level gets an end flag; leaving endFlagPos null builds a level without
        // one.
        if (endFlagPos != null)
        {
            GameObject flag = Node("LevelEnd", level, endFlagPos.Value);
            Add<LevelEnd>(flag,
                ("m_AutoSuckToLocation", Node("AutoSuckTo", flag.transform, endFlagPos.Value)),
                ("m_WinParticles", Particles("WinParticles", flag.transform)),
                ("m_AnimRaiseFlag", Node("Flag", flag.transform).AddComponent<Animator>()));
            Triggerable flagTrigger = flag.AddComponent<Triggerable>();
            GameObject zone = Node("EndTrigger", flag.transform, endFlagPos.Value);
            // The end trigger is a trigger collider, and entering it fires the flag's Triggerable.
            zone.AddComponent<BoxCollider2D>().isTrigger = true;
            Add<ActionTrigger>(zone, ("m_ObjectsToTrigger", new[] { flagTrigger }));
        }

        GameObject player = Node("Player", Node("PlayerRoot", level).transform, playerPos);
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<LineRenderer>();
        Colliders(player);
        GameObject hook = Node("GrappleHook", Node("GrappleHookHolder", level).transform);
        GrappleHook grappleHook = Add<GrappleHook>(hook,
            ("m_GrappleHookTravellingObj", Mesh("Travelling", hook.transform)),
            ("m_GrappleHookConnectedObj", Mesh("Connected", hook.transform)),
            ("m_DummyEndTarget", Node("GrappleTarget", level).transform),
            ("m_ParticlesConnectGrappleSnow", Particles("SnowParticles", hook.transform)),
            ("m_GrappleSpeedModifierOverDist", AnimationCurve.Constant(0, 1, 1)));
        Add<GrappleScript>(player, ("m_GrappleHookEnd", grappleHook));
        PlayerController controller = Add<PlayerController>(player,
            ("m_ParticlePrefabDazed", dazed),
            ("m_ParticlesDazedPosition", player.transform),
            ("m_GrappleHook", grappleHook),
            ("m_ObjectGrappleForbid", Node("GrappleForbid", player.transform)));
        // the player's tap input, which the level's HUD finds the player through
        Add<GrappleInputManager>(player, ("m_PlayerPosZTransitionOnStartingClimbing", AnimationCurve.Linear(0, 1, 1, 0)));
        return controller;
    }

    public static GameObject Mesh(string name, Transform parent)
    {
        GameObject go = Node(name, parent);
        go.AddComponent<MeshRenderer>();
        return go;
    }

    // The player's first grapple onto the mountain, as GrappleInputManager does when the grapple connects while
    // the level is ready to start; the level is then in play.
    public static void StartClimbing(PlayerController player)
    {
        player.EnableForGameplay();
        LevelManager.instance.StartedClimbingMountain();
        // Returns only once the state is Normal, so callers act on a level in play.
        GameBoot.FramesUntil(() => LevelManager.instance.m_GameState == GameState.Normal);
    }

    // What the physics engine sends when two colliders start to overlap (one of them a trigger).
    public static void Touch(Component trigger, Collider2D other)
    {
        // SendMessage reaches only the trigger's own GameObject; DontRequireReceiver keeps a
        // missing handler from raising an error.
        trigger.gameObject.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
    }
}
