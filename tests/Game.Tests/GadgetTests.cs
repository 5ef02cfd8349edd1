using System.Collections.Generic;
using Xunit;

public class GadgetTests
{
    static void SaveAndWait()
    {
        // The handler is subscribed before the request so the save event cannot be missed, and the
        // wait covers the save finishing on a later frame.
        bool saved = false;
        GlobalEvents.OnGameDataSaved += data => saved = true;
        P_GameManager.instance.SaveAllDataRequest();
        GameBoot.FramesUntil(() => saved);
    }

    [Fact]
    public void GadgetCountsAndSlotsAreKeptThroughTheSaveFile()
    {
        string folder = GameBoot.Start();
        var counts = new List<(GadgetType, int)>();
        GlobalEvents.OnGadgetCountChanged += (type, count) => counts.Add((type, count));

        Assert.True(P_GadgetManager.AddGadgetCount(GadgetType.InflatingZorbBall, 3));
        Assert.Equal(3, P_GadgetManager.GetGadgetByType(GadgetType.InflatingZorbBall).Count);
        // The event is raised once, carrying the new total.
        Assert.Equal(new[] { (GadgetType.InflatingZorbBall, 3) }, counts);
        // a fresh start puts the Radar in slot 0 and the ThrusterPack in slot 1; a slot holds one gadget, so the
        // one put in slot 0 takes the Radar's place, and the next start keeps the player's choice
        Assert.Equal(0, P_GadgetManager.GetGadgetByType(GadgetType.Radar).SlotID);
        P_GadgetManager.OnUserEquipGadgetToSlot(GadgetType.InflatingZorbBall, 0);
        Assert.Equal(0, P_GadgetManager.GetGadgetByType(GadgetType.InflatingZorbBall).SlotID);
        Assert.Equal(-1, P_GadgetManager.GetGadgetByType(GadgetType.Radar).SlotID);
        SaveAndWait();

        // A restart on the same folder reads back what was saved.
        GameBoot.Start(folder);
        UserGadget zorb = P_GadgetManager.GetGadgetByType(GadgetType.InflatingZorbBall);
        Assert.Equal(3, zorb.Count);
        Assert.Equal(0, zorb.SlotID);
        Assert.Equal(-1, P_GadgetManager.GetGadgetByType(GadgetType.Radar).SlotID);
        // The ThrusterPack was never moved, so it keeps slot 1.
        Assert.Equal(1, P_GadgetManager.GetGadgetByType(GadgetType.ThrusterPack).SlotID);
        // The Radar holds a slot on a fresh start but none are owned.
        Assert.Equal(0, P_GadgetManager.GetGadgetByType(GadgetType.Radar).Count);
    }
}
