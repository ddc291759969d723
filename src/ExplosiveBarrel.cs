/*
 * Blows up when a bullet hits it: pushes and damages everything in range that has a clear line
 * from its centre, sets off nearby barrels in turn, then plays sound and particle effects and
 * removes itself. The detonated flag is set before any neighbour is touched, so a ring of barrels
 * that reach each other explodes once each.
 */
using UnityEngine;

public class ExplosiveBarrel : MonoBehaviour, IDamageable
{
    public float               explosionForce;
    public float               explosionRadius;
    public float               explosionUpwardsModifier;
    public AnimationCurve      explosionForceCurve;
    public LayerMask           explosionMask;
    public LayerMask           explosionBlockMask;
    public float               explosionDamage = 5f;
    public float               explosionChainRadius = 3f;

    bool detonated;

    /// <summary>
    /// Only bullet hits detonate. Collision and other damage are ignored, including another
    /// barrel's explosion damage, so chaining happens only through the explosionChainRadius check
    /// below.
    /// </summary>
    public void GetBulletDamage(BulletDamageArgs args) => Detonate();
    public void GetCollisionDamage(CollisionDamageArgs args) {}
    public void GetOtherDamage(OtherDamageArgs args) {}

    public void Detonate ()
    {
        if (detonated) {
            return;
        }
        detonated = true;

        Collider[] targets = Physics.OverlapSphere(transform.position, explosionRadius, explosionMask);

        for (int i = 0; i < targets.Length; i++) {

            // A hit on explosionBlockMask within explosionRadius, along the line to the target's
            // pivot, shields that target from both force and damage.
            if (!Physics.Raycast(transform.position, (targets[i].transform.position - transform.position).normalized, out RaycastHit hit, explosionRadius, explosionBlockMask)) {

                if (targets[i].GetComponent<Rigidbody>()) {
                    targets[i].GetComponent<Rigidbody>().AddExplosionForce(explosionForce, transform.position, explosionRadius, explosionUpwardsModifier, ForceMode.Impulse);
                }

                if (targets[i].GetComponent<IDamageable>() != null) {
                    float distance = (targets[i].transform.position - transform.position).magnitude;
                    
                    // Damage falls off linearly to zero at the radius: with explosionDamage 5 and
                    // radius 10, a target 4 away takes 5 * (1 - 0.4) = 3.
                    targets[i].GetComponent<IDamageable>().GetOtherDamage(new OtherDamageArgs() {
                        type = typeof(ExplosionDamageArgs),
                        argValue = new ExplosionDamageArgs() {
                            mainDamage = explosionDamage,
                            distance = distance,
                            damage = Mathf.Lerp(0, explosionDamage, 1 - Mathf.Clamp01(distance/explosionRadius))
                        }
                    });
                }
            }

            // Chaining skips the line-of-sight test and reaches only barrels that are in
            // explosionMask and closer than explosionChainRadius.
            if (targets[i].GetComponent<ExplosiveBarrel>() && Vector3.Distance(targets[i].transform.position, transform.position) < explosionChainRadius && !targets[i].GetComponent<ExplosiveBarrel>().detonated) {
                targets[i].GetComponent<ExplosiveBarrel>().Detonate();
            }
        }

        SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce("explosion", new SoundPlaySettings() { 
            volume = Random.Range(0.4f, 0.5f),
            pitch = Random.Range(0.8f, 1.2f)
        });
        SinglentonMonoBehaviour<EffectsManager>.instance.SummonParticle<ExplosionParticle>(transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, explosionRadius);
    }
}
