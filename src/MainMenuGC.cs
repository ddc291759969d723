/*
 * Drives the main menu scene as a live background level. Enemies are flagged at start, the player
 * follow target drifts toward a new random point around its start every few seconds, and a click
 * on empty screen space spawns a random prefab at that point. Death, finish and restarts are
 * handled like in a game level, but the game type is GameType.none, and running out of lives
 * reloads this same scene.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MainMenuGC : GameControllerBase
{
    public Transform playerFollowTarget;
    Vector3 startPosition;

    /// <summary>
    /// Point the follow target is currently easing toward; playerTargetFollow replaces it.
    /// </summary>
    Vector3 targetPlayerPosition;

    /// <summary>
    /// Velocity state that Vector3.SmoothDamp carries between frames.
    /// </summary>
    Vector3 smoothDamp;

    public MenuCanvas menuCanvas;

    [Header("RandomSpawn")]
    public Transform[] randomSpawnables;

    public float motionRadius = 20f;
    public float motionSpeed = 5f;

    public float positionUpdateRate = 3f;

    protected override void Awake()
    {
        if (SinglentonMonoBehaviour<EffectsManager>.instance != null)
        {
        }

        // Awake fills the lives and registers on_start_gameplay itself instead of calling
        // base.Awake.
        playerLifesCount = maxPlayerLifesCount;

        GameEvents.RegisterEvent(GameEvent.on_start_gameplay, OnStartGameplay);
        string currentScene = SceneManager.GetActiveScene().name;

        InitializeGame();
    }

    protected override void Start()
    {
        base.Start();
        SceneTransitionCanvas.instance.DisableTransition();

        startPosition = playerFollowTarget.position;
        targetPlayerPosition = startPosition;
        StartCoroutine(playerTargetFollow());
    }

    private void Update()
    {
        // Smoothing time is 1 / motionSpeed, so the default of 5 gives 0.2 seconds.
        playerFollowTarget.position = Vector3.SmoothDamp(playerFollowTarget.position, targetPlayerPosition, ref smoothDamp, 1f / motionSpeed);

        if (Input.GetMouseButtonDown(0))
        {
            // Clicks over UI elements are ignored, so pressing a menu button does not also spawn
            // an item.
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                SpawnRandomItem();
            }
        }
    }

    public void SpawnRandomItem()
    {
        // The int overload excludes the upper bound, giving 0 to Length - 1; randomSpawnables
        // needs at least one entry.
        int randomIndex = Random.Range(0, randomSpawnables.Length);
        Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // z is forced to 0, so items land on the z = 0 plane regardless of camera depth.
        position.z = 0;

        Transform spawned = Instantiate(randomSpawnables[randomIndex], position, Quaternion.identity);

        // The spawn hint is hidden on the first spawn, and the saved flag keeps it hidden in later
        // sessions.
        if (PlayerPrefs.GetInt("showed-menu-spawn-click", 0) == 0)
        {
            menuCanvas.spawnClickGroup.SetActive(false);
            PlayerPrefs.SetInt("showed-menu-spawn-click", 1);
            PlayerPrefs.Save();
        }
    }

    System.Collections.IEnumerator playerTargetFollow()
    {
        while (true)
        {
            yield return new WaitForSeconds(positionUpdateRate);

            // insideUnitCircle lies in the XY plane, so with radius 20 the new target is up to 20
            // units from the start with z unchanged.
            targetPlayerPosition = startPosition + (Vector3)Random.insideUnitCircle * motionRadius;
        }
    }

    public void InitializeGame()
    {
        SetGameState(GameState.gameplay);

        StickmanEnemy[] enemies = FindObjectsOfType<StickmanEnemy>();
        foreach (var enemy in enemies)
        {
            // Every enemy found at startup gets playerJumped set to true before any input.
            enemy.playerJumped = true;
        }

        GameEvents.RegisterEvent(GameEvent.on_start_motion, OnStartMotion);
    }

    public void OnStartMotion()
    {
    }

    public override void OnPlayerDeath()
    {
        base.OnPlayerDeath();

        if (GetGameResult() == GameResult.none)
        {
            SetGameState(GameState.after_gameplay);
                SetGameResult(GameResult.lose);

                // The result panel appears 2 seconds after death: 1 second until the in-game
                // canvas hides, then 1 more second.
                SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() =>
                {
                    CanvasManager.instance.ActivateInGameCanvas(false);

                    SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(() =>
                    {
                        CanvasManager.instance.gameResultCanvas.ShowGameResult(GetGameResult(), GetGameType());
                    }, 1.0f);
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

            // Reaching the finish uses shorter delays of 0.5 + 0.5 seconds.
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
        return GameType.none;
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

        // Lives count down from the maximum set in Awake; at 0 the menu scene reloads instead of
        // resetting in place.
        playerLifesCount--;
        if (playerLifesCount == 0)
        {
            SinglentonMonoBehaviour<UIFader>.instance.StopFade();
            SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
            GameEvents.UnregisterAllEvents();

            SceneTransitionCanvas.instance.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
        else
        {
            SetGameState(GameState.before_start);

            CanvasManager.instance.inGameCanvasController.LevelReset();
            CanvasManager.instance.inGameCanvasController.SetLifesCount(playerLifesCount, maxPlayerLifesCount);

            stickmanPlayer.ResetPlayer();
        }
    }
}
