/*
 * Pointer target that passes every event on to CustomButton. The one exception is an exit while
 * the raycast still reports this object, which is handled as a release. The file also holds plain
 * serializable data holders for stunt definitions and state colors.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SideDragMask : CustomButton
{
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        // The exit handler ends with a pointer-up and does not treat it as a real exit.
        if (eventData.pointerCurrentRaycast.gameObject == gameObject)
        {
            OnPointerUp(null);
            return;
        }
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
    }
}

[System.Serializable]
public class SideShopStuntButtonDeffinition
{
    public string stuntImageLocation;
    public string stuntTitle;
    public string stuntDescription;
    public string stuntCode;
}
[System.Serializable]
public class StuntButtonStatesColors
{
    public Color lockedColor;
    public Color unlockedColor;
    public Color equipedColor;
}

[System.Serializable]
public class StuntNotificationColors
{
    public Color normalColor = Color.white;
    public Color brokenColor = Color.red;
}
