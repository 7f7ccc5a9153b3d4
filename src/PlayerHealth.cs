/*
 * Tracks player health and reports it to the PlayerInterface health bar. Each accepted hit flashes
 * the sprite, shakes the camera through a Cinemachine impulse and checks for death. Damage is
 * ignored while the static isDead or isRolling flag is set. On death, Die plays the animation and
 * starts a one-second dissolve driven by Update. It then shows the game-over screen and destroys
 * the player. Heal caps health at maxHealth and spawns short-lived particles.
 */
using UnityEngine;
using System.Collections;
using Unity.Cinemachine;

public class PlayerHealth : MonoBehaviour
{
    private Rigidbody2D _rb;
    public int currentHealth;
    private Animator _animator;
    public int maxHealth = 100;

    public Material material;
    private float fade = 1;
    private bool isDissolving = false;

    public PlayerInterface healthbar;

    public GameObject healParticlesPrefab;
    
    public void Start()
    {
        _animator = GetComponent<Animator>();
        currentHealth = maxHealth;

        healthbar = PlayerInterface.Instance;
        healthbar.SetMaxHealth(maxHealth);
        healthbar.SetHealth(currentHealth);
        // Sets _Fade back to 1 so the player starts fully visible.
        material.SetFloat("_Fade", 1);
    }

    void Update()
    {
        if (isDissolving)
        {
            // Fade falls by 1 per second, so the dissolve from 1 to 0 fits the second one-second
            // wait in Die.
            fade -= Time.deltaTime;
            if (fade <= 0f)
            {
                fade = 0f;
                isDissolving = false;
            }

            material.SetFloat("_Fade", fade);
        }
    }

    public void TakeDamage(int damage)
    {
        if (PlayerController.isDead || PlayerController.isRolling)
            return;
        // Health can go below zero. isDead is set right away, so later hits during the death
        // sequence return early.
        currentHealth -= damage;
        healthbar.SetHealth(currentHealth);
        GetComponent<FlashEffect>()?.Flash();

        GetComponent<CinemachineImpulseSource>().GenerateImpulse();

        healthbar.FlashHealthDamage();

        Debug.Log($"{gameObject.name} took {damage} points of damage. Currrent HP = {currentHealth}");

        if (currentHealth <= 0)
        {
            PlayerController.isDead = true;
            StartCoroutine(Die());
        }
    }

    IEnumerator Die()
    {
        _animator.SetTrigger("Die");
        yield return new WaitForSeconds(1);
        isDissolving = true;
        yield return new WaitForSeconds(1);

        healthbar.GameOverScreen();

        yield return new WaitForSeconds(0.1f);

        Destroy(gameObject);
    }

    public void Heal(int amount)
    {
        // With 90 health, healing 25 against a maximum of 100 gives 100.
        currentHealth = Mathf.Min(currentHealth + amount, maxHealth);
        healthbar.SetHealth(currentHealth);

        // Instanciar as partículas se existirem
        if (healParticlesPrefab != null)
        {
            GameObject healFX = Instantiate(healParticlesPrefab, transform.position, Quaternion.identity);
            Destroy(healFX, 1f); // Remove depois de 1s
        }
    }

    public bool IsFullHealth()
    {
        return currentHealth >= maxHealth;
    }

}
