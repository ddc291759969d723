/*
 * Builds the PlayerPrefs key names for parkour and killer level progress. instance finds the
 * scene's object on the first read, and Awake sets it to itself.
 */
using UnityEngine;

// PlayerPrefs keys of the level progress: 0 locked, 1 unlocked, 2 cleared.
public class SerializedGameData : MonoBehaviour
{
    static SerializedGameData _instance;

    public static SerializedGameData instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<SerializedGameData>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public string GetParkourFormat(int levelId)
    {
        // levelId 3 gives "parkour_level_3", and the killer key differs only in its prefix, so the
        // two modes never share a key.
        return "parkour_level_" + levelId;
    }

    public string GetKillerFormat(int levelId)
    {
        return "killer_level_" + levelId;
    }
}
