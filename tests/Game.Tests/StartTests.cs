/*
 * Boots the game and checks the game data built from the shipped config: one entry per config
 * zone, with the first zone and its first level playable. It also checks that the UI root, rescue
 * and tutorial singletons exist. Then it shows the hidden ad warning through P_AdManager and
 * closes it with its continue button.
 */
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
        // The counts must match, so every config zone has exactly one entry in m_Zones.
        Assert.Equal(Global.ZoneConfig.zones.Count, data.m_Zones.Count);
        ZoneConfigItem first = Global.ZoneConfig.GetFirstZone();
        Assert.Equal(ZoneStatus.Playable, data.m_Zones[first.id].m_Status);
        Assert.Equal(LevelStatus.Playable, data.m_LevelDataDict[Global.LevelConfig.GetFirstLevel(first.id).id].m_Status);
        Assert.NotNull(UIRoot.Instance);
        Assert.NotNull(Rescue.instance);
        Assert.NotNull(TutorialManager.Instance);

        // the fake advert and the ad warning are hidden, yet the warning still hears P_AdManager
        Transform common = UIRoot.Instance.transform.Find("UICommon");
        Assert.False(common.Find("FakeAdvert").gameObject.activeSelf);
        Transform warning = common.Find("UIWarningMessage");
        Assert.False(warning.gameObject.activeSelf);
        P_AdManager.instance.SendEventWarningMessageRequested("No ad");
        Assert.True(warning.gameObject.activeSelf);
        Assert.Equal("No ad", warning.Find("Text_WarningMessage").GetComponent<UnityEngine.UI.Text>().text);
        UnderThePointer.Tap(warning.Find("Button_Continue"));
        Assert.False(warning.gameObject.activeSelf);
    }
}
