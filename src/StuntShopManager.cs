using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drag and drop of stunt buttons into inventory cells. Saved in PlayerPrefs: "stunt_cell_slot_ID"
/// is 1 once cell ID is bought, "stunt_cell_ID" is the name of the stunt in cell ID, which a level's
/// stunt button plays.
/// </summary>
public class StuntShopManager : MonoBehaviour
{
    public List<ShopStuntButton> stuntButtons;
    public List<ShopStuntInventoryCell> stuntCells;
    public List<SideShopStuntButtonDeffinition> stuntDefinitions;
    public Text stuntInfoText;
    public StuntShopDragBack dragBack;

    public ShopStuntButton dragedStuntButton;
    private ShopStuntInventoryCell hoveredCell;
    private bool[] unlockedStunts;

    private void Start()
    {
        // A stunt counts as locked when the scene shows its lock image.
        unlockedStunts = new bool[stuntButtons.Count];
        for (int i = 0; i < stuntButtons.Count; i++)
        {
            stuntButtons[i].InitializeOnStart();
            unlockedStunts[i] = !stuntButtons[i].lockImage.gameObject.activeSelf;
            stuntButtons[i].dragState = StuntDragState.not_dragging;
            stuntButtons[i].SetButtonState(unlockedStunts[i] ? StuntButtonState.unlocked : StuntButtonState.locked);
        }

        foreach (ShopStuntInventoryCell cell in stuntCells)
        {
            cell.SetCellBlocked(cell.isBlocked && PlayerPrefs.GetInt("stunt_cell_slot_" + cell.cellID, 0) == 0);
            cell.ClearStunt();
            ShopStuntButton button = GetStuntButton(GetCellStunt(cell.cellID));
            if (!cell.isBlocked && button != null)
            {
                SetToCell(button, cell);
                button.InstantlyReturnToCellPosition();
            }
        }

        dragBack.SetActive(false);
        UpdateStuntInfo(ShopStuntInventoryCell.emptyCellStunt);
    }

    public bool CanBeDragged(ShopStuntButton button)
    {
        return unlockedStunts[stuntButtons.IndexOf(button)];
    }

    public void SetDragedStuntButton(ShopStuntButton button)
    {
        dragedStuntButton = button;
    }

    public void SetDragedStuntButtonFromCell(ShopStuntButton button)
    {
        dragedStuntButton = button;
        dragBack.SetActive(true);
    }

    public void EndDragStuntButton(ShopStuntButton button)
    {
        if (hoveredCell != null)
        {
            PutToCell(button, hoveredCell, null);
        }
        else
        {
            ReturnToList(button);
        }
        EndDrag(button);
    }

    /// <summary>
    /// Dropped on a cell it moves there, on the drag back it leaves its cell, anywhere else it goes
    /// back to its cell.
    /// </summary>
    public void EndDragStuntButtonFromCell(ShopStuntButton button)
    {
        ShopStuntInventoryCell sourceCell = GetCell(button.stuntName);
        if (hoveredCell != null)
        {
            PutToCell(button, hoveredCell, sourceCell);
        }
        else if (dragBack.isHovered)
        {
            sourceCell.ClearStunt();
            ReturnToList(button);
        }
        else
        {
            button.dragState = StuntDragState.seted_to_cell;
            button.ReturnToCellPosition();
        }
        dragBack.SetActive(false);
        EndDrag(button);
    }

    public void UpdateStuntInfo(string stuntName)
    {
        stuntInfoText.text = "";
        foreach (SideShopStuntButtonDeffinition definition in stuntDefinitions)
        {
            if (definition.stuntCode == stuntName)
            {
                stuntInfoText.text = definition.stuntTitle + "\n" + definition.stuntDescription;
            }
        }
    }

    public void SetHoveredStuntCell(ShopStuntInventoryCell cell)
    {
        hoveredCell = cell;
    }

    public void UnHoverStuntCell(ShopStuntInventoryCell cell)
    {
        if (hoveredCell == cell)
        {
            hoveredCell = null;
        }
    }

    public static string GetCellStunt(int cellID)
    {
        return PlayerPrefs.GetString("stunt_cell_" + cellID, ShopStuntInventoryCell.emptyCellStunt);
    }

    public ShopStuntButton GetStuntButton(string stuntName)
    {
        return stuntButtons.Find(button => button.stuntName == stuntName);
    }

    // A release on a cell can come before the dragged button notices it; whichever comes first
    // ends the drag and the other then finds no drag running.
    public void PointerUpFromCellInCellRect()
    {
        if (dragedStuntButton.dragState == StuntDragState.is_dragging_to_cell)
        {
            EndDragStuntButton(dragedStuntButton);
        }
        else if (dragedStuntButton.dragState == StuntDragState.is_dragging_from_cell)
        {
            EndDragStuntButtonFromCell(dragedStuntButton);
        }
    }

    public void UnlockCellSlot(int cellID)
    {
        PlayerPrefs.SetInt("stunt_cell_slot_" + cellID, 1);
        PlayerPrefs.Save();
    }

    private ShopStuntInventoryCell GetCell(string stuntName)
    {
        return stuntCells.Find(cell => cell.currentCellStunt == stuntName);
    }

    /// <summary>
    /// A stunt already in the target cell swaps into the source cell, or goes back to the list
    /// when the dragged stunt came from the list.
    /// </summary>
    private void PutToCell(ShopStuntButton button, ShopStuntInventoryCell cell, ShopStuntInventoryCell sourceCell)
    {
        if (cell != sourceCell)
        {
            ShopStuntButton replaced = cell.currentCellStunt != ShopStuntInventoryCell.emptyCellStunt ? GetStuntButton(cell.currentCellStunt) : null;
            if (sourceCell != null)
            {
                sourceCell.ClearStunt();
            }
            if (replaced != null)
            {
                if (sourceCell != null)
                {
                    SetToCell(replaced, sourceCell);
                    replaced.ReturnToCellPosition();
                }
                else
                {
                    ReturnToList(replaced);
                }
            }
            SetToCell(button, cell);
        }
        button.dragState = StuntDragState.seted_to_cell;
        button.ReturnToCellPosition();
    }

    private void SetToCell(ShopStuntButton button, ShopStuntInventoryCell cell)
    {
        cell.SetCellStunt(button.stuntName);
        button.dragState = StuntDragState.seted_to_cell;
        button.SetButtonState(StuntButtonState.equiped);

        // The cell's offset from the button in world space, brought into the button's anchored space.
        Vector3 offset = cell.rectTransform.position - button.buttonDragRoot.position;
        Vector3 lossyScale = button.buttonDragRoot.lossyScale;
        Vector3 localScale = button.buttonDragRoot.localScale;
        Vector2 position = button.buttonDragRoot.anchoredPosition;
        button.startCellPosition = new Vector2(position.x + offset.x * localScale.x / lossyScale.x,
                                               position.y + offset.y * localScale.y / lossyScale.y);
    }

    private void ReturnToList(ShopStuntButton button)
    {
        button.dragState = StuntDragState.not_dragging;
        button.SetButtonState(StuntButtonState.unlocked);
        button.ReturnToStartPosition();
    }

    private void EndDrag(ShopStuntButton button)
    {
        button.EnableRaycastTargets(true);
        dragedStuntButton = null;
        foreach (ShopStuntInventoryCell cell in stuntCells)
        {
            PlayerPrefs.SetString("stunt_cell_" + cell.cellID, cell.currentCellStunt);
        }
        PlayerPrefs.Save();
    }
}
