/*
 * A stationary turret that turns to face the player every frame and fires arrows in a fixed cycle
 * while the player is inside its trigger. The attaking flag gates Update, so only one Shoot
 * coroutine runs at a time.
 */
using UnityEngine;
using System.Collections;

public class Crossbow : MonoBehaviour
{
    public Transform player;
    public GameObject arrowPrefab;
    public Transform firePoint;
    public float fireRate = 2f;

    public bool _facingRight = true;
    private bool playerInRange = false;
    private bool attaking = false;
    public Animator anim;

    void Start()
    {
        // Vai encontrar o player de forma automática
        if (player == null)
        {
            // This lookup runs only when no player was assigned in the inspector.
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }
    }

    void Update()
    {
        // Flip da besta
        if (transform.position.x < player.position.x && !_facingRight)
        {
            Flip();
        }
        else if (transform.position.x > player.position.x && _facingRight)
        {
            Flip();
        }

        // Checa se o player está no ataque range, e se a besta não está atacando já
        if (playerInRange && !attaking)
        {
            StartCoroutine(Shoot());
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            playerInRange = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            playerInRange = false;
        }
    }

    void Flip()
    {
        _facingRight = !_facingRight;

        // Rotating 180 degrees on y turns the child firePoint as well. Arrows spawned with
        // firePoint's rotation therefore head toward the side the crossbow faces.
        transform.Rotate(0f, 180f, 0f);
    }

    IEnumerator Shoot()
    {
        attaking = true;  

        // Animação
        anim.SetTrigger("Attack");

        // The shot is held back 1.1 seconds after the Attack trigger, so one full cycle lasts 1.1
        // + 2 = 3.1 seconds between arrows.
        yield return new WaitForSeconds(1.1f);

        // Cria a flecha
        Instantiate(arrowPrefab, firePoint.position, firePoint.rotation);

        // attaking stays true through this wait even if the player leaves range, so a finished
        // cycle always runs to its end.
        yield return new WaitForSeconds(2f);

        attaking = false;
    }
}
