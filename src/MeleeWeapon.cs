/*
 * Handles hits from a melee hitbox and deals damage from the equipped weapon inherited from
 * PlayerCombat. The three tags are checked independently. An enemy takes damage, shows an impact
 * effect removed after 0.3 s, and is knocked back only if it survives. A boss takes damage and
 * shows the effect but gets no knockback, and destructibles take damage on every hit.
 */
using UnityEngine;

public class MeleeWeapon : PlayerCombat
{
    public GameObject impact;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            EnemyHealth enemy = collision.GetComponent<EnemyHealth>();

            // Dead enemies are skipped, so a corpse still inside the trigger takes no damage and
            // shows no effect.
            if (!enemy.isDead)
            {
                enemy.TakeDamage(currentWeapon.damage);

                Destroy(Instantiate(impact, transform.position, Quaternion.identity), 0.3f);

                // Checked again after the hit so a killing blow causes no knockback. Only the
                // first AI component found is used, in the order melee, fly, ranged, and an enemy
                // with none of them only takes damage.
                if (!enemy.isDead)
                {
                    if (collision.GetComponent<EnemyAIMelee>() != null)
                    {
                        // Passes the root of this object's hierarchy as the knockback source
                        // rather than the hitbox itself.
                        collision.GetComponent<EnemyAIMelee>().KnockBack(transform.root, currentWeapon.knockbackForce);
                    }
                    else if (collision.GetComponent<EnemyAIFly>() != null)
                    {
                        collision.GetComponent<EnemyAIFly>().KnockBack(transform.root, currentWeapon.knockbackForce);
                    }
                    else if (collision.GetComponent<EnemyAIRanged>() != null)
                    {
                        collision.GetComponent<EnemyAIRanged>().KnockBack(transform.root, currentWeapon.knockbackForce);
                    }
                }
            }
        }

        if (collision.CompareTag("Boss"))
        {
            EnemyBossHealth boss = collision.GetComponent<EnemyBossHealth>();

            if (!boss.isDead)
            {
                boss.TakeDamage(currentWeapon.damage);

                Destroy(Instantiate(impact, transform.position, Quaternion.identity), 0.3f);
            }
        }


        // Destructibles have no dead check here, unlike enemies and bosses, so every overlap
        // reaches their TakeDamage.
        if (collision.CompareTag("Destructibles"))
        {
            collision.GetComponent<Destructibles>().TakeDamage(currentWeapon.damage);

            Destroy(Instantiate(impact, transform.position, Quaternion.identity), 0.3f);
        }
    }
}
