/*
 * Guides the player through equipping a ThrusterPack on the gadget-choice submenu of one scene,
 * then through pressing that menu's play button, and handles failing or retrying the level. Either
 * the submenu being shown or an Init after a retry starts CR_GadgetButton. CR_GadgetButton grants
 * the gadget, waits for its slot and highlights it. Clicking the slot chains to CR_PlayButton. The
 * retry flag is how the retry and replay handlers tell Init to restart. Events are subscribed in
 * Awake and removed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class TutorialItem26 : TutorialBase
{
    Button Gadget_button, Play_button;
    Button Replay_button;
    Button Next_button;

    /// <summary>
    /// Set on retry or replay and cleared by the next Init, which then restarts the gadget step
    /// without the submenu.
    /// </summary>
    bool retry = false;

    UIChooseGadgetsScreen m_screen;

    void Awake()
    {
        GlobalEvents.OnSubMenuShown += OnSubMenuShown;
        GlobalEvents.OnLevelFailed += OnLevelFailed;
        GlobalEvents.OnBannersOver += OnBannersOver;
        GlobalEvents.OnRetryLevelInTutorial += OnRetryLevelInTutorial;
        GlobalEvents.OnLevelExitFromPauseMenu += OnLevelExitFromPauseMenu;
    }

    void OnDestroy()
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
        // A first run skips this branch and waits for OnSubMenuShown.
        if (retry)
        {
            retry = false;
            StartCoroutine(CR_GadgetButton());
        }
    }

    void OnSubMenuShown(UIGroupSubMenu subMenu)
    {
        var level = Util.GetCurrentSceneId();
        // Only scene "100306" runs this step.
        if (level != "100306")
            return;

        m_screen = subMenu.GetComponent<UIChooseGadgetsScreen>();
        // Submenus lacking a UIChooseGadgetsScreen are ignored.
        if (m_screen != null)
        {
            StartCoroutine(CR_GadgetButton());
        }
    }

    void OnLevelExitFromPauseMenu()
    {
        CloseClickMask();
        // Leaving through the pause menu closes any open click mask and puts the manager's step
        // back to 26.
        TutorialManager.Instance.CurrentStepId = 26;
    }

    IEnumerator CR_GadgetButton()
    {
        OpenClickMask();
        // One ThrusterPack is granted on every run of this coroutine, retries included.
        P_GadgetManager.AddGadgetCount(GadgetType.ThrusterPack, 1);
        var slot = TutorialManager.Instance.GetTutorialObject("ThrusterPack");
        // After the first lookup, the coroutine waits one frame before each retry until the slot
        // object exists.
        while (slot == null)
        {
            yield return null;
            slot = TutorialManager.Instance.GetTutorialObject("ThrusterPack");
        }
        // Re-initialises the slot's UIGadgetItem so it reflects the granted gadget.
        RefreshGadget();

        yield return new WaitForSeconds(0.5f);
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -286);

        this.SetGuideTarget("ThrusterPack", GadgetSlotClick);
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
        P_DialogManager.UpdateDialogPanel(Dialog_ID + 1, 0.5f, -300);
        this.SetGuideTarget("gadget_play", PlayButtonClick);
        CloseClickMask();
    }

    void PlayButtonClick()
    {
        guide.Close();
        CloseDialog();
        // Ends the guided flow by stopping every coroutine this component runs.
        StopAllCoroutines();
    }

    void OnBannersOver()
    {
        Finished();
        // The step finishes first, and then the manager picks the next tutorials.
        TutorialManager.Instance.SelectTutorials();
    }

    void RefreshGadget()
    {
        var slot = TutorialManager.Instance.GetTutorialObject("ThrusterPack");
        // The UIGadgetItem must be on the slot's direct parent; a null slot would throw, so this
        // runs only after the slot has been found or clicked.
        var gadgetItem = slot.transform.parent.GetComponent<UIGadgetItem>();
        var vo = P_GadgetManager.GetGadgetByType(GadgetType.ThrusterPack);
        gadgetItem.Init(vo);
    }

    void OnRetryLevelInTutorial()
    {
        TutorialManager.Instance.CurrentStepId = 26;
        retry = true;
    }

    /// <summary>
    /// On failure, the game-over replay and next buttons are hooked; each handler removes both
    /// listeners.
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
        TutorialManager.Instance.CurrentStepId = 26;
        // The next Init sees this flag and restarts the gadget step.
        retry = true;
    }

    void NextClick()
    {
        Replay_button.onClick.RemoveListener(ReplayClick);
        Next_button.onClick.RemoveListener(NextClick);
        TutorialManager.Instance.CurrentStepId = 26;
        // Destroying the component triggers OnDestroy, which drops all event subscriptions.
        Destroy(this);
    }
}
