/*
 * On the main menu, waits half a second behind the click mask, shows this step's dialog and points
 * the guide at main_play. Clicking it closes the guide and dialog, stops coroutines, reports
 * analytics step 4, finishes, and lets the manager select the next tutorials.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class TutorialItem4 : TutorialBase
{
    Button Play_button;
    Image Play_image;

    public override void Init()
    {
        base.Init();
        CheckMainPanel();
        StartCoroutine(CR_ShowDialog());
    }

    IEnumerator CR_ShowDialog()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);

        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -287);

        this.SetGuideTarget("main_play", PlayButtonClick);

        CloseClickMask();
    }

    void PlayButtonClick()
    {
        guide.Close();
        CloseDialog();
        StopAllCoroutines();

        AnalyticsTutorialData("4");
        Finished();

        TutorialManager.Instance.SelectTutorials();
    }
}
