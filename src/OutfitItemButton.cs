/*
 * Each item button shows one outfit item's lock icon, equipped mark, background color and price.
 * It forwards clicks, with its item id, to the manager, whose HandleItemClick handles the
 * selection and equipping.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutfitItemButton : MonoBehaviour
{
    public OutfitCanvasManager manager;
    public int itemID;
    public Image backgroundImage;
    public Image itemImage;
    public Image notificationImage;
    public Image lockImage;
    public Image equipedImage;
    public Text itemPriceText;

    public OutfitItemButtonState buttonState;
    public OutfitItemButtonStateColor statesColor;

    [Header("Sorting")]
    public int currentEditorSortPosition;
    public OutfitButtonsSorter buttonsSorter;
    public GameObject sortingGroupRoot;

    /// <summary>
    /// Stores the state and then applies the look. Each state sets both the lock and the equipped
    /// image, so changing states leaves no stale icon.
    /// </summary>
    public void SetButtonState(OutfitItemButtonState state)
    {
        buttonState = state;

        switch (state)
        {
            case OutfitItemButtonState.locked:
                SetLocked();
                break;
            case OutfitItemButtonState.unlocked:
                SetUnlocked();
                break;
            case OutfitItemButtonState.equiped:
                SetEquiped();
                break;
        }
    }

    /// <summary>
    /// Passes itemID and this button to the manager, so itemID must follow the manager's
    /// type*100+slot scheme.
    /// </summary>
    public void HandleClick()
    {
        manager.HandleItemClick(itemID, this);
    }

    public void SetNotification(bool activate)
    {
        notificationImage.gameObject.SetActive(activate);
    }

    public void SetEquiped()
    {
        lockImage.gameObject.SetActive(false);
        equipedImage.gameObject.SetActive(true);
        backgroundImage.color = statesColor.backgroundEquipedColor;
    }

    public void SetUnlocked()
    {
        lockImage.gameObject.SetActive(false);
        equipedImage.gameObject.SetActive(false);
        backgroundImage.color = statesColor.backgroundUnlockedColor;
    }

    public void SetLocked()
    {
        lockImage.gameObject.SetActive(true);
        equipedImage.gameObject.SetActive(false);
        backgroundImage.color = statesColor.backgroundLockedColor;
    }

    public void SetPrice(string value)
    {
        itemPriceText.text = value;
    }

    /// <summary>
    /// The manager sets these states from each item's purchase state in UpdateGraphics.
    /// </summary>
    public enum OutfitItemButtonState : int
    {
        locked = 0,
        unlocked = 1,
        equiped = 2
    }

    /// <summary>
    /// Only the background colors are read by the state setters.
    /// </summary>
    [System.Serializable]
    public struct OutfitItemButtonStateColor
    {
        public Color iconLockedColor;
        public Color backgroundLockedColor;

        public Color iconUnlockedColor;
        public Color backgroundUnlockedColor;

        public Color iconEquipedColor;
        public Color backgroundEquipedColor;
    }
}
