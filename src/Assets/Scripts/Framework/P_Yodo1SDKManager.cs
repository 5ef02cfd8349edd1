using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The game's front to the Yodo1 SDK: ads, local notifications, share, rate prompt, leaderboards and achievements,
/// and the SDK's analytics. The services behind it are not there: the ads service has no ad to show, so
/// HasAdVideo/HasInterstitialAd are false and ShowAdVideo answers "fail"; notifications, share and the rate prompt
/// only log; leaderboards and achievements go to UnityEngine.Social, whose player is never signed in.
/// </summary>
public class P_Yodo1SDKManager
{
    private static P_Yodo1SDKManager _instance = null;

    public static P_Yodo1SDKManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new P_Yodo1SDKManager();
        }
        return _instance;
    }

    /// <summary>
    /// Test hook, null by default (no rewarded video). When set, a rewarded video is available and showing it
    /// answers what this returns ("success", "fail" or "click").
    /// </summary>
    public static Func<string> RewardedVideoAnswer = null;

    /// <summary>
    /// Test hook, null by default (no interstitial). When set, an interstitial is available and showing it calls this.
    /// </summary>
    public static Action InterstitialShown = null;

    /// <summary>
    /// Where the game's store page is (the update prompt opens it).
    /// </summary>
    public string ShareUrl
    {
        get { return "market://details?id=" + Application.identifier; }
    }

    public void InitYodo1Manager()
    {
        Debug.Log("[Yodo1] SDK initialised (ads, notifications, share and sign-in services not available)");
    }

    #region Ads

    public bool HasAdVideo()
    {
        return RewardedVideoAnswer != null;
    }

    public bool HasInterstitialAd()
    {
        return InterstitialShown != null;
    }

    public void ShowInterstitialAd()
    {
        if (InterstitialShown == null)
        {
            Debug.Log("[Yodo1] no interstitial ad to show");
            return;
        }
        InterstitialShown();
    }

    /// <summary>
    /// Shows a rewarded video; the answer comes on the next frame: "success" (watched), "fail" or "click".
    /// </summary>
    public void ShowAdVideo(MonoBehaviour mono, Action<string> callback)
    {
        mono.StartCoroutine(CR_AnswerAdVideo(callback));
    }

    private IEnumerator CR_AnswerAdVideo(Action<string> callback)
    {
        yield return null;

        string answer = "fail";
        if (RewardedVideoAnswer == null)
        {
            Debug.Log("[Yodo1] no rewarded video to show");
        }
        else
        {
            answer = RewardedVideoAnswer();
        }
        callback(answer);
    }

    #endregion

    #region Notifications

    public void PushEveryDayNotification()
    {
        Debug.Log("[Yodo1] every day notification not pushed: no notification service");
    }

    public void PushDailyLoginNotification(int secondsFromNow)
    {
        Debug.Log("[Yodo1] daily login notification in " + secondsFromNow + "s not pushed: no notification service");
    }

    #endregion

    #region Share and rate

    public void Yodo1Share(string text, string imagePath, Action<bool> callback)
    {
        Debug.Log("[Yodo1] not shared (no share service): " + text + " [" + imagePath + "]");
        if (callback != null)
        {
            callback(false);
        }
    }

    public void ShowRateWindow()
    {
        Debug.Log("[Yodo1] rate window not shown: no store service");
    }

    #endregion

    #region Leaderboards and achievements

    public void SendLeadboard(string leaderboardId, int score)
    {
        Social.ReportScore(score, leaderboardId, success =>
        {
            Debug.Log("[Yodo1] score " + score + " to " + leaderboardId + (success ? " sent" : " not sent (not signed in)"));
        });
    }

    public void ShowLeadboard()
    {
        if (!Social.localUser.authenticated)
        {
            Debug.Log("[Yodo1] leaderboards not shown: not signed in");
            return;
        }
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievements()
    {
        if (!Social.localUser.authenticated)
        {
            Debug.Log("[Yodo1] achievements not shown: not signed in");
            return;
        }
        Social.ShowAchievementsUI();
    }

    public void AchievementsUnlock(string achievementId)
    {
        Social.ReportProgress(achievementId, 100.0, success =>
        {
            Debug.Log("[Yodo1] achievement " + achievementId + (success ? " unlocked" : " not unlocked (not signed in)"));
        });
    }

    #endregion

    #region Analytics

    public void CustomEvent(string eventName, IDictionary<string, object> eventData)
    {
        StringBuilder sb = new StringBuilder("[Yodo1] event ").Append(eventName);
        if (eventData != null)
        {
            foreach (KeyValuePair<string, object> pair in eventData)
            {
                sb.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
            }
        }
        Debug.Log(sb.ToString());
    }

    public string GetVersionName()
    {
        return Application.version;
    }

    #endregion
}
