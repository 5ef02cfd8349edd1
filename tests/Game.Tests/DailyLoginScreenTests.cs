/*
 * Drives UIDailyLoginScreen directly, with one VIP member of the first zone unlocked, so the
 * expected bonus is the reward config's VIP amount. The first collect only counts and shows the
 * bonus. The second collect pays it, and a third pays nothing more. A player with no unlocked
 * members is shown a bonus of 0.
 */
using UnityEngine;
using Xunit;

public class DailyLoginScreenTests
{
    [Fact]
    public void TheScreenCountsTheBonusThenPaysItOnceAndOffersNoDoubleWithoutAnAd()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        string zone = Global.ZoneConfig.GetFirstZone().id;
        P_GameManager.CommunityUnlockUnity(Global.MemberConfig.members.Find(m => m.m_zone_id == zone && m.IsVip).m_id);
        string reward = Global.RewardConfig.GetRewardNumberByMemberType(true).ToString();

        // the map's daily login button (UIGroupMapScreenButtons.ButtonDailyLogin)
        UIDailyLoginScreen screen = UIRoot.ShowSubMenu<UIDailyLoginScreen>();
        GameObject collect = screen.transform.Find("Button_Collect").gameObject;
        Assert.True(collect.activeSelf);

        screen.ButtonCollect(); // the rescued survivors are counted
        // Waits up to 120 frames for the counted reward to reach the banner text; the ad button
        // stays hidden, so no doubled payout is offered and no credits have been paid yet.
        GameBoot.FramesUntil(() => screen.m_AdsBanner.activeSelf && screen.m_CollectCoinText.text == reward, 120);
        Assert.False(screen.transform.Find("Button_Ads").gameObject.activeSelf);
        Assert.Equal(0, data.m_NumCredits);

        screen.ButtonCollect(); // and collected
        Assert.Equal(reward, data.m_NumCredits.ToString());
        GameBoot.FramesUntil(() => !collect.activeSelf, 120);
        Assert.True(screen.transform.Find("Button_Collected").gameObject.activeSelf);
        screen.ButtonCollect();
        Assert.Equal(reward, data.m_NumCredits.ToString());
    }

    [Fact]
    public void APlayerWhoHasRescuedNobodyYetIsCountedNoBonus()
    {
        GameBoot.Start();
        UIDailyLoginScreen screen = UIRoot.ShowSubMenu<UIDailyLoginScreen>();

        UnderThePointer.Tap(screen.transform.Find("Button_Collect"));
        GameBoot.FramesUntil(() => screen.m_AdsBanner.activeSelf, 120);
        Assert.Equal("0", screen.m_CollectCoinText.text);
    }
}
