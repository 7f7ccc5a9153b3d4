/*
 * A projectile that flies along its own right axis and, on its first trigger contact, damages a
 * tagged target through that target's health component. It then replaces itself with a short-lived
 * impact effect. An arrow that touches nothing removes itself after its lifetime.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public Rigidbody2D _rb;

    public float speed = 20f;
    public int damage = 20;
    public float lifetime = 3f;

    public GameObject impact;

    void Start()
    {
        // Velocity is set once and follows the spawn rotation. An arrow rotated 180 degrees on y
        // has transform.right pointing left, so with speed 20 it travels 20 units per second
        // leftward.
        _rb.linearVelocity = transform.right * speed;
        // The timed destroy ends the arrow after lifetime seconds if it never touches a trigger.
        Destroy(gameObject, lifetime);
    }

    void OnTriggerEnter2D(Collider2D hitInfo)
    {
        // A player on the layer named Invencible is ignored completely: it takes no damage and the
        // arrow keeps flying.
        if (hitInfo.CompareTag("Player") && hitInfo.gameObject.layer == LayerMask.NameToLayer("Invencible")) return;

        // In each tag branch below, damage is dealt only if the matching component exists, but the
        // arrow is destroyed either way.
        if (hitInfo.CompareTag("Player"))
        {
            PlayerHealth health = hitInfo.GetComponent<PlayerHealth>();
            if (health != null)
            {
                health.TakeDamage(damage);
            }

            DestroyArrow();
            return;
        }

        if (hitInfo.CompareTag("Enemy"))
        {
            EnemyHealth health = hitInfo.GetComponent<EnemyHealth>();
            if (health != null)
            {
                health.TakeDamage(damage);
            }

            DestroyArrow();
            return;
        }

        if (hitInfo.CompareTag("Boss"))
        {
            EnemyBossHealth health = hitInfo.GetComponent<EnemyBossHealth>();
            if (health != null)
            {
                health.TakeDamage(damage);
            }

            DestroyArrow();
            return;
        }

        if (hitInfo.CompareTag("Destructibles"))
        {
            Destructibles destructibles = hitInfo.GetComponent<Destructibles>();
            if (destructibles != null)
            {
                destructibles.TakeDamage(damage);
            }

            DestroyArrow();
            return;
        }

        // A trigger with any other tag also consumes the arrow, without dealing damage.
        DestroyArrow();
    }
    
    void DestroyArrow()
    {
        // Destruição da flecha
        GameObject impactInstance = Instantiate(impact, transform.position, Quaternion.identity);
        // The impact effect is removed after 0.3 seconds on its own timer, separate from the arrow
        // destroyed just below.
        Destroy(impactInstance, 0.3f);

        Destroy(gameObject);
    }
}
