/*
 * Tracks a hover/press state for a UI element and forwards Unity EventSystem pointer callbacks to
 * delegates registered per event type. AddEvent attaches a delegate to the matching multicast
 * field and records its type in a cache, so RemoveEvent can later detach it given only the
 * delegate. The down, enter, exit and up handlers update the state before invoking their delegate,
 * so listeners already see the new state; click only forwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomButton : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerClickHandler
{
    protected PointerEventAction OnPointerClickEvent;
    protected PointerEventAction OnPointerDownEvent;
    protected PointerEventAction OnPointerEnterEvent;
    protected PointerEventAction OnPointerExitEvent;
    protected PointerEventAction OnPointerUpEvent;

    /// <summary>
    /// Combined state for display: stays pressed while the pointer is held, even if it leaves the
    /// button.
    /// </summary>
    public CustomButtonState customButtonState;
    /// <summary>
    /// Whether the pointer is held on this button; set on down, cleared on up, and it gates the
    /// hover changes in enter and exit.
    /// </summary>
    public CustomButtonPressureState customButtonPressureState;

    public enum CustomButtonState { none, hovered, pressed }
    public enum CustomButtonPressureState { released, pressed }
    public enum CustomButtonEventType { click, pointer_down, pointer_enter, pointer_exit, pointer_up }

    /// <summary>
    /// Maps each registered delegate to the event it was added to, so RemoveEvent knows which field
    /// to detach it from.
    /// </summary>
    private Dictionary<PointerEventAction, CustomButtonEventType> cachedEventActions = new Dictionary<PointerEventAction, CustomButtonEventType>();

    public void RemoveEvent(PointerEventAction pointerEventAction)
    {
        // Delegates that were never added, or were already removed, are ignored.
        if (cachedEventActions.ContainsKey(pointerEventAction))
        {
            switch (cachedEventActions[pointerEventAction])
            {
                case CustomButtonEventType.click:
                    OnPointerClickEvent -= pointerEventAction;
                    break;
                case CustomButtonEventType.pointer_down:
                    OnPointerDownEvent -= pointerEventAction;
                    break;
                case CustomButtonEventType.pointer_enter:
                    OnPointerEnterEvent -= pointerEventAction;
                    break;
                case CustomButtonEventType.pointer_exit:
                    OnPointerExitEvent -= pointerEventAction;
                    break;
                case CustomButtonEventType.pointer_up:
                    OnPointerUpEvent -= pointerEventAction;
                    break;
            }
            cachedEventActions.Remove(pointerEventAction);
        }
    }

    public void AddEvent(CustomButtonEventType eventType, PointerEventAction pointerEventAction)
    {
        switch (eventType)
        {
            case CustomButtonEventType.click:
                OnPointerClickEvent += pointerEventAction;
                break;
            case CustomButtonEventType.pointer_down:
                OnPointerDownEvent += pointerEventAction;
                break;
            case CustomButtonEventType.pointer_enter:
                OnPointerEnterEvent += pointerEventAction;
                break;
            case CustomButtonEventType.pointer_exit:
                OnPointerExitEvent += pointerEventAction;
                break;
            case CustomButtonEventType.pointer_up:
                OnPointerUpEvent += pointerEventAction;
                break;
        }

        // The cache holds one event type per delegate, so adding the same delegate again logs an
        // error and keeps the first cache entry.
        if (!cachedEventActions.ContainsKey(pointerEventAction))
            cachedEventActions.Add(pointerEventAction, eventType);
        else
            Debug.LogError("Same event action added!");
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (OnPointerClickEvent != null)
            OnPointerClickEvent(eventData);
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        customButtonPressureState = CustomButtonPressureState.pressed;
        customButtonState = CustomButtonState.pressed;

        if (OnPointerDownEvent != null)
            OnPointerDownEvent(eventData);
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        // While held, entering does not turn pressed into hovered. For example, press, drag out
        // and back in: the state stays pressed throughout.
        if (customButtonPressureState == CustomButtonPressureState.released)
            customButtonState = CustomButtonState.hovered;

        if (OnPointerEnterEvent != null)
            OnPointerEnterEvent(eventData);
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        if (customButtonPressureState == CustomButtonPressureState.released)
            customButtonState = CustomButtonState.none;

        if (OnPointerExitEvent != null)
            OnPointerExitEvent(eventData);
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        // OnPointerUp goes to the object that received the pointer down even when the pointer is
        // released elsewhere, so the state below checks what the pointer is currently over.
        customButtonPressureState = CustomButtonPressureState.released;
        // Release reports hovered only when the pointer was lifted over the button.
        customButtonState = eventData.pointerCurrentRaycast.gameObject == gameObject ? CustomButtonState.hovered : CustomButtonState.none;

        if (OnPointerUpEvent != null)
            OnPointerUpEvent(eventData);
    }
}
