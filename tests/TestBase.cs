using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine, fresh PlayerPrefs and the example's registered scenes,
// and fails if the engine caught an exception from the game's code.
public abstract class TestBase : IDisposable
{
    protected TestBase()
    {
        EngineHost.prefsPath = Path.Combine(Path.GetTempPath(), "stickman-test-prefs-" + Environment.ProcessId + ".txt");
        EngineHost.Reset();
        GameEvents.UnregisterAllEvents();
        Scenes.Register();
    }

    public void Dispose()
    {
        Assert.Equal(0, EngineHost.errors);
    }
}
