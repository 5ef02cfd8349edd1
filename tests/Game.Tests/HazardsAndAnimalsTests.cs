using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static ClimbLevel;

public class HazardsAndAnimalsTests
{
    [Fact]
    public void DynamiteSetOffByThePlayerExplodesAndKillsThePlayerNearby()
    {
        GameBoot.Start();
        PlayerController player = null;
        Explosive dynamite = null;
        ActionTrigger zone = null;
        Load("100101", level =>
        {
            player = Basics(level, Vector3.zero, new Vector3(0, 100, 0));
            GameObject stick = Node("Dynamite", level, new Vector3(2, 1, 0));
            stick.AddComponent<Rigidbody2D>();
            Colliders(stick);
            GameObject blastZone = Node("Blast", stick.transform);
            Collider2D blast = blastZone.AddComponent<CircleCollider2D>();
            blast.isTrigger = true;
            blast.enabled = false;
            dynamite = Add<Explosive>(stick,
                ("m_MeshNormal", Mesh("Normal", stick.transform)),
                ("m_MeshExploded", Mesh("Exploded", stick.transform)),
                ("m_ParticlesFuse", Particles("Fuse", stick.transform)),
                ("m_ParticlesExplosionBlast", Particles("ExplosionBlast", stick.transform)),
                ("m_ParticlesExplosionDebris", Particles("ExplosionDebris", stick.transform)),
                ("m_ParticlesExplosionSmokeTrail", Particles("ExplosionSmoke", stick.transform)),
                ("m_BlastProximityCollider", blast),
                ("m_ExplosionCentrePointMarker", Node("Centre", stick.transform, new Vector3(2, 1, 0))));
            Triggerable triggerable = stick.AddComponent<Triggerable>();
            GameObject zoneGo = Node("DynamiteTrigger", level, new Vector3(0, 3, 0));
            zoneGo.AddComponent<BoxCollider2D>().isTrigger = true;
            zone = Add<ActionTrigger>(zoneGo, ("m_ObjectsToTrigger", new[] { triggerable }));
        });
        StartClimbing(player);
        var deaths = new List<CauseOfDeath>();
        GlobalEvents.OnPlayerKilled += cause => deaths.Add(cause);
        Collider2D playerCollider = player.transform.Find("Collision_Main").GetComponent<Collider2D>();

        Touch(zone, playerCollider);
        Collider2D blastCollider = dynamite.transform.Find("Blast").GetComponent<Collider2D>();
        GameBoot.FramesUntil(() => blastCollider.enabled, 200);
        Touch(dynamite, playerCollider);

        Assert.Equal(new[] { CauseOfDeath.Exploded }, deaths);
        Assert.Equal(GameState.DeathSequence, LevelManager.instance.m_GameState);
    }

    [Fact]
    public void AFallenRockIsPutBackWhenTheLevelIsRestarted()
    {
        GameBoot.Start();
        PlayerController player = null;
        Collapser rock = null;
        Load("100101", level =>
        {
            player = Basics(level, Vector3.zero, new Vector3(0, 100, 0));
            GameObject rockGo = Node("Rock", level, new Vector3(3, 8, 0));
            rockGo.AddComponent<Rigidbody2D>().isKinematic = true;
            Colliders(rockGo);
            rock = Add<Collapser>(rockGo, ("m_MainMesh", rockGo.AddComponent<MeshFilter>()));
        });
        StartClimbing(player);
        Rigidbody2D body = rock.GetComponent<Rigidbody2D>();

        // the grapple input's raycast hits the rock: the grapple flies out and connects to it
        GrappleScript grapple = player.m_Grapple;
        grapple.ResetGrappleLineBackToPlayerImmediately();
        grapple.FireGrappleAtValidPosition(rock.transform.position);
        grapple.AttachToDynamicObject(rock);
        GameBoot.FramesUntil(() => grapple.m_GrappleAttached, 60);

        Assert.False(body.isKinematic);
        Assert.True(rock.IsCurrentlyInMotion());
        body.position = new Vector2(5, -20);   // where physics lets it fall

        LevelManager.instance.ReStartLevel();   // the retry button
        Assert.True(body.isKinematic);
        Assert.False(rock.IsCurrentlyInMotion());
        Assert.Equal(new Vector3(3, 8, 0), rock.transform.position);
        Assert.False(grapple.m_GrappleAttached);
    }

    [Fact]
    public void TheFirstMountainCatLevelShowsTheCatDialogAsTheClimbStarts()
    {
        GameBoot.Start();
        PlayerController player = null;
        Load("100304", level =>
        {
            player = Basics(level, Vector3.zero, new Vector3(0, 100, 0));
            MountainCat(level, new Vector3(4, 10, 0));
        });
        Transform panel = UIRoot.Instance.transform.Find("UICommon/UIDialogPanel");

        StartClimbing(player);
        GameBoot.Frames(40);

        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("Dialog_3001"), panel.Find("Dialog/Content/Text").GetComponent<UnityEngine.UI.Text>().text);
        GameBoot.FramesUntil(() => !panel.gameObject.activeSelf, 600);
        Assert.Contains(3001, P_GameManager.instance.m_GameData.m_DialogData);
    }

    [Fact]
    public void LavaBurnsThePlayerWhoStaysInItTooLong()
    {
        GameBoot.Start();
        PlayerController player = null;
        LavaPatch lava = null;
        Load("100101", level =>
        {
            player = Basics(level, Vector3.zero, new Vector3(0, 100, 0));
            GameObject patch = Node("LavaPatch", level, new Vector3(0, 5, 0));
            patch.AddComponent<BoxCollider2D>().isTrigger = true;
            lava = patch.AddComponent<LavaPatch>();
        });
        StartClimbing(player);
        var deaths = new List<CauseOfDeath>();
        GlobalEvents.OnPlayerKilled += cause => deaths.Add(cause);
        Collider2D playerCollider = player.transform.Find("Collision_Main").GetComponent<Collider2D>();

        // a swing through the lava heats the player up; out of it the player cools down again
        Touch(lava, playerCollider);
        GameBoot.Frames(30);
        float hot = player.m_Temperature;
        Assert.True(hot > 0);
        lava.gameObject.SendMessage("OnTriggerExit2D", playerCollider);
        GameBoot.Frames(120);
        Assert.True(player.m_Temperature < hot);
        Assert.Empty(deaths);

        // staying in it is deadly
        Touch(lava, playerCollider);
        GameBoot.FramesUntil(() => deaths.Count > 0, 200);
        Assert.Equal(new[] { CauseOfDeath.ExceededMaxTemperature }, deaths);
    }
}
