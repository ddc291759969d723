/*
 * Plays the menu scene: the wandering follow target, tap-to-spawn props and the hint they hide,
 * the shop and mode buttons with the scene transition, the skins canvas fade and the random coins
 * roll. Each test loads the menu through Play.Load. Results are read from visible texts, scene
 * names and the transition animator's state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuJobTests : TestBase
{
    /// <summary>
    /// Positions of spawned props, found as rigidbodies whose names start with "Spawn"; a tap that
    /// spawned adds one entry.
    /// </summary>
    static Vector3[] Props() => Object.FindObjectsOfType<Rigidbody>().Where(b => b.name.StartsWith("Spawn")).Select(b => b.transform.position).ToArray();

    [Fact]
    public void FollowTargetWandersAndATapSpawnsAPropAndHidesTheHintForGood()
    {
        Play.Load("menu");
        Transform target = ((MainMenuGC)GameControllerBase.instance).playerFollowTarget;
        // Two samples 180 frames apart must differ by more than 0.1, so the target keeps moving on
        // its own.
        EngineHost.Frames(240);
        Vector3 first = target.position;
        EngineHost.Frames(180);
        Assert.True(Vector3.Distance(first, target.position) > 0.1f);

        // A press at the screen point of world (2, 4) must spawn exactly one prop there, within
        // 0.01.
        EngineHost.Press(Camera.main.WorldToScreenPoint(new Vector3(2f, 4f, 0f)));
        EngineHost.Frames(1);
        Assert.True(Vector3.Distance(new Vector3(2f, 4f, 0f), Assert.Single(Props())) < 0.01f);
        Assert.DoesNotContain("Tap anywhere", Play.Texts());

        // A tap on the menu's UI spawns nothing.
        Play.Click("title");
        EngineHost.Frames(1);
        Assert.Single(Props());

        // After a fresh load the hint is still hidden, so the tap's effect outlives the scene.
        Play.Load("menu");
        Assert.DoesNotContain("Tap anywhere", Play.Texts());
    }

    [Fact]
    public void ButtonsOpenTheShopsAndLoadTheFirstLevelsThroughTheTransition()
    {
        Play.Load("menu");
        foreach (string shop in new[] { "outfit", "skills", "stunts", "skins" })
        {
            Play.Click("open_" + shop);
        }
        // All four shops are opened one after another before any frames pass, and their texts are
        // then all visible.
        EngineHost.Frames(20);
        Assert.Contains("No hat", Play.Texts());
        Assert.Equal("100$", Play.Text("skill_jump_price"));
        Assert.Contains("Backflip", Play.Texts());
        Assert.Contains("Skins", Play.Texts());

        Play.Click("play_parkour");
        EngineHost.Frames(20);
        // After 20 frames the scene has not changed yet and the transition is in its enable state.
        // 20 frames later the level is loaded and the transition is disabling.
        Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("transition-enable", SceneTransitionCanvas.instance.animator.currentState);
        EngineHost.Frames(20);
        Assert.Contains("Parkour Mode 1", Play.Texts());
        Assert.Equal("transition-disable", SceneTransitionCanvas.instance.animator.currentState);

        Play.Load("menu");
        Play.Click("play_killer");
        EngineHost.Frames(40);
        Assert.Contains("Killer Mode 1", Play.Texts());
    }

    [Fact]
    public void SkinCanvasFadesInAndOut()
    {
        Play.Load("menu");
        Play.Click("open_skins");
        CanvasRenderer title = Play.Find("skins_title").GetComponent<CanvasRenderer>();
        // 21 frames after opening, the title is fully opaque.
        EngineHost.Frames(21);
        Assert.Equal(1f, title.GetAlpha());

        Play.Click("skins_close");
        EngineHost.Frames(20);
        Assert.Null(Play.Find("skins"));
    }

    [Fact]
    public void RandomCoinsRollThreeDigitsAndPayTwiceTheNumber()
    {
        Play.Load("menu");
        Play.Click("coins");
        EngineHost.Frames(290);
        // The three digit texts are joined and read as one number, and the range 100 to 999 means
        // the first digit is not 0. The payout is twice that number: a roll of 457 shows "+914$"
        // and sets money to 914.
        int number = int.Parse(Play.Text("coin_0") + Play.Text("coin_1") + Play.Text("coin_2"));
        Assert.InRange(number, 100, 999);
        Assert.Contains("+" + number * 2 + "$", Play.Texts());
        Assert.Equal(number * 2, GameData.instance.money);
        Assert.Equal(number * 2 + "$", Play.Text("money"));

        // 150 more frames after the payout, the coins panel is gone.
        EngineHost.Frames(150);
        Assert.Null(Play.Find("coins_random"));
    }
}
