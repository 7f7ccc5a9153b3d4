using System.Collections;
using UnityEngine;

/// <summary>
/// Boss AI: chases on x inside agro range and attacks inside attack range. Once enraged it chases
/// at runSpeed. Stats and animator come from EnemyBossHealth on the same object.
/// </summary>
public class EnemyAIMeleeBoss : MonoBehaviour
{
    public enum BossState { Normal, Enraged }
    public BossState currentState = BossState.Normal;

    private Transform player;
    private Rigidbody2D _rb;
    private EnemyBossHealth bossHealth;
    private bool isAttacking = false;
    private bool canAttack = true;

    void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();
        bossHealth = GetComponent<EnemyBossHealth>();
        FindPlayer();
    }

    void Update()
    {
        if (player == null)
        {
            FindPlayer();
            return;
        }

        // The player's death stops the AI.
        if (PlayerController.isDead)
        {
            StopMoving();
            return;
        }

        // The attack freezes the AI, leaving velocity as set.
        if (isAttacking)
            return;

        EnemyData enemyData = bossHealth.enemyData;
        float distanceToPlayer = Vector2.Distance(transform.position, player.position);

        if (distanceToPlayer < enemyData.attackRange)
        {
            if (canAttack)
                Attack();
            else
                StopMoving();
        }
        else if (distanceToPlayer < enemyData.agroRange)
        {
            ChasePlayer();
        }
        else
        {
            StopMoving();
        }
    }

    /// <summary>
    /// Called once by EnemyBossHealth at half health.
    /// </summary>
    public void EnterEnragedState()
    {
        currentState = BossState.Enraged;
    }

    void ChasePlayer()
    {
        float speed = currentState == BossState.Enraged ? bossHealth.enemyData.runSpeed : bossHealth.enemyData.moveSpeed;

        if (transform.position.x < player.position.x)
        {
            _rb.linearVelocity = new Vector2(speed, _rb.linearVelocity.y);
            transform.localScale = new Vector2(1, 1);
        }
        else
        {
            _rb.linearVelocity = new Vector2(-speed, _rb.linearVelocity.y);
            transform.localScale = new Vector2(-1, 1);
        }
    }

    void StopMoving()
    {
        _rb.linearVelocity = new Vector2(0f, _rb.linearVelocity.y);
    }

    void Attack()
    {
        isAttacking = true;
        canAttack = false;
        StopMoving();

        // Read here, since EnemyBossHealth assigns its animator in Start.
        bossHealth.animator.SetTrigger("Attack");

        StartCoroutine(AttackRoutine());
    }

    IEnumerator AttackRoutine()
    {
        yield return new WaitForSeconds(bossHealth.enemyData.attackDuration);
        isAttacking = false;

        yield return new WaitForSeconds(bossHealth.enemyData.attackCooldown);
        canAttack = true;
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
