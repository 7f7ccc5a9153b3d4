/*
 * When the enemy's weapon trigger touches the player, deals its attack damage unless the player is
 * rolling, and spawns an impact effect that is removed after 0.3 seconds.
 */
using UnityEngine;

public class EnemyMeleeWeapon : MonoBehaviour
{
    public EnemyData enemyData;
    public GameObject impact;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            PlayerHealth playerHealth = collision.GetComponent<PlayerHealth>();
            // A rolling player takes no damage and gets no impact effect from this weapon.
            if (playerHealth != null && !PlayerController.isRolling)
            {
                playerHealth.TakeDamage(enemyData.attackDamage);
                Destroy(Instantiate(impact, transform.position, Quaternion.identity), 0.3f);
            }
        }
    }
}
