using System;
using UnityEngine;

public enum GameState
{
    before_start,
    gameplay,
    after_gameplay
}

public enum GameResult
{
    none,
    win,
    lose
}

public enum GameType
{
    none,
    parkour,
    killer
}

[Serializable]
public class LevelData
{
    // Zero-based; the level's scene is numbered id + 1.
    public int id;
    public int firstReward;
    public int susequentReward;
}

public abstract class GameControllerBase : MonoBehaviour
{
    static GameControllerBase _instance;

    // Found in the scene when read before Awake, since MainMenuGC skips base.Awake.
    public static GameControllerBase instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<GameControllerBase>();
            }
            return _instance;
        }
    }

    public StickmanPlayer stickmanPlayer;
    public LevelData levelData;
    public bool canUseWeapon;
    public int maxPlayerLifesCount = 3;
    public int playerLifesCount;
    public int levelReward;
    public bool firstPass;

    GameState gameState;
    GameResult gameResult;

    public int levelID
    {
        get { return levelData.id; }
    }

    protected virtual void Awake()
    {
        _instance = this;
        playerLifesCount = maxPlayerLifesCount;
        GameEvents.RegisterEvent(GameEvent.on_start_gameplay, OnStartGameplay);
    }

    protected virtual void Start()
    {
    }

    public virtual void OnStartGameplay()
    {
        SetGameState(GameState.gameplay);
    }

    public virtual void OnPlayerDeath()
    {
    }

    public virtual void OnEnemyDeath(StickmanEnemy enemy)
    {
    }

    public virtual void ReachFinish()
    {
    }

    public virtual void SkipLevel()
    {
    }

    public virtual bool CurrentLevelIsLast()
    {
        return false;
    }

    // The subclasses load the menu scene after this.
    public virtual void GotoMainMenu()
    {
        LeaveScene();
    }

    // The subclasses reload the scene after this; pending result callbacks must not reach it.
    public virtual void RestartLevelHard()
    {
        SinglentonMonoBehaviour<CoroutineManager>.instance.StopAllCoroutines();
    }

    // A soft restart plays the level again: a running slow motion ends, the result is cleared and
    // the in-game UI comes back. The subclasses then use up a life and reset the props.
    public virtual void RestartLevel()
    {
        SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
        SetGameResult(GameResult.none);
        CanvasManager.instance.gameResultCanvas.gameObject.SetActive(false);
        CanvasManager.instance.ActivateInGameCanvas(true);
    }

    public abstract GameType GetGameType();

    public GameState GetGameState()
    {
        return gameState;
    }

    public void SetGameState(GameState state)
    {
        gameState = state;
    }

    public GameResult GetGameResult()
    {
        return gameResult;
    }

    public void SetGameResult(GameResult result)
    {
        gameResult = result;
    }

    public bool IsFirstLife()
    {
        return playerLifesCount == maxPlayerLifesCount;
    }

    public void NextLevel()
    {
        LeaveScene();

        // Scenes are "parkour_N" / "killer_N" with N = id + 1, so the next level is id + 2.
        SceneTransitionCanvas.instance.LoadScene(GetGameType() + "_" + (levelData.id + 2));
    }

    // Nothing of this scene may run on in the next one: fades, slow motion, events, delayed actions.
    void LeaveScene()
    {
        SinglentonMonoBehaviour<UIFader>.instance.StopFade();
        SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
        GameEvents.UnregisterAllEvents();
        SinglentonMonoBehaviour<CoroutineManager>.instance.StopAllCoroutines();
    }
}
