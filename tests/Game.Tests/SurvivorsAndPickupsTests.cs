/*
 * Builds level scenes with survivor pickups at given positions and checks the rescue flow.
 * Touching a hidden survivor collects it and raises OnPickupCollected. The rescue hook then comes
 * down to the survivor's spot and lifts it away, and its model ends up hidden. The level end saves
 * each rescue in the pickup slot that matches the survivor's LinearPickupType and records that
 * member as collected. Survivors rescued in an earlier play load as collected and hidden, and
 * touching them raises nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static ClimbLevel;

public class SurvivorsAndPickupsTests
{
    // A survivor waiting on the mountain: the level's pickup of the given position, with its placeholder model.
    static GameObject Survivor(Transform level, LinearPickupType position, Vector3 at)
    {
        // Node, Mesh, Add, Load, Basics, Touch and StartClimbing come from the static using of
        // ClimbLevel. Naming the object after its position keeps each survivor distinct.
        GameObject go = Node("Survivor_" + position, level, at);
        // A trigger collider, so the player's collider reaches the pickup as a trigger contact
        // rather than as a collision.
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        Mesh("Placeholder", go.transform);
        // m_PickupType is the only field set, and it selects which of the level's pickupIds this
        // pickup stands for.
        Add<PickupLinear>(go, ("m_PickupType", position));
        return go;
    }

    [Fact]
    public void ASurvivorTouchedIsLiftedToTheHelicopterAndSavedAsRescuedAtTheLevelEnd()
    {
        GameBoot.Start();
        PlayerController player = null;
        var survivors = new Dictionary<LinearPickupType, GameObject>();
        // player and survivors are assigned only inside the build callback and are read only after
        // Load returns.
        Load("100101", level =>
        {
            player = Basics(level, Vector3.zero, new Vector3(0, 100, 0));
            // the scene holds its pickups in no particular order
            foreach (var (position, at) in new[] { (LinearPickupType.P_2, new Vector3(-3, 10, 0)), (LinearPickupType.P_3, new Vector3(0, 60, 0)), (LinearPickupType.P_1, new Vector3(3, 30, 0)) })
                survivors[position] = Survivor(level, position, at);
        });
        // each pickup stands for the level's survivor of its position, waiting to be collected
        string[] ids = Global.LevelConfig.GetLevelById("100101").pickupIds;
        foreach (var pair in survivors)
        {
            InGamePickup pickup = pair.Value.GetComponent<InGamePickup>();
            // (int)P_2 is 1, as the saved slot and ids[1] at the end show, so P_1 to P_3 map to
            // slots 0 to 2.
            Assert.Equal(ids[(int)pair.Key], pickup.vo.id);
            Assert.True(pickup.vo.IsMember);
            Assert.Equal(PickupState.Hidden, pickup.m_PickupState);
        }
        StartClimbing(player);
        var collected = new List<InGamePickup>();
        GlobalEvents.OnPickupCollected += p => collected.Add(p);
        Collider2D playerCollider = player.transform.Find("Collision_Main").GetComponent<Collider2D>();

        // the player swings into the second survivor: collected, and the helicopter's hook comes down for them
        GameObject survivor = survivors[LinearPickupType.P_2];
        InGamePickup rescued = survivor.GetComponent<InGamePickup>();
        Transform mountain = survivor.transform.parent;
        // Collection is asserted right after Touch, so it happens within that call and not on a
        // later frame.
        Touch(rescued, playerCollider);
        Assert.Equal(new[] { rescued }, collected);
        Assert.Equal(PickupState.Collected, rescued.m_PickupState);
        // Both the InGamePickup's state and its Pickup's own state must turn Collected.
        Assert.Equal(Pickup.State.Collected, rescued.Pickup.m_PickupState);

        Transform hook = Rescue.instance.transform.Find("Hook");
        Transform anchor = hook.Find("CharacterAnchor");
        GameBoot.FramesUntil(() => survivor.transform.parent == anchor, 120);   // the hook has reached them
        // The hook must be at the survivor's spawn point (-3, 10), compared in 2D so that depth is
        // ignored.
        Assert.True(Vector2.Distance(new Vector2(-3, 10), hook.position) < 1e-4f, "hook at " + hook.position);
        Assert.True(survivor.GetComponentInChildren<MeshRenderer>().enabled);
        // Back under the mountain means the lift has finished. The model is disabled, not
        // destroyed.
        GameBoot.FramesUntil(() => survivor.transform.parent == mountain, 120); // taken up into the helicopter
        Assert.False(survivor.GetComponentInChildren<MeshRenderer>().enabled);

        // the level end keeps the rescue at the survivor's place in the level's pickups
        Touch(Object.FindObjectOfType<LevelEnd>().GetComponentInChildren<ActionTrigger>(), playerCollider);
        LevelData data = P_GameManager.GetLevelData("100101");
        GameBoot.FramesUntil(() => data.GetNumPickupsCollected() > 0, 300);
        // Only slot 1 is set, for the P_2 survivor. Slots 0 and 2 stay false although P_1 and P_3
        // are in the scene.
        Assert.Equal(new[] { false, true, false }, new[] { data.IsPickupCollected(0), data.IsPickupCollected(1), data.IsPickupCollected(2) });
        Assert.True(P_CollectionManager.IsMemberCollected(Global.GetMemberInfo(ids[1]), P_GameManager.instance.m_GameData));
    }

    [Fact]
    public void ALevelHoldingTwoSurvivorsSavesTheRescuedOneAtItsOwnPlace()
    {
        GameBoot.Start();
        LevelData data = P_GameManager.GetLevelData("100102");
        // Set before Load, so the level is built with slot 1 already collected.
        data.SetPickupCollected(1, true);   // the second survivor was rescued before
        PlayerController player = null;
        var survivors = new Dictionary<LinearPickupType, GameObject>();
        Load("100102", level =>
        {
            player = Basics(level, Vector3.zero, new Vector3(0, 100, 0));
            // the level holds no first survivor
            foreach (var (position, at) in new[] { (LinearPickupType.P_3, new Vector3(3, 30, 0)), (LinearPickupType.P_2, new Vector3(-3, 10, 0)) })
                survivors[position] = Survivor(level, position, at);
        });
        Assert.Equal(PickupState.Collected, survivors[LinearPickupType.P_2].GetComponent<InGamePickup>().m_PickupState);
        StartClimbing(player);
        Collider2D playerCollider = player.transform.Find("Collision_Main").GetComponent<Collider2D>();

        Touch(survivors[LinearPickupType.P_3].GetComponent<InGamePickup>(), playerCollider);
        Touch(Object.FindObjectOfType<LevelEnd>().GetComponentInChildren<ActionTrigger>(), playerCollider);
        // Slot 1 already counts, so the count must go past 1 before P_3's rescue is known to be
        // saved.
        GameBoot.FramesUntil(() => data.GetNumPickupsCollected() > 1, 300);

        // Slot 0 stays false because this level has no P_1 survivor. Slot 2 is the new rescue.
        Assert.Equal(new[] { false, true, true }, new[] { data.IsPickupCollected(0), data.IsPickupCollected(1), data.IsPickupCollected(2) });
        string[] ids = Global.LevelConfig.GetLevelById("100102").pickupIds;
        Assert.False(P_CollectionManager.IsMemberCollected(Global.GetMemberInfo(ids[0]), P_GameManager.instance.m_GameData));
        Assert.True(P_CollectionManager.IsMemberCollected(Global.GetMemberInfo(ids[2]), P_GameManager.instance.m_GameData));
    }

    [Fact]
    public void ASurvivorRescuedInAnEarlierPlayIsNoLongerOnTheMountain()
    {
        GameBoot.Start();
        // Slot 2 is the P_3 position under the same index mapping.
        P_GameManager.GetLevelData("100101").SetPickupCollected(2, true);   // the third survivor was rescued before
        PlayerController player = null;
        var survivors = new Dictionary<LinearPickupType, GameObject>();
        Load("100101", level =>
        {
            player = Basics(level, Vector3.zero, new Vector3(0, 100, 0));
            foreach (var (position, at) in new[] { (LinearPickupType.P_3, new Vector3(0, 60, 0)), (LinearPickupType.P_1, new Vector3(3, 30, 0)), (LinearPickupType.P_2, new Vector3(-3, 10, 0)) })
                survivors[position] = Survivor(level, position, at);
        });
        StartClimbing(player);
        var collected = new List<InGamePickup>();
        GlobalEvents.OnPickupCollected += p => collected.Add(p);

        foreach (var pair in survivors)
        {
            // Only P_3 must load Collected with its model hidden. The others load Hidden with
            // their models showing.
            bool rescuedBefore = pair.Key == LinearPickupType.P_3;
            Assert.Equal(rescuedBefore ? PickupState.Collected : PickupState.Hidden, pair.Value.GetComponent<InGamePickup>().m_PickupState);
            Assert.Equal(!rescuedBefore, pair.Value.GetComponentInChildren<MeshRenderer>().enabled);
        }
        Touch(survivors[LinearPickupType.P_3].GetComponent<InGamePickup>(), player.transform.Find("Collision_Main").GetComponent<Collider2D>());
        // Touching an already collected survivor raises no collected event, so it cannot be
        // rescued twice.
        Assert.Empty(collected);
    }
}
