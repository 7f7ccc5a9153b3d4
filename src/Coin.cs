/*
 * A pickup that adds its value to the referenced backpack when the player touches it, plays a
 * sound and leaves a pickup effect for 0.15 seconds.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    public Backpack backpack;
    public int value = 1;

    public GameObject pickup;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // Adiciona as moedas no backpack
            backpack.AddCoins(value);

            // Destroy takes effect at the end of the frame, so the lines below still run and can
            // read transform.position.
            Destroy(gameObject);

            AudioManager.instance.Play("Coin");

            GameObject pickupInstance = Instantiate(pickup, transform.position, Quaternion.identity);
            Destroy(pickupInstance, 0.15f);
        }
    }
}
