/*
 * Shows, hides, places and aims an arrow object; aiming turns the arrow's +X axis onto the given
 * direction, so straight up gives a 90-degree turn about Z.
 */
using UnityEngine;

public class RunJumpDirectionArrow : MonoBehaviour
{
    public Transform arrowObject;

    public void ActivateArrow(bool activate)
    {
        if (activate)
        {
            arrowObject.gameObject.SetActive(true);
        }
        else
        {
            arrowObject.gameObject.SetActive(false);
        }
    }

    public void SetArrowPosition(Vector3 position)
    {
        arrowObject.position = position;
    }

    public void SetArrowDirection(Vector3 direction)
    {
        arrowObject.rotation = Quaternion.FromToRotation(new Vector3(1, 0, 0).normalized, direction);
    }
}
