/*
 * Shows the fail screen and offers a resurrection through a rewarded ad when AllowRecoveryOption
 * permits one; otherwise it goes directly to game over. InitSubMenu fills in the content and
 * starts a countdown coroutine. When the countdown runs out or the player presses skip, the menu
 * closes through ButtonClose, which opens UIGameOver in its Fail state. Resurrect stops the
 * countdown and plays an ad, and DelegateAdFinished handles the ad's result. m_Seconds and
 * m_buttonCountdown are shared between the countdown coroutine and the fast-countdown button. The
 * desaturation effect is turned on when the menu opens and turned off when it closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FailMenu : UIGroupSubMenu
{
    PlayerController m_PlayerController;

    [SerializeField]
    UIGroup m_UIGroupRecoveryCountdown;
    [SerializeField]
    Text m_TextRecoveryCountdown;
    [SerializeField]
    UIGroup m_UIGroupRecoveryButton;
    [SerializeField]
    GameObject m_TextAlmostReachedTop;

    [SerializeField]
    GameObject m_heightNode;
    [SerializeField]
    Text m_Text_HeightClimbed;
    [SerializeField]
    Text m_Text_HeightClimbedBest;
    [SerializeField]
    GameObject m_newRecordNode;

    [SerializeField]
    GameObject m_contentNode;

    /// <summary>
    /// Seconds left on the recovery countdown. The coroutine and Button_FastCountdown both
    /// decrement it.
    /// </summary>
    int m_Seconds = 0;
    /// <summary>
    /// Set by Button_FastCountdown so that the coroutine's next step waits only half a second
    /// instead of showing another tick.
    /// </summary>
    bool m_buttonCountdown = false;

    override protected void Awake()
    {
        base.Awake();

        Util.WarnIfObjectNull(() => m_UIGroupRecoveryCountdown);
        Util.WarnIfObjectNull(() => m_TextRecoveryCountdown);
        Util.WarnIfObjectNull(() => m_UIGroupRecoveryButton);
        Util.WarnIfObjectNull(() => m_TextAlmostReachedTop);
        Util.WarnIfObjectNull(() => m_contentNode);

        m_PlayerController = FindObjectOfType<PlayerController>();
        Util.WarnIfObjectNull(() => m_PlayerController);

        // Content stays hidden until InitSubMenu has decided whether recovery is offered.
        if (m_contentNode != null)
        {
            m_contentNode.SetActive(false);
        }
    }

    override protected void InitSubMenu(object param)
    {
        m_heightNode.SetActive(false);
        m_TextAlmostReachedTop.SetActive(false);

        if (AllowRecoveryOption())
        {
            m_contentNode.SetActive(true);

            var gameMode = LevelManager.instance.m_GameMode;

            if (gameMode == GameMode.Endless)
            {
                m_heightNode.SetActive(true);

                // A new best requires an existing best above zero. For example, with a best of 120
                // and 150.4 this attempt, both labels show "150" and the record node is displayed.
                // With no earlier best, the record node is not shown.
                var isNewBest = LevelManager.CurrentBestClimbMaxHeight > 0 &&
                              EndlessModeManager.instance.m_MaxHeightReachedThisAttempt > LevelManager.CurrentBestClimbMaxHeight;

                var theHeightToShow = EndlessModeManager.instance.m_MaxHeightReachedThisAttempt.ToString("F0");
                var theBestHeightToShow = LevelManager.CurrentBestClimbMaxHeight.ToString("F0");

                if (isNewBest)
                {
                    theBestHeightToShow = theHeightToShow;

                    // Includes inactive children, so every styler under the height label's parent
                    // switches to the best style.
                    var list = m_Text_HeightClimbed.transform.parent.GetComponentsInChildren<UIStyler>(true);
                    foreach (var uiStyler in list)
                    {
                        uiStyler.SetStyleSubType(StyleSubType.MiscBest);
                    }
                }

                m_Text_HeightClimbedBest.gameObject.SetActive(!isNewBest);
                m_newRecordNode.SetActive(isNewBest);

                m_Text_HeightClimbed.text = theHeightToShow;
                m_Text_HeightClimbedBest.text = string.Format(Global.Translate("GamePause_BestHeightClimbed"), theBestHeightToShow);
            }
            else
            {
                m_TextAlmostReachedTop.SetActive(true);
            }

            StartCoroutine(CR_RecoveryCountdown());
        }
        else
        {
            // Recovery is not offered, so the content is skipped and the menu moves on to game
            // over.
            JumpToGameOver();
        }

        DesaturationDeathEffect(true);
    }

    private void JumpToGameOver()
    {
        SetActiveState(true);

        m_contentNode.SetActive(false);

        StartCoroutine(CR_ContinueToEndScreenAfterDelay());
    }

    /// <summary>
    /// Checks run in order, and the first failing condition returns false.
    /// </summary>
    public static bool AllowRecoveryOption()
    {
        if (!LiveOpsManager.AdResurrectSwitch)
        {
            Debug.Log("AllowRecoveryOption --> AdResurrectSwitch is OFF.");
            return false;
        }

        if (LevelManager.instance.m_RecoveryUsedLastTimePlayerReset)
        {
            Debug.Log("AllowRecoveryOption --> Has Recovered.");
            return false;
        }

        if (P_TimerManager.IsTimerRunning(TimerType.Resurrect))
        {
            Debug.Log("AllowRecoveryOption --> Ad Resurrect is On CD.");
            return false;
        }

        // The tutorial, platform and ad-video checks only log a message and do not change the
        // result.
        if (TutorialManager.Instance == null || !TutorialManager.Instance.IsAllCompleted)
        {
            Debug.Log("AllowRecoveryOption --> Tutorial is not Completed.");
        }

        if (P_AdManager.instance.m_GameRunningOnSupportedMobilePlatform)
        {
            Debug.Log("AllowRecoveryOption --> Game Running On Supported Mobile Platform.");
        }

        if (P_Yodo1SDKManager.GetInstance().HasAdVideo())
        {
            Debug.Log("AllowRecoveryOption --> Has Ad Video.");
        }

        if (!P_AdManager.AreRewardedAdsAvailable)
        {
            Debug.Log("AllowRecoveryOption --> RewardedAds are not Available.");
            return false;
        }

        if (LevelManager.instance.m_didAdResurrected)
        {
            Debug.Log("You have already resurrected in this level !!!");
            return false;
        }

        return true;
    }

    private IEnumerator CR_ContinueToEndScreenAfterDelay()
    {
        // Waits until the end of the frame in which the menu was activated before closing it.
        yield return new WaitForEndOfFrame();
        SetActiveState(false);
        Button_SkipCountdown();
    }

    private IEnumerator CR_RecoveryCountdown()
    {
        Debug.Log("---- Starting recovery countdown ----");

        // Each call counts as one recovery offer for this level.
        LevelManager.instance.m_NumRecoveriesOfferedThisLevel++;

        m_Seconds = LevelManager.instance.m_SecondsToAllowPressRecoveryButton;
        // Runs while the value is at least zero. For example, starting from 3, the ticks show 3,
        // 2, 1 and 0, and the loop exits at -1 after about four seconds before going to game over.
        while (m_Seconds >= 0)
        {
            // After a fast-countdown press, the button has already decremented the value, so this
            // step only waits half a second.
            if(m_buttonCountdown)
            {
                m_buttonCountdown = false;
                yield return new WaitForSecondsRealtime(0.5f);
            }
            else
            {
                FastCountDown();              
                yield return new WaitForSecondsRealtime(1f);
            }
        }

        Button_SkipCountdown();
    }

    public void DelegateAdFinished(AdResult result)
    {
        switch (result)
        {
            // On success the menu closes through the base class, so UIGameOver is not shown. The
            // flag set here makes AllowRecoveryOption refuse any further recovery in this level.
            case AdResult.Success:
                DesaturationDeathEffect(false);
                base.ButtonClose();
                P_MissionManager.OnEventAdResurrect();
                LevelManager.instance.ReStartLevelFromResurrection();
                LevelManager.instance.m_didAdResurrected = true;
                P_AnalyticsManager.instance.CustomEvent("AdsForRevivalSuccess");
                break;
            default:
                // Any result other than success goes to the game-over screen through the
                // overridden ButtonClose.
                ButtonClose();
                break;
        }
    }

    public void Resurrect()
    {
        // Stops the countdown so it cannot run out and show game over while the ad is playing.
        StopAllCoroutines();
        P_AnalyticsManager.instance.CustomEvent("AdsForRevival");
        P_AdManager.instance.AttemptToPlayAd(DelegateAdFinished, AdType.Resurrect);
        P_AnalyticsManager.VideoADClick(AnalyticeVideoType.Resurrected);
    }

    public static void CheckShowBestShare(Action finalCallback)
    {
        // Calls the callback immediately. A null callback is ignored.
        finalCallback?.Invoke();
    }

    public void Button_SkipCountdown()
    {
        StopAllCoroutines();
        CheckShowBestShare(ButtonClose);
    }

    public override void ButtonClose()
    {
        DesaturationDeathEffect(false);
        base.ButtonClose();
        // Opens the game-over menu in its Fail state after turning off the effect and closing this
        // menu.
        UIRoot.ShowSubMenu<UIGameOver>(UIGameOverState.Fail, false);
    }

    public void Button_FastCountdown()
    {
        // Acts only above zero, so a press cannot push the value below zero.
        if (m_Seconds > 0)
        {
            FastCountDown();
            m_buttonCountdown = true;
        }
    }

    private void FastCountDown()
    {
        // Displays the value before decrementing it.
        m_TextRecoveryCountdown.text = m_Seconds.ToString();
        m_UIGroupRecoveryCountdown.SetActiveStateWithScale(true);
        m_UIGroupRecoveryButton.SetActiveStateWithScale(true);
        P_AnalyticsManager.VideoADShow(AnalyticeVideoType.Resurrected);
        m_Seconds--;
    }

    private void DesaturationDeathEffect(bool turnOn)
    {
        if (CameraManager.Instance != null)
        {
            if (turnOn)
            {
                CameraManager.Instance.TurnOnDesaturationDeathEffect();
            }
            else
            {
                CameraManager.Instance.TurnOffDesaturationDeathEffect();
            }
        }
    }
}
