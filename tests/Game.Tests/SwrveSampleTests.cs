using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SwrveSampleTests
{
    // The Swrve SDK's sample scenes: the SDK's component and the sample's main script, started on their own.
    [Theory]
    [InlineData(typeof(MainScript))]
    [InlineData(typeof(MainScript5x))]
    public void TheSampleScriptStartsTheSwrveSdkOfItsScene(Type sampleScript)
    {
        // Starts from an empty loop, so only this scene's two objects are stepped.
        PlayerLoop.ResetAll();
        SceneManager.SetActiveScene(SceneManager.CreateScene("SwrveSample"));
        SwrveComponent swrve = new GameObject("SwrveComponent").AddComponent<SwrveComponent>();
        new GameObject("Main").AddComponent(sampleScript);
        // Not yet initialised when the components are added.
        Assert.False(swrve.SDK.Initialised);

        // One step runs the sample's start, which brings the SDK up.
        PlayerLoop.Step();

        Assert.True(swrve.SDK.Initialised);
    }
}
