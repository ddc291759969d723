/*
 * Stores an IK anchor with the local position and rotation to place it at; the rotation starts at
 * identity.
 */
using System;
using UnityEngine;

namespace BraneNor.WeaponIK
{
    [Serializable]
    public class IKAnchorConfiguration
    {
        public IKAnchor anchor;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
    }
}
