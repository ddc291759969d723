/*
 * Fades this canvas object in or out through UIFader over 0.3 seconds either way, activating the
 * root only on fade-in and leaving fadeExceptions out of the fade.
 */
using UnityEngine;

public class SkinCanvasManager : MonoBehaviour
{
    [Header("FadeSettings")]
    public CanvasRenderer[] fadeExceptions;

    public void FadeAlpha(bool inOrOut)
    {
        SinglentonMonoBehaviour<UIFader>.instance.Fade(new FadeSettings
        {
            fadeGroupRoot = gameObject,
            startAlpha = inOrOut ? 0.0f : 1.0f,
            endAlpha = inOrOut ? 1.0f : 0.0f,
            fadeTime = inOrOut ? 0.3f : 0.3f,
            fadeExceptions = fadeExceptions,
            activateRoot = inOrOut
        });
    }
}
