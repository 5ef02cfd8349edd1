/*
 * Tests the challenge missions from end to end. Each test boots the game, and the first two finish
 * the tutorial so challenges open, put a ShootGrapple challenge with no limit value at the head of
 * the list, and drive it through GlobalEvents action events. The first test checks the single
 * status change, the credit payout and removal on the map. The second test restarts from the same
 * save folder and checks that the paid status survives while an unknown saved id is replaced. The
 * third test checks how the selection rule counts opened zones.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class MissionTests
{
    [Fact]
    public void ChallengeMissionCompletesFromPlayActionsAndPaysItsReward()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        // Challenge missions open at tutorial step 12; the debug menu's skip finishes the tutorial and the
        // mission manager then picks the challenges.
        TutorialManager.Instance.FinishAllStep();
        MissionConfigItem config = Global.MissionConfig.ChallengeMissions
            .First(m => m.actionType == ActionType.ShootGrapple && !m.limit_value);
        Assert.True(P_MissionManager.DebugerSetHeadMission(config.id));
        UserMissionItem mission = P_MissionManager.GetCurrentChallengeMissions()[0];
        Assert.Equal(config.id, mission.id);
        var statuses = new List<MissionStatus>();
        GlobalEvents.OnMissionStatusChange += (id, status) => { if (id == mission.id) statuses.Add(status); };

        // each grapple shot in play is one ShootGrapple action; other actions don't count
        for (int i = 1; i < (int)mission.targetValue; i++) GlobalEvents.OnActionEvent(ActionType.ShootGrapple, 1f);
        GlobalEvents.OnActionEvent(ActionType.Collision, 1f);
        Assert.Equal(MissionStatus.Running, mission.Status);
        GlobalEvents.OnActionEvent(ActionType.ShootGrapple, 1f);
        Assert.Equal(MissionStatus.Completed, mission.Status);
        // The handler was added after the head mission was set, so only the action events count,
        // and they raise exactly one change.
        Assert.Equal(new[] { MissionStatus.Completed }, statuses);

        int credits = data.m_NumCredits;
        P_MissionManager.Instance.CheckBalance();
        Assert.True(mission.rewardCoins > 0);
        Assert.Equal(credits + mission.rewardCoins, data.m_NumCredits);
        Assert.Equal(MissionStatus.Balanced, mission.Status);

        // back on the map the paid mission leaves the list
        GlobalEvents.OnEnteringMainMenu();
        Assert.DoesNotContain(mission, P_MissionManager.GetCurrentChallengeMissions());
        // Credits are checked again after the main menu is entered, to show the reward is not paid
        // a second time.
        Assert.Equal(credits + mission.rewardCoins, data.m_NumCredits);
    }

    [Fact]
    public void APaidChallengeIsStillPaidAfterARestart()
    {
        // The returned save folder is passed back to Start below to boot from the same save.
        string folder = GameBoot.Start();
        TutorialManager.Instance.FinishAllStep();
        MissionConfigItem config = Global.MissionConfig.ChallengeMissions
            .First(m => m.actionType == ActionType.ShootGrapple && !m.limit_value);
        Assert.True(P_MissionManager.DebugerSetHeadMission(config.id));
        UserMissionItem mission = P_MissionManager.GetCurrentChallengeMissions()[0];
        for (int i = 0; i < (int)mission.targetValue; i++) GlobalEvents.OnActionEvent(ActionType.ShootGrapple, 1f);
        P_MissionManager.Instance.CheckBalance();
        // a saved challenge whose config has gone (an update took it out) is dropped, and its place refilled
        P_MissionManager.GetCurrentChallengeMissions()[1].id = "gone";
        SaveAndSettingsTests.SaveAndWait();

        GameBoot.Start(folder);
        mission = P_MissionManager.GetCurrentChallengeMissions().First(m => m.id == config.id);
        Assert.Equal(MissionStatus.Balanced, mission.Status);
        Assert.DoesNotContain(P_MissionManager.GetCurrentChallengeMissions(), m => m.id == "gone");
        Assert.Equal(Global.MissionConfig.activeChallengeCount, P_MissionManager.GetCurrentChallengeMissions().Count);
    }

    [Fact]
    public void ChallengesArePickedByTheRuleOfTheMostZonesOpened()
    {
        GameBoot.Start();
        Assert.Equal(1, P_MissionManager.Instance.GetSelectionRule().finishedZoneCount);
        ZoneConfigItem second = Global.ZoneConfig.zones[1];
        // A second zone turned Playable raises the count from 1 to 2.
        P_GameManager.instance.m_GameData.m_Zones[second.id].m_Status = ZoneStatus.Playable;
        Assert.Equal(2, P_MissionManager.Instance.GetSelectionRule().finishedZoneCount);
    }
}
