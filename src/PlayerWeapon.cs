using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The player's gun in weapon mode: a tap outside the UI fires a shot along transform.right, the
/// direction the arms aim.
/// </summary>
public class PlayerWeapon : MonoBehaviour
{
    public float range = 30f;
    public float damage = 10f;
    // Real seconds, since weapon mode runs in slow motion.
    public float fireInterval = .2f;
    public LayerMask shootMask;

    float lastShotTime = float.NegativeInfinity;

    public bool ShootInput()
    {
        if (!Input.GetMouseButtonDown(0) || EventSystem.current.IsPointerOverGameObject() || Time.unscaledTime < lastShotTime + fireInterval)
        {
            return false;
        }
        lastShotTime = Time.unscaledTime;

        if (Physics.Raycast(transform.position, transform.right, out RaycastHit hit, range, shootMask))
        {
            var damageable = hit.collider.GetComponent<IDamageable>();
            if (damageable != null)
            {
                damageable.GetBulletDamage(new BulletDamageArgs { damage = damage });
            }
        }
        return true;
    }
}
