/*
 * Holds two steps. One guides main_select after a two-second wait and finishes when it is tapped.
 * The other guides main_play and finishes when GlobalEvents reports that climbing has started.
 * Both also call Finished from Init.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

public class TutorialItem20 : TutorialBase
{
    private Button Select_button;
    private Image Play_image;
    public override void Init()
    {
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
    private void OpenZone()
    {
        StartCoroutine(CR_SelectButton());
    }
    IEnumerator CR_SelectButton()
    {
        OpenClickMask();
        // The two-second wait keeps the mask open longer than the other steps' half-second waits.
        yield return new WaitForSeconds(2f);
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -150f);
        SetGuideTarget("main_select", SelectButtonClick, true);
        CloseClickMask();
    }
    private void SelectButtonClick()
    {
        guide.Close();
        CloseDialog();
        AnalyticsTutorialData("30");
        StopCoroutine(CR_SelectButton());
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
}

public class TutorialItem21 : TutorialBase
{
    private Button Play_button;
    private Image Play_image;
    private void Awake()
    {
        GlobalEvents.OnStartedClimbingMountain += OnStartedClimbingMountain;
    }
    private void OnDestroy()
    {
        GlobalEvents.OnStartedClimbingMountain -= OnStartedClimbingMountain;
    }
    public override void Init()
    {
        Finished();
    }
    private void OnStartedClimbingMountain()
    {
        AnalyticsTutorialData("32");
        // The step completes on the climb event rather than on the play tap. PlayButtonClick only
        // closes the guide and dialog and stops the coroutines.
        Finished();
    }
    IEnumerator CheckPanel()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        CheckMainPanel();
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -280f);
        SetGuideTarget("main_play", PlayButtonClick, true);
        CloseClickMask();
    }
    private void PlayButtonClick()
    {
        guide.Close();
        CloseDialog();
        AnalyticsTutorialData("31");
        StopAllCoroutines();
    }
}
