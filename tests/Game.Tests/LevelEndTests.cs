using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelEndTests
{
    [Fact]
    public void CompletingALevelPaysTheCompletionAndTheRescuedSurvivorShowsAStarPerPickupAndKeepsThemOnTheWayOut()
    {
        string folder = GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        int creditsBefore = data.m_NumCredits;
        Collider2D survivor = null;
        LevelScene level = LevelScene.Load("100101", scene =>
        {
            // the level's first pickup (a survivor, LevelConfigItem.pickupIds[0]) on the way up
            GameObject pickup = LevelScene.Node("Pickup_1", scene.Root);
            pickup.transform.position = new Vector3(0, 30, 0);
            pickup.AddComponent<PickupLinear>();
            survivor = pickup.AddComponent<BoxCollider2D>();
        });
        level.RunStartSequence();
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
        level.Enter(survivor);
        bool balanceOver = false;
        GlobalEvents.OnBannersOver += () => balanceOver = true;

        level.Enter(level.EndTrigger);
        GameBoot.FramesUntil(() => balanceOver, 400);

        LevelData levelData = LevelManager.CurrentLevelData;
        Assert.Equal(LevelStatus.Completed, levelData.m_Status);
        Assert.Equal(1, levelData.m_NumTimesCompletedLevel);
        Assert.Equal(1, levelData.GetNumPickupsCollected());
        int completion = P_EconomyManager.instance.GetNumCreditsForCompletingLevel();
        int rescue = Global.RewardConfig.GetRewardNumberByMemberType(false);
        Assert.True(completion > 0 && rescue > 0);
        Assert.Equal(creditsBefore + completion + rescue, data.m_NumCredits);

        // one banner per reward line, the coin counter counted up to the balance, one star of three earned
        UIGameOver gameOver = UIRoot.FindInChild<UIGameOver>();
        Assert.True(gameOver.m_GroupActive);
        Assert.Equal(new[] { completion, rescue }, gameOver.GetComponentsInChildren<UIBanner>().Select(b => b.Coins).ToArray());
        Assert.Equal(data.m_NumCredits.ToString(), gameOver.transform.Find("UserCoins/Text").GetComponent<Text>().text);
        StarIcon[] stars = gameOver.GetComponentsInChildren<StarIcon>();
        Assert.Equal(new[] { true, false, false }, stars.Select(s => s.transform.Find("Earned").gameObject.activeSelf).ToArray());

        // the next button saves the round and goes back to the map; the next start finds it there
        gameOver.ReturnToStartScene();
        GameBoot.FramesUntil(() => UIRoot.IsInStartScene && !UIRoot.IsInLoading, 120);
        int credits = data.m_NumCredits;
        GameBoot.Start(folder);
        levelData = P_GameManager.instance.m_GameData.GetLevelData("100101");
        Assert.Equal(LevelStatus.Completed, levelData.m_Status);
        Assert.Equal(1, levelData.GetNumPickupsCollected());
        Assert.Equal(credits, P_GameManager.instance.m_GameData.m_NumCredits);
    }

    [Fact]
    public void AWatchedAdResurrectsThePlayerAtHisLastHoldInsteadOfFailingTheLevel()
    {
        GameBoot.Start();
        TutorialManager.Instance.FinishAllStep(); // rewarded videos open when the forced guide ends
        P_Yodo1SDKManager.RewardedVideoAnswer = () => "success";
        bool failed = false;
        GlobalEvents.OnLevelFailed += () => failed = true;
        LevelScene level = LevelScene.Load("100101");
        level.RunStartSequence();
        Vector3 hold = level.Player.transform.position + new Vector3(0, 20, 0);
        level.ShootGrappleAt(hold);
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
        level.Exit(level.Bounds);

        // after the death sequence the fail menu offers the resurrection, counting down
        FailMenu failMenu = null;
        GameBoot.FramesUntil(() => (failMenu = UIRoot.FindInChild<FailMenu>()) != null && failMenu.m_GroupActive, 300);
        GameBoot.Frames(2);
        Assert.True(failMenu.transform.Find("Content").gameObject.activeSelf);
        Assert.Equal("5", failMenu.transform.Find("Content/Countdown/Text").GetComponent<Text>().text);
        Assert.Equal(1, level.Manager.m_NumRecoveriesOfferedThisLevel);

        failMenu.Resurrect(); // the resurrect button; the ad (5 s) is watched, the fake advert counting down meanwhile
        GameObject fakeAdvert = UIRoot.FindInChild<FakeAdvert>().gameObject;
        Text countdown = fakeAdvert.transform.Find("Text_Countdown").GetComponent<Text>();
        GameBoot.FramesUntil(() => fakeAdvert.activeSelf && countdown.text == "1", 400);
        GameBoot.FramesUntil(() => level.Manager.m_GameState == GameState.ReadyToStart, 400);
        Assert.False(fakeAdvert.activeSelf);
        Assert.False(failMenu.m_GroupActive);
        Assert.True(level.Manager.m_didAdResurrected);
        Assert.Equal(1, level.Manager.m_NumRecoveriesTakenThisLevel);
        Assert.Equal(BehaviourState.None, level.Player.m_Behaviour);
        Assert.True(level.Player.m_Alive);
        // the helicopter flies him in to the hold he last had
        GameBoot.FramesUntil(() => Vector2.Distance(level.Player.transform.position, hold) < 0.2f, 150);

        // back into the climb with the next grapple
        level.ShootGrappleAt(hold + new Vector3(0, 10, 0));
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
        Assert.Equal(GameState.Normal, level.Manager.m_GameState);
        Assert.False(failed);
        Assert.False(FailMenu.AllowRecoveryOption()); // one resurrection a level
    }
}
