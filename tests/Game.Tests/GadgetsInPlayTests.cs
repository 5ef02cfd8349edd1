/*
 * Plays level 100101 with gadgets chosen on the gadget screen, then checks what each one does
 * during the climb. StartLevelWith makes the choose-gadgets screen select the requested types when
 * it appears. It also gives the swinging character hidden Rocket, PropellerCover and Radar
 * children and runs the start sequence. Each test finishes the tutorial, adds the gadgets, fires
 * the grapple upward and waits for it to attach. The tests cover four gadgets: the thruster pack,
 * the zorb ball, the hazard repulsor and the radar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GadgetsInPlayTests
{
    // The level with the gadgets the player picks on the gadget screen before the climb; the swinging character
    // carries the thruster pack, the propeller cover and the radar that show them.
    static LevelScene StartLevelWith(GadgetType[] chosen, Action<LevelScene> addToScene = null)
    {
        // Subscribed before the level loads, so the gadget screen selects the items itself,
        // whenever it is shown, without the test pressing anything.
        GlobalEvents.OnSubMenuShown += menu =>
        {
            if (!(menu is UIChooseGadgetsScreen)) return;
            foreach (UIGadgetItem item in menu.GetComponentsInChildren<UIGadgetItem>())
                if (chosen.Contains(item.UserData.Type)) item.ButtonSelect();
        };
        LevelScene level = LevelScene.Load("100101", scene =>
        {
            // m_SwingableCharacter is a non-public instance field, so it is read from the scene's
            // player by reflection.
            var character = (GameObject)typeof(PlayerController).GetField("m_SwingableCharacter",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(scene.Player);
            GadgetInPlayer gadgets = character.GetComponent<GadgetInPlayer>();
            foreach (string part in new[] { "m_GadgetRocket", "m_GadgetPropellerCover", "m_GadgetRadar" })
            {
                // Substring(8) drops the eight-character "m_Gadget" prefix, so the children are
                // named Rocket, PropellerCover and Radar, which are the names Shown looks up.
                GameObject shown = LevelScene.Node(part.Substring(8), character.transform);
                // Each part starts inactive, so Shown reports true only once the game activates
                // it.
                shown.SetActive(false);
                LevelScene.Set(gadgets, part, shown);
            }
            if (addToScene != null) addToScene(scene);
        });
        level.RunStartSequence();
        return level;
    }

    static bool Shown(LevelScene level, string part)
    {
        // activeSelf reads only the part's own flag, not whether its parents are active.
        return level.Player.m_GadgetInPlayer.transform.Find(part).gameObject.activeSelf;
    }

    [Fact]
    public void TheGadgetsChosenAreUsedUpAsTheClimbStartsAndTheThrusterPackFliesTheFallingPlayerBackToHisHold()
    {
        GameBoot.Start();
        TutorialManager.Instance.FinishAllStep();
        P_GadgetManager.AddGadgetCount(GadgetType.ThrusterPack, 2);
        P_GadgetManager.AddGadgetCount(GadgetType.InflatingZorbBall, 1);
        var actions = new List<(ActionType, float)>();
        GlobalEvents.OnActionEvent += (action, value) => actions.Add((action, value));
        var killed = new List<CauseOfDeath>();
        GlobalEvents.OnPlayerKilled += cause => killed.Add(cause);
        UserGadget thruster = P_GadgetManager.GetGadgetByType(GadgetType.ThrusterPack);
        UserGadget zorb = P_GadgetManager.GetGadgetByType(GadgetType.InflatingZorbBall);

        LevelScene level = StartLevelWith(new[] { GadgetType.ThrusterPack, GadgetType.InflatingZorbBall });
        // Selecting alone uses nothing: after the start sequence the counts are still 2 and 1.
        Assert.Equal((2, 1), (thruster.Count, zorb.Count));
        Assert.False(Shown(level, "Rocket"));

        // the first grapple starts the climb: one of each is used, for the missions too, and the player wears them
        Vector3 hold = level.Player.transform.position + new Vector3(0, 20, 0);
        level.ShootGrappleAt(hold);
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
        Assert.Equal((1, 0), (thruster.Count, zorb.Count));
        // An action event of UseGadget with value 2 must have been raised; two gadgets were used
        // at this grapple.
        Assert.Contains((ActionType.UseGadget, 2f), actions);
        Assert.True(Shown(level, "Rocket"));
        Assert.True(Shown(level, "PropellerCover"));

        // falling out of the level: the thruster pack fires instead, the player flies back towards his hold untouchable
        level.Exit(level.Bounds);
        Assert.Empty(killed);
        Assert.Equal(GameState.Normal, level.Manager.m_GameState);
        Assert.True(Gadget_Rocket.IsOnRunning);
        Assert.False(level.PlayerCollider.enabled);
        GameBoot.Frames(2);
        // Two frames let the flight take effect before the upward velocity is checked; the message
        // carries the velocity if the check fails.
        Assert.True(level.Player.m_RigidBody.velocity.y > 0, "towards the hold: " + level.Player.m_RigidBody.velocity);

        // once he is back above it the flight ends and he can be hit again
        level.Player.transform.position = hold + new Vector3(0, 1, 0);
        GameBoot.Frames(2);
        Assert.False(Gadget_Rocket.IsOnRunning);
        Assert.True(level.PlayerCollider.enabled);
        Assert.Empty(killed);
        // m_NumTimesFailed stays 0, so the fall was not counted as a failed attempt.
        Assert.Equal(0, LevelManager.CurrentLevelData.m_NumTimesFailed);
    }

    [Fact]
    public void AHitHardEnoughToKillInflatesTheZorbBallInstead()
    {
        GameBoot.Start();
        TutorialManager.Instance.FinishAllStep();
        P_GadgetManager.AddGadgetCount(GadgetType.InflatingZorbBall, 1);
        var killed = new List<CauseOfDeath>();
        GlobalEvents.OnPlayerKilled += cause => killed.Add(cause);
        LevelScene level = StartLevelWith(new[] { GadgetType.InflatingZorbBall });
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
        GameBoot.Frames(10);

        // what physics sends when the swinging player slams into bare rock
        Collider2D rock = LevelScene.Node("Rock", level.Root).AddComponent<BoxCollider2D>();
        // The ungrappleable-surface layer makes the collision count as a hit on bare rock.
        rock.gameObject.layer = level.Manager.m_LayerUngrappleableSurface;
        // The collision has a relative velocity of 60 upward and one contact at the player's
        // position, with its normal pointing up.
        var hit = new Collision2D
        {
            m_Collider = rock, m_OtherCollider = level.PlayerCollider, m_RelativeVelocity = new Vector2(0, 60),
            m_Contacts = new[] { new ContactPoint2D { m_Point = level.Player.transform.position, m_Normal = Vector2.up } },
        };
        // SendMessage calls the player's OnCollisionEnter2D handler with this collision.
        level.Player.SendMessage("OnCollisionEnter2D", hit);

        Assert.True(Gadget_InflatingZorbBall.IsInActivated);
        Assert.Empty(killed);
        Assert.Equal(GameState.Normal, level.Manager.m_GameState);
        Assert.NotEqual(BehaviourState.Dazed, level.Player.m_Behaviour);
        // The ball deflates within 200 frames, and still no death follows.
        GameBoot.FramesUntil(() => !Gadget_InflatingZorbBall.IsInActivated, 200);
        Assert.Empty(killed);
    }

    [Fact]
    public void TheHazardRepulsorPunchesAMountainCatThatComesNearAway()
    {
        GameBoot.Start();
        TutorialManager.Instance.FinishAllStep();
        P_GadgetManager.AddGadgetCount(GadgetType.HazardRepulsorUnit, 1);
        MountainCat cat = null;
        // The cat is added under the level root at (3, 6, 0) while the scene is built.
        LevelScene level = StartLevelWith(new[] { GadgetType.HazardRepulsorUnit }, scene => cat = ClimbLevel.MountainCat(scene.Root, new Vector3(3, 6, 0)));
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);

        // what physics sends when the cat enters the repulsor's field around the player
        Gadget_HazardRepulsorUnit repulsor = level.Player.GetComponentInChildren<Gadget_HazardRepulsorUnit>();
        // The player's position is kept so the knock direction can be measured from it.
        Vector2 player = level.Player.transform.position;
        ClimbLevel.Touch(repulsor, cat.transform.Find("Collision_Main").GetComponent<Collider2D>());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<GadgetPunchFist>());

        // the fist reaches the cat and knocks it away from the player, then is gone
        GameBoot.FramesUntil(() => cat.m_RigidBody.velocity != Vector2.zero, 60);
        // A positive dot product means the cat moves away from the player. Example: with the cat 3
        // right and 6 above the player, a velocity of (1, 1) gives 3 + 6 = 9 > 0.
        Assert.True(Vector2.Dot(cat.m_RigidBody.velocity, cat.m_RigidBody.position - player) > 0, "knocked " + cat.m_RigidBody.velocity);
        // The fist has to be gone within 120 frames.
        GameBoot.FramesUntil(() => UnityEngine.Object.FindObjectOfType<GadgetPunchFist>() == null, 120);
    }

    [Fact]
    public void TheRadarPointsTheWayToASurvivorStillOnTheMountainUntilHeIsRescued()
    {
        GameBoot.Start();
        TutorialManager.Instance.FinishAllStep();
        P_GadgetManager.AddGadgetCount(GadgetType.Radar, 1);
        LevelScene level = StartLevelWith(new[] { GadgetType.Radar }, scene =>
        {
            GameObject go = LevelScene.Node("Survivor", scene.Root);
            // The survivor sits at (30, 40, 0), well away from the player, so the pointer must
            // turn to find it.
            go.transform.position = new Vector3(30, 40, 0);
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            LevelScene.Node("Placeholder", go.transform).AddComponent<MeshRenderer>();
            LevelScene.Set(go.AddComponent<PickupLinear>(), "m_PickupType", LinearPickupType.P_1);
        });
        var radarErrors = new List<string>();
        // Records only exceptions whose stack trace mentions Gadget_RadarPointer, so errors from
        // elsewhere don't fail this test.
        Application.LogCallback record = (message, stack, type) =>
        {
            if (type == LogType.Exception && stack.Contains(nameof(Gadget_RadarPointer))) radarErrors.Add(message);
        };
        Application.logMessageReceived += record;
        try
        {
            level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
            GameBoot.FramesUntil(() => level.Grapple.m_GrappleAttached, 60);
            GameBoot.Frames(2);

            // the radar on the player's back, its pointer turned towards the survivor
            Gadget_RadarPointer radar = level.Player.GetComponentInChildren<Gadget_RadarPointer>();
            Transform pointer = radar.transform.Find("Pointer");
            InGamePickup survivor = UnityEngine.Object.FindObjectOfType<InGamePickup>();
            Vector3 way = survivor.transform.position - pointer.position;
            // z is zeroed to compare the direction in the 2D plane; pointer.forward must match the
            // normalized direction within 1e-4.
            way.z = 0;
            Assert.True(Shown(level, "Radar"));
            Assert.True(pointer.gameObject.activeSelf);
            Assert.True(Vector3.Distance(way.normalized, pointer.forward) < 1e-4f, "points " + pointer.forward + " for " + way.normalized);

            // rescued, there is nothing left to point at
            level.Enter(survivor);
            // level.Enter puts the player into the survivor's trigger; two frames later the
            // pointer and the Radar part are both hidden.
            GameBoot.Frames(2);
            Assert.False(pointer.gameObject.activeSelf);
            Assert.False(Shown(level, "Radar"));
            Assert.Empty(radarErrors);
        }
        finally
        {
            // Removed in finally, so the log handler does not outlive the test even when an
            // assertion throws.
            Application.logMessageReceived -= record;
        }
    }
}
