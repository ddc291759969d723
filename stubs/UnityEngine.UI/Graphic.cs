// Stand-in for Unity's UI (UnityEngine.UI): graphics, images and texts (nothing is drawn).
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;

        private CanvasRenderer fadeTarget;
        private float fadeFrom;
        private float fadeTo;
        private float fadeDuration;
        private float fadeElapsed;
        private bool fadeUnscaled;
        private bool fading;
        private float lastUnscaledTime;

        // Tweens the alpha of the object's CanvasRenderer, as Unity does, leaving color untouched.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeTarget = GetComponent<CanvasRenderer>();
            if (fadeTarget == null)
                fadeTarget = gameObject.AddComponent<CanvasRenderer>();
            fadeFrom = fadeTarget.GetAlpha();
            fadeTo = alpha;
            fadeDuration = duration;
            fadeElapsed = 0f;
            fadeUnscaled = ignoreTimeScale;
            lastUnscaledTime = Time.unscaledTime;
            fading = true;
            if (duration <= 0f)
                Update();
        }

        private void Update()
        {
            if (!fading)
                return;
            fadeElapsed += fadeUnscaled ? Time.unscaledTime - lastUnscaledTime : Time.deltaTime;
            lastUnscaledTime = Time.unscaledTime;
            float t = fadeDuration > 0f ? Mathf.Clamp01(fadeElapsed / fadeDuration) : 1f;
            fadeTarget.SetAlpha(Mathf.Lerp(fadeFrom, fadeTo, t));
            fading = t < 1f;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }
}
