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

    public void ActivateInGameCanvas(bool activate)
    {
        inGameCanvasController.gameObject.SetActive(activate);
    }
}
