/*
 * Drives a ranged enemy that keeps its distance from the player. Each frame, Update checks the
 * player reference, death, the attack and knockback locks, the height gap and the distance, then
 * stands still, flees, or starts an attack coroutine. Fleeing and stopping share the isFleeing and
 * fleeDirection state and the running sound. AttackRoutine and ResetKnockback set and clear the
 * isAttacking, isCooldown and isKnockedBack flags over time, and Update returns early while those
 * flags are set. Health, the animator and enemyData come from the EnemyHealth base class.
 */
using UnityEngine;
using System.Collections;

public class EnemyAIRanged : EnemyHealth
{
    public Transform player;
    public float maxHeightDifference = 2f;
    public Transform firePoint;

    private Rigidbody2D _rb;
    private bool isAttacking = false;
    private bool isCooldown = false;
    private bool isKnockedBack = false;

    private bool isFleeing = false;
    private int fleeDirection = 0; // -1 foge para esquerda, 1 foge para direita
    private AudioSource _audio;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();

        // Null-conditional access keeps Awake from throwing when nothing is tagged Player; Update
        // then retries the lookup every frame through FindPlayer.
        player = GameObject.FindGameObjectWithTag("Player")?.transform;
        if (player == null)
        {
            Debug.LogWarning("Player não encontrado!");
        }
        
