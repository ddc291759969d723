/*
 * DialogButton holds a button's UI parts, and DialogButtonSettings holds the text, color and
 * action for a button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class DialogButton
{
    public Button buttonComponent;
    public Text buttonText;
    public Image buttonImage;
}

[Serializable]
public class DialogButtonSettings
{
    public string buttonText;
    public Color buttonColor;
    public Action action;
}
