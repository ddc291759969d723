/*
 * Fires the linked spring when a collider on a layer in playerMask hits the platform; layer 8, for
 * example, tests bit 256.
 */
using BraneNor.Collectables;
using UnityEngine;

public class RessortPlatform : MonoBehaviour
{
    public Ressort ressortRoot;
    public LayerMask playerMask;

    private void OnCollisionEnter(Collision other)
    {

        if ( ((1 << other.gameObject.layer) & playerMask) != 0 )
        {
            ressortRoot.ActivateSpring();
        }
    }
}
