using UnityEngine;
using UnityEngine.UI;

// Sits on the result panel, which stays hidden until a result is shown.
public class GameResultCanvas : MonoBehaviour
{
    public Text resultText;
    public GameObject nextLevelButton;

    public void ShowGameResult(GameResult result, GameType type)
    {
        // Not after a soft restart that came before the screen.
        if (GameControllerBase.instance.GetGameState() != GameState.after_gameplay)
        {
            return;
        }
        gameObject.SetActive(true);

        bool win = result == GameResult.win;
        // The menu has no level, so it pays nothing and has no next level.
        bool level = type != GameType.none;
        resultText.text = win ? "You win!" : "You lose";
        if (win && level)
        {
            resultText.text += "\n+" + GameControllerBase.instance.levelReward + "$";
        }
        nextLevelButton.SetActive(win && level && !GameControllerBase.instance.CurrentLevelIsLast());
    }
}
