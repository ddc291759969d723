/*
 * Provides a single transition overlay shared across scenes. It plays enable and disable
 * animations and loads a scene after a short delay behind the overlay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneTransitionCanvas : MonoBehaviour
{
    public const float sceneLoadingDelay = 0.5f;

    static SceneTransitionCanvas _instance;

    public static SceneTransitionCanvas instance
    {
        get
        {
            // Created on first use from the Resources prefab and kept alive across scene loads.
            if(!_instance)
            {
                Transform sceneTransition = Instantiate(Resources.Load<Transform>("UI/SceneTransitionCanvas"));
                DontDestroyOnLoad(sceneTransition.gameObject);
                _instance = sceneTransition.GetComponent<SceneTransitionCanvas>();
            }

            return _instance;
        }
    }

    public Animator animator;

    private bool enabled;

    public void EnableTransition()
    {
        enabled = true;
        animator.Play("transition-enable");
    }

    public void DisableTransition()
    {
        enabled = false;
        animator.Play("transition-disable");
    }

    public void LoadScene(string name)
    {
        StartCoroutine(loadScene(name));
    }

    IEnumerator loadScene(string name)
    {
        instance.EnableTransition();
        // Waits sceneLoadingDelay so the enable animation covers the screen before the scene
        // loads.
        yield return new WaitForSeconds(sceneLoadingDelay);
        SceneManager.LoadScene(name);
    }
}
