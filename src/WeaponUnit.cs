/*
 * A serializable pair of a weapon's name and its prefab Transform.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponUnit
{
    public string weaponName;
    public Transform weaponPrefab;
}
