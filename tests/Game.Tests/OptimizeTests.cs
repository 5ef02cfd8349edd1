using UnityEngine;
using Xunit;

public class OptimizeTests
{
    [Fact]
    public void PowerSavingLowersFrameRateShadowsAndResolutionAndSwitchingItOffGivesThemBack()
    {
        GameBoot.Start();
        P_GameManager.instance.SetPowerSavingMode(false);
        Resolution original = OptimizeManager.OriginalScreenRes;
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);

        P_GameManager.instance.SetPowerSavingMode(true); // the settings screen's battery saving switch

        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal(OptimizeManager.GetOptimizeValue(OptimizeKey.Downscale), Screen.height);

        P_GameManager.instance.SetPowerSavingMode(false);

        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);
        Assert.Equal(original.height, Screen.height);
        Assert.Equal(original.width, Screen.width);
    }

    [Fact]
    public void AnOptimisationSwitchedOnFromTheDebugMenuIsCheckedAndResetAtTheNextStart()
    {
        string folder = GameBoot.Start();
        P_GameManager.instance.SetPowerSavingMode(false);

        DebugMenu.DisableShadow(); // the debug menu's "disable shadows" switch
        Assert.True(OptimizeManager.GetOptimize(OptimizeKey.DisableShadow));
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);

        GameBoot.Start(folder);

        Assert.False(OptimizeManager.GetOptimize(OptimizeKey.DisableShadow));
        Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);
    }
}
