/*
 * Checks that the optimisation rules chosen at each start follow the reported hardware, and that
 * the power saving switch and the debug menu change frame rate and shadows. The device test
 * overrides the static hardware values and puts the earlier ones back in a finally block, so tests
 * run later see the same device again. Tests that reuse a data folder start the game twice to show
 * what a restart decides anew.
 */
using UnityEngine;
using Xunit;

public class OptimizeTests
{
    [Fact]
    public void AtTheStartALowEndPhoneIsSparedMoreThanAHighEndOne()
    {
        // Keeps the reported values from before the overrides so the finally block can restore
        // them even when an assertion fails.
        var mid = (SystemInfo.processorFrequency, SystemInfo.graphicsMemorySize, SystemInfo.graphicsShaderLevel,
            SystemInfo.systemMemorySize, SystemInfo.graphicsDeviceName, SystemInfo.deviceModel);
        try
        {
            string folder = GameBoot.NewDataFolder();
            Phone(1401, 512, 35, 1850, "Adreno (TM) 308", "Xiaomi Redmi 5A"); // Snapdragon 425, 2 GB
            GameBoot.Start(folder);

            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
            Assert.True(OptimizeManager.GetOptimize(OptimizeKey.DisablePostProcessing));
            // The width keeps the 9:16 screen: 1080 × 720 / 1920 = 405.
            Assert.Equal((405, 720), (Screen.width, Screen.height)); // the 1080 x 1920 screen down to 720 high
            Assert.Equal(12, OptimizeManager.EndlessCatchSize);

            Phone(2840, 2048, 50, 7500, "Adreno (TM) 640", "samsung SM-G973U"); // Snapdragon 855, 8 GB
            GameBoot.Start(folder); // the same preferences: the rules decide afresh at each start

            Assert.Equal(60, Application.targetFrameRate);
            Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows); // off on every Android phone
            Assert.False(OptimizeManager.GetOptimize(OptimizeKey.DisablePostProcessing));
            // The stronger profile is scaled down less: 1080 × 960 / 1920 = 540 wide and 960 high.
            Assert.Equal((540, 960), (Screen.width, Screen.height));
            Assert.Equal(16, OptimizeManager.EndlessCatchSize);
        }
        finally
        {
            Phone(mid.Item1, mid.Item2, mid.Item3, mid.Item4, mid.Item5, mid.Item6);
        }
    }

    /// <summary>
    /// Sets the six static hardware values; the test calls it before GameBoot.Start so that start
    /// sees the new profile.
    /// </summary>
    static void Phone(int megahertz, int graphicsMB, int shaderLevel, int memoryMB, string gpu, string model)
    {
        SystemInfo.processorFrequency = megahertz;
        SystemInfo.graphicsMemorySize = graphicsMB;
        SystemInfo.graphicsShaderLevel = shaderLevel;
        SystemInfo.systemMemorySize = memoryMB;
        SystemInfo.graphicsDeviceName = gpu;
        SystemInfo.deviceModel = model;
    }

    [Fact]
    public void PowerSavingLowersTheFrameRateAndSwitchingItOffGivesItBack()
    {
        GameBoot.Start();
        P_GameManager.instance.SetPowerSavingMode(false);
        // The downscaled height the optimisation rules give this device; the screen height is
        // compared with it with power saving both off and on.
        int lowResHeight = OptimizeManager.GetOptimizeValue(OptimizeKey.Downscale);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(lowResHeight, Screen.height); // a phone plays at the lower resolution anyway

        P_GameManager.instance.SetPowerSavingMode(true); // the settings screen's battery saving switch

        // Saving power halves the frame rate from 60 to 30 and keeps shadows off, but leaves the
        // resolution as it was.
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal(lowResHeight, Screen.height);

        P_GameManager.instance.SetPowerSavingMode(false);

        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(lowResHeight, Screen.height);
    }

    [Fact]
    public void AnOptimisationSwitchedFromTheDebugMenuIsCheckedAndResetAtTheNextStart()
    {
        string folder = GameBoot.Start();
        P_GameManager.instance.SetPowerSavingMode(false);

        DebugMenu.DisableShadow(); // the debug menu's "disable shadows" switch, on a phone whose shadows are off
        // After the switch the key reads false and shadows are on at HardOnly.
        Assert.False(OptimizeManager.GetOptimize(OptimizeKey.DisableShadow));
        Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);

        // A new start from the same folder decides the key again and turns shadows back off.
        GameBoot.Start(folder);

        Assert.True(OptimizeManager.GetOptimize(OptimizeKey.DisableShadow));
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
    }
}
