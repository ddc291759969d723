/*
 * Runs a reach-the-finish level with no enemy goal. Reaching the finish wins and player death
 * loses, each only while no result is set yet. A win pays money and stores progress in
 * PlayerPrefs. The rewarded skip records a win without a result panel, then either moves to the
 * next level or reloads the last one. A soft restart resets the player, grabs and ziplines in
 * place and raises on_restart so RunZoneTrigger can reset too; when the last life is spent, the
 * scene reloads instead.
 */
using UnityEngine;
using UnityEngine.UI;
using ValdatixUtils.Monetization;

public class ParkourGC : GameControllerBase
{
    /// <summary>
    /// Number of parkour levels, so level IDs run from 0 to 19.
    /// </summary>
    public const int parkourLevelsCount = 20;

    protected override void Awake()
    {
        base.Awake();
        InitializeGame();
    }

    protected override void Start()
    {
        base.Start();
        // The weapon activation control is hidden in this mode.
        CanvasManager.instance.inGameCanvasController.ShowPlayerWeaponActivation(false);
        CanvasManager.instance.inGameCanvasController.gameInfoBar.SetLevelInfo("Parkour Mode " + (levelID + 1));

        SceneTransitionCanvas.instance.DisableTransition();
    }

    public void InitializeGame()
    {
        GameEvents.RegisterEvent(GameEvent.on_start_motion, OnStartMotion);
    }

    public void OnStartMotion()
    {
    }

    public override void OnPlayerDeath()
    {
        base.OnPlayerDeath();

        // This guard keeps a death after a finished level from turning the win into a loss.
        if (GetGameResult() == GameResult.none)
        {
            SetGameState(GameState.after_gameplay);
            SetGameResult(GameResult.lose);

            // The interstitial is requested right away, while the result panel waits 1 + 1.5
            // seconds.
            OnLose();
            CameraFollow.instance.TempFollowPlayerDeath(stickmanPlayer);

            SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() =>
            {
                CanvasManager.instance.ActivateInGameCanvas(false);

                SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() =>
                {
                    CanvasManager.instance.gameResultCanvas.ShowGameResult(GetGameResult(), GetGameType());
                }, 1.5f);
            }, 1f);
        }
    }

    public override void ReachFinish()
    {
        base.ReachFinish();

        if (GetGameResult() == GameResult.none)
        {
            SetGameState(GameState.after_gameplay);
            SetGameResult(GameResult.win);

            // Rewards and progress are saved before the 0.5 + 0.5 second wait for the result
            // panel.
            OnWin();

            SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() =>
            {
                CanvasManager.instance.ActivateInGameCanvas(false);

                SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() =>
                {
                    CanvasManager.instance.gameResultCanvas.ShowGameResult(GetGameResult(), GetGameType());
                }, 0.5f);
            }, 0.5f);
        }
    }

    public override void OnEnemyDeath(StickmanEnemy enemy)
    {
        base.OnEnemyDeath(enemy);
    }

    public override GameType GetGameType()
    {
        return GameType.parkour;
    }

    public override bool CurrentLevelIsLast()
    {
        return levelID >= parkourLevelsCount - 1;
    }

    public override void GotoMainMenu()
    {
        base.GotoMainMenu();

        SceneTransitionCanvas.instance.LoadScene("menu");
    }

    public override void SkipLevel()
    {
        AdManager.instance.ShowRewarded(new RewardedParams
        {
            placement = "skip-level",
            callback = (t) =>
            {
                if (t == RewardedResult.complete)
                {
                    // Unlike ReachFinish, no result panel is scheduled; the level is left at once
                    // through NextLevel or a reload.
                    SetGameState(GameState.after_gameplay);
                    SetGameResult(GameResult.win);

                    // Passing false means no interstitial follows the rewarded ad, though the vote
                    // dialog can still appear.
                    OnWin(false);

                    // With 20 levels, levelID 19 is last, so that level reloads instead of
                    // advancing.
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

    public override void RestartLevelHard()
    {
        base.RestartLevelHard();

        SinglentonMonoBehaviour<UIFader>.instance.StopFade();
        SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
        GameEvents.UnregisterAllEvents();

        SceneTransitionCanvas.instance.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // Every hard restart also requests an interstitial.
        AdManager.instance.ShowInterstitial(new InterstitialParams());
    }

    public override void RestartLevel()
    {
        base.RestartLevel();

        // Example with 3 max lives: restarts 1 and 2 reset in place, and restart 3 reaches 0 and
        // reloads.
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
            // The volume range here is 0.7 to 1.0, higher than KillerGC's 0.5 to 0.8.
            SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce("swoosh", new SoundPlaySettings()
            {
                volume = Random.Range(0.7f, 1.0f),
                pitch = Random.Range(0.6f, 1.0f),
            }, .1f);

            SetGameState(GameState.before_start);

            CanvasManager.instance.inGameCanvasController.LevelReset();
            CanvasManager.instance.inGameCanvasController.SetLifesCount(playerLifesCount, maxPlayerLifesCount);

            stickmanPlayer.ResetPlayer();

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

            // Raised last, after the player and props are reset, so listeners run on the reset
            // state; RunZoneTrigger.LevelReset is one of them.
            GameEvents.TriggerEvent(GameEvent.on_restart);
        }
    }

    protected void OnLose()
    {
        AdManager.instance.ShowInterstitial(new InterstitialParams());
    }

    protected void OnWin(bool showAdvert = true)
    {
        // A stored 2 marks a won level, so a repeat win pays susequentReward and sets firstPass to
        // false.
        if (PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(levelData.id), 0) == 2)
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

        PlayerPrefs.SetInt(SerializedGameData.instance.GetParkourFormat(levelData.id), 2);

        // The next level gets 1 only when it is not already 2, so a completed level keeps its 2.
        if (PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(levelData.id + 1), 0) != 2)
        {
            PlayerPrefs.SetInt(SerializedGameData.instance.GetParkourFormat(levelData.id + 1), 1);
        }

        PlayerPrefs.Save();

        // When levelID is above 9 (the eleventh level onward) and the player has not voted, the
        // vote dialog shows in place of the ad.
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
}
