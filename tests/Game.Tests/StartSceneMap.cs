using System.Linq;
using UnityEngine;

// The world map of the start scene "StartScene", an engine scene that is not written (the host's start builds the
// managers only): the style manager, the event system, the main camera, the map with a MapZone per config zone (each
// with a LevelMarker per level of the zone, in the config's index order) and its helicopter, and the map screen's UI
// (LevelMenu, from its prefab, under the scene menu), with their serialized fields set as the scene sets them. The
// prefabs the scene refers to sit under an inactive holder, as assets do outside the scene.
public sealed class StartSceneMap
{
    public MapZoneManager Manager;
    public LevelMenu Menu;

    // A fresh start of the game for a player past the tutorial, back on the map from level 1-2: 1-1 and 1-2 are
    // done (1-3 costs 20 coins), the news of the first zone was read.
    public static GameData PlayerBackFromLevel1_2(int coins)
    {
        GameBoot.Start();
        // The tutorial save as JSON: steps 1 to 27 finished, no analytics ids recorded.
        TutorialManager.UpdateFromOuterSource("{\"m_FinishedSteps\":[1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20,21,22,23,24,25,26,27],\"m_AnalyticsIds\":[]}");
        GameData data = P_GameManager.instance.m_GameData;
        // Set after the boot, which builds the GameData these lines change.
        data.GetLevelData("100101").m_Status = LevelStatus.Completed;
        data.GetLevelData("100102").m_Status = LevelStatus.Completed;
        data.GetZoneData("1001").m_ShowNews = true;
        data.m_LastPlayedLevelId = "100102";
        data.m_NumCredits = coins;
        return data;
    }

    // Builds the map in the loaded start scene and steps until the map screen is ready (GlobalEvents.OnMainMenuReady).
    public static StartSceneMap Build()
    {
        var map = new StartSceneMap();

        LevelScene.Node("UIStyleManager", null).AddComponent<P_UIStyleManager>();
        LevelScene.Node("EventSystem", null).AddComponent<UnityEngine.EventSystems.EventSystem>();
        GameObject camera = LevelScene.Node("Main Camera", null);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();

        Transform prefabs = LevelScene.Node("Prefabs", null).transform;
        // Inactive, so the components under it never wake as scene objects; copies made from them
        // have no parent and run.
        prefabs.gameObject.SetActive(false);
        ParticleSystem celebration = LevelScene.Node("UnlockCelebration", prefabs).AddComponent<ParticleSystem>();
        GameObject heli = LevelScene.Node("MapHelicopter", prefabs);
        HelicopterDisplay display = heli.AddComponent<HelicopterDisplay>();
        display.m_meshAnchor = LevelScene.Node("MeshAnchor", heli.transform).transform;
        display.m_displayList = new[] { LevelScene.Node("Helicopter_1000", prefabs) };

        GameObject root = LevelScene.Node("Map", null);
        // Kept inactive until every serialized field below is set, so Awake and OnEnable of the
        // map's components run at SetActive(true) with the fields filled, as a scene load does.
        root.SetActive(false);
        ZoneConfigItem[] zones = Global.ZoneConfig.zones.ToArray();
        var mapZones = new MapZone[zones.Length];
        for (int i = 0; i < zones.Length; i++)
        {
            GameObject peak = LevelScene.Node("Zone_" + zones[i].id, root.transform);
            // Each zone 100 units right of the one before, so no two peaks share a position.
            peak.transform.position = new Vector3(i * 100f, 0f, 0f);
            peak.AddComponent<MeshRenderer>();
            MapZone zone = peak.AddComponent<MapZone>();
            LevelScene.Set(zone, "m_zoneId", zones[i].id);
            zone.m_HelicopterPoint = LevelScene.Node("HelicopterPoint", peak.transform).transform;
            // Ordered by the config index, so marker i belongs to the zone's level with the i-th
            // lowest index, whatever order the config lists them in.
            zone.m_LevelMarkers = Global.LevelConfig.GetLevelsByZoneId(zones[i].id).OrderBy(l => l.index)
                .Select(l => LevelScene.Node("LevelMarker", peak.transform).AddComponent<LevelMarker>()).ToArray();
            mapZones[i] = zone;
        }
        map.Manager = root.AddComponent<MapZoneManager>();
        map.Manager.m_MapZones = mapZones;
        map.Manager.m_PrefabParticleSystemUnlockCelebration = celebration;
        map.Manager.m_PrefabHelicopter = display;
        map.Manager.m_HelicopterDefaultPosition = LevelScene.Node("HelicopterDefault", root.transform).transform;
        map.Manager.m_HelicopterPosition = LevelScene.Node("HelicopterPosition", root.transform).transform;
        // Empty, not null: the map has no view path.
        map.Manager.m_TransViewPath = new Transform[0];
        root.SetActive(true);

        // Subscribed before LevelMenu is created, so the event is not missed if it is raised
        // during the creation; removed after, so later builds in the same run do not trip this
        // flag.
        bool ready = false;
        System.Action onReady = () => ready = true;
        GlobalEvents.OnMainMenuReady += onReady;
        map.Menu = UIRoot.CurrentSceneMenu.CreateInstance<LevelMenu>();
        GameBoot.FramesUntil(() => ready, 120);
        GlobalEvents.OnMainMenuReady -= onReady;
        return map;
    }

    // A tap on a peak of the map, as the engine sends it to the peak's collider.
    public void TapPeak(string zoneId)
    {
        MapZone zone = Manager.GetMapZone(zoneId);
        // A tap is the down then the up, in the order the engine sends them.
        zone.SendMessage("OnMouseDown");
        zone.SendMessage("OnMouseUp");
    }

    // The button that floats over a level's marker when its zone is open.
    public LevelInfoPanel LevelButton(string levelId)
    {
        // The button is named after the level's m_LevelName, not its id.
        return UIRoot.FindNode("Button_" + P_GameManager.GetLevelData(levelId).m_LevelName).GetComponent<LevelInfoPanel>();
    }
}
