using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionsInPlayTests
{
    // A challenge as the save file holds it: its id, difficulty and the progress made in earlier levels.
    static UserMissionItem Challenge(int slot, string id, float progress)
    {
        List<UserMissionItem> challenges = P_MissionManager.GetCurrentChallengeMissions();
        challenges[slot].Dispose();
        var mission = new UserMissionItem(id) { DifficultyLevel = MissionDifficultyLevel.Easy };
        mission.currentValue = progress;
        challenges[slot] = mission;
        return mission;
    }

    static string TextOf(Transform node) { return node.GetComponentInChildren<Text>(true).text; }

    [Fact]
    public void TheLevelHudPopsUpAChallengesProgressAndThenItsCompletion()
    {
        GameBoot.Start();
        TutorialManager.Instance.FinishAllStep();
        UserMissionItem shots = Challenge(0, "120001", 27); // shoot the grapple 30 times
        Challenge(1, "120002", 0);                          // complete 2 levels
        Challenge(2, "120006", 0);                          // climb with a gadget

        LevelScene level = LevelScene.Load("100101");
        level.RunStartSequence();

        // the level start puts the mission HUD into the level's HUD: the challenge's counter and its result, hidden
        MissionHud hud = UIRoot.FindInChild<MissionHud>("HUD");
        Transform counter = hud.transform.Find("TopLeft").GetChild(0);
        Transform result = hud.transform.Find("MissionResults/Mission_120001");
        Assert.False(counter.gameObject.activeSelf);
        Assert.False(result.gameObject.activeSelf);

        // the first grapple starts the climb; each one after it pops the counter up with the challenge's progress
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.Frames(2);
        Assert.False(counter.gameObject.activeSelf);
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.Frames(2);
        Assert.True(counter.gameObject.activeSelf);
        Assert.EndsWith("(29/30)", TextOf(counter));
        Assert.False(result.gameObject.activeSelf);

        // the grapple that completes it: the counter moves on and the completed challenge pops up
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.Frames(2);
        Assert.Equal(MissionStatus.Completed, shots.Status);
        Assert.EndsWith("(30/30)", TextOf(counter));
        Assert.True(result.gameObject.activeSelf);
        Assert.EndsWith("(30/30)", TextOf(result));
        GameBoot.FramesUntil(() => !result.gameObject.activeSelf && !counter.gameObject.activeSelf, 300);
    }

    [Fact]
    public void ATimeChallengesCountdownFollowsThePlayerThroughTheClimb()
    {
        GameBoot.Start();
        TutorialManager.Instance.FinishAllStep();
        Challenge(0, "120005", 0); // complete a level within 120 seconds
        Challenge(1, "120002", 0);
        Challenge(2, "120006", 0);

        LevelScene level = LevelScene.Load("100101");
        level.RunStartSequence();

        // the level start puts the player's HUD beside the player, with the time challenge's countdown on top
        Transform playerHud = UIRoot.FindInChild<MissionHud>("HUD").transform.Find("PlayerHud");
        Assert.Same(level.Player.gameObject, playerHud.GetComponent<UIFollowWorldObject>().m_WorldObjToFollow);
        Transform countdown = playerHud.Find("Top");
        Assert.Equal(1, countdown.childCount);
        Assert.Equal("02:00", TextOf(countdown));

        // the climb starts with the first grapple; two seconds on, two are gone
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.Frames(130);
        Assert.Equal("01:58", TextOf(countdown));
    }
}
