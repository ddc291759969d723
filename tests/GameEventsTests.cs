/*
 * Checks GameEvents: actions fire per event, uid clashes are handled, and one or all actions can
 * be removed.
 */
using Xunit;

public class GameEventsTests : TestBase
{
    [Fact]
    public void ActionsFireOnlyOnTheirOwnEvent()
    {
        int start = 0, end = 0;
        GameEvents.RegisterEvent(GameEvent.on_start_gameplay, () => start++);
        GameEvents.RegisterEvent(GameEvent.on_end_gameplay, () => end++);

        GameEvents.TriggerEvent(GameEvent.on_start_gameplay);
        GameEvents.TriggerEvent(GameEvent.on_restart);
        // on_restart has no action in this test, so triggering it changes neither counter.
        Assert.Equal((1, 0), (start, end));
        GameEvents.TriggerEvent(GameEvent.on_end_gameplay);
        Assert.Equal((1, 1), (start, end));
    }

    [Fact]
    public void RepeatedUidIsRejectedUnlessMultiInvokable()
    {
        int single = 0, multi = 0;
        GameEvents.RegisterEvent(new GameActionInvoker(500, GameEvent.on_start_motion, () => single++));
        // Same uid 500 without the multi-invoke flag: this second action is refused, so single
        // ends at 1, not 11.
        GameEvents.RegisterEvent(new GameActionInvoker(500, GameEvent.on_start_motion, () => single += 10));
        GameEvents.RegisterEvent(new GameActionInvoker(501, GameEvent.on_start_motion, () => multi++, true));
        // With the flag true, both uid-501 actions stay, giving 1 + 10 = 11.
        GameEvents.RegisterEvent(new GameActionInvoker(501, GameEvent.on_start_motion, () => multi += 10, true));

        GameEvents.TriggerEvent(GameEvent.on_start_motion);
        Assert.Equal(1, single);
        Assert.Equal(11, multi);
    }

    [Fact]
    public void UnregisterEventDetachesOnlyThatAction()
    {
        int a = 0, b = 0;
        GameEvents.RegisterEvent(new GameActionInvoker(600, GameEvent.on_restart, () => a++));
        GameEvents.RegisterEvent(new GameActionInvoker(601, GameEvent.on_restart, () => b++));

        // Only the action with uid 600 is dropped; 601 on the same event still fires.
        GameEvents.UnregisterEvent(600);
        GameEvents.TriggerEvent(GameEvent.on_restart);
        Assert.Equal((0, 1), (a, b));
    }

    [Fact]
    public void UnregisterAllEventsDetachesEveryActionOfAFreshProgram()
    {
        // Resets the id counter to its starting value, as in a freshly started program, before the
        // three registrations.
        GameEvents.eventID = 0;
        int fired = 0;
        GameEvents.RegisterEvent(GameEvent.on_initialization, () => fired++);
        GameEvents.RegisterEvent(GameEvent.on_start_motion, () => fired++);
        GameEvents.RegisterEvent(GameEvent.on_initialization, () => fired++);

        GameEvents.UnregisterAllEvents();
        GameEvents.TriggerEvent(GameEvent.on_initialization);
        GameEvents.TriggerEvent(GameEvent.on_start_motion);
        Assert.Equal(0, fired);
    }
}
