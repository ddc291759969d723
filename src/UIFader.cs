using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFader : SinglentonMonoBehaviour<UIFader>
{
    public const float standartFadeInTime = 0.3f;
    public const float standartFadeOutTime = 0.3f;

    private Dictionary<GameObject, Coroutine> runningFades = new Dictionary<GameObject, Coroutine>();

    // A new fade of a root replaces the one still running on it, so an old fade out cannot hide
    // a root that is fading in again.
    public void Fade(FadeSettings settings)
    {
        Coroutine running;
        if (runningFades.TryGetValue(settings.fadeGroupRoot, out running))
        {
            StopCoroutine(running);
        }
        runningFades[settings.fadeGroupRoot] = StartCoroutine(fade(settings));
    }

    public void StopFade()
    {
        StopAllCoroutines();
        runningFades.Clear();
    }

    private IEnumerator fade(FadeSettings settings)
    {
        // activateRoot is the state the root ends up in: shown before a fade in, hidden after a fade out.
        if (settings.activateRoot)
        {
            settings.fadeGroupRoot.SetActive(true);
        }

        List<CanvasRenderer> renderers = new List<CanvasRenderer>(settings.fadeGroupRoot.GetComponentsInChildren<CanvasRenderer>(true));
        if (settings.fadeExceptions != null)
        {
            foreach (CanvasRenderer exception in settings.fadeExceptions)
            {
                renderers.Remove(exception);
            }
        }

        // Unscaled time, so fades run at normal speed during slow motion.
        float startTime = Time.unscaledTime;
        float progress = 0.0f;
        while (true)
        {
            progress = settings.fadeTime > 0.0f ? Mathf.Clamp01((Time.unscaledTime - startTime) / settings.fadeTime) : 1.0f;
            float alpha = Mathf.Lerp(settings.startAlpha, settings.endAlpha, progress);
            foreach (CanvasRenderer canvasRenderer in renderers)
            {
                canvasRenderer.SetAlpha(alpha);
            }
            if (progress >= 1.0f)
            {
                break;
            }
            yield return null;
        }

        if (!settings.activateRoot)
        {
            settings.fadeGroupRoot.SetActive(false);
        }
        runningFades.Remove(settings.fadeGroupRoot);
    }
}

public class FadeSettings
{
    public GameObject fadeGroupRoot;
    public float startAlpha;
    public float endAlpha;
    public float fadeTime;
    public CanvasRenderer[] fadeExceptions;
    public bool activateRoot;
}
