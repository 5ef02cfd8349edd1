/*
 * Walks the player through choosing the Radar gadget, pressing play, and then handling a win or a
 * loss. Awake subscribes to global game events and OnDestroy removes the same handlers. When the
 * gadget screen opens, a coroutine highlights the Radar slot, and its click chains into a
 * play-button highlight. On a win, banners-over leads to a next-button highlight and then
 * Finished. On a loss, replay and exit listeners are wired up; replay and tutorial retries each
 * add one Radar and redraw the slot.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialItem8 : TutorialBase
{
    private Button Gadget_button;
    private Button Play_button;
    private Button Exit_button;
    private Button Next_button;
    private Button Replay_button;

    #region 教程整体流程
    
    void Awake()
    {
        GlobalEvents.OnBannersOver += OnBannersOver;
        GlobalEvents.OnRetryLevelInTutorial += OnRetryLevelInTutorial;
        GlobalEvents.OnLevelFailed += OnLevelFailed;
        GlobalEvents.OnSubMenuShown += OnSubMenuShown;
        GlobalEvents.OnStartedClimbingMountain += OnStartedClimbingMountain;
    }

    void OnDestroy()
    {
        GlobalEvents.OnBannersOver -= OnBannersOver;
        GlobalEvents.OnRetryLevelInTutorial -= OnRetryLevelInTutorial;
        GlobalEvents.OnLevelFailed -= OnLevelFailed;
        GlobalEvents.OnSubMenuShown -= OnSubMenuShown;
        GlobalEvents.OnStartedClimbingMountain -= OnStartedClimbingMountain;
    }

    public override void Init()
    {
        base.Init();
        // Grants one Radar when the step starts, so the highlighted slot has a gadget to select.
        P_GadgetManager.AddGadgetCount(GadgetType.Radar, 1);
    }
    
    //教程结束
    void OnStartedClimbingMountain()
    {
        AnalyticsTutorialData(12.ToString());
    }

    //点击选择关卡界面的开始按钮时检查界面的显示情况
    void OnSubMenuShown(UIGroupSubMenu subMenu)
    {
        Debug.Log("<color=red>OnSubMenuShown</color>");
        string ID = Util.GetCurrentSceneId();
        // Only scene "100103" runs this guide; in any other scene the submenu is left untouched.
        if (ID != "100103")
            return;
        var chooseGadgetsScreen = subMenu.GetComponent<UIChooseGadgetsScreen>();
        // GetComponent returns null for submenus other than the gadget chooser, so only that
        // screen starts the highlight.
        if (chooseGadgetsScreen != null)
        {
            StartCoroutine(CR_GadgetButton());
        }
    }

    //提示点击雷达替身
    IEnumerator CR_GadgetButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        TutorialObject slot = TutorialManager.Instance.GetTutorialObject("Radar");
        // Polls once per frame until the Radar slot has registered with TutorialManager; there is
        // no timeout, so the click mask opened above stays up until the slot appears.
        while (slot == null)
        {
            slot = TutorialManager.Instance.GetTutorialObject("Radar");
            yield return null;
        }
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -200);
        SetGuideTarget("Radar", GadgetSlotClick, true);
        CloseClickMask();
    }

    //点击雷达替身
    void GadgetSlotClick()
    {
        guide.Close();
        // Redraws the slot from the manager's current UserGadget so the count on screen matches
        // after the click.
        RefreshGadget();
        P_DialogManager.UpdateDialogPanel(Dialog_ID + 1, 0.5f, -200);
        StopCoroutine(CR_GadgetButton());
        StartCoroutine(CR_PlayButton());
        AnalyticsTutorialData(10.ToString());
    }


    //提示点击开始按钮
    IEnumerator CR_PlayButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        SetGuideTarget("gadget_play", PlayButtonClick, true);
        CloseClickMask();
    }

    //点击开始按钮
    void PlayButtonClick()
    {
        guide.Close();
        P_DialogManager.Instance.CloseDialog();
        AnalyticsTutorialData(11.ToString());
    }

    //更新雷达替身个数
    void RefreshGadget()
    {
        TutorialObject slot = TutorialManager.Instance.GetTutorialObject("Radar");
        // Expects the Radar tutorial object to sit directly under a UIGadgetItem; slot is used
        // without a null check, so it must already be registered.
        UIGadgetItem slotItem = slot.transform.parent.GetComponent<UIGadgetItem>();
        UserGadget gadget = P_GadgetManager.GetGadgetByType(GadgetType.Radar);
        slotItem.Init(gadget);
    }

    void OnBannersOver()
    {
        StartCoroutine(CR_NextButton());
    }
    //教程胜利后
    IEnumerator CR_NextButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        SetGuideTarget("over_next", NextButtonClick, true);
        CloseClickMask();
    }

    void NextButtonClick()
    {
        guide.Close();
        AnalyticsTutorialData(13.ToString());
        // Stops any highlight coroutine still waiting before Finished runs.
        StopAllCoroutines();
        Finished();
    }


    void OnRetryLevelInTutorial()
    {
        // Each retry adds another Radar and redraws the slot so the count shown is current.
        P_GadgetManager.AddGadgetCount(GadgetType.Radar, 1);
        RefreshGadget();
    }

    void OnLevelFailed()
    {
        // Listeners are added on every failure; each click handler removes both, so whichever
        // button is chosen clears the pair.
        TutorialObject replay = TutorialManager.Instance.GetTutorialObject("replay");
        Replay_button = replay.GetButton();
        Replay_button.onClick.AddListener(ReplayClick);
        TutorialObject exit = TutorialManager.Instance.GetTutorialObject("over_next");
        Exit_button = exit.GetButton();
        Exit_button.onClick.AddListener(ExitClick);
    }

    void ReplayClick()
    {
        Replay_button.onClick.RemoveListener(ReplayClick);
        Exit_button.onClick.RemoveListener(ExitClick);
        P_GadgetManager.AddGadgetCount(GadgetType.Radar, 1);
        RefreshGadget();
    }

    void ExitClick()
    {
        Replay_button.onClick.RemoveListener(ReplayClick);
        Exit_button.onClick.RemoveListener(ExitClick);
        // The step id is set to 7 and this component destroyed only when DeleteStep(7) returns
        // true; otherwise nothing further happens after the listeners are removed.
        if (TutorialManager.Instance.DeleteStep(7))
        {
            TutorialManager.Instance.CurrentStepId = 7;
            Destroy(this);
        }
    }
    #endregion
}
