/*
 * Drives the in-game HUD: lives, enemies, money and health texts, weapon buttons, the coin group
 * and fades. Start fills lives from GameControllerBase and money from GameData. Each frame, Update
 * turns the hold state of the two rotate buttons into a signed direction. That direction goes to
 * the player's weapon system and, while non-zero, to every run zone. Fades go through UIFader, and
 * an optional callback is scheduled on CoroutineManager for the same duration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InGameCanvasController : MonoBehaviour
{
    public GameInfoBar gameInfoBar;
    public Text lifesText;
    public Text enemiesText;
    public Text moneyText;
    // Health as a fraction of the player's max health; healthText shows it when set.
    public float healthBarValue = 1f;
    public Text healthText;
    public GameObject weaponActivationButton;
    public GameObject weaponGroup;
    public CustomButton rotateLeftButton;
    public CustomButton rotateRightButton;
    public GameObject coinsRandomGroup;
    public CanvasRenderer[] fadeExceptions;

    public void SetEnemiesCount(int current, int start)
    {
        // Shows current over start; for example, 2 enemies left of 5 reads "2/5".
        enemiesText.text = current + "/" + start;
    }

    public void SetLifesCount(int lifes, int maxLifes)
    {
        lifesText.text = lifes + "/" + maxLifes;
    }

    public void LevelReset()
    {
        // A new try starts at full health with the weapon group hidden.
        SetHealthBarValue(1f);
        ShowPlayerWeaponGroup(false);
    }

    public void ShowPlayerWeaponActivation(bool show)
    {
        weaponActivationButton.SetActive(show);
    }

    public void ShowPlayerWeaponGroup(bool show)
    {
        weaponGroup.SetActive(show);
    }

    private void Start()
    {
        SetLifesCount(GameControllerBase.instance.playerLifesCount, GameControllerBase.instance.maxPlayerLifesCount);
        UpdateMoneyText();
    }

    // While held, the rotate buttons aim the player's weapon and turn the jump arrow of a run zone.
    private void Update()
    {
        // Right held alone gives 1, left held alone gives −1, and both or neither give 0, so
        // opposite buttons cancel.
        int direction = (rotateRightButton.customButtonPressureState == CustomButton.CustomButtonPressureState.pressed ? 1 : 0)
            - (rotateLeftButton.customButtonPressureState == CustomButton.CustomButtonPressureState.pressed ? 1 : 0);
        GameControllerBase.instance.stickmanPlayer.playerWeaponSystem.rotationDirection = direction;
        if (direction != 0)
        {
            // Every RunZoneTrigger in the scene is searched for and turned on each frame a button
            // is held.
            foreach (var runZone in FindObjectsOfType<RunZoneTrigger>())
            {
                runZone.GetJumpDirectionRotation(direction);
            }
        }
    }

    // A stunt button plays the stunt saved in its cell of the stunt shop; an empty cell plays nothing.
    public void ActivateStunt(int cellID)
    {
        string stuntName = StuntShopManager.GetCellStunt(cellID);
        if (stuntName != ShopStuntInventoryCell.emptyCellStunt)
        {
            GameControllerBase.instance.stickmanPlayer.ActivateStunt(stuntName);
        }
    }

    public void ResetWeaponRotationButtonStates()
    {
        foreach (var button in new[] { rotateLeftButton, rotateRightButton })
        {
            // Forcing both buttons to released stops Update from reading a stale press on the next
            // frame.
            button.customButtonState = CustomButton.CustomButtonState.none;
            button.customButtonPressureState = CustomButton.CustomButtonPressureState.released;
        }
        // Zeroed at once so the weapon stops turning in this frame rather than the next.
        GameControllerBase.instance.stickmanPlayer.playerWeaponSystem.rotationDirection = 0;
    }

    public void FadeAlpha(bool inOrOut, GameObject target, Action callback)
    {
        // true fades in over standartFadeInTime, and false fades out over standartFadeOutTime.
        float fadeTime = inOrOut ? UIFader.standartFadeInTime : UIFader.standartFadeOutTime;
        SinglentonMonoBehaviour<UIFader>.instance.Fade(new FadeSettings
        {
            fadeGroupRoot = target == null ? gameObject : target,
            startAlpha = inOrOut ? 0f : 1f,
            endAlpha = inOrOut ? 1f : 0f,
            fadeTime = fadeTime,
            fadeExceptions = fadeExceptions,
            activateRoot = inOrOut
        });

        if (callback != null)
        {
            // The callback runs once the fade time has passed.
            SinglentonMonoBehaviour<CoroutineManager>.instance.RunActionNonDeltaTime(callback, fadeTime);
        }
    }

    public void FadeCoinsRandomAlpha(bool inOrOut)
    {
        FadeAlpha(inOrOut, coinsRandomGroup, null);
    }

    public void UpdateMoneyText()
    {
        moneyText.text = SinglentonMonoBehaviour<GameData>.instance.GetFormatedMoneyText();
    }

    public void SetHealthBarValue(float value)
    {
        healthBarValue = value;
        if (healthText)
        {
            // For example, 0.456 becomes RoundToInt(45.6) = 46 and shows "46%". healthBarValue is
            // stored even when there is no text.
            healthText.text = Mathf.RoundToInt(value * 100f) + "%";
        }
    }
}
