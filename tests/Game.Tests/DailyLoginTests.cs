/*
 * Checks the daily bonus with one common and one VIP member of the first zone unlocked. The bonus
 * built from the game data must equal the two reward config amounts added together. It is paid
 * once, and it is still refused after a save and a reboot from the same folder.
 */
using Xunit;

public class DailyLoginTests
{
    // What UIDailyLoginScreen does: the collect button is there only while the DailyBonus timer is completed; a
    // collect credits the bonus, starts the timer and saves.
    static bool Collect(int reward)
    {
        if (!P_TimerManager.IsTimerCompleted(TimerType.DailyBonus)) return false;
        P_EconomyManager.instance.AwardCredits(reward, true);
        P_TimerManager.StartTimer(TimerType.DailyBonus);
        P_GameManager.instance.SaveAllDataRequest();
        return true;
    }

    [Fact]
    public void TheBonusPaysForTheSurvivorsRescuedOnceADay()
    {
        string folder = GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        string zone = Global.ZoneConfig.GetFirstZone().id;
        MemberConfigItem common = Global.MemberConfig.members.Find(m => m.m_zone_id == zone && !m.IsVip);
        MemberConfigItem vip = Global.MemberConfig.members.Find(m => m.m_zone_id == zone && m.IsVip);
        P_GameManager.CommunityUnlockUnity(common.m_id);
        P_GameManager.CommunityUnlockUnity(vip.m_id);

        int reward = DailyLoginVO.Build(data).m_totalRewards;
        Assert.Equal(Global.RewardConfig.GetRewardNumberByMemberType(false) + Global.RewardConfig.GetRewardNumberByMemberType(true), reward);

        int credits = data.m_NumCredits;
        Assert.True(Collect(reward));
        // The first collect restarted the DailyBonus timer, which is not completed yet, so this
        // collect is refused and the balance rises by the reward only once.
        Assert.False(Collect(reward));
        Assert.Equal(credits + reward, data.m_NumCredits);
        bool saved = false;
        GlobalEvents.OnGameDataSaved += d => saved = true;
        GameBoot.FramesUntil(() => saved);

        // Rebooting from the saved folder must bring back the running timer; otherwise Collect
        // would pass its timer check and pay a second time.
        GameBoot.Start(folder);
        Assert.False(Collect(reward));
        Assert.Equal(credits + reward, P_GameManager.instance.m_GameData.m_NumCredits);
    }
}
