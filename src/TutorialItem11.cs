/*
 * Holds a run of tutorial steps, each a TutorialBase subclass that guides the player to buttons
 * looked up through TutorialManager by string key. A step usually opens a click mask, waits, shows
 * a dialog, points the guide at a button and closes the mask. The button's click handler then
 * closes the guide and either starts the next coroutine or calls Finished and SelectTutorials so
 * the manager can move on. Several steps subscribe to GlobalEvents in Awake and unsubscribe in
 * OnDestroy, so part of their flow is driven by menu, level and banner events. TutorialItem13 and
 * TutorialItem16 also react to failed levels by hooking the replay and over_next buttons and
 * changing TutorialManager.CurrentStepId.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

// 点击商店中的返回按钮
public class TutorialItem11 : TutorialBase
{
    private Button Back_button;
    public override void Init()
    {
        base.Init();
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
    IEnumerator CR_CloseButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -290f);
        TutorialObject back = TutorialManager.Instance.GetTutorialObject("Shop_Back");
        Back_button = back.GetButton();
        // The listener is added before the guide is shown, so the tap the guide invites reaches
        // BackButtonClick.
        Back_button.onClick.AddListener(BackButtonClick);
        Image image = back.GetImage();
        guide.SetGuideTarget(image, true);
        CloseClickMask();
    }
    private void BackButtonClick()
    {
        // The mask is opened first and left open while the manager selects the next step, which
        // blocks taps during the hand-over.
        OpenClickMask();
        guide.Close();
        // Detaching the handler lets the back button behave normally once this step is over.
        Back_button.onClick.RemoveListener(BackButtonClick);
        P_DialogManager.Instance.CloseDialog();
        StopAllCoroutines();
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
}

/// <summary>
/// Walks the player from the button under Mission to the one under main_play. Once the
/// gadget-choosing submenu opens in scene 100104, it moves on to the button under gadget_play,
/// reporting analytics labels 14, 15 and 16 along the way.
/// </summary>
public class TutorialItem12 : TutorialBase
{
    private Button Play_button;
    private Button Mission_button;
    private Image Mission_image;
    private Button Enter_button;
    private void Awake()
    {
        // Subscribing in Awake lets the submenu event be heard for the whole life of the
        // component. OnDestroy removes the handler, so the global event keeps no reference to a
        // destroyed component.
        GlobalEvents.OnSubMenuShown += OnSubMenuShown;
    }
    private void OnDestroy()
    {
        GlobalEvents.OnSubMenuShown -= OnSubMenuShown;
    }
    public override void Init()
    {
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
    IEnumerator CR_MissionButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -123f);
        TutorialObject mission = TutorialManager.Instance.GetTutorialObject("Mission");
        Mission_button = mission.GetButton();
        // Mission_button is fetched separately so it can be disabled when tapped and re-enabled by
        // PlayButtonClick.
        SetGuideTarget("Mission", MissionButtonUpClick, true);
        CloseClickMask();
    }
    private void MissionButtonUpClick()
    {
        OpenClickMask();
        CloseDialog();
        // With the Button component disabled, further taps on it do nothing while the play step is
        // guided.
        Mission_button.enabled = false;
        guide.Close();
        StopCoroutine(CR_MissionButton());
        StartCoroutine(CR_Play());
        AnalyticsTutorialData("14");
    }
    IEnumerator CR_Play()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        SetGuideTarget("main_play", PlayButtonClick, true);
        CloseClickMask();
    }
    private void PlayButtonClick()
    {
        OpenClickMask();
        Mission_button.enabled = true;
        guide.Close();
        StopCoroutine(CR_Play());
        AnalyticsTutorialData("15");
    }
    private void OnSubMenuShown(UIGroupSubMenu subMenu)
    {
        Debug.Log("<color=red>OnSubMenuShown</color>");
        string sceneId = Util.GetCurrentSceneId();
        // Every submenu shown outside scene 100104 is ignored, so the gadget step is only guided
        // there.
        if (sceneId != "100104")
        {
            return;
        }
        // GetComponent returns null when the shown submenu is not a gadget-choosing screen, and
        // then nothing starts.
        UIChooseGadgetsScreen gadgets = subMenu.GetComponent<UIChooseGadgetsScreen>();
        if (gadgets != null)
        {
            StartCoroutine(CR_EnterGame());
        }
    }
    IEnumerator CR_EnterGame()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        TutorialObject enter = TutorialManager.Instance.GetTutorialObject("gadget_play");
        // Waits as many frames as it takes for the gadget_play object to become available. If it
        // never does, the coroutine keeps waiting with the mask open.
        while(enter == null)
        {
            enter = TutorialManager.Instance.GetTutorialObject("gadget_play");
            yield return null;
        }
        SetGuideTarget("gadget_play", EnterButtonClick, true);
        CloseClickMask();
    }
    private void EnterButtonClick()
    {
        guide.Close();
        StopAllCoroutines();
        AnalyticsTutorialData("16");
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
}

/// <summary>
/// Tracks a level through events. Starting the climb arms a one-time dialog that shows when the
/// player comes within 15 units of a fixed point, the end banners lead to the over_next button, and
/// a failed level hooks the over_next and replay buttons.
/// </summary>
public class TutorialItem13 : TutorialBase
{
    private Button Exit_button;
    private Button Next_button;
    private Button Enter_button;
    private Button Replay_button;
    private bool hasShowDialog;
    private Vector3 m_origin;
    private Transform m_player;
    private void Awake()
    {
        GlobalEvents.OnBannersOver += OnBannersOver;
        GlobalEvents.OnStartedClimbingMountain += OnStartedClimbingMountain;
        GlobalEvents.OnLevelFailed += OnLevelFailed;
        GlobalEvents.OnRetryLevelInTutorial += OnRetryLevelInTutorial;
    }
    private void OnDestroy()
    {
        GlobalEvents.OnBannersOver -= OnBannersOver;
        GlobalEvents.OnStartedClimbingMountain -= OnStartedClimbingMountain;
        GlobalEvents.OnLevelFailed -= OnLevelFailed;
        GlobalEvents.OnRetryLevelInTutorial -= OnRetryLevelInTutorial;
    }
    public override void Init()
    {
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
    private void OnStartedClimbingMountain()
    {
        hasShowDialog = false;
        // This point is compared with the player's position in Update. For example, a player at
        // (-50, -220, 0) is 10 units away, under the limit of 15, so dialog 502 shows.
        m_origin = new Vector3(-50f, -230f, 0f);
        // The player transform is cached once per climb start, so Update does not search for it
        // each frame.
        m_player = GameObject.FindWithTag("Player").transform;
        AnalyticsTutorialData("17");
    }
    private void OnBannersOver()
    {
        StartCoroutine(CR_NextButton());
    }
    IEnumerator CR_NextButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(1f);
        SetGuideTarget("over_next", NextButtonClick, true);
        CloseClickMask();
    }
    private void NextButtonClick()
    {
        guide.Close();
        AnalyticsTutorialData("18");
        Finished();
    }
    private void OnLevelFailed()
    {
        // On failure the over_next button acts as the exit and replay as the retry.
        TutorialObject next = TutorialManager.Instance.GetTutorialObject("over_next");
        Exit_button = next.GetButton();
        Exit_button.onClick.AddListener(ExitClick);

        TutorialObject retry = TutorialManager.Instance.GetTutorialObject("replay");
        Replay_button = retry.GetButton();
        Replay_button.onClick.AddListener(ReplayClick);
    }
    private void ExitClick()
    {
        Exit_button.onClick.RemoveListener(ExitClick);
        // Only when DeleteStep(12) reports success does the step id go back to 12 and this
        // component remove itself. Destroying it also runs OnDestroy, which drops all four event
        // subscriptions.
        if (TutorialManager.Instance.DeleteStep(12))
        {
            TutorialManager.Instance.CurrentStepId = 12;
            Destroy(this);
        }
    }
    private void ReplayClick()
    {
        Debug.Log("OnRetryLevelInTutorial");
        StartCoroutine(CR_EnterGame());
    }
    private void OnRetryLevelInTutorial()
    {
        // A tutorial retry and a tap on replay both end in CR_EnterGame, which points the guide at
        // gadget_play again.
        StartCoroutine(CR_EnterGame());
    }
    IEnumerator CR_EnterGame()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        TutorialObject enter = TutorialManager.Instance.GetTutorialObject("gadget_play");
        // Here the loop yields before each repeated lookup, so there is one lookup per frame after
        // the first.
        while(enter == null)
        {
            yield return null;
            enter = TutorialManager.Instance.GetTutorialObject("gadget_play");
        }
        SetGuideTarget("gadget_play", EnterButtonClick, true);
        CloseClickMask();
    }
    private void EnterButtonClick()
    {
        guide.Close();
        StopAllCoroutines();
    }
    private void Update()
    {
        // hasShowDialog makes the distance check fire once per climb, and
        // OnStartedClimbingMountain resets it for the next attempt.
        if (!hasShowDialog)
        {
            // The m_player test uses Unity's object truth check, so no distance is measured before
            // a climb has set the transform.
            if (m_player && Vector3.Distance(m_origin, m_player.position) < 15f)
            {
                P_DialogManager.UpdateDialogPanel(502, 0.5f, -477.75f);
                hasShowDialog = true;
            }
        }
    }
}

/// <summary>
/// Guides a tap on main_play. It first makes sure the object under 3_2 exists, reopening the
/// currently selected map zone and looking it up again after half a second if it is missing.
/// </summary>
public class TutorialItem14 : TutorialBase
{
    private Button Play_button;
    private Image Play_image;
    public override void Init()
    {
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
    IEnumerator CheckPanel()
    {
        TutorialObject play = TutorialManager.Instance.GetTutorialObject("3_2");
        if (play == null)
        {
            if (MapZoneManager.instance == null)
            {
                yield return null;
            }
            MapZoneManager.instance.OpenZone(MapZoneManager.instance.m_currentSelectedZone, null);
            Debug.Log("Tutorial Button Is Null");
            yield return new WaitForSeconds(0.5f);
            play = TutorialManager.Instance.GetTutorialObject("3_2");
        }
        // Play_button and Play_image come from the 3_2 object, while CR_PlayButton guides the
        // button under main_play.
        Play_button = play.GetButton();
        Play_image = play.GetImage();
        StartCoroutine(CR_PlayButton());
        StopCoroutine(CheckPanel());
    }
    IEnumerator CR_PlayButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -168f);
        SetGuideTarget("main_play", PlayButtonClick, true);
        CloseClickMask();
    }
    private void PlayButtonClick()
    {
        guide.Close();
        CloseDialog();
        AnalyticsTutorialData("19");
        // Ends any of this step's waits still running before the manager picks the next step.
        StopAllCoroutines();
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
}

public class TutorialItem15 : TutorialBase
{
    private Button Gadget_button;
    private Button Play_button;
    private Button Replay_button;
    public override void Init()
    {
        // Completes the step immediately and does not call SelectTutorials itself.
        Finished();
    }
}

/// <summary>
/// Gives the player one InflatingZorbBall gadget when the gadget screen opens in scene 100105, then
/// guides a tap on its slot and then on gadget_play. It finishes once the end banners appear.
/// Failed levels, retries and pause-menu exits set CurrentStepId back to 16.
/// </summary>
public class TutorialItem16 : TutorialBase
{
    private Button Gadget_button;
    private Button Play_button;
    private Button Replay_button;
    private Button Next_button;
    private bool retry;
    private UIChooseGadgetsScreen m_screen;
    private void Awake()
    {
        GlobalEvents.OnSubMenuShown += OnSubMenuShown;
        GlobalEvents.OnLevelFailed += OnLevelFailed;
        GlobalEvents.OnBannersOver += OnBannersOver;
        GlobalEvents.OnRetryLevelInTutorial += OnRetryLevelInTutorial;
        GlobalEvents.OnLevelExitFromPauseMenu += OnLevelExitFromPauseMenu;
    }
    private void OnDestroy()
    {
        GlobalEvents.OnSubMenuShown -= OnSubMenuShown;
        GlobalEvents.OnLevelFailed -= OnLevelFailed;
        GlobalEvents.OnBannersOver -= OnBannersOver;
        GlobalEvents.OnRetryLevelInTutorial -= OnRetryLevelInTutorial;
        GlobalEvents.OnLevelExitFromPauseMenu -= OnLevelExitFromPauseMenu;
    }
    public override void Init()
    {
        base.Init();
        // retry is set by a tutorial retry or a tap on replay. The next Init clears it and
        // restarts the gadget guidance, so one retry restarts it once.
        if (retry)
        {
            retry = false;
            StartCoroutine(CR_GadgetButton());
        }
    }
    private void OnLevelExitFromPauseMenu()
    {
        // Leaving a level from the pause menu drops the click mask and makes step 16 current
        // again.
        CloseClickMask();
        TutorialManager.Instance.CurrentStepId = 16;
    }
    private void OnSubMenuShown(UIGroupSubMenu subMenu)
    {
        string sceneId = Util.GetCurrentSceneId();
        if (sceneId != "100105")
        {
            return;
        }

        m_screen = subMenu.GetComponent<UIChooseGadgetsScreen>();
        if (m_screen != null)
        {
            StartCoroutine(CR_GadgetButton());
        }
    }
    IEnumerator CR_GadgetButton()
    {
        OpenClickMask();
        // One gadget is added every time this coroutine runs, so two runs, for example after a
        // retry, add 2 in total.
        P_GadgetManager.AddGadgetCount(GadgetType.InflatingZorbBall, 1);
        TutorialObject slot = TutorialManager.Instance.GetTutorialObject("InflatingZorbBall");
        while(slot == null)
        {
            yield return null;
            slot = TutorialManager.Instance.GetTutorialObject("InflatingZorbBall");
        }
        // The slot's UI item is refreshed once the slot exists, so it shows the added gadget.
        RefreshGadget();
        yield return new WaitForSeconds(0.5f);
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -286f);
        SetGuideTarget("InflatingZorbBall", GadgetSlotClick, true);
        CloseClickMask();
    }
    private void GadgetSlotClick()
    {
        guide.Close();
        CloseDialog();
        // Refreshing again after the tap makes the slot item reflect the gadget's current data.
        RefreshGadget();
        StopCoroutine(CR_GadgetButton());
        StartCoroutine(CR_PlayButton());
    }
    IEnumerator CR_PlayButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        // Dialog_ID + 1 is this step's second dialog, shown for the play button.
        P_DialogManager.UpdateDialogPanel(Dialog_ID + 1, 0.5f, -300f);
        SetGuideTarget("gadget_play", PlayButtonClick, true);
        CloseClickMask();
    }
    private void PlayButtonClick()
    {
        guide.Close();
        CloseDialog();
        StopAllCoroutines();
    }
    private void OnBannersOver()
    {
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
    private void RefreshGadget()
    {
        TutorialObject slot = TutorialManager.Instance.GetTutorialObject("InflatingZorbBall");
        // Expects the slot object's parent to carry a UIGadgetItem. The gadget is fetched again by
        // type, so Init receives the latest data.
        UIGadgetItem element = slot.transform.parent.GetComponent<UIGadgetItem>();
        UserGadget gadget = P_GadgetManager.GetGadgetByType(GadgetType.InflatingZorbBall);
        element.Init(gadget);
    }
    private void OnRetryLevelInTutorial()
    {
        TutorialManager.Instance.CurrentStepId = 16;
        retry = true;
    }
    private void OnLevelFailed()
    {
        Debug.Log("<color=red>OnPlayerKilled</color>");
        TutorialObject retry = TutorialManager.Instance.GetTutorialObject("replay");
        Replay_button = retry.GetButton();
        Replay_button.onClick.AddListener(ReplayClick);
        TutorialObject exit = TutorialManager.Instance.GetTutorialObject("over_next");
        Next_button = exit.GetButton();
        Next_button.onClick.AddListener(NextClick);
    }
    private void ReplayClick()
    {
        Replay_button.onClick.RemoveListener(ReplayClick);
        Next_button.onClick.RemoveListener(NextClick);
        TutorialManager.Instance.CurrentStepId = 16;
        // Replay and next both remove both listeners, so whichever is tapped first disarms the
        // other.
        retry = true;
    }
    private void NextClick()
    {
        Replay_button.onClick.RemoveListener(ReplayClick);
        Next_button.onClick.RemoveListener(NextClick);
        TutorialManager.Instance.CurrentStepId = 16;
        // Destroying the component runs OnDestroy, which removes all five global subscriptions.
        Destroy(this);
    }
}
