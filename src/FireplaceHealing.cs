/*
 * Heals the player in steps while they stand inside the fireplace trigger. The trigger callbacks
 * record or clear the PlayerHealth and start or stop the fireplace sound. Update adds healAmount
 * every healInterval seconds until IsFullHealth reports true.
 */
using UnityEngine;

public class FireplaceHealing : MonoBehaviour
{
    public int healAmount = 1;        
    public float healInterval = 0.1f; 

    private bool playerInRange = false;
    private PlayerHealth playerHealth;
    private float healTimer = 0f;

    void Update()
    {
        if (playerInRange && playerHealth != null)
        {
            if (!playerHealth.IsFullHealth())
            {
                // The timer only advances while healing is needed; with the defaults, 1 HP is
                // restored about every 0.1 seconds.
                healTimer += Time.deltaTime;

                if (healTimer >= healInterval)
                {
                    playerHealth.Heal(healAmount);
                    // The timer is reset to zero rather than reduced by healInterval, so leftover
                    // frame time is dropped.
                    healTimer = 0f;
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerInRange = true;
            playerHealth = other.GetComponent<PlayerHealth>();
            
            AudioManager.instance.Play("Fireplace");
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerInRange = false;
            playerHealth = null;
            
            AudioManager.instance.Stop("Fireplace");
        }
    }
}
