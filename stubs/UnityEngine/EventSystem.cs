// Stand-in for Unity's engine (UnityEngine.EventSystems): pointer events on the UI object the host points at.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        internal static GameObject over;
        internal static GameObject pressedOn;

        /// <summary>
        /// One fixed instance is always returned here, while Unity's EventSystem.current is null
        /// until an EventSystem exists in the scene.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();

        // As in Unity, the object pressed this frame counts as under the pointer, even if the press hid it.
        public bool IsPointerOverGameObject() => over && (over.activeInHierarchy || Input.began);

        internal static void Press(GameObject ui)
        {
            Hover(ui);
            pressedOn = ui;
            Send<IPointerDownHandler>(ui, ui, (h, d) => h.OnPointerDown(d));
        }

        internal static void Release(GameObject ui)
        {
            GameObject pressed = pressedOn;
            pressedOn = null;
            Hover(ui);
            Send<IPointerUpHandler>(pressed, ui, (h, d) => h.OnPointerUp(d));
            if (ui && ReferenceEquals(pressed, ui))
            {
                Send<IPointerClickHandler>(ui, ui, (h, d) => h.OnPointerClick(d));
                Send<UI.Button>(ui, ui, (b, d) => b.onClick.Invoke());
            }
        }

        internal static void Hover(GameObject ui)
        {
            if (!ReferenceEquals(ui, over))
            {
                Send<IPointerExitHandler>(over, ui, (h, d) => h.OnPointerExit(d));
                over = ui;
                Send<IPointerEnterHandler>(ui, ui, (h, d) => h.OnPointerEnter(d));
            }
        }

        // Like Unity, the event goes to the first object from the target upwards that handles it.
        static void Send<H>(GameObject target, GameObject current, Action<H, PointerEventData> call)
        {
            for (Transform t = target ? target.tr : null; !(t is null); t = t.par)
            {
                H[] handlers = t.go.comps.Where(c => c is H && c is Behaviour b && b.live).Cast<H>().ToArray();
                if (handlers.Length > 0)
                {
                    PointerEventData data = new PointerEventData { pointerCurrentRaycast = new RaycastResult { gameObject = current } };
                    foreach (H h in handlers)
                    {
                        call(h, data);
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Only the current raycast's object is carried, unlike Unity's PointerEventData, which also
    /// holds the pointer position, button and press and drag state.
    /// </summary>
    public class PointerEventData
    {
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
