/*
 * Runs one level where every enemy must be killed. At Awake it collects every StickmanEnemy in the
 * scene, and each enemy death removes one from that list until an empty list triggers the win.
 * Player death, the last enemy death and a completed rewarded skip all set the after_gameplay
 * state and a result; a check for GameResult.none stops a later ending from overwriting the first
 * one. A win pays money and stores per-level progress in PlayerPrefs. A restart resets the player
 * and level props in place while lives remain, and reloads the scene once the last life is spent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValdatixUtils.Monetization;

public class KillerGC : GameControllerBase
{
    /// <summary>
    /// Number of levels in this mode; CurrentLevelIsLast compares levelID against it.
    /// </summary>
    public const int killerLevelsCount = 30;

    /// <summary>
    /// Enemies still alive. InitializeGame fills it and OnEnemyDeath shrinks it, so its Count is
    /// the remaining number shown in the HUD.
    /// </summary>
    public List<StickmanEnemy> enemies;
    public int startEnemiesCount;

    protected override void Awake()
    {
        base.Awake();
        InitializeGame();
    }

    protected override void Start()
    {
        CanvasManager.instance.inGameCanvasController.SetEnemiesCount(enemies.Count, startEnemiesCount);
        // levelID is zero-based, so levelID 0 is shown as "Killer Mode 1".
        CanvasManager.instance.inGameCanvasController.gameInfoBar.SetLevelInfo("Killer Mode " + (levelID + 1));

        SceneTransitionCanvas.instance.DisableTransition();

        // Start shows or hides the weapon by canUseWeapon, and OnStartGameplay later shows the
        // physics weapon under the same flag.
        if (!canUseWeapon) { stickmanPlayer.playerWeaponSystem.HideWeapon(); }
        else { stickmanPlayer.playerWeaponSystem.ShowWeapon(); }
    }

    public void InitializeGame()
    {
        // Only enemies present when Awake runs are counted. Enemies created later are never added,
        // so they cannot delay the win.
        enemies = new List<StickmanEnemy>(FindObjectsOfType<StickmanEnemy>());
        startEnemiesCount = enemies.Count;

        GameEvents.RegisterEvent(GameEvent.on_start_motion, OnStartMotion);
    }

    public override void OnStartGameplay()
    {
        base.OnStartGameplay();

        if (canUseWeapon)
        {
            stickmanPlayer.playerWeaponSystem.ShowPhysicsWeapon(true);
        }
    }

    public void OnStartMotion()
    {
    }

    public override void OnPlayerDeath()
    {
        base.OnPlayerDeath();

        // Skipped once a result is set, so a death after a win, or a second death call, does not
        // turn the outcome into a loss.
        if(GetGameResult() == GameResult.none)
        {
            SetGameState(GameState.after_gameplay);
            SetGameResult(GameResult.lose);

            OnLose();
            CameraFollow.instance.TempFollowPlayerDeath(stickmanPlayer);

            // Two nested delays: the in-game canvas hides after 1 second, and the result panel
            // appears 1.5 seconds after that, 2.5 seconds after death in total.
            SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() =>
            {
                CanvasManager.instance.ActivateInGameCanvas(false);

                if (stickmanPlayer.playerWeaponSystem.isActivatedWeapon)
                {
                    stickmanPlayer.playerWeaponSystem.DeactivatePlayerWeapon();
                }

                    SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() =>
                {
                    CanvasManager.instance.gameResultCanvas.ShowGameResult(GetGameResult(), GetGameType());
                }, 1.5f);
            }, 1f);
        }
    }

    public override void OnEnemyDeath(StickmanEnemy enemy)
    {
        base.OnEnemyDeath(enemy);

        if (GetGameResult() == GameResult.none)
        {
            // The Contains check means a repeated death report for the same enemy removes nothing
            // twice, and the result guard above stops a second win.
            if (enemies.Contains(enemy))
            {
                enemies.Remove(enemy);
            }

            // While the weapon is activated, the camera keeps its current target instead of
            // cutting to each kill.
            if (!stickmanPlayer.playerWeaponSystem.isActivatedWeapon)
            {
                CameraFollow.instance.TempFollowEnemyDeath(enemy);
            }

            // Example: with 3 enemies, the third death leaves Count at 0 and wins the level in the
            // same call.
            if (enemies.Count == 0)
            {
                MakeWin();
            }

            // Runs after MakeWin, so the HUD still receives the final 0 of N count.
            CanvasManager.instance.inGameCanvasController.SetEnemiesCount(enemies.Count, startEnemiesCount);
        }
    }

    /// <summary>
    /// Shared by the last-enemy path and SkipLevel. The canvas hides after 1 second and the result
    /// panel follows 1 second later.
    /// </summary>
    protected void MakeWin()
    {
        SetGameState(GameState.after_gameplay);
        SetGameResult(GameResult.win);

        OnWin();

        SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() =>
        {
            CanvasManager.instance.ActivateInGameCanvas(false);

            if (stickmanPlayer.playerWeaponSystem.isActivatedWeapon)
            {
                stickmanPlayer.playerWeaponSystem.DeactivatePlayerWeapon();
            }

            SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() =>
            {
                CanvasManager.instance.gameResultCanvas.ShowGameResult(GetGameResult(), GetGameType());
            }, 1f);
        }, 1f);
    }

    public override void SkipLevel()
    {
        // The level is skipped only when the rewarded ad reports complete; any other result leaves
        // the level running unchanged.
        AdManager.instance.ShowRewarded(new RewardedParams
        {
            placement = "skip-level",
            callback = (t) =>
            {
                if (t == RewardedResult.complete)
                {
                    MakeWin();

                    // The last level has no next level, so faders, slow motion, event handlers and
                    // coroutines are cleared and the current scene is reloaded.
                    if (CurrentLevelIsLast())
                    {
                        SinglentonMonoBehaviour<UIFader>.instance.StopFade();
                        SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
                        GameEvents.UnregisterAllEvents();
                        SinglentonMonoBehaviour<CoroutineManager>.instance.StopAllCoroutines();
                        SceneTransitionCanvas.instance.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                    }
                    else
                    {
                        NextLevel();
                    }
                }
            },
        });
    }

    public override bool CurrentLevelIsLast()
    {
        // With 30 levels, levelID 29 (shown as level 30) is last and 28 is not.
        return levelID >= killerLevelsCount - 1;
    }

    public override void GotoMainMenu()
    {
        base.GotoMainMenu();

        SceneTransitionCanvas.instance.LoadScene("menu");
    }

    public override void RestartLevelHard()
    {
        base.RestartLevelHard();

        SinglentonMonoBehaviour<UIFader>.instance.StopFade();
        SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
        GameEvents.UnregisterAllEvents();

        SceneTransitionCanvas.instance.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    public override void RestartLevel()
    {
        base.RestartLevel();

        // Each soft restart spends one life. With 3 max lives, the first two restarts reset in
        // place and the third reaches 0 and reloads the scene.
        playerLifesCount--;
        if (playerLifesCount == 0)
        {
            SinglentonMonoBehaviour<UIFader>.instance.StopFade();
            SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
            GameEvents.UnregisterAllEvents();
            SinglentonMonoBehaviour<CoroutineManager>.instance.StopAllCoroutines();

            SceneTransitionCanvas.instance.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            AdManager.instance.ShowInterstitial(new InterstitialParams());
        }
        else
        {
            if (stickmanPlayer.playerWeaponSystem.isActivatedWeapon)
            {
                stickmanPlayer.playerWeaponSystem.DeactivatePlayerWeapon();
            }

            SetGameState(GameState.before_start);

            CanvasManager.instance.inGameCanvasController.LevelReset();
            CanvasManager.instance.inGameCanvasController.SetLifesCount(playerLifesCount, maxPlayerLifesCount);

            stickmanPlayer.ResetPlayer();

            SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce("swoosh", new SoundPlaySettings()
            {
                volume = Random.Range(0.5f, 0.8f),
                pitch = Random.Range(0.6f, 1.0f),
            }, .1f);

            // Each Grab and Zipline must carry a component implementing ILevelRestartable, because
            // the GetComponent result is used without a check.
            Grab[] grabs = FindObjectsOfType<Grab>();
            foreach (var grab in grabs)
            {
                grab.GetComponent<ILevelRestartable>().OnLevelRestart();
            }

            BraneNor.Map.Zipline[] ziplines = FindObjectsOfType<BraneNor.Map.Zipline>();
            foreach (var zip in ziplines)
            {
                zip.GetComponent<ILevelRestartable>().OnLevelRestart();
            }
        }
    }

    protected void OnLose()
    {
        AdManager.instance.ShowInterstitial(new InterstitialParams());
    }

    protected void OnWin(bool showAdvert = true)
    {
        // A stored 2 marks a level already won, so susequentReward is paid instead of firstReward;
        // firstPass records which one was paid.
        if (PlayerPrefs.GetInt(SerializedGameData.instance.GetKillerFormat(levelData.id), 0) == 2)
        {
            levelReward = levelData.susequentReward;
            firstPass = false;
            SinglentonMonoBehaviour<GameData>.instance.money += levelData.susequentReward;
        }
        else
        {
            levelReward = levelData.firstReward;
            firstPass = true;
            SinglentonMonoBehaviour<GameData>.instance.money += levelData.firstReward;
        }

        // The 2 is written after the check above, so the very first win still pays firstReward.
        PlayerPrefs.SetInt(SerializedGameData.instance.GetKillerFormat(levelData.id), 2);

        // The next level's key is set to 1 only when it is not already 2, so a level already won
        // is never lowered.
        if (PlayerPrefs.GetInt(SerializedGameData.instance.GetKillerFormat(levelData.id + 1), 0) != 2)
        {
            PlayerPrefs.SetInt(SerializedGameData.instance.GetKillerFormat(levelData.id + 1), 1);
        }

        PlayerPrefs.Save();

        // A player who has not voted sees the vote dialog instead of an ad once levelID is above
        // 9, which is the eleventh level onward.
        if (!CanvasManager.instance.voteDialog.PlayerHasVoted())
        {
            if (levelID > 9)
            {
                CanvasManager.instance.voteDialog.ShowVoteDialog();
            }
            else if (showAdvert)
            {
                AdManager.instance.ShowInterstitial(new InterstitialParams());
            }
        }
        else if (showAdvert)
        {
            AdManager.instance.ShowInterstitial(new InterstitialParams());
        }
    }

    public override GameType GetGameType()
    {
        return GameType.killer;
    }
}
