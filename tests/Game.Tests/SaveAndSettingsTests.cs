/*
 * Starts the game, changes progress or settings, then starts again from the same data folder to
 * check what the next start reads back, including from a save file cut in half.
 */
using System.IO;
using I2.Loc;
using UnityEngine;
using Xunit;

public class SaveAndSettingsTests
{
    /// <summary>
    /// Saves nothing itself: it subscribes to the save event and runs frames until the game's own
    /// save has fired.
    /// </summary>
    internal static void SaveAndWait()
    {
        bool saved = false;
        GlobalEvents.OnGameDataSaved += data => saved = true;
        GameBoot.FramesUntil(() => saved);
    }

    [Fact]
    public void ProgressSavedToSaveDataIsFoundByTheNextStart()
    {
        string folder = GameBoot.Start();
        // A fresh folder has no save file until the first save.
        Assert.False(File.Exists(Path.Combine(folder, "SaveData.dat")));
        GameData data = P_GameManager.instance.m_GameData;
        string firstLevel = Global.LevelConfig.GetFirstLevel(Global.ZoneConfig.GetFirstZone().id).id;
        data.m_LevelDataDict[firstLevel].m_Status = LevelStatus.Completed;
        P_EconomyManager.instance.AwardCredits(250);
        SaveAndWait();
        Assert.True(File.Exists(Path.Combine(folder, "SaveData.dat")));

        GameBoot.Start(folder);
        data = P_GameManager.instance.m_GameData;
        Assert.Equal(250, data.m_NumCredits);
        Assert.Equal(LevelStatus.Completed, data.m_LevelDataDict[firstLevel].m_Status);
        Assert.False(P_GameManager.instance.m_FreshStart);
    }

    [Fact]
    public void ASaveCutShortStartsTheGameOnFreshData()
    {
        string folder = GameBoot.Start();
        P_EconomyManager.instance.AwardCredits(250);
        SaveAndWait();
        string save = Path.Combine(folder, "SaveData.dat");
        byte[] bytes = File.ReadAllBytes(save);
        // Keeps only the first half of the file, for example 50 of 100 bytes.
        File.WriteAllBytes(save, bytes[..(bytes.Length / 2)]);

        GameBoot.Start(folder);
        // An unreadable save counts as a fresh start, so the 250 credits are gone.
        Assert.True(P_GameManager.instance.m_FreshStart);
        Assert.Equal(0, P_GameManager.instance.m_GameData.m_NumCredits);
    }

    [Fact]
    public void SettingsAreKeptAcrossARestart()
    {
        string folder = GameBoot.Start();
        P_GameManager.instance.SetSoundVolume(0.25f);
        P_GameManager.instance.SetMusicVolume(0.5f);
        P_GameManager.instance.SetPowerSavingMode(true);
        P_GameManager.instance.SetLanguage("zh-CN");
        Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);

        GameBoot.Start(folder);
        Assert.Equal(0.25f, P_GameManager.instance.m_VolumeSound);
        Assert.Equal(0.5f, P_GameManager.instance.m_VolumeMusic);
        // Power saving is stored as the number 1 and is also read back into OptimizeManager.
        Assert.Equal(1, P_GameManager.instance.m_PowerSavingMode);
        Assert.True(OptimizeManager.PowerSavingMode);
        Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);
    }
}
