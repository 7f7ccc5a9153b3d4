/*
 * A teleport door. While the player stands in its trigger, it starts a screen fade either on
 * pressing E or, when needInteraction is off, immediately. After the fade duration the player is
 * moved to newPosition. A locked door uses up one key from the player's backpack the first time it
 * opens and stays unlocked afterwards. isTeleporting blocks a second teleport while one is
 * running.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    [Header("Requisitos")]
    public Vector2 newPosition;
    public bool needKey = false;
    public bool needInteraction = true;

    [Header("Luzes/Objetos para ativar/desativar")]
    public GameObject objectToDisable;
    public GameObject objectToEnable;

    private bool playerInRange = false;
    private GameObject player;
    private bool isTeleporting = false;

    void Update()
    {
        if (!playerInRange) return;

        if (needInteraction)
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                TryOpenDoor();
            }
        }
        else
        {
            TryOpenDoor();
        }
    }

    void TryOpenDoor()
    {
        if (player == null || isTeleporting) return;

        PlayerCombat playerCombat = player.GetComponent<PlayerCombat>();

        // This expects a PlayerCombat with a backpack on the player. With no key, the door stays
        // shut and nothing is consumed.
        if (needKey && playerCombat.backpack.keys < 1)
        {
            Debug.Log("Precisas de uma chave para abrir esta porta!");
            return;
        }

        if (needKey)
        {
            playerCombat.backpack.keys--;

            AudioManager.instance.Play("LockedDoor");

            // Clearing needKey makes every later use free.
            needKey = false;
        }

        if (objectToEnable != null)
        {
            objectToEnable.SetActive(true);
        }

        StartCoroutine(TeleportWithFade());
    }

    System.Collections.IEnumerator TeleportWithFade()
    {
        isTeleporting = true;
        // The player is copied to a local because leaving the trigger sets the field to null
        // during the wait.
        GameObject target = player;

        // Input stays off until after the move, so the player cannot walk away mid-fade.
        PlayerController.inputEnabled = false;
        PlayerInterface.Instance.FadeOut();

        // The move happens when the screen is fully faded out.
        yield return new WaitForSeconds(PlayerInterface.FadeDuration);

        if (objectToDisable != null)
        {
            objectToDisable.SetActive(false);
        }

        target.transform.position = newPosition;

        PlayerController.inputEnabled = true;
        isTeleporting = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerInRange = true;
            player = other.gameObject;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerInRange = false;
            player = null;
        }
    }
}