        _audio = GetComponent<AudioSource>();
        // The source is stopped at startup because FleeFromPlayer is where Play is called, so the
        // sound is tied to fleeing.
        _audio.Stop();
    }

    private void Update()
    {
        if (player == null)
        {
            FindPlayer();
            return;
        }
        
        // The player's death stops the AI and its running sound.
        if (PlayerController.isDead)
        {
            StopMovement();
            return;
        }

        // While an attack plays or a knockback impulse settles, Update leaves velocity alone so
        // the coroutine timing and the impulse are not overwritten.
        if (isAttacking || isKnockedBack)
        {
            return;
        }
        
        animator.SetFloat("Speed", Mathf.Abs(_rb.linearVelocity.x));

        float distanceToPlayer = Vector2.Distance(transform.position, player.position);
        
        // A vertical gap above maxHeightDifference, such as 3 units against the default 2, makes
        // the enemy ignore the player, neither fleeing nor attacking.
        if (Mathf.Abs(transform.position.y - player.position.y) > maxHeightDifference)
        {
            StopMovement();
            return;
        }
        
        // Fora do agro
        if (distanceToPlayer > enemyData.agroRange)
        {
            StopMovement();
            return;
        }

        // Perto demais → foge do player
        if (distanceToPlayer < enemyData.attackRange)
        {
            FleeFromPlayer();
            return;
        }

        // Tempo de ataque
        StopFlee();
        // isCooldown gates re-entry: with attackDuration 1 and attackCooldown 2, a new
        // AttackRoutine starts at most every 3 seconds, since isAttacking blocks Update for the
        // first second and isCooldown blocks it for the next two.
        if (distanceToPlayer <= enemyData.agroRange && !isCooldown)
        {
            StartCoroutine(AttackRoutine());
        }
    }

    private void FleeFromPlayer()
    {
        // Direction and facing are fixed once, when a flee starts; later frames only reapply
        // velocity, so the enemy keeps running the same way until a barrier collision flips it.
        if (!isFleeing)
        {
            isFleeing = true;
            _audio.Play();
            // With the enemy at x=5 and the player at x=3, the sign is +1, so the enemy runs
            // right, away from the player; Mathf.Sign returns 1 for zero, so equal x flees right.
            fleeDirection = (int)Mathf.Sign(transform.position.x - player.position.x);
            // Vira para o lado da fuga
            transform.localScale = new Vector2(fleeDirection, 1);
        }

        _rb.linearVelocity = new Vector2(fleeDirection * enemyData.runSpeed, _rb.linearVelocity.y);
    }

    private void StopFlee()
    {
        if (!isFleeing) return;
        isFleeing = false;
        fleeDirection = 0;
        // Only horizontal velocity is cleared so the body can still fall under gravity.
        _rb.linearVelocity = new Vector2(0, _rb.linearVelocity.y);
        _audio.Stop();
    }

    private void StopMovement()
    {
        StopFlee();
        // Unlike StopFlee alone, this also zeroes vertical velocity.
        _rb.linearVelocity = Vector2.zero;
    }

    private IEnumerator AttackRoutine()
    {
        // The flag is set before any wait so Update skips all movement logic for the whole attack
        // duration.
        isAttacking = true;
        StopMovement();
        FacePlayer();

        animator.SetTrigger("Attack");

        yield return new WaitForSeconds(enemyData.attackDuration); 
        isAttacking = false;
        isCooldown = true;

        yield return new WaitForSeconds(enemyData.attackCooldown);
        isCooldown = false;
    }

    private void FacePlayer()
    {
        float directionToPlayer = Mathf.Sign(player.position.x - transform.position.x);
        transform.localScale = new Vector2(directionToPlayer, 1);
    }

    private void FaceAwayFromPlayer()
    {
        float directionFromPlayer = Mathf.Sign(transform.position.x - player.position.x);
        transform.localScale = new Vector2(directionFromPlayer, 1);
    }

    private void ShootProjectile()
    {
        float directionToPlayer = Mathf.Sign(player.position.x - transform.position.x);

        transform.localScale = new Vector2(directionToPlayer, 1);
        if (directionToPlayer < 0)
        {
            // For a player on the left, the fire point turns 180 degrees about Y so the projectile
            // spawns facing left; the reverse turn afterwards restores the fire point for the next
            // shot.
            firePoint.Rotate(0, 180, 0);
        }
        Instantiate(enemyData.projectilePrefab, firePoint.position, firePoint.rotation);
        if (directionToPlayer < 0)
        {
            firePoint.Rotate(0, -180, 0);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Barrier bounces only apply while fleeing; other collisions leave the enemy's state
        // untouched.
        if (!isFleeing) return;

        if (collision.gameObject.layer == LayerMask.NameToLayer("Enemybarrer"))
        {
            // Se bateu na parede, inverte a direção de fuga e olha para o novo lado de fuga
            fleeDirection *= -1;
            transform.localScale = new Vector2(fleeDirection, 1);

            // Mantém corrida livre na direção oposta
            _rb.linearVelocity = new Vector2(fleeDirection * enemyData.runSpeed, _rb.linearVelocity.y);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, enemyData.agroRange);

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, enemyData.attackRange);
    }

    public void KnockBack(Transform attackerTransform, float knockbackForce)
    {
        // Repeat hits during the 0.3 second window, hits on a dead enemy, and a missing attacker
        // are ignored.
        if (isKnockedBack || isDead || attackerTransform == null)
        {
            return;
        }

        isKnockedBack = true;
        _audio?.Stop();

        // Worked example: an attacker directly to the left gives (1,0); adding (0,0.2) gives
        // (1,0.2), which normalizes to about (0.98,0.196), a push away with a slight lift.
        Vector2 knockDir = ((Vector2)transform.position - (Vector2)attackerTransform.position).normalized;
        knockDir += Vector2.up * 0.2f;
        knockDir.Normalize();

        // Velocity is zeroed first so the impulse alone sets the knockback speed.
        _rb.linearVelocity = Vector2.zero;
        _rb.AddForce(knockDir * knockbackForce, ForceMode2D.Impulse);
        Debug.Log("EnemyAIRanged tomou Knockback");

        StartCoroutine(ResetKnockback(0.3f));
    }
    
    private IEnumerator ResetKnockback(float duration)
    {
        yield return new WaitForSeconds(duration);
        isKnockedBack = false;
    }

    private void FindPlayer()
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        
        if (playerObj != null)
        {
            player = playerObj.transform;
        }
    }
}
