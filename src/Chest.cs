/*
 * Opens once when the player enters its trigger: it plays the open animation and sound, then
 * spawns the key prefab half a unit below the chest after 0.4 seconds.
 */
using UnityEngine;
using System.Collections;

public class Chest : MonoBehaviour
{
    [SerializeField] Animator anim;
    [SerializeField] GameObject keyPrefab;
    private bool isOpened = false;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !isOpened)
        {
            anim.SetTrigger("Open");
            // The flag is set before the delayed spawn, so re-entering the trigger during the wait
            // cannot spawn a second key.
            isOpened = true;

            AudioManager.instance.Play("Chest");

            StartCoroutine(SpawnComDelay());
        }
    }

    IEnumerator SpawnComDelay()
    {
        yield return new WaitForSeconds(0.4f);

        Instantiate(keyPrefab, new Vector3(transform.position.x, transform.position.y - 0.5f, transform.position.z), Quaternion.identity);
    }
}
