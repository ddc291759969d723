// Stand-in for Unity's UI (UnityEngine.UI): button, scroll view and canvas scaler.
namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class ScrollRect : MonoBehaviour
    {
        // 1 is the top of the content, 0 the bottom.
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(1920f, 1080f);
    }
}
