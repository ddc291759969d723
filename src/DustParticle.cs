/*
 * Destroys its own GameObject once lifetime seconds of scaled game time have passed.
 */
using UnityEngine;

public class DustParticle : MonoBehaviour
{
    public float lifetime = 1f;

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
