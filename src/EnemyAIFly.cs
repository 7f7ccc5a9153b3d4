/*
 * Flying enemy behaviour built on EnemyHealth, which supplies animator, enemyData and isDead. Each
 * frame it picks an action by distance to the player. Outside agroRange it flies home, between
 * attackRange and agroRange it chases, and below 60 percent of attackRange it backs away.
 * Otherwise it hovers and attacks when off cooldown. Attack and KnockBack set flags that skip this
 * choice until their coroutines clear them.
 */
using System.Collections;
using UnityEngine;

public class EnemyAIFly : EnemyHealth
{
    public Transform player;
    public bool canAttack = true;

    private Rigidbody2D _rb;
    private Vector2 startingPoint;

    private bool isAttacking = false;
    private bool isKnockedBack = false;
    private AudioSource _audio;

    void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();

        // The null-conditional keeps Awake from throwing when no player exists yet. Update then
        // keeps searching until one appears.
        player = GameObject.FindGameObjectWithTag("Player")?.transform;
        if (player == null)
        {
            Debug.LogWarning("Player não encontrado!");
        }

        _audio = GetComponent<AudioSource>();
        // Pausing right away keeps the AudioSource silent until the player comes within agroRange.
        _audio.Pause();

        startingPoint = transform.position;
    }

    void Update()
    {
        if (player == null)
        {
            FindPlayer();
            return;
        }

        // Velocity is zeroed every frame here so the body does not keep gliding with its last
        // velocity.
        if (PlayerController.isDead || PlayerInterface.GameIsPaused)
        {
            _audio.Pause();
            StopMovement();
            return;
        }

        if (isAttacking || isKnockedBack) return;

        float distanceToPlayer = Vector2.Distance(transform.position, player.position);
        float distanceToStart = Vector2.Distance(transform.position, startingPoint);

        // Speed comes from the distance to the spawn point, not from actual velocity, so it reads
        // 0 only when the enemy sits at home.
        animator.SetFloat("Speed", Mathf.Abs(distanceToStart));

        if (distanceToPlayer <= enemyData.agroRange)
        {
            _audio.UnPause();

            if (distanceToPlayer > enemyData.attackRange)
            {
                Chase();
            }
            else if (distanceToPlayer <= enemyData.attackRange)
            {
                // Example: with attackRange 4, the enemy flees below 2.4 and stops and attacks
                // from 2.4 up to 4.
                if (distanceToPlayer < enemyData.attackRange * 0.6f)
                {
                    Flee();
                    return;
                }

                StopMovement();

                if (canAttack)
                {
                    Attack();
                }
            }
        }
        else
        {
            _audio.Pause();
            ReturnStartPoint();
        }
    }

    void Chase()
    {
        Vector2 direction = (player.position - transform.position).normalized;
        // runSpeed drives both chasing and fleeing, and moveSpeed is used only for going home.
        _rb.linearVelocity = direction * enemyData.runSpeed;

        if (direction.x > 0) transform.localScale = new Vector2(1, 1);
        else if (direction.x < 0) transform.localScale = new Vector2(-1, 1);
    }

    void Flee()
    {
        Vector2 direction = (transform.position - player.position).normalized;
        _rb.linearVelocity = direction * enemyData.runSpeed;

        if (direction.x > 0) transform.localScale = new Vector2(1, 1);
        else if (direction.x < 0) transform.localScale = new Vector2(-1, 1);
    }

    void ReturnStartPoint()
    {
        Vector2 direction = (startingPoint - (Vector2)transform.position).normalized;
        _rb.linearVelocity = direction * enemyData.moveSpeed;

        if (direction.x > 0) transform.localScale = new Vector2(1, 1);
        else if (direction.x < 0) transform.localScale = new Vector2(-1, 1);
    }

    void StopMovement()
    {
        _rb.linearVelocity = Vector2.zero;
    }

    void Attack()
    {
        isAttacking = true;
        StopMovement();

        animator.SetTrigger("Attack");

        canAttack = false;
        StartCoroutine(resetAttack());
    }

    IEnumerator resetAttack()
    {
        // isAttacking clears after attackDuration, but canAttack only after a further
        // attackCooldown, so the enemy moves again before it can strike again.
        yield return new WaitForSeconds(enemyData.attackDuration);
        isAttacking = false;

        yield return new WaitForSeconds(enemyData.attackCooldown);
        canAttack = true;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, enemyData.agroRange);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, enemyData.attackRange);
    }

    public void KnockBack(Transform attackerTransform, float knockbackForce)
    {
        if (isKnockedBack || isDead) return;
        
        if(attackerTransform == null) return;

        isKnockedBack = true;

        Vector2 knockbackDirection = ((Vector2)transform.position - (Vector2)attackerTransform.position).normalized;
        // Adding 0.2 upward and renormalizing lifts the push. For an attacker directly to the
        // left, (1, 0.2) normalizes to about (0.98, 0.196).
        knockbackDirection += Vector2.up * 0.2f;
        knockbackDirection.Normalize();

        // Velocity is cleared first so the impulse is not added on top of a chase or flee
        // velocity.
        _rb.linearVelocity = Vector2.zero;

        _rb.AddForce(knockbackDirection * knockbackForce, ForceMode2D.Impulse);

        Debug.Log("EnemyAIFly tomou Knockback");
        // For 0.3 seconds Update returns early and leaves physics to carry the push.
        StartCoroutine(ResetKnockback(0.3f));
    }

    IEnumerator ResetKnockback(float duration)
    {
        yield return new WaitForSeconds(duration);
        isKnockedBack = false;

    }

    void FindPlayer()
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        if (playerObj != null)
        {
            player = playerObj.transform;
        }
    }
}
