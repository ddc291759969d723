/*
 * Serializable snapshot of a transform's local position, rotation and scale; Apply writes the
 * saved values back to any transform.
 */
using System;
using UnityEngine;

[Serializable]
public class TransformState
{
    public Vector3 localPosition;
    public Vector3 localScale;
    public Quaternion localRotation;

    public TransformState(Transform t)
    {
        localPosition = t.localPosition;
        localScale = t.localScale;
        localRotation = t.localRotation;
    }

    public void Apply(Transform t)
    {
        t.localPosition = localPosition;
        t.localRotation = localRotation;
        t.localScale = localScale;
    }
}
