/*
 * Writes the level info text it is given into its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameInfoBar : MonoBehaviour
{
    public Text levelInfoText;

    public void SetLevelInfo(string info)
    {
        levelInfoText.text = info;
    }
}
