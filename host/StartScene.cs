using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// What the start scene "StartScene" holds: the GameManager object and the managers that nothing else creates.
// P_GameManager boots the rest by itself (UIRoot, Rescue, Global, the save file, LiveOps, tutorials, timers).
public static class StartScene
{
    public const string Name = "StartScene";

    public static void Load()
    {
        SceneManager.SetActiveScene(SceneManager.CreateScene(Name));
        new GameObject("SoundManager").AddComponent<SoundManager>();
        Transform gameManager = new GameObject("GameManager").AddComponent<P_GameManager>().transform;
        // the Swrve SDK's component sits on the analytics object, which the scene keeps across levels
        new GameObject("P_AnalyticsManager").AddComponent<P_AnalyticsManager>().gameObject.AddComponent<SwrveComponent>();
        new GameObject("P_EconomyManager").AddComponent<P_EconomyManager>();
        // The managers that don't keep themselves across scenes live under the GameManager, which does.
        Child(gameManager, "P_MissionManager").AddComponent<P_MissionManager>();
        Child(gameManager, "P_GadgetManager").AddComponent<P_GadgetManager>();
        Component dialogs = Child(gameManager, "P_DialogManager").AddComponent(System.Type.GetType("P_DialogManager, Game"));
        // the dialogs of the first collapsing snow, rock, cat and lava (Dialog_<id> in the GameConfig's dialogConfig)
        foreach (var (field, id) in new[] { ("m_FirstCollapsingSnowID", 2801), ("m_FirstRockID", 2901), ("m_FirstCatID", 3001), ("m_FirstLavaID", 3101) })
            dialogs.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialogs, id);
        Child(gameManager, "LeaderboardManager").AddComponent<LeaderboardManager>();
        new GameObject("P_AdManager").AddComponent<P_AdManager>();
        new GameObject("P_AmbienceManager").AddComponent<P_AmbienceManager>();
        new GameObject("P_AchievementManager").AddComponent<P_AchievementManager>();
    }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    // Steps the player loop until the game data is initialised, at most maxFrames frames.
    public static bool BootGame(int maxFrames)
    {
        Load();
        for (int frame = 0; frame < maxFrames; frame++)
        {
            if (P_GameManager.instance != null && P_GameManager.instance.m_GameDataInitialised) return true;
            PlayerLoop.Step();
        }
        return P_GameManager.instance != null && P_GameManager.instance.m_GameDataInitialised;
    }
}
