using UnityEngine;

public class MenuCanvas : MonoBehaviour
{
    // Hint shown until the first tap-spawn.
    public GameObject spawnClickGroup;
}
