/*
 * Plays parkour levels from the run-up to the result: the run zone with its slow motion and aiming
 * arrow, direct jumps, A/D air turning, winning, crashing, soft and hard restarts, and skipping by
 * ad. Two helpers are shared with other test classes. Limb fetches a ragdoll limb's Rigidbody.
 * RunAndJump loads a level or keeps the current one, runs into the zone, optionally aims, then
 * jumps. JumpAt instead points at a world position and presses jump from a standstill.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ParkourJobTests : TestBase
{
    static GameControllerBase Gc => GameControllerBase.instance;

    /// <summary>
    /// Looks the named limb up in the player's physics limbs and returns its Rigidbody; most tests
    /// read spine0's velocity.
    /// </summary>
    internal static Rigidbody Limb(string name) => StickmanSkeletonUtils.GetPhysicsLimb(StickmanPlayer.instance.physicsAnimationController.physicsController.physicsLimbs, name).GetComponent<Rigidbody>();

    // Run into the zone (slow motion), hold a rotate button for holdFrames, then press Jump!.
    internal static void RunAndJump(string scene = null, string rotate = null, int holdFrames = 0)
    {
        // With no scene the level already loaded is used, which is how tests retry after a
        // restart.
        if (scene != null) Play.Load(scene);
        Play.Click("run");
        // 100 frames reaches the zone, where time runs slow and the arrow shows.
        EngineHost.Frames(100);
        if (rotate != null)
        {
            // Presses at the current pointer position but on the rotate button's object, so the
            // hold goes to that button for holdFrames.
            EngineHost.Press(Input.mousePosition, Play.Find(rotate));
            EngineHost.Frames(holdFrames);
            EngineHost.Release();
        }
        Play.Click("run_jump");
    }

    // Jump from where the player stands toward a world point.
    static void JumpAt(float x, float y)
    {
        // Press and release only move the pointer to the screen point of that world position
        // before the jump button is clicked.
        EngineHost.Press(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f)));
        EngineHost.Release();
        Play.Click("jump");
    }

    [Fact]
    public void RunReachesTheZoneWhereTheArrowTurnsAndJumpStartsGameplay()
    {
        Play.Load("parkour_1");
        Play.Click("run");
        EngineHost.Frames(60);
        // After 60 frames of running the camera has zoomed out past size 9, and by frame 100 time
        // is slowed below 0.2.
        Assert.True(Camera.main.orthographicSize > 9f);
        EngineHost.Frames(40);
        Assert.True(Time.timeScale < 0.2f);
        Transform arrow = Common.runJumpArrow.arrowObject;
        Assert.True(arrow.gameObject.activeSelf);

        // Held long enough to pass the upper limit.
        EngineHost.Press(Input.mousePosition, Play.Find("weapon_left"));
        EngineHost.Frames(360);
        EngineHost.Release();
        // Holding for 360 frames stops at the upper limit of 80 degrees, checked to whole degrees.
        // Aiming alone does not start the game.
        Assert.Equal(80f, arrow.rotation.eulerAngles.z, 0);
        Assert.Equal(GameState.before_start, Gc.GetGameState());

        Play.Click("run_jump");
        EngineHost.Frames(30);
        Assert.False(arrow.gameObject.activeSelf);
        Assert.Equal(GameState.gameplay, Gc.GetGameState());
        Vector3 v = Limb("spine0").velocity;
        // The launch follows the raised arrow steeply: upward speed is more than four times the
        // forward speed.
        Assert.True(v.x > 0f && v.y > 4f * v.x);
    }

    [Fact]
    public void JumpInputPlaysTheJumpAnimationWhoseEventLaunchesTheRagdoll()
    {
        Play.Load("parkour_1");
        JumpAt(4f, 4f);
        Assert.Equal("jump_from_position_blend", StickmanPlayer.instance.physicsAnimationController.animationController.currentAnimation);
        EngineHost.Frames(10);
        // Ten frames after the click the game has not started; by frame 25 it has. Gameplay
        // therefore begins when the jump animation's event fires, not on the click.
        Assert.Equal(GameState.before_start, Gc.GetGameState());
        EngineHost.Frames(15);
        Assert.Equal(GameState.gameplay, Gc.GetGameState());
        Vector3 v = Limb("spine0").velocity;
        Assert.True(v.x > 3f && v.y > 0f);
    }

    // Jump up, then hold D for 10 frames: the turn in degrees (negative).
    static float TurnWithD()
    {
        Play.Load("parkour_1");
        JumpAt(1f, 8f);
        // 25 frames let the jump launch before D is pressed.
        EngineHost.Frames(25);
        Transform spine = Limb("spine0").transform;
        // Euler z reads from 0 to 360, so DeltaAngle below turns the change into the shortest
        // signed angle: 350 to 10 gives 20 rather than -340.
        float start = spine.rotation.eulerAngles.z;
        EngineHost.SetKey(KeyCode.D, true);
        EngineHost.Frames(10);
        EngineHost.SetKey(KeyCode.D, false);
        return Mathf.DeltaAngle(start, spine.rotation.eulerAngles.z);
    }

    [Fact]
    public void HoldingAOrDTurnsTheRagdollInTheAirAndTheRotateSkillTurnsHarder()
    {
        float turn = TurnWithD();
        // A 10-frame D turn must pass 5 degrees in the negative direction.
        Assert.True(turn < -5f);
        // A first stops the turn D gave, then turns the other way.
        Transform spine = Limb("spine0").transform;
        float afterD = spine.rotation.eulerAngles.z;
        EngineHost.SetKey(KeyCode.A, true);
        EngineHost.Frames(40);
        EngineHost.SetKey(KeyCode.A, false);
        Assert.True(Mathf.DeltaAngle(afterD, spine.rotation.eulerAngles.z) > 5f);

        // TurnWithD reloads the level, which picks up this skill level. Turns are negative, so a
        // result below 1.5 times the first turn means turning more than half again as far.
        PlayerPrefs.SetFloat("rotate_force_level", 2f);
        Assert.True(TurnWithD() < turn * 1.5f);
    }

    [Fact]
    public void FinishWinsTheRewardOnceThenTheRepeatRewardAndUnlocksTheNextLevel()
    {
        RunAndJump("parkour_1");
        // 150 frames after the jump is enough to reach the finish.
        EngineHost.Frames(150);
        Assert.Equal(GameResult.win, Gc.GetGameResult());
        Assert.Contains("You win!\n+100$", Play.Texts());
        // The progress preference reads 2 for the won level 0 and 1 for the newly unlocked next
        // level. 0 is the default for a level with no saved entry.
        Assert.Equal(2, PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(0), 0));
        Assert.Equal(1, PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(1), 0));

        Play.Load("parkour_1");
        RunAndJump();
        EngineHost.Frames(150);
        Assert.Contains("You win!\n+20$", Play.Texts());
        // 100 from the first win plus 20 from the repeat.
        Assert.Equal(120, SinglentonMonoBehaviour<GameData>.instance.money);
        Play.Click("next_level");
        EngineHost.Frames(40);
        Assert.Contains("Parkour Mode 2", Play.Texts());

        // After level 10 a player who has not voted is asked to.
        RunAndJump("parkour_13");
        // parkour_13 is past level 10. The rating prompt shows once, and after voting it does not
        // show on the next win.
        EngineHost.Frames(150);
        Assert.Contains("Rate it!", Play.Texts());
        Play.Click("vote_rate");
        Assert.DoesNotContain("Rate it!", Play.Texts());
        RunAndJump("parkour_13");
        EngineHost.Frames(150);
        Assert.DoesNotContain("Rate it!", Play.Texts());
    }

    [Fact]
    public void CrashLowersHealthToDeathOnceWithSplitLimbsDeathCameraAndLoseScreen()
    {
        // The arrow turned all the way up: the ragdoll falls short of the finish.
        RunAndJump("parkour_1", "weapon_left", 360);
        StickmanPlayer player = StickmanPlayer.instance;
        // Steps one frame at a time until the player leaves the alive state, at most 300 frames,
        // so the checks run right at death.
        for (int i = 0; i < 300 && player.playerState == StickmanPlayerState.alive; i++)
        {
            EngineHost.Frames(1);
        }
        Assert.True(CanvasManager.instance.inGameCanvasController.healthBarValue <= 0f);
        Assert.Equal(GameResult.lose, Gc.GetGameResult());
        // A limb with no hinge joint shows the ragdoll was split.
        Assert.Contains(player.physicsAnimationController.physicsController.physicsLimbs, l => !l.hj);
        EngineHost.Frames(30);
        Assert.True(Time.timeScale < 0.5f);
        // 30 frames after death, time is slowed below 0.5 and the camera has zoomed in below size
        // 6.
        Assert.True(Camera.main.orthographicSize < 6f);
        EngineHost.Frames(150);
        Assert.Contains("You lose", Play.Texts());
    }

    [Fact]
    public void SoftRestartSpendsALifeAndPlaysAgainUntilLivesRunOutThenReloads()
    {
        RunAndJump("parkour_1");
        EngineHost.Frames(150);
        Play.Click("restart");
        EngineHost.Frames(2);
        // One soft restart spends a life, taking 3/3 to 2/3, refills health and resets the result
        // and state.
        Assert.Equal("2/3", Play.Text("lives"));
        Assert.Equal("100%", Play.Text("health"));
        Assert.Equal(GameResult.none, Gc.GetGameResult());
        Assert.Equal(GameState.before_start, Gc.GetGameState());

        RunAndJump();
        EngineHost.Frames(150);
        Assert.Equal(GameResult.win, Gc.GetGameResult());

        GameControllerBase before = Gc;
        Play.Click("restart");
        Play.Click("restart");
        EngineHost.Frames(40);
        // A destroyed Unity object converts to false. This shows that the two restarts spent the
        // remaining lives and the scene reloaded with a new controller, and lives show 3/3 again.
        Assert.False(before);
        Assert.Equal("3/3", Play.Text("lives"));

        before = Gc;
        // A hard restart reloads the same level, here with lives still at 3/3.
        Play.Click("restart_hard");
        EngineHost.Frames(40);
        Assert.False(before);
        Assert.Equal("parkour_1", SceneManager.GetActiveScene().name);
        Play.Click("main_menu");
        EngineHost.Frames(40);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.Contains("transition: transition-disable\n", Program.Screen());
    }

    [Fact]
    public void SoftRestartInTheRunZoneEndsItsSlowmotionAndTheZoneStartsOver()
    {
        Play.Load("parkour_1");
        Play.Click("run");
        EngineHost.Frames(100);
        Play.Click("restart");
        EngineHost.Frames(1);
        // The restart must end the zone's slow motion, return the scale to 1 and hide the arrow,
        // so the next run enters the zone afresh.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(GameState.before_start, Gc.GetGameState());
        Assert.False(Common.runJumpArrow.arrowObject.gameObject.activeSelf);
        RunAndJump();
        EngineHost.Frames(150);
        Assert.Equal(GameResult.win, Gc.GetGameResult());
    }

    [Fact]
    public void SkipLevelThroughARewardedAdWinsAndMovesOnOrReloadsTheLastLevel()
    {
        Play.Load("parkour_1");
        Play.Click("skip_level");
        EngineHost.Frames(40);
        // Skipping level 1 counts as its first win: level 2 loads, 100 is paid and level 0 is
        // stored as won.
        Assert.Contains("Parkour Mode 2", Play.Texts());
        Assert.Equal("100$", Play.Text("money"));
        Assert.Equal(2, PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(0), 0));

        Play.Load("parkour_20");
        GameControllerBase before = Gc;
        Play.Click("skip_level");
        EngineHost.Frames(40);
        // On parkour_20 a skip reloads the same level instead of moving on and still pays 100,
        // taking money from 100 to 200.
        Assert.False(before);
        Assert.Contains("Parkour Mode 20", Play.Texts());
        Assert.Equal("200$", Play.Text("money"));
    }
}
