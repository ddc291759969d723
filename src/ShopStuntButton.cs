/*
 * Lets a shop stunt icon be dragged onto inventory cells and back out, reporting each drag start
 * and end to a StuntShopManager. A pointer press asks the manager for permission and sets
 * dragState. Update then pulls buttonDragRoot toward the pointer every frame, and on a mouse or
 * first-touch release hands the button back to the manager. Return motions run as one coroutine
 * kept in motionCoroutine. SetButtonState maps locked, unlocked and equiped to the lock icon and a
 * tint taken from statesColor.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopStuntButton : CustomButton
{

    public StuntShopManager manager;
    public string stuntName = "none";
    /// <summary>
    /// Records the last state passed to SetButtonState; the shown code only writes it.
    /// </summary>
    protected StuntButtonState buttonState;

    public Image stuntImage;
    public StuntDragState dragState;
    public RectTransform buttonDragRoot;
    public float dragSpeed = 10.0f;
    public float returnToPositionSpeed = 50.0f;
    public AnimationCurve returnToPositionMotionCurve;
    public StuntButtonStatesColors statesColor;
    public Image lockImage;
    public Image notificationImage;

    private Vector2 startAnchoredPosition;
    private bool startAnchoredPositionInitialized = false;
    /// <summary>
    /// Public target for ReturnToCellPosition and InstantlyReturnToCellPosition; the shown code
    /// reads it but never sets it.
    /// </summary>
    public Vector2 startCellPosition;
    /// <summary>
    /// Pointer canvas position minus the root's position at the moment the drag starts. It is
    /// subtracted every frame so the point where the icon was grabbed stays under the pointer,
    /// instead of the root's pivot jumping to the pointer.
    /// </summary>
    private Vector2 dragStartOffset;

    /// <summary>
    /// Non-null while a return motion runs; cleared when the motion finishes or is stopped.
    /// </summary>
    public Coroutine motionCoroutine = null;


    //Disabled position tracking when mouse is outside screen
    [HideInInspector]
    public bool freezePositionTracking = false;

    /// <summary>
    /// Has to run before any ReturnToStartPosition call, or the return target is the default zero
    /// vector. The flag stops later calls from replacing the home position with a position taken
    /// mid-drag.
    /// </summary>
    public void InitializeOnStart()
    {
        if (!startAnchoredPositionInitialized)
        {
            startAnchoredPosition = buttonDragRoot.anchoredPosition;
            startAnchoredPositionInitialized = true;
        }
    }

    public void SetButtonState(StuntButtonState state)
    {
        buttonState = state;
        switch (state)
        {
            case StuntButtonState.locked:
                {
                    SetLocked();
                    break;
                }
            case StuntButtonState.unlocked:
                {
                    SetUnlocked();
                    break;
                }
            case StuntButtonState.equiped:
                {
                    SetEquiped();
                    break;
                }
        }
    }

    public void SetEquiped()
    {
        lockImage.gameObject.SetActive(false);
        stuntImage.color = statesColor.equipedColor;
    }

    public void SetUnlocked()
    {
        lockImage.gameObject.SetActive(false);
        stuntImage.color = statesColor.unlockedColor;
    }

    public void SetLocked()
    {
        lockImage.gameObject.SetActive(true);
        stuntImage.color = statesColor.lockedColor;
    }


    /// <summary>
    /// A first call animates the root from where it is now back to the captured start. A call made
    /// while any return motion is still running stops that motion and places the root at the start
    /// at once.
    /// </summary>
    public void ReturnToStartPosition()
    {
        if (motionCoroutine == null)
        {
            motionCoroutine = StartCoroutine(returnToStartPosition(buttonDragRoot, buttonDragRoot.anchoredPosition,
                                                            startAnchoredPosition, returnToPositionSpeed,
                                                            returnToPositionMotionCurve));
        }
        else
        {
            StopCoroutine(motionCoroutine);
            motionCoroutine = null;
            buttonDragRoot.anchoredPosition = startAnchoredPosition;
        }
    }

    /// <summary>
    /// Progress x starts at 0 and is stepped while below 1; each frame the root is lerped along
    /// motionCurve. Dividing by the distance makes returnSpeed a speed in canvas units per second.
    /// For example, a distance of 100 with a speed of 50 adds 0.5 per second, so the motion takes
    /// about two seconds.
    /// </summary>
    private IEnumerator returnToStartPosition(RectTransform target, Vector2 startPosition, Vector2 endPosition, float returnSpeed, AnimationCurve motionCurve)
    {
        yield return SinglentonMonoBehaviour<CoroutineManager>.instance.whileLoop(0.0f, x => { return x < 1.0f; },
            x => { return x = x + ((Time.deltaTime / Vector2.Distance(startPosition, endPosition)) * returnSpeed); },
        x =>
        {
            target.anchoredPosition = Vector2.Lerp(startPosition, endPosition, motionCurve.Evaluate(x));
        });
        // The last evaluated step had x below 1, so the root is set to the exact end point here.
        target.anchoredPosition = endPosition;
        motionCoroutine = null;
    }

    /// <summary>
    /// Same toggle as ReturnToStartPosition, but aimed at startCellPosition: the first call
    /// animates, and a call made mid-motion snaps.
    /// </summary>
    public void ReturnToCellPosition()
    {
        if (motionCoroutine == null)
        {
            motionCoroutine = StartCoroutine(returnToStartPosition(buttonDragRoot, buttonDragRoot.anchoredPosition,
                                                                   startCellPosition, returnToPositionSpeed,
                                                                   returnToPositionMotionCurve));
        }
        else
        {
            StopCoroutine(motionCoroutine);
            motionCoroutine = null;
            buttonDragRoot.anchoredPosition = startCellPosition;
        }
    }


    public void InstantlyReturnToCellPosition()
    {
        buttonDragRoot.anchoredPosition = startCellPosition;
    }

    public void ActivateNotification(bool activate)
    {
        notificationImage.gameObject.SetActive(activate);
    }

    /// <summary>
    /// Both drag states follow the pointer in the same way. The lerp factor deltaTime*dragSpeed at
    /// 60 fps and a dragSpeed of 10 is about 0.17, so the icon closes a sixth of the remaining gap
    /// each frame and trails the pointer. Lerp clamps its factor, so a frame longer than 0.1 s
    /// snaps it onto the pointer.
    /// </summary>
    void Update()
    {
        if (dragState == StuntDragState.is_dragging_to_cell)
        {
            // While frozen, the position is not tracked, but a release still ends the drag.
            if (!freezePositionTracking)
            {
                buttonDragRoot.anchoredPosition = Vector2.Lerp(buttonDragRoot.anchoredPosition,
                    SinglentonMonoBehaviour<InputManager>.instance.GetCanvasPositionFromScreenPosition(Input.mousePosition) -
                    dragStartOffset, Time.deltaTime * dragSpeed);
            }
            if (CheckTouchUp() || Input.GetMouseButtonUp(0))
            {
                if (dragState == StuntDragState.is_dragging_to_cell)
                {

                    manager.EndDragStuntButton(this);
                }
            }
        }
        else if (dragState == StuntDragState.is_dragging_from_cell)
        {
            if (!freezePositionTracking)
            {
                buttonDragRoot.anchoredPosition = Vector2.Lerp(buttonDragRoot.anchoredPosition,
                    SinglentonMonoBehaviour<InputManager>.instance.GetCanvasPositionFromScreenPosition(Input.mousePosition) -
                    dragStartOffset, Time.deltaTime * dragSpeed);
            }
            if (Input.GetMouseButtonUp(0) || CheckTouchUp())
            {
                if (dragState == StuntDragState.is_dragging_from_cell)
                {
                    // Child raycasts were switched off when the drag from the cell began; they are
                    // restored before the manager takes over.
                    EnableRaycastTargets(true);
                    manager.EndDragStuntButtonFromCell(this);
                }
            }
        }
    }

    /// <summary>
    /// Looks only at the first touch. Canceled counts as a release, so an interrupted touch also
    /// ends the drag.
    /// </summary>
    private bool CheckTouchUp()
    {
        if (Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Called from this button's own press and from ShopStuntInventoryCell.OnPointerDown when a
    /// cell holding this stunt is pressed.
    /// </summary>
    public void StartDragSettedToCell()
    {
        dragStartOffset = SinglentonMonoBehaviour<InputManager>.instance.GetCanvasPositionFromScreenPosition(Input.mousePosition) - buttonDragRoot.anchoredPosition;
        // With the icon's graphics not catching raycasts, pointer events reach what lies beneath
        // the dragged icon, such as the cells' enter and up handlers.
        EnableRaycastTargets(false);
        dragState = StuntDragState.is_dragging_from_cell;
        manager.SetDragedStuntButtonFromCell(this);
    }

    /// <summary>
    /// From not_dragging the manager decides whether dragging may start; from seted_to_cell a drag
    /// out of the cell begins; while already dragging, nothing changes. The stunt info is refreshed
    /// on every press.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (dragState == StuntDragState.not_dragging)
        {
            if (manager.CanBeDragged(this))
            {
                dragStartOffset = SinglentonMonoBehaviour<InputManager>.instance.GetCanvasPositionFromScreenPosition(Input.mousePosition) - buttonDragRoot.anchoredPosition;
                EnableRaycastTargets(false);
                dragState = StuntDragState.is_dragging_to_cell;
                manager.SetDragedStuntButton(this);
            }
            else
            {
                DragActionRejection();
            }
        }
        else if (dragState == StuntDragState.seted_to_cell)
        {
            StartDragSettedToCell();
        }
        manager.UpdateStuntInfo(stuntName);
    }

    /// <summary>
    /// Called when the manager refuses a drag; it has no body.
    /// </summary>
    public void DragActionRejection()
    {

    }

    public void EnableRaycastTargets(bool enable)
    {
        // Includes graphics on this object itself, not only on its children; inactive children are
        // not returned.
        var graphics = GetComponentsInChildren<Graphic>();
        foreach (var item in graphics)
        {
            item.raycastTarget = enable;
        }
    }
}

public enum StuntButtonState { locked, unlocked, equiped }
public enum StuntDragState { not_dragging, is_dragging_to_cell, seted_to_cell, is_dragging_from_cell }
