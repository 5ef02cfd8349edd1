/*
 * Tutorial step that finishes when it is initialised and again when the end banners are over.
 * CR_ShowDialog highlights over_next and finishes the step once that button is clicked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class TutorialItem27 : TutorialBase
{
    Button Next_button;

    void Awake()
    {
        GlobalEvents.OnBannersOver += OnBannersOver;
    }

    void OnDestroy()
    {
        GlobalEvents.OnBannersOver -= OnBannersOver;
    }

    public override void Init()
    {
        base.Init();
        // Finished is called right after base.Init, so Init shows nothing of its own.
        Finished();
    }

    void OnBannersOver()
    {
        // Calls Finished again once the banners end.
        Finished();
    }

    IEnumerator CR_ShowDialog()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);

        var Next = TutorialManager.Instance.GetTutorialObject("over_next");
        Next_button = Next.GetButton();
        Next_button.onClick.AddListener(NextButtonClick);
        var image = Next.GetImage();
        guide.SetGuideTarget(image);
        CloseClickMask();
    }

    void NextButtonClick()
    {
        guide.Close();
        // The listener is removed before Finished so later clicks do not call back here.
        Next_button.onClick.RemoveListener(NextButtonClick);
        Finished();
    }
}
