/*
 * Shows a countdown panel whenever P_AdManager raises its fake-ad event, then hides the panel once
 * the countdown ends. The handler is subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

/// <summary>
/// This class is used as a class to simulate ads in the unity editor for development purposes
/// </summary>
public class FakeAdvert : UIGroup
{
    [SerializeField]
    Text m_Text_Countdown;

    override protected void Awake()
    {
        base.Awake();
        P_AdManager.OnFakeAdStarting += HandleEventFakeAdStarted;
    }

    void OnDestroy()
    {
        P_AdManager.OnFakeAdStarting -= HandleEventFakeAdStarted;
    }

    private void HandleEventFakeAdStarted(float TimeForAdToComplete)
    {
        SetActiveState(true);
        // The coroutine is started by its string name, so this string must match the method name
        // exactly.
        StartCoroutine("CR_FakeAdRunCountdown", TimeForAdToComplete);
    }

    private IEnumerator CR_FakeAdRunCountdown(float TimeForAdToComplete)
    {
        float timeRemaining = TimeForAdToComplete;
        // Counts down in whole real-time seconds, so Time.timeScale has no effect. For example,
        // 2.5 shows 2.5, 1.5 and 0.5, then hides the panel after about three seconds.
        while (timeRemaining > 0)
        {
            m_Text_Countdown.text = timeRemaining.ToString();
            yield return new WaitForSecondsRealtime(1);
            timeRemaining--;
        }
        SetActiveState(false);
    }
}
