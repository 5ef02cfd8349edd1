/*
 * Starts the first-game fade with the click mask open. When the fade ends it selects level 100101
 * and, one second later, finishes the step and lets the manager choose the next.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

//首次进入游戏
public class TutorialItem2 : TutorialBase
{
    private Button Select_button;
    private Image Select_image;
    public override void Init()
    {
        base.Init();
        OpenClickMask();
        UIRoot.FindInChild<LevelMenu>().StartFirstGameFadeIn(ShowDialog);
    }
    private void ShowDialog()
    {
        MapZoneManager.instance.SelectLevel("100101");
        StartCoroutine(NextStep());
    }
    IEnumerator NextStep()
    {
        yield return new WaitForSeconds(1f);
        Finished();
        TutorialManager.Instance.SelectTutorials();
        StopAllCoroutines();
    }
}
