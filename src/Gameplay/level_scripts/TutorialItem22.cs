/*
 * Guides the player through equipping a gadget on the gadget-choice submenu in two specific
 * scenes, then through pressing that menu's play button, and handles failing or retrying the
 * level. Either the submenu being shown or an Init after a retry starts CR_GadgetButton.
 * CR_GadgetButton grants one HazardRepulsorUnit, waits for its slot and points the guide at it.
 * Clicking the slot hands over to CR_PlayButton. The retry flag links the retry and replay
 * handlers to Init, so a restarted level runs the gadget step again. Global events are subscribed
 * in Awake and removed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class TutorialItem22 : TutorialBase
{
    Button Gadget_button, Play_button;
    Button Replay_button;
    Button Next_button;

    /// <summary>
    /// Set by OnRetryLevelInTutorial or ReplayClick, then read and cleared by Init, so only the
    /// first Init after a retry restarts the gadget step directly.
    /// </summary>
    bool retry = false;
    UIChooseGadgetsScreen m_screen;

    void Awake()
    {
        GlobalEvents.OnSubMenuShown += OnSubMenuShown;
        GlobalEvents.OnRetryLevelInTutorial += OnRetryLevelInTutorial;
        GlobalEvents.OnLevelFailed += OnLevelFailed;
        GlobalEvents.OnBannersOver += OnBannersOver;
        GlobalEvents.OnLevelExitFromPauseMenu += OnLevelExitFromPauseMenu;
    }

    void OnDestroy()
    {
        GlobalEvents.OnSubMenuShown -= OnSubMenuShown;
        GlobalEvents.OnRetryLevelInTutorial -= OnRetryLevelInTutorial;
        GlobalEvents.OnLevelFailed -= OnLevelFailed;
        GlobalEvents.OnBannersOver -= OnBannersOver;
        GlobalEvents.OnLevelExitFromPauseMenu -= OnLevelExitFromPauseMenu;
    }

    /// <summary>
    /// When the end-of-level banners finish, the step is marked finished and the manager is asked
    /// to choose the next tutorials.
    /// </summary>
    void OnBannersOver()
    {
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }

    public override void Init()
    {
        base.Init();
        // On a first run this branch is skipped and the step waits for OnSubMenuShown instead.
        if (retry)
        {
            retry = false;
            StartCoroutine(CR_GadgetButton());
        }
    }

    void OnLevelExitFromPauseMenu()
    {
        CloseClickMask();
        // Leaving through the pause menu closes the click mask, which a running coroutine may have
        // left open, and puts the manager's step back to 22.
        TutorialManager.Instance.CurrentStepId = 22;
    }

    void OnSubMenuShown(UIGroupSubMenu subMenu)
    {
        var level = Util.GetCurrentSceneId();
        // Only the two listed scene ids run this step; a submenu shown in any other scene is
        // ignored.
        if (level != "100204" && level != "100207")
            return;

        m_screen = subMenu.GetComponent<UIChooseGadgetsScreen>();
        // Submenus without a UIChooseGadgetsScreen component are ignored.
        if (m_screen != null)
        {
            StartCoroutine(CR_GadgetButton());
        }
    }

    IEnumerator CR_GadgetButton()
    {
        OpenClickMask();
        // The gadget is granted before its slot is looked up; each run of this coroutine,
        // including each retry, grants one more.
        P_GadgetManager.AddGadgetCount(GadgetType.HazardRepulsorUnit, 1);
        var slot = TutorialManager.Instance.GetTutorialObject("HazardRepulsorUnit");
        // The slot may not exist yet, so the lookup is repeated once per frame until it returns an
        // object.
        while (slot == null)
        {
            slot = TutorialManager.Instance.GetTutorialObject("HazardRepulsorUnit");
            yield return null;
        }
        // Re-initialises the slot's UIGadgetItem so that it shows the count just added.
        RefreshGadget();
        yield return new WaitForSeconds(0.5f);
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -200);

        // Clicking the highlighted slot calls GadgetSlotClick, which moves the flow on to the play
        // button.
        this.SetGuideTarget("HazardRepulsorUnit", GadgetSlotClick);
        CloseClickMask();
    }

    void GadgetSlotClick()
    {
        guide.Close();
        CloseDialog();
        RefreshGadget();
        StopCoroutine(CR_GadgetButton());
        StartCoroutine(CR_PlayButton());
    }

    IEnumerator CR_PlayButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        P_DialogManager.UpdateDialogPanel(Dialog_ID + 1, 0.5f, -200);
        this.SetGuideTarget("gadget_play", PlayButtonClick);
        CloseClickMask();
    }

    void PlayButtonClick()
    {
        guide.Close();
        CloseDialog();
        // Ends the guided flow; any coroutine this component is still running is stopped.
        StopAllCoroutines();
    }

    void RefreshGadget()
    {
        var slot = TutorialManager.Instance.GetTutorialObject("HazardRepulsorUnit");
        // The UIGadgetItem must sit on the slot's direct parent; a null slot would throw here, so
        // this runs only once the slot has been found or clicked.
        var gadgetItem = slot.transform.parent.GetComponent<UIGadgetItem>();
        var vo = P_GadgetManager.GetGadgetByType(GadgetType.HazardRepulsorUnit);
        gadgetItem.Init(vo);
    }

    void OnRetryLevelInTutorial()
    {
        TutorialManager.Instance.CurrentStepId = 22;
        retry = true;
    }

    /// <summary>
    /// On failure, the replay and next buttons of the game-over screen are hooked, and each handler
    /// removes both listeners.
    /// </summary>
    void OnLevelFailed()
    {
        Debug.Log("<color=red>OnPlayerKilled</color>");
        var oReplay = TutorialManager.Instance.GetTutorialObject("replay");
        Replay_button = oReplay.GetButton();
        Replay_button.onClick.AddListener(ReplayClick);

        var oNext = TutorialManager.Instance.GetTutorialObject("over_next");
        Next_button = oNext.GetButton();
        Next_button.onClick.AddListener(NextClick);
    }

    void ReplayClick()
    {
        Replay_button.onClick.RemoveListener(ReplayClick);
        Next_button.onClick.RemoveListener(NextClick);
        TutorialManager.Instance.CurrentStepId = 22;
        // The next Init sees this flag and restarts the gadget step without waiting for the
        // submenu.
        retry = true;
    }

    void NextClick()
    {
        Replay_button.onClick.RemoveListener(ReplayClick);
        Next_button.onClick.RemoveListener(NextClick);
        TutorialManager.Instance.CurrentStepId = 22;
        // Destroying this component also runs OnDestroy, which unsubscribes all of its global
        // events.
        Destroy(this);
    }
}
