/*
 * Keeps the main play button disabled while a dialog plays, and guides only taps on the dialog's
 * next button. When P_DialogManager reports the dialog finished, the button is enabled again and
 * the step finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

// 档显示完最后每日登录剧情后, Play按钮提示
public class TutorialItem18 : TutorialBase
{
    private Button Play_button;
    private Image Play_image;
    private void Awake()
    {
        P_DialogManager.OnDialogFinished += OnDialogFinished;
    }
    private void OnDestroy()
    {
        P_DialogManager.OnDialogFinished -= OnDialogFinished;
    }
    public override void Init()
    {
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
    IEnumerator CheckPanel()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        CheckMainPanel();
        TutorialObject play = TutorialManager.Instance.GetTutorialObject("main_play");
        Play_button = play.GetButton();
        // Stays disabled until OnDialogFinished, so a level cannot be started mid-dialog.
        Play_button.enabled = false;
        StartCoroutine(CR_ShowDialog());
        StopCoroutine(CheckPanel());
    }
    IEnumerator CR_ShowDialog()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -266f);
        yield return new WaitForSeconds(0.5f);
        Image image = P_DialogManager.Instance.GetNextButton();
        guide.SetTapOnly(image);
        CloseClickMask();
    }
    private void OnDialogFinished()
    {
        guide.Close();
        Play_button.enabled = true;
        AnalyticsTutorialData("28");
        StopAllCoroutines();
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
}
