/*
 * A breakable object with hit points. TakeDamage subtracts damage and calls Die at zero or below.
 * Die plays the break animation and sound, disables the collider and 2D shadow, drops one coin and
 * destroys the object 0.683 seconds later.
 */
using UnityEngine;

public class Destructibles : MonoBehaviour
{
    public Animator animator;
    public GameObject coinPrefab;
    public float coinDropForce = 1f;

    public int currentHealth;
    public int maxHealth;

    void Start()
    {
        currentHealth = maxHealth;
        // This replaces any inspector-assigned animator with the Animator on this same object.
        animator = GetComponent<Animator>();
    }

    public virtual void TakeDamage(int dmg)
    {
        currentHealth -= dmg;
        Debug.Log(string.Format("{0} took {1} points of damage. Currrent HP = {2}", gameObject.name, dmg, currentHealth));

        // With maxHealth 30 and 20 damage per hit, HP goes 30, 10, -10, so the second hit breaks
        // the object.
        if (currentHealth <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        animator.SetTrigger("Die");
        AudioManager.instance.Play("Destructible");

        Collider2D col = GetComponent<Collider2D>();
        if (col != null)
        {
            // A disabled collider no longer produces trigger hits during the break animation.
            col.enabled = false;
        }

        UnityEngine.Rendering.Universal.ShadowCaster2D shadow = GetComponent<UnityEngine.Rendering.Universal.ShadowCaster2D>();
        if (shadow != null)
        {
            shadow.enabled = false;
        }

        DropCoins();

        Destroy(gameObject, 0.683f);
    }

    public void DropCoins()
    {
        GameObject coin = Instantiate(coinPrefab, transform.position, Quaternion.identity);

        Rigidbody2D rb = coin.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            // The impulse points mostly upward with a small random sideways spread, and
            // coinDropForce scales it.
            float randomXForce = Random.Range(-0.5f, 0.5f);
            float randomYForce = Random.Range(1f, 2f);

            Vector2 force = new Vector2(randomXForce, randomYForce);

            rb.AddForce(force * coinDropForce, ForceMode2D.Impulse);
        }
    }
}
