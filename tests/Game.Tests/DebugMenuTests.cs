/*
 * Opens the debug menu the way the settings button does, then checks its effects. Its main page
 * shows and the current scene menu is hidden. Its unlock-all action marks every level, zone and
 * story mission completed, and closing the menu brings the scene menu back. A debug button's click
 * turns its switch on in three places: the label, the DoubleClickToUnlock PlayerPrefs key and
 * DebugMenu.GetDebugSwitch.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DebugMenuTests
{
    [Fact]
    public void TheDebugMenuOpensFromTheSettingsAndItsUnlockAllCompletesEveryLevelAndZone()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;

        UIRoot.ShowDebugMenu(); // the settings screen's debug menu button
        DebugMenu menu = UIRoot.FindInChild<DebugMenu>();
        Assert.True(menu.gameObject.activeSelf);
        Assert.True(menu.transform.Find("MenuMain").gameObject.activeSelf);
        Assert.False(menu.transform.Find("MenuInGame").gameObject.activeSelf);
        Assert.False(UIRoot.CurrentSceneMenu.gameObject.activeSelf);

        DebugMenu.UnlockAllLevels(); // its "unlock all levels" button
        Assert.All(data.m_LevelDataDict.Values, level => Assert.Equal(LevelStatus.Completed, level.m_Status));
        Assert.All(data.m_Zones.Values, zone => Assert.Equal(ZoneStatus.Completed, zone.m_Status));
        Assert.All(data.m_MissionData.m_StoryMission, mission => Assert.Equal(MissionStatus.Completed, mission.Status));

        menu.Button_Close();
        Assert.False(menu.gameObject.activeSelf);
        Assert.True(UIRoot.CurrentSceneMenu.gameObject.activeSelf);
    }

    [Fact]
    public void ADebugButtonShowsItsSwitchAndFlipsItsDebugKeyPref()
    {
        GameBoot.Start();
        UIRoot.ShowDebugMenu();
        Transform button = UIRoot.FindInChild<DebugMenu>().transform.Find("MenuMain/Button_DoubleClickToUnlock");
        Text label = button.Find("Text").GetComponent<Text>();
        // One frame passes so the button has written its label before the off state is read.
        GameBoot.Frames(1);
        Assert.Equal("Double click to unlock (off)", label.text);

        // the button's click: its DebugMenu action (wired in the view), then the DebugButton's own refresh on the next frame
        button.GetComponent<Button>().onClick.Invoke();
        // The label only changes one frame after the click, so it is read after this frame.
        GameBoot.Frames(1);

        Assert.Equal("Double click to unlock (on)", label.text);
        Assert.Equal(1, PlayerPrefs.GetInt("DoubleClickToUnlock"));
        Assert.True(DebugMenu.GetDebugSwitch(DebugKey.DoubleClickToUnlock));
    }
}
