/*
 * Tracks the boss's health and mirrors it on a health bar, driving two transitions. At half health
 * it tells EnemyAIMeleeBoss to enter its enraged state. At zero it plays the death animation,
 * stops the boss AI and sound, hides the bar, schedules destruction and opens the outro.
 */
using UnityEngine;

public class EnemyBossHealth : MonoBehaviour
{
    public EnemyData enemyData;
    public int currentHealth;
    public Animator animator;
    public EnemyHealthBar HealthBar;
    public bool isDead = false;
    private Rigidbody2D rb;

    private EnemyAIMeleeBoss bossAI;
    private AudioSource audioSource;

    private void Start()
    {
        currentHealth = enemyData.maxHealth;
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        bossAI = GetComponent<EnemyAIMeleeBoss>();
        audioSource = GetComponent<AudioSource>();
        HealthBar.SetHealth(currentHealth, enemyData.maxHealth);
    }

    public void TakeDamage(int damage)
    {
        if (isDead)
        {
            return;
        }
        
        currentHealth -= damage;
        HealthBar.SetHealth(currentHealth, enemyData.maxHealth);
        GetComponent<FlashEffect>()?.Flash();
        
        Debug.Log($"{gameObject.name} took {damage} damage. Current HP = {currentHealth}");

        // Integer division halves maxHealth downward, so 15 gives 7; the state check stops
        // EnterEnragedState from being called again on later hits, and a killing blow can still
        // enrage just before Die runs.
        if (currentHealth <= enemyData.maxHealth / 2 && bossAI.currentState != EnemyAIMeleeBoss.BossState.Enraged)
        {
            bossAI.EnterEnragedState();
        }
        
        if (currentHealth <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        isDead = true;
        animator.SetTrigger("Die");
        
        if (audioSource != null)
        {
            audioSource.Stop();
        }
        
        AudioManager.instance.Play("Boss3");
        
        rb.linearVelocity = new Vector2(0f, rb.linearVelocity.y);
        rb.gravityScale = 2f;

        if (bossAI != null) bossAI.enabled = false;

        HealthBar.gameObject.SetActive(false);

        // Destruction is delayed 3 seconds, giving the death animation time to play.
        Destroy(gameObject, 3f);
        
        PlayerInterface.Instance.OpenOutro();
    }
}
