/*
 * Gives scene code one place to reach the UI controllers. The instance getter finds the scene's
 * CanvasManager on the first read, and Awake then sets it to itself. Other code reaches the
 * in-game HUD, result screen, outfit and stunt shop through these fields, as GameControllerBase
 * does when it soft-restarts a level.
 */
using UnityEngine;

public class CanvasManager : MonoBehaviour
{
    static CanvasManager _instance;

    public static CanvasManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<CanvasManager>();
            }
            return _instance;
        }
    }

    public InGameCanvasController inGameCanvasController;
    public GameResultCanvas gameResultCanvas;
    public VoteDialog voteDialog;
    public AbilitiesCanvas abilitiesCanvas;
    public OutfitCanvasManager outfitCanvasManager;
    public StuntShopManager stuntShopManager;

    void Awake()
    {
        _instance = this;
    }

    // A result sequence still pending from before a soft restart leaves the new try's UI alone.
    public void ActivateInGameCanvas(bool activate)
    {
        // For example, a false call during gameplay changes nothing, while the same call after
        // gameplay hides the HUD; a true call shows it in any state.
        if (activate || GameControllerBase.instance.GetGameState() == GameState.after_gameplay)
        {
            inGameCanvasController.gameObject.SetActive(activate);
        }
    }
}
