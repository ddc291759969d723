/*
 * Shows one named property as text with an icon; the manager matches it by propertyName.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutfitTextPropertyDisplayer : OutfitPropertyDisplayer
{
    public string propertyName;
    public Text propertyValueText;
    public Image propertyIcon;

    public override string PropertyName()
    {
        return propertyName;
    }

    public override void ShowProperty(bool show)
    {
        propertyValueText.enabled = show;
        propertyIcon.enabled = show;
    }

    public override void SetPropertyValue(float value)
    {
       // Shows two decimals, so 1.5 appears as 1.50.
       propertyValueText.text = value.ToString("F2");
    }
}
