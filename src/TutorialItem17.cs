/*
 * Runs the daily login tutorial as a chain of guided taps. The player taps the daily login button,
 * then a first collect button, then a second collect button after the screen's move animation, and
 * finally the back button once the screen's notification ends. Two UIDailyLoginScreen events,
 * subscribed in Awake and removed in OnDestroy, start the later parts. The back button is disabled
 * after the second collect and enabled again only when the close step is guided. CloseClick
 * finishes the step and asks the manager for the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

// 显示每日登录,提示领取每日登录按钮，领取每日登录弹出昨日是否成功登录并提示可领取奖励，等待点击按钮动画结束后，提示再次领取每日登录,之后过程显示关闭，之后直接跳出弹框，在领取完每日登录再次点击的时候再显示关闭按钮
public class TutorialItem17 : TutorialBase
{
    private Button DailyLogin_button;
    private Button Collect_button;
    private Button Close_button;
    private Button Play_button;
    private void Awake()
    {
        UIDailyLoginScreen.OnMoveOverAction += OnMoveOverAction;
        UIDailyLoginScreen.OnNotificationOverAction += OnNotificationOverAction;
    }
    private void OnDestroy()
    {
        UIDailyLoginScreen.OnMoveOverAction -= OnMoveOverAction;
        UIDailyLoginScreen.OnNotificationOverAction -= OnNotificationOverAction;
    }
    public override void Init()
    {
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
    IEnumerator CR_DailyLogin()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -17f);
        SetGuideTarget("dailylogin", DailyLoginClick, true);
        CloseClickMask();
    }
    private void DailyLoginClick()
    {
        guide.Close();
        CloseDialog();
        AnalyticsTutorialData("24");
        StopCoroutine(CR_DailyLogin());
        StartCoroutine(CR_CollectButton());
    }
    IEnumerator CR_CollectButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        TutorialObject Collect = TutorialManager.Instance.GetTutorialObject("4_2");
        // Uses Unity's object truth check. When 4_2 is absent, no guide is shown and only a
        // listener on DailyLogin_Back is hooked, so a tap there ends the step through CloseClick.
        if (Collect)
        {
            Image image = Collect.GetImage();
            Collect_button = Collect.GetButton();
            Collect_button.onClick.AddListener(CollectClick);
            guide.SetGuideTarget(image, true);
            CloseClickMask();
        }
        else
        {
            CloseClickMask();
            TutorialObject back = TutorialManager.Instance.GetTutorialObject("DailyLogin_Back");
            Close_button = back.GetButton();
            Close_button.onClick.AddListener(CloseClick);
        }
    }
    private void CollectClick()
    {
        guide.Close();
        StopCoroutine(CR_CollectButton());
        AnalyticsTutorialData("25");
        // The mask stays open after collecting until OnMoveOverAction starts the second collect
        // step, which closes it.
        OpenClickMask();
    }
    private void OnMoveOverAction()
    {
        StartCoroutine(CR_CollectAgainButton());
    }
    IEnumerator CR_CollectAgainButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        TutorialObject Collect = TutorialManager.Instance.GetTutorialObject("4_3");
        Image image = Collect.GetImage();
        Collect_button = Collect.GetButton();
        Collect_button.onClick.AddListener(CollectAgainClick);
        guide.SetGuideTarget(image, true);
        CloseClickMask();
    }
    private void CollectAgainClick()
    {
        Debug.Log("CollectAgainClick");
        guide.Close();
        AnalyticsTutorialData("26");
        StopCoroutine(CR_CollectAgainButton());
        StartCoroutine(CR_HideClose());
    }
    IEnumerator CR_HideClose()
    {
        TutorialObject close = TutorialManager.Instance.GetTutorialObject("DailyLogin_Back");
        // Waits frame by frame for the back button and then disables it, so the screen cannot be
        // closed while the rest of the sequence plays.
        while(close == null)
        {
            close = TutorialManager.Instance.GetTutorialObject("DailyLogin_Back");
            yield return null;
        }
        close.GetButton().enabled = false;
        StopCoroutine(CR_HideClose());
        CloseClickMask();
    }
    private void OnNotificationOverAction()
    {
        Debug.Log("OnNotificationOverAction");
        StartCoroutine(CR_CloseButton());
    }
    IEnumerator CR_CloseButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        // Dialog_ID + 1 is this step's second dialog, shown for the close tap.
        P_DialogManager.UpdateDialogPanel(Dialog_ID + 1, 0.5f, -280f);
        TutorialObject close = TutorialManager.Instance.GetTutorialObject("DailyLogin_Back");
        while(close == null)
        {
            close = TutorialManager.Instance.GetTutorialObject("DailyLogin_Back");
            yield return null;
        }
        // Re-enables the button that CR_HideClose disabled, before the guide points at it.
        close.GetButton().enabled = true;
        SetGuideTarget("DailyLogin_Back", CloseClick, true);
        CloseClickMask();
    }
    private void CloseClick()
    {
        guide.Close();
        CloseDialog();
        AnalyticsTutorialData("27");
        StopAllCoroutines();
        Finished();
        TutorialManager.Instance.SelectTutorials();
    }
}
