/*
 * Guides a purchase in two taps, first on the button under the key BuyHelicopter and then on the
 * one under Confirm. CR_Buy and CR_Confirm each highlight their button with the guide, and
 * HelicopterButtonClick links them by starting the confirm step. Init, as written, marks the step
 * finished at once and calls the manager's tutorial selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

public class TutorialItem10 : TutorialBase
{
    private Button Helicopter_button;
    private Button Confirm_button;
    public override void Init()
    {
        base.Init();
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
    IEnumerator CR_Buy()
    {
        // The click mask stays open through the half-second wait, so no tap reaches the UI before
        // the guide has a target.
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -382f);
        TutorialObject buy = TutorialManager.Instance.GetTutorialObject("BuyHelicopter");
        Helicopter_button = buy.GetButton();
        Helicopter_button.onClick.AddListener(HelicopterButtonClick);
        Image image = buy.GetImage();
        guide.SetGuideTarget(image, true);
        CloseClickMask();
    }
    private void HelicopterButtonClick()
    {
        guide.Close();
        P_DialogManager.Instance.CloseDialog();
        // Removing the listener keeps a later tap on the same button from starting the confirm
        // step again.
        Helicopter_button.onClick.RemoveListener(HelicopterButtonClick);
        StopCoroutine(CR_Buy());
        StartCoroutine(CR_Confirm());
    }
    IEnumerator CR_Confirm()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        TutorialObject confirm = TutorialManager.Instance.GetTutorialObject("Confirm");
        Confirm_button = confirm.GetButton();
        Confirm_button.onClick.AddListener(ConfirmButtonClick);
        Image image = confirm.GetImage();
        guide.SetGuideTarget(image, true);
        CloseClickMask();
    }
    private void ConfirmButtonClick()
    {
        OpenClickMask();
        guide.Close();
        StopAllCoroutines();
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
}
