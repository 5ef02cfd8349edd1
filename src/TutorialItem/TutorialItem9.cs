/*
 * Init marks the step finished and asks TutorialManager to select the next tutorial straight away.
 * The coroutines below form a separate chain. CheckPanel reopens the current map zone if object
 * "3_2" is missing, then hands off to ShopButton, which highlights "24_1" and wires its click.
 * That click closes the dialog and moves on to the Helicopter highlight, whose click ends the step
 * the same way Init does.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialItem9 : TutorialBase
{
    private Button Store_button;
    private Button Helicopter_button;

    #region 教程整体流程
    public override void Init()
    {
        base.Init();
        // Finishing and reselecting here ends the step as soon as it is initialised.
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }

    IEnumerator CheckPanel()
    {
        TutorialObject play = TutorialManager.Instance.GetTutorialObject("3_2");
        if (play == null)
        {
            yield return new WaitForSeconds(0.5f);
            MapZoneManager.instance.OpenZone(MapZoneManager.instance.m_currentSelectedZone, null);
        }
        StartCoroutine(ShopButton());
        StopCoroutine(CheckPanel());
    }

    IEnumerator ShopButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        TutorialObject store = TutorialManager.Instance.GetTutorialObject("24_1");
        if(store == null)
        {
            Debug.LogError("Tutorial Button Is Null");
        }
        Store_button = store.GetButton();
        // StoreButtonClick removes this listener, so later clicks on the store button do not
        // restart the helicopter coroutine.
        Store_button.onClick.AddListener(StoreButtonClick);
        guide.SetGuideTarget(store.GetImage(), true);
        CloseClickMask();
    }

    void StoreButtonClick()
    {
        P_DialogManager.Instance.CloseDialog();
        guide.Close();
        Store_button.onClick.RemoveListener(StoreButtonClick);
        StartCoroutine(CRHelicopterButton());
    }

    IEnumerator CRHelicopterButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        TutorialObject helicopter = TutorialManager.Instance.GetTutorialObject("Helicopter");
        Helicopter_button = helicopter.GetButton();
        Helicopter_button.onClick.AddListener(HelicopterButtonClick);
        Image image = helicopter.GetImage();
        guide.SetGuideTarget(image, true);
        CloseClickMask();
    }

    void HelicopterButtonClick()
    {
        // The mask opened here is not closed in this method, so input stays blocked while Finished
        // hands control back to TutorialManager.
        OpenClickMask();
        Helicopter_button.onClick.RemoveListener(HelicopterButtonClick);
        guide.Close();
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }



    #endregion
}
