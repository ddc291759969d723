/*
 * Defines the outfit data model. A type holds its items plus the full ids of its equipped and
 * selected items, items carry named properties read through OutfitProperty, and displayers show a
 * property value matched by name.
 */
using UnityEngine;

[System.Serializable]
public abstract class OutfitPropertyDisplayer : MonoBehaviour
{
    public abstract string PropertyName();

    public abstract void ShowProperty(bool show);

    public abstract void SetPropertyValue(float value);
}

[System.Serializable]
public class OutfitItemTypeData
{
    public string typeName;
    public int typeID;
    /// <summary>
    /// Both fields hold full encoded ids (type*100+slot), so 0 refers only to the first item of the
    /// first type.
    /// </summary>
    public int equipedItemID = 0;
    public int selectedItemID = 0;
    public OutfitItemData[] itemsData;
}

[System.Serializable]
public class OutfitSerializableFloatProperty : OutfitProperty<float>
{
    [SerializeField]
    protected string name;
    [SerializeField]
    protected float value;

    public OutfitSerializableFloatProperty(string _name, float _value)
    {
        name = _name;
        value = _value;
    }

    public override float GetValue()
    {
        return value;
    }

    public override string GetPropertyName()
    {
        return name;
    }
}

public abstract class OutfitProperty<T>
{
    public abstract T GetValue();
    public abstract string GetPropertyName();
}
