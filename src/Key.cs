using UnityEngine;

/// <summary>
/// Key pickup dropped by a Chest. Door spends the key from the backpack.
/// </summary>
public class Key : MonoBehaviour
{
    public Backpack backpack;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            backpack.keys++;
            Destroy(gameObject);
        }
    }
}
