using UnityEngine;
using Xunit;

public class SceneLoadTests : TestBase
{
    [Theory]
    [InlineData("menu", "Tap anywhere to spawn")]
    [InlineData("parkour_1", "Parkour Mode 1")]
    [InlineData("killer_1", "Killer Mode 1")]
    public void SceneLoadsAndRunsWithoutErrors(string scene, string info)
    {
        Play.Load(scene);
        EngineHost.Frames(60);

        Assert.Contains(info, Play.Texts());
        Assert.Equal(0, EngineHost.errors);
    }
}
