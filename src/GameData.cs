using UnityEngine;

public class GameData : SinglentonMonoBehaviour<GameData>
{
    public string[] outfitItemsPropertiesNames;

    // Kept in PlayerPrefs so money survives a restart of the game.
    public int money
    {
        get { return PlayerPrefs.GetInt("money", 0); }
        set
        {
            PlayerPrefs.SetInt("money", value);
            PlayerPrefs.Save();
        }
    }

    public string GetFormatedMoneyText()
    {
        return money + "$";
    }
}
