/*
 * Checks CoroutineManager's frame-count delay and its scaled and real-time delays, stepping frames
 * through EngineHost.
 */
using UnityEngine;
using Xunit;

public class CoroutineManagerTests : TestBase
{
    [Fact]
    public void FrameDelayRunsTheActionOnTheNthFrame()
    {
        int runs = 0;
        CoroutineManager.instance.RunAction(() => runs++, 3L);
        EngineHost.Frames(2);
        Assert.Equal(0, runs);
        EngineHost.Frames(1);
        Assert.Equal(1, runs);
    }

    [Fact]
    public void ScaledDelayWaitsOutAPauseButRealTimeDelayDoesNot()
    {
        bool scaled = false, real = false;
        CoroutineManager.instance.RunAction(() => scaled = true, 0.5f);
        CoroutineManager.instance.RunActionNonDeltaTime(() => real = true, 0.5f);
        Time.timeScale = 0f;
        // At 0.125 s a frame, the 0.5 s real-time delay runs out on the fourth frame, while
        // timeScale 0 keeps scaled time frozen through all 24 frames.
        EngineHost.Frames(3, 0.125f);
        Assert.False(real);
        EngineHost.Frames(1, 0.125f);
        Assert.True(real);
        EngineHost.Frames(20, 0.125f);
        Assert.False(scaled);

        Time.timeScale = 1f;
        // Once timeScale is back to 1, the scaled delay needs the same four frames.
        EngineHost.Frames(3, 0.125f);
        Assert.False(scaled);
        EngineHost.Frames(1, 0.125f);
        Assert.True(scaled);
    }
}
