/*
 * Callback type that takes the PointerEventData of a pointer event.
 */
using UnityEngine.EventSystems;

public delegate void PointerEventAction(PointerEventData eventData);
