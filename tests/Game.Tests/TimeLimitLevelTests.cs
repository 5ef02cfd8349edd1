using UnityEngine;
using Xunit;

// The time-limit mode (Scripts/810) is not reachable: nothing sets GameMode.Limit, calls
// UIGroup_LimitTimer.GameStart, invokes its InvTime or opens UILevelEndLimit / LevelTimeLimitStarRating. What a level
// scene can hold of it and the program runs is the reward box at the top (LevelLimitBox), opened on reaching the flag.
public class TimeLimitLevelTests
{
    [Fact]
    public void ReachingTheEndFlagOpensTheLevelsRewardBox()
    {
        GameBoot.Start();
        Animator boxAnimation = null;
        ParticleSystem boxParticles = null;
        LevelScene level = LevelScene.Load("100101", scene =>
        {
            GameObject box = LevelScene.Node("LevelLimitBox", scene.Root);
            LevelLimitBox limitBox = box.AddComponent<LevelLimitBox>();
            // BoxAni and vfx are set by name, as the scene serializes them.
            LevelScene.Set(limitBox, "BoxAni", boxAnimation = box.AddComponent<Animator>());
            // One clip named "Shake", the state checked once the box opens.
            boxAnimation.runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip { name = "Shake" });
            LevelScene.Set(limitBox, "vfx", boxParticles = LevelScene.Node("Vfx", box.transform).AddComponent<ParticleSystem>());
            ParticleSystem.MainModule main = boxParticles.main;
            // Off, so the particles play only when the box opens and the check before the end does
            // not see them.
            main.playOnAwake = false;
        });
        level.RunStartSequence();
        // The climb is under way (grapple attached) and the box still closed before the flag.
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
        Assert.False(boxParticles.isPlaying);

        // No frame is stepped after this: the box opens within the trigger call itself.
        level.Enter(level.EndTrigger);

        Assert.True(boxAnimation.GetCurrentAnimatorStateInfo(0).IsName("Shake"));
        Assert.True(boxParticles.isPlaying);
    }
}
