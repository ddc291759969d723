using System;
using UnityEngine;

// A struct, so StickmanWeaponIK.currentIKTarget always exists without the scene filling it.
[Serializable]
public struct WeaponIKTarget
{
    public Transform target;
    public Vector3 rotationOffset;
}
