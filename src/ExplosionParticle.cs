/*
 * Destroys its own GameObject after lifetime seconds of scaled game time, two by default.
 */
using UnityEngine;

public class ExplosionParticle : MonoBehaviour
{
    public float lifetime = 2f;

    float age;

    void Update()
    {
        age += Time.deltaTime;
        if (age >= lifetime)
        {
            Destroy(gameObject);
        }
    }
}
