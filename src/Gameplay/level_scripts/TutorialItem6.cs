/*
 * Guides the main-menu unlock flow. Init starts at CRUnlockButton, which highlights main_unlock.
 * Clicking it reports analytics step 7 and chains to CRConfirmButton, which highlights Confirm.
 * Clicking Confirm closes the dialog, reports step 8, finishes the step and has the manager select
 * the next tutorials. CRLevelSelect shows the dialog and highlights main_play, and its click leads
 * into the same unlock step.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class TutorialItem6 : TutorialBase
{
    Button Unlock_button, Confirm_button;
    Button Play_button, Level_button;

    public override void Init()
    {
        base.Init();
        CheckMainPanel();
        StartCoroutine(CRUnlockButton());
    }

    IEnumerator CRLevelSelect()
    {
        OpenClickMask();
        // Waits one second, shows the dialog, then waits another half second before highlighting
        // main_play.
        yield return new WaitForSeconds(1f);

        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -285);

        yield return new WaitForSeconds(0.5f);

        this.SetGuideTarget("main_play", LevelButtonClick);

        CloseClickMask();
    }

    void LevelButtonClick()
    {
        CloseDialog();
        guide.Close();
        StopCoroutine(CRLevelSelect());
        StartCoroutine(CRUnlockButton());
    }

    IEnumerator CRUnlockButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);

        this.SetGuideTarget("main_unlock", UnlockButtonClick);

        CloseClickMask();
    }

    void UnlockButtonClick()
    {
        guide.Close();
        StopCoroutine(CRUnlockButton());
        StartCoroutine(CRConfirmButton());
        // The report is sent after the confirm coroutine has been started but before Confirm is
        // highlighted.
        AnalyticsTutorialData("7");
    }

    IEnumerator CRConfirmButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);

        this.SetGuideTarget("Confirm", ConfirmButtonClick);

        CloseClickMask();
    }

    void ConfirmButtonClick()
    {
        guide.Close();
        CloseDialog();
        StopCoroutine(CRConfirmButton());

        AnalyticsTutorialData("8");

        Finished();
        // The step finishes before the manager picks the next tutorials.
        TutorialManager.Instance.SelectTutorials();
    }

}
