using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TutorialGuideTests
{
    static Button MapButton(string name, Vector3 position, params string[] tutorialKeys)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(UIRoot.CurrentSceneMenu.transform, false);
        go.transform.localPosition = position;
        ((RectTransform)go.transform).sizeDelta = new Vector2(240, 90);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (tutorialKeys.Length > 0) go.AddComponent<TutorialObject>().m_TutorialIndexs = tutorialKeys;
        go.SetActive(true);
        return button;
    }

    [Fact]
    public void TheGuideHolesTheOverlayOverThePlayButtonAndOnlyATapThereGoesThroughToItAndTheNextStepFollows()
    {
        GameBoot.Start();
        TutorialManager tutorial = TutorialManager.Instance;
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
        GameBoot.FramesUntil(() => mask.raycastTarget, 60);
        Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha);
        Assert.True(panel.GetComponent<Image>().raycastTarget);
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
        GameBoot.Frames(1);
        Assert.Null(tutorial.GetComponent<TutorialItem4>());
        Assert.NotNull(tutorial.GetComponent<TutorialItem5>());
        Assert.Equal(0f, panel.GetComponent<CanvasGroup>().alpha);
        Assert.False(mask.raycastTarget);
        Assert.False(tap.activeSelf);
        Assert.False(dialog.gameObject.activeSelf);

        // the step's listener is gone from the button
        UnderThePointer.Tap(pointer, play.gameObject);
        Assert.Equal(2, plays);
        Assert.Equal(5, tutorial.CurrentStepId);
    }

    [Fact]
    public void TheFirstLevelsStepSpeaksAtTheStartAndAtTheFirstSurvivorAndEndsWhenTheGuidedNextButtonIsTapped()
    {
        GameBoot.Start();
        TutorialManager tutorial = TutorialManager.Instance;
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
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // once the start sequence is over: how to climb
        level.RunStartSequence();
        GameBoot.FramesUntil(() => dialog.gameObject.activeSelf && dialogText.text == I2.Loc.ScriptLocalization.Get("Dialog_2"), 60);
        dialog.Find("Dialog/Button_Continue").GetComponent<Button>().onClick.Invoke();

        // the climb starts and the first survivor (a member, P_1) is reached
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
        Assert.True(tutorial.HasAnalyticsData("2"));
        level.Enter(survivor);

        // straight on to the top: the step's dialog about the survivor comes a little later; after the level end's
        // banners the guide points at the next button, and a tap there ends the step
        level.Enter(level.EndTrigger);
        bool survivorDialog = false;
        GameBoot.FramesUntil(() =>
        {
            survivorDialog |= dialog.gameObject.activeSelf && dialogText.text == I2.Loc.ScriptLocalization.Get("Dialog_301");
            return mask.raycastTarget;
        }, 400);
        Assert.True(survivorDialog);
        GameObject next = tutorial.GetTutorialObject("over_next").gameObject;
        Assert.Same(UIRoot.FindInChild<UIGameOver>().transform.Find("Control/Button_Next").gameObject, next);
        UnderThePointer.Tap(pointer, mask.gameObject, panel.gameObject, next);
        GameBoot.Frames(1);
        Assert.True(tutorial.HasAnalyticsData("3"));
        Assert.Null(tutorial.GetComponent<TutorialItem3>());
        Assert.False(mask.raycastTarget);
    }
}
