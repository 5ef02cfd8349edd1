/*
 * Opens the share panel as a newspaper, moves its content and hides the share object. It also
 * swaps the newspaper button's click event so a tap runs only this step's handler. The handler
 * restores the position, the original click event and the share object, then closes the menu and
 * hands over to the next step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

// 点击Play后显示原始报纸，第一个报纸为预定义内容，2秒左右显示引导
public class TutorialItem19 : TutorialBase
{
    private Button Enter_button;
    private GameObject Share_button;
    private Transform NewsContent;
    private Vector3 origin;
    private UnityEngine.UI.Button.ButtonClickedEvent clickEvent;
    public override void Init()
    {
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
    IEnumerator ShowNewspaper()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        UIRoot.ShowSubMenu<UIMapScreenSharePanel>("1002", false);
        UIMapScreenSharePanel newspaper = UIRoot.FindInChild<UIMapScreenSharePanel>();
        NewsContent = newspaper.transform.Find("NewsContent").transform;
        // The original local position is saved first so EnterButtonClick can put the content back
        // exactly.
        origin = NewsContent.localPosition;
        NewsContent.localPosition = new Vector3(0, 145f, 0);
        Share_button = TutorialManager.Instance.GetTutorialObject("share").gameObject;
        Share_button.gameObject.SetActive(false);
        TutorialObject enter = TutorialManager.Instance.GetTutorialObject("newspaper");
        while (enter == null)
        {
            enter = TutorialManager.Instance.GetTutorialObject("newspaper");
            yield return null;
        }
        Enter_button = enter.GetButton();
        Image image = enter.GetImage();
        // The button's existing event object is set aside and replaced by a fresh one, so the
        // panel's own listeners do not run on this tap. EnterButtonClick assigns the saved event
        // back.
        clickEvent = Enter_button.onClick;
        Enter_button.onClick = null;
        Enter_button.onClick = new UnityEngine.UI.Button.ButtonClickedEvent();
        Enter_button.onClick.AddListener(EnterButtonClick);
        // Together with the opening 0.5 s, this delays the guide about two seconds after the step
        // starts, plus any frames spent waiting for the newspaper object.
        yield return new WaitForSeconds(1.5f);
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -328f);
        guide.SetGuideTarget(image, true);
        CloseClickMask();
    }
    private void EnterButtonClick()
    {
        guide.Close();
        NewsContent.localPosition = origin;
        Enter_button.onClick.RemoveListener(EnterButtonClick);
        P_DialogManager.Instance.CloseDialog();
        Enter_button.onClick = clickEvent;
        GlobalEvents.OnMenuClose();
        StopAllCoroutines();
        Share_button.gameObject.SetActive(true);
        AnalyticsTutorialData("29");
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
}
