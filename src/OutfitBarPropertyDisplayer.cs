/*
 * Stores a property value and shows it as a whole percentage, for example 0.25 as "25%"; the text
 * is optional.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutfitBarPropertyDisplayer : MonoBehaviour
{
    public float value;
    public Text valueText;

    public void SetPropertyValue(float value)
    {
        this.value = value;
        if (valueText != null)
        {
            valueText.text = Mathf.RoundToInt(value * 100.0f) + "%";
        }
    }
}
