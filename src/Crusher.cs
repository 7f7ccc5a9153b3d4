/*
 * A hazard that moves endlessly between the up and down markers. It drops at downspeed, triggers a
 * camera shake on reaching the bottom, then rises at upspeed. Anything tagged Player or Enemy that
 * enters its trigger takes damage once per entry.
 */
using UnityEngine;

public class Crusher : MonoBehaviour
{
    public float upspeed;
    public float downspeed;
    public Transform up, down;

    public int damage = 20;

    private bool chop;
    public Animator camAnim;



    void Start()
    {

    }

    void Update()
    {
        // Se estiver no Y de cima, vai pra baixo
        if (transform.position.y >= up.position.y)
        {
            chop = true;
        }

        // Se esstiver no Y de baixo, vai pra cima e treme
        if (transform.position.y <= down.position.y)
        {
            // MoveTowards lands exactly on down.position. This test therefore passes on the next
            // frame and switches to rising, so the shake fires once per stroke.
            camAnim.SetTrigger("shake");
            chop = false;
        }

        if (chop)
        {
            transform.position = Vector2.MoveTowards(transform.position, down.position, downspeed * Time.deltaTime);
        }
        else
        {
            transform.position = Vector2.MoveTowards(transform.position, up.position, upspeed * Time.deltaTime);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerHealth player = other.GetComponent<PlayerHealth>();
            if (player != null)
            {
                player.TakeDamage(damage);
            }
        }

        if (other.CompareTag("Enemy"))
        {
            EnemyHealth health = other.GetComponent<EnemyHealth>();
            if (health != null)
            {
                health.TakeDamage(damage);
            }
        }
    }
}
