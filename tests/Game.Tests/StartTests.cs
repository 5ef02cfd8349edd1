using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameBootsToGameDataBuiltFromTheShippedConfig()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        Assert.Equal(Global.ZoneConfig.zones.Count, data.m_Zones.Count);
        ZoneConfigItem first = Global.ZoneConfig.GetFirstZone();
        Assert.Equal(ZoneStatus.Playable, data.m_Zones[first.id].m_Status);
        Assert.Equal(LevelStatus.Playable, data.m_LevelDataDict[Global.LevelConfig.GetFirstLevel(first.id).id].m_Status);
        Assert.NotNull(UIRoot.Instance);
        Assert.NotNull(Rescue.instance);
        Assert.NotNull(TutorialManager.Instance);
    }
}
