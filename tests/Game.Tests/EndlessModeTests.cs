using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static ClimbLevel;

public class EndlessModeTests
{
    const float k_SubSceneHeight = 40f;
    static readonly string[] k_SubScenes = { "Endless_Ridge", "Endless_Gully", "Endless_Ledge", "Endless_Chimney", "Endless_Couloir" };

    // An endless sub-scene as the editor saves it: one root with its end marker at the top (where the next
    // sub-scene is placed), the marker's trigger, and a pickup spawner half way up.
    static void BuildSubScene(Scene scene)
    {
        Scene main = SceneManager.GetActiveScene();
        SceneManager.SetActiveScene(scene);   // new objects go to the scene being loaded
        GameObject root = Node(scene.name, null);
        root.SetActive(false);
        GameObject marker = Node("EndMarker", root.transform, new Vector3(0, k_SubSceneHeight, 0));
        Triggerable markerTrigger = marker.AddComponent<Triggerable>();
        marker.AddComponent<EndlessEndMarker>();
        GameObject zone = Node("Trigger", marker.transform, new Vector3(0, k_SubSceneHeight, 0));
        zone.AddComponent<BoxCollider2D>().isTrigger = true;
        Add<ActionTrigger>(zone, ("m_ObjectsToTrigger", new[] { markerTrigger }));
        GameObject content = Node("Content", root.transform);
        Add<Spawner>(Node("PickupSpawner", content.transform, new Vector3(2, k_SubSceneHeight / 2, 0)), ("m_SpawnerType", SpawnerType.Pickup));
        SceneManager.SetActiveScene(main);
        root.SetActive(true);
    }

    // Where the sub-scenes in use sit on the mountain, in the order they were placed.
    static float[] Heights(Transform inUse)
    {
        return Enumerable.Range(0, inUse.childCount).Select(i => inUse.GetChild(i).GetChild(0).position.y).ToArray();
    }

    [Fact]
    public void ClimbingLoadsTheNextSubScenesDropsTheOldOnesAndKeepsTheBestHeight()
    {
        GameBoot.Start();
        SceneManager.sceneLoaded += (scene, mode) => { if (k_SubScenes.Contains(scene.name)) BuildSubScene(scene); };
        PlayerController player = null;
        Load("100106", level =>
        {
            player = Basics(level, Vector3.zero);
            Transform prefabs = level.Find("Prefabs");
            GameObject item = Node("PickupItem", prefabs);
            item.AddComponent<BoxCollider2D>().isTrigger = true;
            Mesh("Placeholder", item.transform);
            item.AddComponent<PickupEndless>();
            Set(level.GetComponentInChildren<LevelManager>(true), "m_Prefab_PickupItem", item.GetComponent<Pickup>());

            GameObject bottom = Node("BottomOfMountain", level);
            GameObject startPiece = Node("StartPiece", level);
            Add<EndlessModeManager>(Node("EndlessModeManager", level),
                ("m_BottomOfMountain", bottom),
                ("m_BottomOfMountainAnchor", Node("Anchor", startPiece.transform, new Vector3(0, 10, 0)).transform),
                ("m_BestLine", Node("BestLine", level).transform));
            Add<EndlessLevelSettings>(Node("EndlessLevelSettings", level),
                ("m_MountainStartPieceRootObject", startPiece),
                ("m_EndlessBaseConfig", new EndlessBaseConfig { m_Prefab_PickupItemsValueLow = new GameObject[0], m_Prefab_PickupItemsValueMedium = new GameObject[0], m_Prefab_PickupItemsValueHigh = new GameObject[0] }),
                ("m_EndlessLevelDifficultySets", new[] { new EndlessLevelSet { m_LevelNames = (string[])k_SubScenes.Clone() } }),
                ("m_EndlessLevelStages", new[] { new EndlessStage
                {
                    m_ChanceOfPickupSpawnedValueLow = 1f,
                    m_EndlessLevelConfigs = new[] { new EndlessLevelConfig { m_SetToSpawnFromIndex = 0, m_NumLevelsToSpawn = 2 } },
                } }));
            Node("EndlessSpawnerManager", level).AddComponent<EndlessSpawnerManager>();
            GameObject bounds = Node("OutOfBounds", level);
            bounds.AddComponent<BoxCollider2D>().isTrigger = true;
            bounds.AddComponent<OutOfBoundsCheck>();
        });
        Assert.Equal(GameMode.Endless, LevelManager.instance.m_GameMode);
        StartClimbing(player);
        Transform inUse = Get<Transform>(EndlessModeManager.instance, "m_TransSubLevelContainer");
        var climb = new List<Transform>();   // the sub-scenes placed on the mountain, bottom first
        for (int i = 0; i < inUse.childCount; i++) climb.Add(inUse.GetChild(i));
        Assert.Equal(3, climb.Count);
        for (int i = 0; i < 3; i++) Assert.Equal(new Vector3(0, 10 + i * k_SubSceneHeight, 0), climb[i].GetChild(0).position);

        // the first sub-scene's spawner has produced its pickup, an item of the zone's collection
        GameObject spawned = climb[0].GetComponentInChildren<Spawner>().transform.GetChild(0).gameObject;
        Assert.NotNull(spawned.GetComponent<PickupEndless>());
        Assert.Equal("500001", spawned.GetComponent<InGamePickup>().vo.id);

        // the player climbs past the end markers of three sub-scenes: two more are placed on top, the first is dropped
        Collider2D playerCollider = player.transform.Find("Collision_Main").GetComponent<Collider2D>();
        for (int i = 0; i < 3; i++)
        {
            player.m_RigidBody.position = new Vector2(0, 10 + (i + 1) * k_SubSceneHeight);
            Touch(climb[i].GetComponentInChildren<ActionTrigger>(), playerCollider);
            GameBoot.Frames(30);
        }
        // (a sub-scene let go goes back to the pool, and may come back later on top)
        float[] expected = { 50, 90, 130, 170 };
        GameBoot.FramesUntil(() => Heights(inUse).SequenceEqual(expected), 120);
        Assert.Equal(new[] { climb[1], climb[2] }, new[] { inUse.GetChild(0), inUse.GetChild(1) });
        Assert.Equal(130, EndlessModeManager.instance.m_MaxHeightReachedThisAttempt);

        // a fall out of the level ends the climb; the level end keeps the best height
        Object.FindObjectOfType<OutOfBoundsCheck>().gameObject.SendMessage("OnTriggerExit2D", playerCollider);
        LevelData data = P_GameManager.GetLevelData("100106");
        GameBoot.FramesUntil(() => data.m_BestClimbMeters > 0, 300);
        Assert.Equal(130, data.m_BestClimbMeters);
        // and the level-failed sound is heard
        Assert.Contains(SFXLib.FX.LevelFailed, CameraAndSoundTests.PlayingEvents());
    }
}
