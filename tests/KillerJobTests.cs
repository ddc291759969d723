/*
 * Plays killer levels end to end through the Play and EngineHost helpers. The tests cover aimed
 * jumps, the enemy counter, the camera following a dying enemy, the win reward and saved progress,
 * the lose screen and soft restart, the player's weapon under slow motion, and enemy fire at the
 * player's head. Jump, Shoot and Until wrap the input and frame stepping that each test repeats.
 */
using System;
using UnityEngine;
using Xunit;

public class KillerJobTests : TestBase
{
    [Fact]
    public void EachEnemyDeathCountsDownTheCameraFollowsItAndTheLastWinsTheReward()
    {
        Play.Load("killer_1");
        Assert.Equal("1/1", Play.Text("enemies"));
        // killer_1 shows no weapon button.
        Assert.Null(Play.Find("weapon"));
        int money = SinglentonMonoBehaviour<GameData>.instance.money;

        Jump(4f, 7f);
        Until(() => Play.Text("enemies") == "0/1", 120);
        Assert.Null(Play.Find("physicsGun"));
        var enemy = Play.Find("enemy_0").GetComponent<StickmanEnemy>();
        // The camera's x is compared with limb 1 of the dead enemy, taken as its spine.
        var spine = enemy.physicsAnimation.physicsController.physicsLimbs[1].transform;
        // Zooming in below size 5 marks the camera closing in on the dying enemy.
        Until(() => Camera.main.orthographicSize < 5f, 60);
        Assert.InRange(Camera.main.transform.position.x - spine.position.x, -1f, 1f);

        EngineHost.Frames(150);
        // The result text spans several lines; joining them with " / " lets one substring check
        // cover both the win line and the reward.
        Assert.Contains("You win! / +150$", Play.Text("result_text").Replace("\n", " / "));
        Assert.Equal(money + 150, SinglentonMonoBehaviour<GameData>.instance.money);
        // After the win, the PlayerPrefs keys built for indices 0 and 1 must hold 2 and 1; the
        // default 0 makes a missing key fail.
        Assert.Equal(2, PlayerPrefs.GetInt(SerializedGameData.instance.GetKillerFormat(0), 0));
        Assert.Equal(1, PlayerPrefs.GetInt(SerializedGameData.instance.GetKillerFormat(1), 0));
    }

    [Fact]
    public void SoftRestartAfterALoseSpendsALifeBringsThePlayerBackKeepsTheEnemiesCountThenWins()
    {
        Play.Load("killer_1");
        // Up and away from the enemy: the fall kills the player.
        Jump(-10f, 10f);
        EngineHost.Frames(300);
        Assert.Equal("You lose", Play.Text("result_text"));

        Play.Click("restart");
        EngineHost.Frames(2);
        // A soft restart spends one of three lives but keeps the enemy count and brings back full
        // health, the pre-start state and the idle animation.
        Assert.Equal("2/3", Play.Text("lives"));
        Assert.Equal("1/1", Play.Text("enemies"));
        Assert.Equal("100%", Play.Text("health"));
        Assert.Equal(GameState.before_start, GameControllerBase.instance.GetGameState());
        Assert.Equal(StickmanPlayerState.alive, StickmanPlayer.instance.playerState);
        Assert.Contains("player animation: idle\n", Program.Screen());

        Jump(4f, 7f);
        EngineHost.Frames(200);
        Assert.Contains("You win! / +150$", Play.Text("result_text").Replace("\n", " / "));
    }

