/*
 * End-of-level screen for time-limited levels. Init hides the name and time groups and fills in
 * the level name and the stored play time. The balance coroutine then reveals the groups and the
 * banners one after another. The time text comes from LevelManager's user time, which
 * UIGroup_LimitTimer writes as whole seconds while the level runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// 关卡结束页面Limit
/// </summary>
public class UILevelEndLimit : UILevelEndBase
{
    /// <summary> 动画UI 名称 </summary>
    [SerializeField]
    private UIGroup m_Group_Name;
    /// <summary> 动画UI 时间 </summary>
    [SerializeField]
    private UIGroup m_Group_Time;
    /// <summary> 当前Level通过的时间 </summary>
    [SerializeField]
    private Text m_Text_Time;
    /// <summary> 当前关卡名称 </summary>
    [SerializeField]
    private Localize m_Text_Name;
    public override void Init()
    {
        base.Init();

        // Both groups start hidden so that CR_OnBalanceFlow can reveal them in order.
        m_Group_Name.SetActiveState(false);
        m_Group_Time.SetActiveState(false);
        // Only the name field is checked for null. The time text is set inside the same branch.
        if (m_Text_Name != null)
        {
            //设置关卡名字
            m_Text_Name.Term = LevelManager.instance.m_LevelConfig.descKey;
            //设置时间显示
            m_Text_Time.text = LevelManager.instance.GetUserTime() + "<size=80>S</size>";
        }
    }
    /// <summary>
    /// 协程显示
    /// </summary>
    protected override IEnumerator CR_OnBalanceFlow()
    {
        // Realtime waits keep the sequence running even when Time.timeScale is 0. Example: name at
        // 0.5 s, time at 1.0 s, banners created at 1.5 s, then each banner 0.5 s apart.
        float t = 0.5f;
        yield return new WaitForSecondsRealtime(t);
        m_Group_Name.SetActiveState(true);

        yield return new WaitForSecondsRealtime(t);
        m_Group_Time.SetActiveState(true);

        yield return new WaitForSecondsRealtime(t);
        CreateBanners();
        // Passing true includes inactive banners, so banners created hidden are still found and
        // faded in.
        UIBanner[] banners = m_bannerNode.GetComponentsInChildren<UIBanner>(true);
        foreach (var banner in banners)
        {
            banner.SetActiveFadeIn(true);
            yield return new WaitForSecondsRealtime(t);
        }
    }
}
