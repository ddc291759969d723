/*
 * Drop area of the stunt shop. It shows or hides itself with an animator state and a 0.3-second
 * alpha cross-fade, and switches its raycastTargets on or off to match, so a hidden area catches
 * no pointer events. isHovered follows pointer enter and exit one frame late.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StuntShopDragBack : CustomButton
{
    public StuntShopManager stuntShopManager;
    public bool isHovered = false;
    public Animator animator;
    public UnityEngine.UI.Graphic[] raycastTargets;


    public void SetRaycastTarget(bool raycastTarget)
    {
        for (int i = 0; i < raycastTargets.Length; i++)
        {
            raycastTargets[i].raycastTarget = raycastTarget;
        }
    }

    public void SetAllGraphicsAlpha(float alphaValue)
    {
        for (int i = 0; i < raycastTargets.Length; i++)
        {
            // Passing true ignores the time scale, so the cross-fade also runs while the game's
            // time scale is 0.
            raycastTargets[i].CrossFadeAlpha(alphaValue, 0.3f, true);

        }
    }

    public void SetActive(bool active)
    {
        if (active)
        {
            animator.Play("activated");
            SetAllGraphicsAlpha(1.0f);
            SetRaycastTarget(true);
        }
        else
        {
            animator.Play("deactivated");
            SetAllGraphicsAlpha(0.0f);
            SetRaycastTarget(false);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        StartCoroutine(delay(true));
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        StartCoroutine(delay(false));
    }

    /// <summary>
    /// Waits ticksDelay frames, one by default, before writing isHovered. Code that reads it in the
    /// same frame as the pointer event still sees the old value.
    /// </summary>
    System.Collections.IEnumerator delay(bool _isHovered, int ticksDelay = 1)
    {
        for (int i = 0; i < ticksDelay; i++) { yield return null; }
        isHovered = _isHovered;
    }
}
