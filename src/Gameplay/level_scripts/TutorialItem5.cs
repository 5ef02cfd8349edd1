/*
 * Handles a level's end. After the banners it shows this step's dialog and, if a Banner_NewArea
 * object exists, guides the player to click it; otherwise it finishes at once. Analytics step 5 is
 * sent when climbing starts and step 6 when the banner is clicked. If the level fails, the
 * over_next button is hooked so that pressing it deletes step 4 and moves the manager to step 14.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class TutorialItem5 : TutorialBase
{
    Button Next_button, Replay_button;
    Button Banner_button;

    void Awake()
    {
        GlobalEvents.OnBannersOver += OnBannersOver;
        GlobalEvents.OnStartedClimbingMountain += OnStartedClimbingMountain;
        GlobalEvents.OnLevelFailed += OnLevelFailed;
    }

    void OnDestroy()
    {
        GlobalEvents.OnBannersOver -= OnBannersOver;
        GlobalEvents.OnStartedClimbingMountain -= OnStartedClimbingMountain;
        GlobalEvents.OnLevelFailed -= OnLevelFailed;
    }

    public override void Init()
    {
        // Starts nothing itself; the step is driven entirely by its global events.
        base.Init();
    }

    void OnStartedClimbingMountain()
    {
        AnalyticsTutorialData("5");
    }

    void OnBannersOver()
    {
        StartCoroutine(CR_BannerButton());
    }

    IEnumerator CR_BannerButton()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);

        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0.5f, -235);

        var banner = TutorialManager.Instance.GetTutorialObject("Banner_NewArea");

        // Without the banner object there is nothing to click, so the step finishes here.
        if (banner != null)
        {
            this.SetGuideTarget("Banner_NewArea", BannerClick, true);
        }
        else
        {
            Finished();
        }

        CloseClickMask();
    }

    void BannerClick()
    {
        guide.Close();
        P_DialogManager.Instance.CloseDialog();

        // Stops the banner coroutine in case it is still running before the step finishes.
        StopAllCoroutines();
        AnalyticsTutorialData("6");
        Finished();
    }

    void OnLevelFailed()
    {
        var oNext = TutorialManager.Instance.GetTutorialObject("over_next");
        Next_button = oNext.GetButton();
        Next_button.onClick.AddListener(NextClick);
    }

    void NextClick()
    {
        // Removed first, so this handler runs at most once for each hook.
        Next_button.onClick.RemoveListener(NextClick);

        // The jump to step 14 and the removal of this component happen only when DeleteStep(4)
        // returns true; otherwise the component and its subscriptions stay.
        if (TutorialManager.Instance.DeleteStep(4) == true)
        {
            TutorialManager.Instance.CurrentStepId = 14;
            Destroy(this);
        }
    }
}
