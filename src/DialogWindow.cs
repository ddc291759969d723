/*
 * Drives one dialog with one or two buttons, reached through a static instance set in Awake.
 * Showing fades the canvas in, sets the message and enables the matching button group. Each
 * button's click handler is rebuilt so it runs the caller's action and then fades the dialog out.
 * Fading is handed to a UIFader singleton with the canvas root and the renderers excluded from the
 * fade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogWindow : MonoBehaviour
{
    public static DialogWindow instance;
    public DialogButtonGroup singleButtonGroup;
    public DialogButtonGroup doubleButtonGroup;
    public GameObject canvasRoot;
    public GameObject rectRoot;
    public Text dialogText;
    public Color defaultYesColor;
    public Color defaultNoColor;
    public Color defaultNeutralColor;

    [Serializable]
    public class DialogButtonGroup
    {
        public GameObject groupRoot;
        public List<DialogButton> buttons;
    }

    #region Default notification button settings

    [Header("DefaultNotification")]
    public DialogButtonSettings defaultNotificationButtonSettings;

    #endregion

    #region Fade settings

    [Header("FadeSettings")]
    public CanvasRenderer[] fadeExceptions;

    #endregion

    private void Awake()
    {
        instance = this;
    }

    public void FadeAlpha(bool inOrOut)
    {
        // Fading in goes from alpha 0 to 1 and activates the root; fading out goes from 1 to 0
        // with activateRoot false.
        SinglentonMonoBehaviour<UIFader>.instance.Fade(new FadeSettings { fadeGroupRoot = canvasRoot, startAlpha = inOrOut ? 0f : 1f, endAlpha = inOrOut ? 1f : 0f, fadeTime = inOrOut ? 0.3f : 0.3f, fadeExceptions = fadeExceptions, activateRoot = inOrOut });
    }

    public void ShowDefaultNotification(string text, string buttonText, Action _action)
    {
        FadeAlpha(true);
        dialogText.text = text;
        doubleButtonGroup.groupRoot.SetActive(false);
        singleButtonGroup.groupRoot.SetActive(true);

        // Uses the first button of the single group with the neutral color.
        ExecuteButtonSettings(singleButtonGroup.buttons[0], new DialogButtonSettings { buttonColor = defaultNeutralColor, buttonText = buttonText, action = _action });
    }

    public void ShowWindow(string text, params DialogButtonSettings[] buttonSettings)
    {
        FadeAlpha(true);

        dialogText.text = text;

        // With zero or more than two settings, the text still fades in, but neither group is
        // toggled or configured.
        if (buttonSettings.Length == 1)
        {
            doubleButtonGroup.groupRoot.SetActive(false);
            singleButtonGroup.groupRoot.SetActive(true);

            ExecuteButtonSettings(singleButtonGroup.buttons[0], buttonSettings[0]);
        }
        else if (buttonSettings.Length == 2)
        {
            singleButtonGroup.groupRoot.SetActive(false);
            doubleButtonGroup.groupRoot.SetActive(true);

            ExecuteButtonSettings(doubleButtonGroup.buttons[0], buttonSettings[0]);
            ExecuteButtonSettings(doubleButtonGroup.buttons[1], buttonSettings[1]);
        }
    }

    private void ExecuteButtonSettings(DialogButton button, DialogButtonSettings buttonSettings)
    {
        // Buttons are reused across dialogs, so listeners are cleared first; otherwise actions
        // from earlier dialogs would also fire.
        button.buttonComponent.onClick.RemoveAllListeners();

        // The action may be null; the window hides after it in every case.
        button.buttonComponent.onClick.AddListener(() => { if (buttonSettings.action != null) buttonSettings.action(); HideWindow(); });
        button.buttonText.text = buttonSettings.buttonText;
        button.buttonImage.color = buttonSettings.buttonColor;
    }

    private void HideWindow()
    {
        FadeAlpha(false);
    }
}

/// <summary>
/// Pairs a message with a list of button settings; the constructor stores the given list reference,
/// not a copy.
/// </summary>
public struct DialogSettings
{
    public string dialogText;
    public List<DialogButtonSettings> buttonsSettings;

    public DialogSettings(string text, List<DialogButtonSettings> _buttonsSettings)
    {
        dialogText = text;
        buttonsSettings = _buttonsSettings;
    }
}
