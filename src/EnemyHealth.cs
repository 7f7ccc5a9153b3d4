/*
 * Health component for regular enemies. TakeDamage lowers health, updates the bar and flashes the
 * sprite. When health reaches zero, Die moves the enemy to the DeathEnemys layer, stops its sound
 * and sideways motion, and disables whichever AI and shadow components are attached. It then hides
 * the bar, drops a coin and destroys the object after 3 seconds. EnemyAIRanged inherits from this
 * class and reads its enemyData and animator.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class EnemyHealth : MonoBehaviour
{
    public EnemyData enemyData;
    public int currentHealth;
    public Animator animator;
    public EnemyHealthBar HealthBar;
    public bool isDead = false;
    private Rigidbody2D rb;
    public GameObject coinPrefab;
    public float coinDropForce = 1f;
    
    private void Start()
    {
        currentHealth = enemyData.maxHealth;
        animator = GetComponent<Animator>();
        HealthBar.SetHealth(currentHealth, enemyData.maxHealth);
        rb = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Damage to a dead enemy is ignored, so Die runs only once; health can go negative, so an
    /// enemy with 2 HP that takes 5 ends at -3.
    /// </summary>
    public virtual void TakeDamage(int dmg)
    {
        if (isDead)
        {
            return;
        }
        
        currentHealth -= dmg;
        HealthBar.SetHealth(currentHealth, enemyData.maxHealth);
        GetComponent<FlashEffect>()?.Flash();
        Debug.Log($"{gameObject.name} took {dmg} points of damage. Currrent HP = {currentHealth}");

        if (currentHealth <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        animator.SetTrigger("Die");
        isDead = true;
        gameObject.layer = LayerMask.NameToLayer("DeathEnemys");
        GetComponent<AudioSource>().Stop();
        // Horizontal velocity is cleared but vertical velocity is kept, and gravity is raised to 2
        // so the body drops to the ground.
        rb.linearVelocity = new Vector2(0f, rb.linearVelocity.y);
        rb.gravityScale = 2f;
        
        EnemyAIMelee AIMelee = GetComponent<EnemyAIMelee>();
        if (AIMelee != null) AIMelee.enabled = false;
        EnemyAIRanged AIRanged = GetComponent<EnemyAIRanged>();
        if (AIRanged != null) AIRanged.enabled = false;
        EnemyAIFly AIFly = GetComponent<EnemyAIFly>();
        if (AIFly != null) AIFly.enabled = false;
        
        ShadowCaster2D Shadow = GetComponent<ShadowCaster2D>();
        if (Shadow != null) Shadow.enabled = false;

        HealthBar.gameObject.SetActive(false);
        
        DropCoins();
        
        Destroy(gameObject, 3f);
    }
    
    /// <summary>
    /// Spawns one coin at the enemy's position. If the coin has a Rigidbody2D, it gets an impulse
    /// with x between -0.5 and 0.5 and y between 1 and 2, scaled by coinDropForce, so it pops
    /// mostly upward with some sideways scatter.
    /// </summary>
    public void DropCoins()
    {
        GameObject coin = Instantiate(coinPrefab, transform.position, Quaternion.identity);
        Rigidbody2D rb = coin.GetComponent<Rigidbody2D>();

        if (rb != null)
        {
            float randomX = Random.Range(-0.5f, 0.5f);
            float randomY = Random.Range(1f, 2f);
            Vector2 dir = new Vector2(randomX, randomY);
            
            rb.AddForce(dir * coinDropForce, ForceMode2D.Impulse);
        }
    }
}
