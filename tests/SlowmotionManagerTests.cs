/*
 * Steps SlowmotionManager through its states in fixed frames of dt, checking its state and
 * Time.timeScale. One frame is 0.0625 seconds, so a 0.25 second ease takes four frames and a 0.5
 * second hold takes eight.
 */
using UnityEngine;
using Xunit;
using State = SlowmotionManager.SlowmotionState;

public class SlowmotionManagerTests : TestBase
{
    const float dt = 0.0625f;
    readonly SlowmotionManager manager;

    public SlowmotionManagerTests()
    {
        manager = SlowmotionManager.instance;
    }

    void Check(State state, float timeScale)
    {
        Assert.Equal(state, manager.state);
        Assert.Equal(timeScale, Time.timeScale, 3);
    }

    [Fact]
    public void ConstantSlowmotionEasesInHoldsAndEasesOutOnRealTime()
    {
        manager.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.1f, 0.25f, 0.5f, 0.25f));
        Assert.True(manager.isRunningSlowmotion);
        EngineHost.Frames(2, dt);
        // Two frames are half of the 0.25 ease-in, so the scale is halfway from 1 to 0.1, which is
        // 0.55. By frame 4 the ease is done and the hold runs at 0.1.
        Check(State.transitionIn, 0.55f);
        EngineHost.Frames(2, dt);
        Check(State.duration, 0.1f);

        // A request while one runs is refused and changes nothing.
        manager.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.5f, 0f, 5f, 0f));
        EngineHost.Frames(7, dt);
        // Frame 11 is inside the eight-frame hold that began at frame 4, and the scale is still
        // 0.1 rather than the refused request's 0.5.
        Check(State.duration, 0.1f);
        EngineHost.Frames(3, dt);
        // The hold ends at frame 12, so frame 14 is halfway through the ease-out at 0.55, and
        // frame 16 is back to none at 1.
        Check(State.transitionOut, 0.55f);
        EngineHost.Frames(2, dt);
        Check(State.none, 1f);
        Assert.False(manager.isRunningSlowmotion);
    }

    [Fact]
    public void EventControlledSlowmotionHoldsUntilItsPredicateHolds()
    {
        bool done = false;
        manager.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.2f, 0.25f, 0f, 0.25f, () => done));
        EngineHost.Frames(40, dt);
        // After 40 frames, 2.5 seconds, the hold at 0.2 continues while the predicate is false.
        Check(State.duration, 0.2f);
        done = true;
        // The ease-out starts within one frame of the predicate turning true and ends four frames
        // later.
        EngineHost.Frames(1, dt);
        Assert.Equal(State.transitionOut, manager.state);
        EngineHost.Frames(4, dt);
        Check(State.none, 1f);
    }

    [Fact]
    public void StopSlowmotionRestoresTimeAndAllowsANewOne()
    {
        manager.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.1f, 0.25f, 5f, 0.25f));
        EngineHost.Frames(6, dt);
        // At frame 6 the slow motion is in its hold. Stopping it returns the scale to 1 at once,
        // and it stays there.
        manager.StopSlowmotion();
        Check(State.none, 1f);
        EngineHost.Frames(10, dt);
        Check(State.none, 1f);

        manager.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.1f, 0.25f, 5f, 0.25f));
        EngineHost.Frames(4, dt);
        // A new request after the stop is accepted and reaches its hold in four frames.
        Check(State.duration, 0.1f);
    }
}
