/*
 * On the main menu, waits half a second behind the click mask, shows this step's dialog and points
 * the guide at main_play. The click closes the dialog and guide, stops coroutines, reports
 * analytics step 9, finishes, and has the manager select the next tutorials.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class TutorialItem7 : TutorialBase
{
    Button Play_button;

    public override void Init()
    {
        base.Init();
        CheckMainPanel();
        StartCoroutine(CRPlayButton());
    }

    IEnumerator CRPlayButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);

        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -285);

        this.SetGuideTarget("main_play", PlayButtonClick);

        CloseClickMask();
    }

    void PlayButtonClick()
    {
        CloseDialog();
        guide.Close();
        StopAllCoroutines();
        AnalyticsTutorialData("9");
        Finished();

        TutorialManager.Instance.SelectTutorials();
    }
}
