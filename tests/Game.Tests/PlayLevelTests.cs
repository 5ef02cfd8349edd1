using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayLevelTests
{
    // The level loaded, started and climbed to its first grapple hold.
    static LevelScene StartClimbing()
    {
        LevelScene level = LevelScene.Load("100101");
        level.RunStartSequence();
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
        return level;
    }

    [Fact]
    public void TheHelicopterBringsThePlayerWhoseGrapplePullsHimUpToTheEndFlagThatFinishesTheLevel()
    {
        GameBoot.Start();
        LevelScene level = LevelScene.Load("100101");
        Assert.Equal("Level_100101", SceneManager.GetActiveScene().name);

        // the tap that starts the intro: the helicopter flies in with the player on board
        level.RunStartSequence();
        Assert.Equal("100101", LevelManager.CurrentLevelId);
        // During the intro the player is a child of the helicopter. The first attached grapple
        // takes him off it.
        Assert.Same(level.Manager.Helicopter.transform, level.Player.transform.parent);

        // the first grapple: the hook flies to the snow it was shot at, the climb starts and the rope pulls him up
        Vector3 snow = level.Player.transform.position + new Vector3(0, 20, 0);
        level.ShootGrappleAt(snow);
        Assert.False(level.Grapple.m_GrappleAttached);
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
        Assert.Equal(GameState.Normal, level.Manager.m_GameState);
        // Only x and y are compared: the hold is stored as a Vector2, so the shot point's z is
        // dropped.
        Assert.Equal((Vector2)snow, level.Grapple.m_LastSafeGrapplePosition);
        Assert.NotSame(level.Manager.Helicopter.transform, level.Player.transform.parent);
        GameBoot.Frames(30);
        Vector2 velocity = level.Player.m_RigidBody.velocity;
        // The hold is straight above him, so after 30 frames the pull must be upward (y above 10)
        // with almost no sideways speed.
        Assert.True(velocity.y > 10f && Mathf.Abs(velocity.x) < 0.01f, "pulled towards the hold: " + velocity);

        // reaching the flag (its trigger, as physics sends it) ends the level, then its end screen completes it
        level.Enter(level.EndTrigger);
        Assert.Equal(GameState.LevelEndSequence, level.Manager.m_GameState);
        GameBoot.FramesUntil(() => LevelManager.CurrentLevelData.m_Status == LevelStatus.Completed, 200);
        // Completing the level does not move the game out of LevelEndSequence.
        Assert.Equal(GameState.LevelEndSequence, level.Manager.m_GameState);
    }

    [Fact]
    public void FallingOutOfTheLevelKillsThePlayerAndAfterTheDeathSequenceTheLevelIsFailed()
    {
        GameBoot.Start();
        LevelScene level = StartClimbing();
        var killed = new List<CauseOfDeath>();
        GlobalEvents.OnPlayerKilled += cause => killed.Add(cause);
        bool failed = false;
        GlobalEvents.OnLevelFailed += () => failed = true;

        // Leaving the level's bounds trigger is what counts as falling out.
        level.Exit(level.Bounds);

        Assert.Equal(GameState.DeathSequence, level.Manager.m_GameState);
        // Exactly one kill is reported, with this cause; a second report would fail here.
        Assert.Equal(new[] { CauseOfDeath.OutOfLevelBounds }, killed);
        Assert.Equal(BehaviourState.Dead, level.Player.m_Behaviour);
        Assert.False(level.Grapple.m_GrappleAttached);
        Assert.Equal(1, LevelManager.CurrentLevelData.m_NumTimesFailed);
        Assert.True(Time.timeScale < 1f, "the death is played in slow motion");

        // no ad to resurrect with: the fail menu hands on to the level end screen, which fails the level
        GameBoot.FramesUntil(() => failed, 300);
        // The slow motion has to be undone by the time the level is failed.
        Assert.Equal(1f, Time.timeScale);
        // A failed level may have any status except Completed.
        Assert.NotEqual(LevelStatus.Completed, LevelManager.CurrentLevelData.m_Status);
    }
}
