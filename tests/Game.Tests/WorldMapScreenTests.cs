/*
 * Drives the world map screen the way a player would, checking the info panels, the message box,
 * the coins and the level statuses. Each test builds its own player back from level 1-2 with a
 * given coin count, builds the map scene, and waits frames until the map has selected level
 * 100103. It then uses the screen's button handlers or simulated taps. The coin count decides the
 * case: 30 covers the unlock cost of 20 and 19 falls one short.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldMapScreenTests
{
    /// <summary>
    /// Reads the named child group's own activeSelf flag, so the result ignores whether a parent
    /// object is hidden.
    /// </summary>
    static bool Shown(UILevelInfo info, string group)
    {
        return info.transform.Find(group).gameObject.activeSelf;
    }

    [Fact]
    public void ALevelUnlockedWithCoinsOnTheMapBecomesPlayableAndItsPlayButtonLoadsIt()
    {
        GameData data = StartSceneMap.PlayerBackFromLevel1_2(30);
        LevelData level = data.GetLevelData("100103");
        StartSceneMap map = StartSceneMap.Build();
        UILevelInfo info = UIRoot.FindInChild<UILevelInfo>();

        // the map opens the zone of the level just played at its next level; levels are picked by the buttons over
        // their markers
        GameBoot.FramesUntil(() => map.Manager.m_currentSelectedLevel == "100103", 10);
        // isScaleWolrd is true while the map is zoomed into a zone; it turns false once the menu
        // is closed back to the whole map.
        Assert.True(map.Menu.isScaleWolrd);
        map.LevelButton("100101").ButtonSelect();
        Assert.True(Shown(info, "Play"));
        map.LevelButton("100103").ButtonSelect();
        Assert.Equal("100103", map.Manager.m_currentSelectedLevel);
        Assert.True(Shown(info, "Unlock"));
        Assert.False(Shown(info, "Play"));
        Assert.Equal("20", info.transform.Find("Unlock/Button_Unlock/Text_Cost").GetComponent<Text>().text);

        // The first tap only opens the confirmation box, which repeats the cost of 20; the level
        // stays Locked until Button1 of that box is tapped.
        UnderThePointer.Tap(info.transform.Find("Unlock/Button_Unlock")); // asks first
        UIMessageBox confirm = UIRoot.FindInChild<UIMessageBox>();
        Assert.Equal("20", confirm.transform.Find("UseCoin/Count").GetComponent<Text>().text);
        Assert.Equal(LevelStatus.Locked, level.m_Status);
        UnderThePointer.Tap(confirm.transform.Find("Button1"));

        // 30 coins minus the cost of 20 shown on the unlock button leaves 10.
        Assert.Equal(10, data.m_NumCredits);
        Assert.Equal(LevelStatus.Playable, level.m_Status);
        Assert.True(Shown(info, "Play"));
        Assert.False(Shown(info, "Unlock"));

        UnderThePointer.Tap(info.transform.Find("Play/Button_Play"));
        GameBoot.FramesUntil(() => SceneManager.GetActiveScene().name == "Level_100103", 120);
    }

    [Fact]
    public void WithTooFewCoinsTheUnlockIsRefusedWithTheNotEnoughCoinsMessage()
    {
        GameData data = StartSceneMap.PlayerBackFromLevel1_2(19);
        StartSceneMap map = StartSceneMap.Build();
        UILevelInfo info = UIRoot.FindInChild<UILevelInfo>();
        GameBoot.FramesUntil(() => map.Manager.m_currentSelectedLevel == "100103", 10);

        // Calls the handler directly rather than tapping: with 19 coins, one short of 20, no
        // confirmation is offered.
        info.ButtonUnlock();

        UIMessageBox box = UIRoot.FindInChild<UIMessageBox>();
        Assert.True(box.m_GroupActive);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("Info_NotEnoughFunds"), box.transform.Find("Message/Text").GetComponent<Text>().text);
        // With the coin group hidden, the box carries only the not-enough-funds text, and nothing
        // is spent or unlocked.
        Assert.False(box.transform.Find("UseCoin").gameObject.activeSelf);
        Assert.Equal(19, data.m_NumCredits);
        Assert.Equal(LevelStatus.Locked, data.GetLevelData("100103").m_Status);
        Assert.True(Shown(info, "Unlock"));
    }

    [Fact]
    public void ATappedPeakIsSelectedAndOnlyAPlayableOneOpensAtItsNextLevel()
    {
        StartSceneMap.PlayerBackFromLevel1_2(0);
        StartSceneMap map = StartSceneMap.Build();
        UIZoneInfo zoneInfo = UIRoot.FindInChild<UIZoneInfo>();
        GameBoot.FramesUntil(() => map.Manager.m_currentSelectedLevel == "100103", 10);

        map.Menu.ButtonClose(); // back to the whole map
        // Waits for the scroll mover to settle before tapping a peak; the same wait follows the
        // tap on the locked peak so the next tap is taken.
        GameBoot.FramesUntil(() => ScrollRectMover.IsAvailable, 120);
        Assert.False(map.Menu.isScaleWolrd);
        Assert.True(zoneInfo.gameObject.activeSelf);

        map.TapPeak("1002"); // locked: named, not opened
        Assert.Equal("Zone_1002", zoneInfo.transform.Find("Text_ZoneName").GetComponent<I2.Loc.Localize>().Term);
        Assert.False(zoneInfo.transform.Find("Button_Open").gameObject.activeSelf);
        // Tapping the locked peak 1002 only names it, so the selected zone stays 1001.
        Assert.Equal("1001", map.Manager.m_currentSelectedZone);
        GameBoot.FramesUntil(() => ScrollRectMover.IsAvailable, 120);

        map.TapPeak("1001");
        Assert.Equal("Zone_1001", zoneInfo.transform.Find("Text_ZoneName").GetComponent<I2.Loc.Localize>().Term);
        Assert.True(zoneInfo.transform.Find("Button_Open").gameObject.activeSelf);

        string selected = null;
        // The Open button's result is seen through OnLevelSelect; the wait passes only when the
        // zone opens at 100103, its next level.
        GlobalEvents.OnLevelSelect += levelId => selected = levelId;
        zoneInfo.ButtonOpen();
        GameBoot.FramesUntil(() => selected == "100103", 10);
        Assert.True(map.Menu.isScaleWolrd);
        Assert.True(UIRoot.FindInChild<UILevelInfo>().m_GroupActive);
        Assert.True(map.LevelButton("100103").gameObject.activeInHierarchy);
        // Opening zone 1001 hides the other zone's map object.
        Assert.False(map.Manager.GetMapZone("1002").gameObject.activeSelf);
    }
}
