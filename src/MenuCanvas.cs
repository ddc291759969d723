using UnityEngine;

public class MenuCanvas : MonoBehaviour
{
    // Hint shown until the first tap-spawn.
    public GameObject spawnClickGroup;

    // MainMenuGC saves the first spawn, so the hint stays hidden in later sessions.
    void Start()
    {
        spawnClickGroup.SetActive(PlayerPrefs.GetInt("showed-menu-spawn-click", 0) == 0);
    }
}
