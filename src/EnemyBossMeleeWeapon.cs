/*
 * When the boss's weapon trigger touches an object tagged Player that has both PlayerHealth and
 * PlayerController, it damages and knocks back the player, then spawns a short-lived impact
 * effect.
 */
using UnityEngine;

public class EnemyBossMeleeWeapon : MonoBehaviour
{
    public EnemyData enemyData;
    public GameObject impact;
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player")) return;
        
        PlayerHealth playerHealth = collision.GetComponent<PlayerHealth>();
        PlayerController playerController = collision.GetComponent<PlayerController>();
        
        if (playerHealth != null && playerController != null)
        {
            playerHealth.TakeDamage(enemyData.attackDamage);
        
            // The direction from weapon to player gets an upward bias of 0.3 before renormalizing,
            // so the knockback lifts the player slightly as well as pushing them away.
            Vector2 dir = (collision.transform.position - transform.position).normalized;
            dir += Vector2.up * 0.3f; 
            dir.Normalize();

            playerController.KnockBack(dir * enemyData.knockbackForce);
            
            if (impact != null)
            {
                GameObject instance = Instantiate(impact, transform.position, Quaternion.identity);
                Destroy(instance, 0.3f);
            }
        }
    }
}
