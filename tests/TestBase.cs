using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine, fresh PlayerPrefs and the example's registered scenes.
public abstract class TestBase
{
    protected TestBase()
    {
        EngineHost.prefsPath = Path.Combine(Path.GetTempPath(), "stickman-test-prefs-" + Environment.ProcessId + ".txt");
        EngineHost.Reset();
        GameEvents.UnregisterAllEvents();
        Scenes.Register();
    }
}
