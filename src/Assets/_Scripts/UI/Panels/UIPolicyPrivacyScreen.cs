/*
 * Shows a consent panel on start and on init; agreeing stores 1 under the PolicyPrivacy
 * PlayerPrefs key, closes the panel and opens the level menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class UIPolicyPrivacyScreen : UIGroupSubMenu
{
    string K_POLICYPRIVACY = "PolicyPrivacy";
    string URL = "https://static.publisher.example/privacypolicy/en/privacypolicy.html";    
    protected override void Start()
    {
        base.Start();
        SetActiveState(true);
    }
    protected override void InitSubMenu(object param)
    {
        SetActiveState(true);
    }

    public void Show()
    {
        SetActiveState(true);
    }


    public void Button_PrivacyPolicy()
    {
        Application.OpenURL(URL);
    }

    public void Button_Agree()
    {
        Debug.Log("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
        SavePolicyPrivacy();
        SetActiveState(false);
        UIRoot.FindInChild<LevelMenu>().ShowPanel();
    }
    public void SavePolicyPrivacy()
    {
        PlayerPrefs.SetInt(K_POLICYPRIVACY, 1);
    }
    /// <summary>
    /// Returns 0 when agreement was never saved, since PlayerPrefs.GetInt defaults to 0.
    /// </summary>
    public int GetPolicyPrivacy()
    {
        return PlayerPrefs.GetInt(K_POLICYPRIVACY);
    }
}
