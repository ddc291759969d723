/*
 * Pairs a jump's 2D direction with its force.
 */
using UnityEngine;

public class JumpEventParams
{
    public Vector2 jumpDirection;
    public float jumpForce;
}
