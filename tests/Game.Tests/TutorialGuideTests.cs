using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialGuideTests
{
    static Button MapButton(string name, Vector3 position, params string[] tutorialKeys)
    {
        var go = new GameObject(name);
        // Inactive while its components are added, so TutorialObject wakes at SetActive(true) with
        // its keys already set.
        go.SetActive(false);
        // false keeps localPosition relative to the scene menu.
        go.transform.SetParent(UIRoot.CurrentSceneMenu.transform, false);
        go.transform.localPosition = position;
        ((RectTransform)go.transform).sizeDelta = new Vector2(240, 90);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // Only buttons given keys get a TutorialObject; the settings button gets none.
        if (tutorialKeys.Length > 0) go.AddComponent<TutorialObject>().m_TutorialIndexs = tutorialKeys;
        go.SetActive(true);
        return button;
    }

    [Fact]
    public void TheGuideHolesTheOverlayOverThePlayButtonAndOnlyATapThereGoesThroughToItAndTheNextStepFollows()
    {
        GameBoot.Start();
        TutorialManager tutorial = TutorialManager.Instance;
        // Steps 1 to 3 finished, so the next to run is step 4.
        TutorialManager.UpdateFromOuterSource("{\"m_FinishedSteps\":[1,2,3],\"m_AnalyticsIds\":[]}");

        // the map scene: its camera, the event system, the level panel's play button and the settings button
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        UnderThePointer.Tapper pointer = UIRoot.Instance.gameObject.AddComponent<UnderThePointer.Tapper>();
        Button play = MapButton("Button_Play", new Vector3(120, -300, 0), "main_play");
        Button settings = MapButton("Button_Settings", new Vector3(-300, 500, 0));
        int plays = 0, settingsOpened = 0;
        play.onClick.AddListener(() => plays++);
        settings.onClick.AddListener(() => settingsOpened++);

        Transform panel = UIRoot.Instance.transform.Find("UICommon/UITutorialPanel");
        Image mask = panel.Find("Mask").GetComponent<Image>();
        GameObject tap = panel.Find("Tap").gameObject;
        Transform dialog = UIRoot.Instance.transform.Find("UICommon/UIDialogPanel");

        // the map is ready (LevelMenu): step 4 asks for the play button
        GlobalEvents.OnMainMenuReady();
        Assert.Equal(4, tutorial.CurrentStepId);
        // The mask taking raycasts marks the guide as up; waits up to 60 frames.
        GameBoot.FramesUntil(() => mask.raycastTarget, 60);
        Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha);
        Assert.True(panel.GetComponent<Image>().raycastTarget);
        // The hole is centred on the play button and sized like it (240 by 90).
        Assert.True(Vector3.Distance(play.transform.position, mask.transform.position) < 0.01f);
        Assert.Equal(new Vector2(240, 90), mask.rectTransform.sizeDelta);
        Assert.True(tap.activeSelf);
        Assert.True(dialog.gameObject.activeSelf);

        // anywhere else the overlay takes the tap
        UnderThePointer.Tap(pointer, panel.gameObject, settings.gameObject);
        Assert.Equal(0, settingsOpened);
        Assert.Equal(4, tutorial.CurrentStepId);

        // through the hole the tap reaches the play button; step 4 is over and step 5 waits for the next level
        UnderThePointer.Tap(pointer, mask.gameObject, panel.gameObject, play.gameObject);
        Assert.Equal(1, plays);
        Assert.Equal(5, tutorial.CurrentStepId);
        // Destroy takes effect at the end of the frame, so the step components are checked one
        // frame later.
        GameBoot.Frames(1);
        Assert.Null(tutorial.GetComponent<TutorialItem4>());
        Assert.NotNull(tutorial.GetComponent<TutorialItem5>());
        Assert.Equal(0f, panel.GetComponent<CanvasGroup>().alpha);
        Assert.False(mask.raycastTarget);
        Assert.False(tap.activeSelf);
        Assert.False(dialog.gameObject.activeSelf);

        // the step's listener is gone from the button
        UnderThePointer.Tap(pointer, play.gameObject);
        // This second tap counts only the button's own listener; the step stays at 5.
        Assert.Equal(2, plays);
        Assert.Equal(5, tutorial.CurrentStepId);
    }

    [Fact]
    public void TheFirstLevelsStepSpeaksAtTheStartAndAtTheFirstSurvivorAndEndsWhenTheGuidedNextButtonIsTapped()
    {
        GameBoot.Start();
        TutorialManager tutorial = TutorialManager.Instance;
        // Steps 1 and 2 finished, so the next to run is step 3.
        TutorialManager.UpdateFromOuterSource("{\"m_FinishedSteps\":[1,2],\"m_AnalyticsIds\":[]}");
        UnderThePointer.Tapper pointer = UIRoot.Instance.gameObject.AddComponent<UnderThePointer.Tapper>();
        Transform panel = UIRoot.Instance.transform.Find("UICommon/UITutorialPanel");
        Image mask = panel.Find("Mask").GetComponent<Image>();
        Transform dialog = UIRoot.Instance.transform.Find("UICommon/UIDialogPanel");
        Text dialogText = dialog.Find("Dialog/Content/Text").GetComponent<Text>();

        // on the map step 3 asks for the first level, which the map loads
        MapButton("Button_Play", Vector3.zero, "main_play");
        string requested = null;
        GlobalEvents.OnLoadLevelRequest += id => requested = id;
        GlobalEvents.OnMainMenuReady();
        Assert.Equal(3, tutorial.CurrentStepId);
        // The load request comes some frames later; waits up to 60.
        GameBoot.FramesUntil(() => requested != null, 60);
        Assert.Equal("100101", requested);
        Collider2D survivor = null;
        LevelScene level = LevelScene.Load(requested, scene =>
        {
            GameObject pickup = LevelScene.Node("Pickup_1", scene.Root); // the level's first survivor (P_1)
            pickup.transform.position = new Vector3(0, 30, 0);
            pickup.AddComponent<PickupLinear>();
            survivor = pickup.AddComponent<BoxCollider2D>();
        });
        // Added after the load; the level's UI needs an event system.
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // once the start sequence is over: how to climb
        level.RunStartSequence();
        // Matched against the localized text of the key, not the key itself.
        GameBoot.FramesUntil(() => dialog.gameObject.activeSelf && dialogText.text == I2.Loc.ScriptLocalization.Get("Dialog_2"), 60);
        dialog.Find("Dialog/Button_Continue").GetComponent<Button>().onClick.Invoke();

        // the climb starts and the first survivor (a member, P_1) is reached
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
        // Id 2 is recorded by the time the first grapple holds.
        Assert.True(tutorial.HasAnalyticsData("2"));
        level.Enter(survivor);

        // straight on to the top: the step's dialog about the survivor comes a little later; after the level end's
        // banners the guide points at the next button, and a tap there ends the step
        level.Enter(level.EndTrigger);
        bool survivorDialog = false;
        // The survivor dialog can show and close before the mask comes up, so each frame latches a
        // sighting with |=.
        GameBoot.FramesUntil(() =>
        {
            survivorDialog |= dialog.gameObject.activeSelf && dialogText.text == I2.Loc.ScriptLocalization.Get("Dialog_301");
            return mask.raycastTarget;
        }, 400);
        Assert.True(survivorDialog);
        GameObject next = tutorial.GetTutorialObject("over_next").gameObject;
        // Here "over_next" is the game over screen's Control/Button_Next.
        Assert.Same(UIRoot.FindInChild<UIGameOver>().transform.Find("Control/Button_Next").gameObject, next);
        UnderThePointer.Tap(pointer, mask.gameObject, panel.gameObject, next);
        // One frame for the deferred Destroy of the step component.
        GameBoot.Frames(1);
        Assert.True(tutorial.HasAnalyticsData("3"));
        Assert.Null(tutorial.GetComponent<TutorialItem3>());
        Assert.False(mask.raycastTarget);
    }

    [Fact]
    public void ANewPlayerGoesThroughTheForcedGuideFromTheFirstNewsToTheRadarLevelsEndTappingWhatTheGuidePointsAt()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        TutorialManager tutorial = TutorialManager.Instance;
        UnderThePointer.Tapper pointer = UIRoot.Instance.gameObject.AddComponent<UnderThePointer.Tapper>();
        Transform panel = UIRoot.Instance.transform.Find("UICommon/UITutorialPanel");
        Image mask = panel.Find("Mask").GetComponent<Image>();

        // once the guide's overlay is up with its hole over the object of the key, the player taps there
        System.Action<string> tapGuided = key =>
        {
            // Each guided tap waits, up to 600 frames, for the overlay to take raycasts.
            GameBoot.FramesUntil(() => mask.raycastTarget, 600);
            GameObject target = tutorial.GetTutorialObject(key).gameObject;
            // The key is the message, so a failure names the object of the step.
            Assert.True(Vector3.Distance(target.transform.position, mask.transform.position) < 0.01f, key);
            UnderThePointer.Tap(pointer, mask.gameObject, panel.gameObject, target);
            // Every guided tap closes the overlay.
            Assert.False(mask.raycastTarget, key);
        };
        // a level's scene, built when the game loads it (with the event system a scene holds for its UI); its end
        // reached after the first grapple (the tap's ray hit and the end flag's trigger, as the engine sends them)
        System.Func<string, LevelScene> builtWhenLoaded = id =>
            LevelScene.WhenLoaded(id, s => LevelScene.Node("EventSystem", s.Root).AddComponent<EventSystem>());
        // Manager is set once the level scene is up; the active scene is then "Level_" + id, e.g.
        // "Level_100101".
        System.Action<LevelScene, string> loaded = (scene, id) =>
        {
            GameBoot.FramesUntil(() => scene.Manager != null, 300);
            Assert.Equal("Level_" + id, SceneManager.GetActiveScene().name);
        };
        System.Action<LevelScene> climbToTheEnd = scene =>
        {
            scene.ShootGrappleAt(scene.Player.transform.position + new Vector3(0, 20, 0));
            GameBoot.FramesUntil(() => scene.Grapple.m_GrappleAttached, 60);
            scene.Enter(scene.EndTrigger);
        };
        System.Func<StartSceneMap> backOnTheMap = () =>
        {
            GameBoot.FramesUntil(() => UIRoot.IsInStartScene && !UIRoot.IsInLoading, 300);
            return StartSceneMap.Build(); // the start scene holds the map again; when it is ready the next step runs
        };

        // 1: the finger on the first news' go button; 2: the map flies to zone 1001 and selects 100101
        StartSceneMap.Build();
        Assert.Equal(1, tutorial.CurrentStepId);
        // Step 1's finger is up once "Tap" shows.
        GameBoot.FramesUntil(() => panel.Find("Tap").gameObject.activeSelf, 90);
        GameObject go = tutorial.GetTutorialObject("newspaper").gameObject;
        // The tap passes ClickMask, the panel and the mask before it reaches the news' button.
        UnderThePointer.Tap(pointer, panel.Find("ClickMask").gameObject, panel.gameObject, mask.gameObject, go);
        Assert.Equal(2, tutorial.CurrentStepId);
        // Registered before the tap that loads the level, so the builder is in place when the game
        // loads it.
        LevelScene level = builtWhenLoaded("100101");
        GameBoot.FramesUntil(() => tutorial.CurrentStepId == 3, 300);
        Assert.Equal("100101", MapZoneManager.instance.m_currentSelectedLevel);

        // 3: the game loads 100101; past the how-to-climb dialog, up to the end and the guided next button
        loaded(level, "100101");
        level.RunStartSequence();
        Transform dialog = UIRoot.Instance.transform.Find("UICommon/UIDialogPanel");
        GameBoot.FramesUntil(() => dialog.gameObject.activeSelf, 60);
        // Closes the how-to-climb dialog.
        UnderThePointer.Tap(dialog.Find("Dialog/Button_Continue"));
        climbToTheEnd(level);
        tapGuided("over_next");
        Assert.Equal(LevelStatus.Completed, data.GetLevelData("100101").m_Status);

        // 4: the guided play button loads the next level, 100102; a fall out of it, and with no ad the fail screen's
        // map button takes the player back to step 4
        backOnTheMap();
        Assert.Equal(4, tutorial.CurrentStepId);
        // Registered before the guided tap that loads the level.
        level = builtWhenLoaded("100102");
        tapGuided("main_play");
        Assert.Equal(5, tutorial.CurrentStepId);
        loaded(level, "100102");
        level.RunStartSequence();
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
        // Leaving the level's bounds is a fall.
        level.Exit(level.Bounds);
        Transform toTheMap = UIRoot.FindInChild<UIGameOver>().transform.Find("ControlEndless/Button_Map");
        // With no ad the fail screen's map button shows; waits up to 600 frames.
        GameBoot.FramesUntil(() => toTheMap.gameObject.activeInHierarchy, 600);
        // On the fail screen "over_next" is the map button, not a next button.
        Assert.Same(toTheMap.gameObject, tutorial.GetTutorialObject("over_next").gameObject);
        UnderThePointer.Tap(toTheMap);
        backOnTheMap();
        // Step 5 was not finished, so the map runs step 4 again.
        Assert.Equal(4, tutorial.CurrentStepId);

        // 4 again, then 5: the new area banner, then the next button
        level = builtWhenLoaded("100102");
        tapGuided("main_play");
        Assert.Equal(5, tutorial.CurrentStepId);
        loaded(level, "100102");
        level.RunStartSequence();
        climbToTheEnd(level);
        tapGuided("Banner_NewArea");
        UnderThePointer.Tap(tutorial.GetTutorialObject("over_next").transform); // no guide over it

        // 6: 100103 unlocked with coins, confirmed in the message box; 7: the guided play button loads it
        StartSceneMap map = backOnTheMap();
        Assert.Equal(6, tutorial.CurrentStepId);
        // Read before the unlock, to check the exact price below.
        int coins = data.m_NumCredits;
        tapGuided("main_unlock");
        Assert.Equal("100103", map.Manager.m_currentSelectedLevel);
        tapGuided("Confirm");
        // The balance drops by the level's requireCoinCount and no more.
        Assert.Equal(coins - Global.LevelConfig.GetLevelById("100103").requireCoinCount, data.m_NumCredits);
        Assert.Equal(LevelStatus.Playable, data.GetLevelData("100103").m_Status);
        Assert.Equal(7, tutorial.CurrentStepId);
        level = builtWhenLoaded("100103");
        tapGuided("main_play");
        Assert.Equal(8, tutorial.CurrentStepId);
        loaded(level, "100103");

        // 8: after the intro the gadget choice screen: the Radar slot (the one Radar step 8 gave), then its play
        // button; up to the end and the guided next button, which ends the forced guide
        level.TapToStartIntro();
        tapGuided("Radar");
        tapGuided("gadget_play");
        // Radar is the only gadget equipped.
        Assert.Equal(new[] { GadgetType.Radar }, P_GadgetManager.Instance.GetEquipedGadgetList().Select(g => g.Type));
        // The climb can begin only once the game is ready to start; waits up to 60 frames.
        GameBoot.FramesUntil(() => level.Manager.m_GameState == GameState.ReadyToStart, 60);
        climbToTheEnd(level);
        tapGuided("over_next");
        GameBoot.Frames(1);
        // No step component is left on the manager.
        Assert.Null(tutorial.GetComponent<TutorialBase>());
        Assert.True(tutorial.IsForceGuideEnd());
        // The save begins with steps 1 to 8 finished.
        Assert.StartsWith("{\"m_FinishedSteps\":[1,2,3,4,5,6,7,8]", PlayerPrefs.GetString("tutorial_save_data"));
    }
}
