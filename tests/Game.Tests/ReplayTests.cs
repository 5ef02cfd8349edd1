using UnityEngine;
using Xunit;

public class ReplayTests
{
    // The rope's pull on the player half a second after a grapple hooks 9 m above him.
    static Vector2 PullOfAGrappleUp(LevelScene level)
    {
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 9, 0));
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
        GameBoot.Frames(30);
        return level.Player.m_RigidBody.velocity;
    }

    [Fact]
    public void ALevelReplayedFromItsEndScreenPullsThePlayerUpItsRopeAsTheFirstPlayDid()
    {
        GameBoot.Start();
        LevelScene level = LevelScene.Load("100101");
        level.RunStartSequence();
        Vector2 firstPlay = PullOfAGrappleUp(level);

        // the end flag reels him all the way in; the end screen's retry restarts the level in its scene
        level.Enter(level.EndTrigger);
        GameBoot.FramesUntil(() => LevelManager.CurrentLevelData.m_Status == LevelStatus.Completed, 200);
        UIRoot.FindInChild<UIGameOver>().RestartLevel();
        // The same LevelScene object is used again: the retry restarts the level in its scene
        // rather than loading a new one.
        GameBoot.FramesUntil(() => level.Manager.m_GameState == GameState.ReadyToStart);

        Vector2 replay = PullOfAGrappleUp(level);
        // The replay must start from the same physics state as the first play, to within 0.01 in
        // speed.
        Assert.True(Vector2.Distance(firstPlay, replay) < 0.01f, "first play " + firstPlay + ", replay " + replay);
    }
}
