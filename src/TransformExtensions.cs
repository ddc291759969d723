/*
 * Walks up from the transform itself or from its parent and returns the first component of type T
 * found, or default(T) when no ancestor has one.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static T GetComponentInParentRecursively<T>(this Transform transform, bool includeSelf)
    {
        Transform current = includeSelf ? transform : transform.parent;
        while (current != null)
        {
            T component = current.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
            current = current.parent;
        }
        return default(T);
    }
}
