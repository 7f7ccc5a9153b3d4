/*
 * Ground enemy AI built on EnemyHealth that steers only by x velocity while walking. Each frame it
 * goes home if the player is more than maxHeightDifference above or below. Otherwise it backs away
 * while its attacks are on cooldown, chases inside agroRange and attacks inside attackRange.
 * Attacks come in bursts: after maxAttacksBeforeCooldown swings, canAttack goes false until
 * attackCooldown ends, and the limit is re-rolled. Footstep audio plays only while it walks.
 */
using System.Collections;
using UnityEngine;

public class EnemyAIMelee : EnemyHealth
{
    public Transform player;
    public bool canAttack = true;
    private int maxAttacksBeforeCooldown = 1;

    public float maxHeightDifference = 2f;

    private Rigidbody2D _rb;
    private bool isAttacking = false;
    private int attackCounter = 0;
    private bool isKnockedBack = false;
    private Vector2 startingPoint;
    private AudioSource _audio;

    void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();

        player = GameObject.FindGameObjectWithTag("Player")?.transform;
        if (player == null)
        {
            Debug.LogWarning("Player não encontrado!");
        }

        _audio = GetComponent<AudioSource>();
        // Stopped in Awake so footsteps start only through PlayFootsteps.
        _audio.Stop();

        startingPoint = transform.position;
    }

    void Update()
    {
        if (player == null)
        {
            FindPlayer();
            return;
        }

        // The player's death stops the AI and its footsteps.
        if (PlayerController.isDead)
        {
            StopChasingPlayer();
            StopFootsteps();
            return;
        }

        // During an attack or knockback the coroutines own the state, so the movement choice is
        // skipped.
        if (isAttacking || isKnockedBack)
            return;

        animator.SetFloat("Speed", Mathf.Abs(_rb.linearVelocity.x));

        float distanceToPlayer = Vector2.Distance(transform.position, player.position);

        // Example: with maxHeightDifference 2, a player standing 2.5 units higher sends the enemy
        // home even when it is within attack range.
        if (Mathf.Abs(transform.position.y - player.position.y) > maxHeightDifference)
        {
            ReturnStartPoint();
            return;
        }

        // The cooldown test comes first, so right after a burst the enemy retreats at runSpeed
        // instead of chasing.
        if (distanceToPlayer < enemyData.agroRange && !canAttack)
        {
            Flee();
            return;
        }
        else if (distanceToPlayer < enemyData.agroRange && distanceToPlayer > enemyData.attackRange)
        {
            ChasePlayer();
        }
        else if (distanceToPlayer < enemyData.attackRange && !isAttacking && canAttack)
        {
            Attack();
        }
        else
        {
            ReturnStartPoint();
        }
    }

    void PlayFootsteps()
    {
        if (!_audio.isPlaying)
        {
            _audio.Play();
        }
    }

    void StopFootsteps()
    {
        if (_audio.isPlaying)
        {
            _audio.Pause();
        }
    }

    void ChasePlayer()
    {
        PlayFootsteps();

        if (transform.position.x < player.position.x)
        {
            _rb.linearVelocity = new Vector2(enemyData.moveSpeed, _rb.linearVelocity.y);
            transform.localScale = new Vector2(1, 1);
        }
        else
        {
            _rb.linearVelocity = new Vector2(-enemyData.moveSpeed, _rb.linearVelocity.y);
            transform.localScale = new Vector2(-1, 1);
        }
    }

    void Flee()
    {
        PlayFootsteps();

        // Fleeing faces the sprite away from the player, the opposite of ChasePlayer.
        if (transform.position.x < player.position.x)
        {
            _rb.linearVelocity = new Vector2(-enemyData.runSpeed, _rb.linearVelocity.y);
            transform.localScale = new Vector2(-1, 1);
        }
        else
        {
            _rb.linearVelocity = new Vector2(enemyData.runSpeed, _rb.linearVelocity.y);
            transform.localScale = new Vector2(1, 1);
        }
    }

    void ReturnStartPoint()
    {
        Vector2 directionToStart = (startingPoint - (Vector2)transform.position).normalized;

        // Within 0.1 units of home on x it stops and silences footsteps; only x is driven.
        if (Mathf.Abs(transform.position.x - startingPoint.x) < 0.1f)
        {
            StopChasingPlayer();
            StopFootsteps();
            return;
        }

        PlayFootsteps();

        _rb.linearVelocity = new Vector2(directionToStart.x * enemyData.moveSpeed, _rb.linearVelocity.y);

        // The threshold avoids flips when the direction home has only a tiny x component, such as
        // a target mostly above or below.
        if (Mathf.Abs(directionToStart.x) > 0.1f)
        {
            transform.localScale = new Vector2(directionToStart.x > 0 ? 1 : -1, 1);
        }
    }

    void StopChasingPlayer()
    {
        _rb.linearVelocity = new Vector2(0f, 0f);
    }

    void Attack()
    {
        isAttacking = true;
        StopChasingPlayer();
        StopFootsteps();

        animator.SetTrigger("Attack");

        attackCounter++;

        // The starting limit is 1, so the first attack starts the cooldown at once. Later bursts
        // last 1 to 3 swings, because the integer Random.Range excludes its upper bound 4.
        if (attackCounter >= maxAttacksBeforeCooldown)
        {
            canAttack = false;
            StartCoroutine(ResetAttack());
        }

        // This runs for every swing, apart from the cooldown, so isAttacking clears after
        // attackDuration even in the middle of a burst.
        StartCoroutine(FinishSingleAttack());

    }

    IEnumerator FinishSingleAttack()
    {
        yield return new WaitForSeconds(enemyData.attackDuration);
        isAttacking = false;
    }

    IEnumerator ResetAttack()
    {
        yield return new WaitForSeconds(enemyData.attackCooldown);
        // The counter and the new limit are set before canAttack returns, so the next burst counts
        // from zero.
        attackCounter = 0;
        maxAttacksBeforeCooldown = Random.Range(1, 4);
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
        // Hits that land during the 0.2 second knockback window are ignored, so knockbacks do not
        // stack.
        if (isDead || isKnockedBack) return;

        isKnockedBack = true;
        StopFootsteps();

        Vector2 knockbackDirection = ((Vector2)transform.position - (Vector2)attackerTransform.position).normalized;
        knockbackDirection += Vector2.up * 0.2f;
        knockbackDirection.Normalize();

        _rb.linearVelocity = Vector2.zero;

        _rb.AddForce(knockbackDirection * knockbackForce, ForceMode2D.Impulse);

        StartCoroutine(ResetKnockback(0.2f));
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
