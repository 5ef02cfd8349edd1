/*
 * Runs an in-level tutorial. On Init it loads scene 100101 behind the click mask. It shows dialog
 * 2 when the start sequence ends, and shows this step's dialog three seconds after a member pickup
 * of linear type P_1 is collected. Once the end banners are over, it guides the player to the next
 * button. Analytics step 2 is sent when climbing starts and step 3 when next is clicked. Events
 * are subscribed in Awake and removed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class TutorialItem3 : TutorialBase
{
    Button Next_button, Play_button;
    Image Play_image;

    void Awake()
    {
        GlobalEvents.OnPickupCollected += OnPickupCollected;
        GlobalEvents.OnBannersOver += OnBannersOver;
        GlobalEvents.OnStartedClimbingMountain += OnStartedClimbingMountain;
        LevelManager.OnStartSequenceFinished += OnStartSequenceFinished;
    }

    void OnDestroy()
    {
        GlobalEvents.OnPickupCollected -= OnPickupCollected;
        GlobalEvents.OnBannersOver -= OnBannersOver;
        GlobalEvents.OnStartedClimbingMountain -= OnStartedClimbingMountain;
        LevelManager.OnStartSequenceFinished -= OnStartSequenceFinished;
    }

    public override void Init()
    {
        base.Init();
        StartCoroutine(StartLevelSelect());
    }

    void OnStartSequenceFinished()
    {
        // Uses the fixed dialog id 2 here, not Dialog_ID.
        P_DialogManager.UpdateDialogPanel(2, 0.5f, -470);
    }

    void OnStartedClimbingMountain()
    {
        AnalyticsTutorialData("2");
    }

    IEnumerator StartLevelSelect()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);
        CheckMainPanel();
        // The click mask opened at the start stays up through the wait and the load request, and
        // closes only after them.
        GlobalEvents.OnLoadLevelRequest.Invoke("100101");
        CloseClickMask();
    }

    void OnPickupCollected(InGamePickup pickup)
    {
        // A pickup passes only if it is non-null and its data has IsMember set; it must then also
        // carry a PickupLinear of type P_1.
        if (pickup != null && pickup.vo.IsMember == true)
        {
            Debug.LogFormat("<color=#FF4060>----- OnLevelSelected: {0}</color>", pickup.vo.id);
            PickupLinear pl = pickup.GetComponent<PickupLinear>();
            if (pl != null && pl.GetPickupType() == LinearPickupType.P_1)
            {
                StartCoroutine(CR_ShowNewDialog());
            }
        }
    }

    IEnumerator CR_ShowNewDialog()
    {
        // Waits three seconds after the pickup before showing this step's own dialog.
        yield return new WaitForSeconds(3f);
        P_DialogManager.UpdateDialogPanel(Dialog_ID, 0f, -462);
    }

    void OnBannersOver()
    {
        StartCoroutine(CR_NextButton());
    }

    IEnumerator CR_NextButton()
    {
        OpenClickMask();
        // Waits one second after the banners before highlighting over_next, with the click mask up
        // meanwhile.
        yield return new WaitForSeconds(1f);
        this.SetGuideTarget("over_next", NextButtonClick);
        CloseClickMask();
    }

    void NextButtonClick()
    {
        guide.Close();
        // The analytics report is sent before Finished.
        AnalyticsTutorialData("3");
        Finished();
    }
}