    [Fact]
    public void PlayerWeaponStartsSlowmotionAimsShootsAndLeavesByItself()
    {
        Play.Load("killer_3");
        Jump(2f, 9f);
        Assert.NotNull(Play.Find("physicsGun"));
        Play.Click("weapon");
        EngineHost.Frames(30);
        Assert.NotNull(Play.Find("weapon_group"));
        // Opening the weapon must drop timeScale below a tenth.
        Assert.True(Time.timeScale < 0.1f);

        // Straight ahead the shot passes over the enemy on the platform; aimed down it hits.
        Shoot();
        Assert.Equal("2/2", Play.Text("enemies"));
        // Holding weapon_right for five frames before the release turns the aim; the two following
        // shots bring the count to 1/2.
        EngineHost.Press(Input.mousePosition, Play.Find("weapon_right"));
        EngineHost.Frames(5);
        EngineHost.Release(Play.Find("weapon_right"));
        Shoot();
        Shoot();
        Assert.Equal("1/2", Play.Text("enemies"));
        Assert.Equal(7f, Camera.main.orthographicSize);

        // Left alone for 420 more frames, the weapon closes itself and time runs at full speed
        // again.
        EngineHost.Frames(420);
        Assert.Null(Play.Find("weapon_group"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PlayerWeaponCannotStartDuringAnotherSlowmotion()
    {
        Play.Load("killer_3");
        Jump(4f, 8f);
        // An enemy dies from the jump alone, which starts a death slow motion.
        Until(() => Play.Text("enemies") == "1/2", 120);
        Assert.True(SinglentonMonoBehaviour<SlowmotionManager>.instance.isRunningSlowmotion);

        Play.Click("weapon");
        EngineHost.Frames(5);
        Assert.Null(Play.Find("weapon_group"));
    }

    [Fact]
    public void SoftRestartDuringTheDeathSlowmotionEndsItAndTheWeaponWorksWithNoLoseScreen()
    {
        Play.Load("killer_3");
        Jump(-10f, 0f);
        Until(() => GameControllerBase.instance.GetGameResult() == GameResult.lose, 60);
        EngineHost.Frames(20);
        Play.Click("restart");
        // Restarting 20 frames into the lose slow motion must restore timeScale 1, and no result
        // screen may appear afterwards.
        EngineHost.Frames(5);
        Assert.Equal(1f, Time.timeScale);
        Play.Click("weapon");
        EngineHost.Frames(30);
        Assert.NotNull(Play.Find("weapon_group"));
        EngineHost.Frames(150);
        Assert.Null(Play.Find("result"));
        Assert.NotNull(Play.Find("ingame"));
    }

    [Fact]
    public void EnemyAimsAtThePlayersHeadAndShootsOnceThePlayerJumped()
    {
        Play.Load("killer_1");
        EngineHost.Frames(120);
        Assert.Equal("100%", Play.Text("health"));

        Jump(5f, 6f);
        Until(() => Play.Text("health") != "100%", 30);
        // The first hit takes health from 100% to 88%.
        Assert.Equal("88%", Play.Text("health"));
        var gun = Play.Find("pistol(Clone)").transform;
        var head = StickmanPlayer.instance.physicsAnimationController.physicsController.physicsLimbs[2].transform;
        // Both vectors have unit length, so a distance under 0.1 means the gun's right axis points
        // at the head within about 6 degrees.
        Assert.True(Vector3.Distance(gun.right, (head.position - gun.position).normalized) < 0.1f);
    }

    // Aims the jump at a world point and waits for the launch.
    static void Jump(float x, float y)
    {
        // The press and release on a world point set the aim before the jump button launches.
        EngineHost.Press(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f)));
        EngineHost.Release();
        Play.Click("jump");
        Until(() => GameControllerBase.instance.GetGameState() == GameState.gameplay, 60);
    }

    // A tap on the world fires the weapon; taps come slower than its fire interval.
    static void Shoot()
    {
        EngineHost.Press(Camera.main.WorldToScreenPoint(new Vector3(0f, 0f, 0f)));
        EngineHost.Frames(1);
        EngineHost.Release();
        EngineHost.Frames(20);
    }

    static void Until(Func<bool> condition, int maxFrames)
    {
        // The condition is tested before every frame, so at most maxFrames frames pass and
        // stepping stops as soon as it holds.
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            EngineHost.Frames(1);
        }
        // It is tested again after the loop, so a condition that never held fails the test.
        Assert.True(condition());
    }
}
