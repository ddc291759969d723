/*
 * One stunt inventory slot. It stores the name of the stunt it holds and forwards pointer hover,
 * press and release to StuntShopManager during drags. A blocked slot ignores hover and press and
 * turns a release into a purchase dialog. That purchase takes unlockPrice from GameData.money and
 * asks the manager to unlock the slot. Pressing a filled slot starts dragging that stunt's button
 * out of the cell.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopStuntInventoryCell : CustomButton
{
    /// <summary>
    /// The same text that ShopStuntButton uses as its default stuntName.
    /// </summary>
    public const string emptyCellStunt = "none";

    public StuntShopManager manager;

    //Position of cell
    public int cellID = 0;

    //Current hold stunt
    public string currentCellStunt = emptyCellStunt;

    //Links
    public RectTransform rectTransform;

    [Header("CellPurchase")]
    public GameObject blockedGroup;

    public int unlockPrice = 100;

    public bool isBlocked = false;

    private void Start()
    {

    }

    private void Update()
    {

    }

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

    public void SetCellBlocked(bool blocked)
    {
        isBlocked = blocked;
        blockedGroup.SetActive(blocked);
    }

    public void SetCellStunt(string stuntName)
    {
        currentCellStunt = stuntName;
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (isBlocked)
            return;
        manager.SetHoveredStuntCell(this);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        if (isBlocked)
            return;
        // If the raycast still reports this cell on exit, the exit is handled as a release here
        // instead of un-hovering the cell.
        if (eventData.pointerCurrentRaycast.gameObject == gameObject)
        {
            OnPointerUp(null);
            return;
        }
        manager.UnHoverStuntCell(this);
    }

    public void ClearStunt()
    {
        currentCellStunt = emptyCellStunt;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (isBlocked)
            return;

        if (currentCellStunt != emptyCellStunt)
        {
            // Registers this cell as hovered, as a pointer enter would, before the stunt's button
            // starts its drag out of the cell.
            OnPointerEnter(null);
            manager.GetStuntButton(currentCellStunt).StartDragSettedToCell();
            manager.UpdateStuntInfo(currentCellStunt);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        Debug.Log("IN POINTER" + (manager.dragedStuntButton == null));
        if (isBlocked)
        {
            if (SinglentonMonoBehaviour<GameData>.instance.money < unlockPrice)
            {
                DialogWindow.instance.ShowDefaultNotification("Don't have enough money!", "OK", () => { });
            }
            else
            {
                // The slot number shown is cellID + 1, so cell 0 appears as slot #1.
                DialogWindow.instance.ShowWindow("Do you want to purchase stunt slot #" + (cellID + 1) + " for " + unlockPrice + "$ ?",
                    new DialogButtonSettings
                    {
                        buttonText = "No",
                        buttonColor = DialogWindow.instance.defaultNoColor,
                        action = () => { }
                    },
                    new DialogButtonSettings
                    {
                        buttonText = "Yes",
                        buttonColor = DialogWindow.instance.defaultYesColor,
                        action = () =>
                        {
                            // On Yes, money is deducted first, then the manager unlocks the slot,
                            // then the local flag is cleared and blockedGroup is hidden.
                            SinglentonMonoBehaviour<GameData>.instance.money -= unlockPrice;
                            CanvasManager.instance.stuntShopManager.UnlockCellSlot(cellID);
                            isBlocked = false;
                            SetCellBlocked(false);
                        }
                    });
            }
            // A release on a blocked cell never reaches the drop handling below.
            return;
        }
        Debug.Log("IN POINTER" + (manager.dragedStuntButton == null));
        // A release is a drop into this cell only while the manager holds a dragged button.
        if (manager.dragedStuntButton != null)
        {            
            manager.PointerUpFromCellInCellRect();
        }
        base.OnPointerUp(eventData);
    }
}
