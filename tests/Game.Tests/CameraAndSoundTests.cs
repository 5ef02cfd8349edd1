using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CameraAndSoundTests
{
    // The FMOD events SoundManager keeps that are playing now, by path.
    internal static List<string> PlayingEvents()
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var paths = new List<string>();
        foreach (object soundEvent in (IEnumerable)typeof(SoundManager).GetField("m_Events", flags).GetValue(SoundManager.Instance))
        {
            var instance = (FMOD.Studio.EventInstance)soundEvent.GetType().GetField("m_Instance", flags).GetValue(soundEvent);
            object state = typeof(FMOD.Studio.EventInstance).GetMethod("Get", flags).Invoke(instance, null);
            if (state != null && (bool)state.GetType().GetField("Playing").GetValue(state))
            {
                paths.Add((string)state.GetType().GetField("Path").GetValue(state));
            }
        }
        return paths;
    }

    [Fact]
    public void TheCameraFollowsTheClimbingPlayerAndAShakeSettlesBack()
    {
        GameBoot.Start();
        LevelScene level = LevelScene.Load("100101");
        level.RunStartSequence();
        Transform camera = Camera.main.transform;
        // the scene's shake settings for a wall collision: a position shake for 0.3 s
        var shakes = (CameraShaker.CamShakeConfig[])typeof(CameraShaker).GetField("m_CamShakes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(CameraShaker.instance);
        CameraShaker.CamShakeConfig wallCollision = System.Array.Find(shakes, shake => shake.m_ShakeType == ShakeType.WallCollision);
        wallCollision.m_ShakePosition = true;
        wallCollision.m_Duration = 0.3f;

        // ready to start: the camera rests on the level's start focus
        GameBoot.Frames(2);
        Vector3 rest = camera.position;
        Quaternion restRotation = camera.rotation;
        CameraShaker.instance.StartCamShake(ShakeType.WallCollision);
        GameBoot.Frames(10);
        Assert.NotEqual(rest, camera.position);
        GameBoot.Frames(30); // the shake lasts 0.3 s
        Assert.Equal(rest, camera.position);
        Assert.Equal(restRotation, camera.rotation);

        // the grapple pulls the player up (the engine simulates no physics: the test moves him along his velocity,
        // as the physics engine would); the camera follows him up, lagging behind
        LevelScene.Set(CameraManager.Instance, "m_CamTrackSpeedToDist", AnimationCurve.Linear(0, 0, 1, 1));
        LevelScene.Set(CameraManager.Instance, "m_CamTrackSpeedToTimeOnStartingToClimb", AnimationCurve.Linear(0, 0, 1, 1));
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
        Rigidbody2D body = level.Player.m_RigidBody;
        float startY = body.position.y;
        for (int i = 0; i < 60; i++)
        {
            body.position += body.velocity * Time.fixedDeltaTime;
            GameBoot.Frames(1);
        }
        // the camera's offset from what it tracks is what it had at rest on the start focus (at 0)
        float tracked = camera.position.y - rest.y;
        Assert.True(tracked > 0.5f * (body.position.y - startY), "camera at " + camera.position + ", player at " + body.position);
        Assert.True(tracked < body.position.y + body.velocity.y, "the camera lags behind the place ahead of the player");
    }

    [Fact]
    public void ALevelPlaysTheAmbienceOfItsZonesEnvironmentAndTheClimbStartsTheMusic()
    {
        GameBoot.Start();
        // the map's zone (MapZone) tells the zone's environment to its zone data
        P_GameManager.instance.m_GameData.GetZoneData("1001").m_EnviroType = EnviroType.Cool;

        LevelScene level = LevelScene.Load("100101");
        level.RunStartSequence();

        Assert.Equal(EnviroType.Cool, P_AmbienceManager.instance.m_EnviroType);
        Assert.Contains("event:/FX/Enviro/MountainAmbienceCool", PlayingEvents());
        Assert.False(P_AmbienceManager.instance.IsMusicPlaying());

        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.Frames(2);

        Assert.True(P_AmbienceManager.instance.IsMusicPlaying());
        Assert.Contains(SFXLib.Music.FirstGamePlayMusic, PlayingEvents());
    }
}
