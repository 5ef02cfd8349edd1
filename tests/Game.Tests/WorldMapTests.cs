/*
 * Checks progression in the game data. The first level of the first zone is marked completed and
 * VerifyStatus is called. The next level then becomes Playable and that zone is Playable, while
 * the following zone stays Locked.
 */
using Xunit;

public class WorldMapTests
{
    [Fact]
    public void CompletingALevelOpensTheNextOneWhileItsZoneStaysInPlay()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        ZoneData zone = data.GetZoneData(Global.ZoneConfig.GetFirstZone().id);
        LevelData first = data.GetLevelData(Global.LevelConfig.GetFirstLevel(zone.m_ZoneId).id);
        LevelData next = first.GetNextLevelData();
        ZoneData nextZone = zone.GetNextZone();
        Assert.Equal(LevelStatus.Locked, next.m_Status);
        Assert.Equal(ZoneStatus.Locked, nextZone.m_Status);

        // the level end (UIGameOver.StartGameOverFlow) marks the level completed; the map verifies on its return
        first.m_Status = LevelStatus.Completed;
        data.VerifyStatus();

        Assert.Equal(LevelStatus.Playable, next.m_Status);
        Assert.Equal(ZoneStatus.Playable, zone.m_Status);
        Assert.Equal(ZoneStatus.Locked, nextZone.m_Status);
    }
}
