/*
 * Base for rig limbs, each known by its GameObject name and its own transform.
 */
using UnityEngine;

public class StickmanSkeletonLimb : MonoBehaviour
{
    public string GetLimbName()
    {
        return gameObject.name;
    }

    public Transform GetLimbTransform()
    {
        return transform;
    }
}
