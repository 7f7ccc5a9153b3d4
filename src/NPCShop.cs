/*
 * Runs a shop NPC. When the "Player" enters or leaves its trigger, it sets a range flag, the
 * speech bubble and an animator bool. While the player is in range, pressing E opens the shop,
 * disables player input and sets the static pause flag, and CloseShop undoes all three. BuyWeapon
 * maps a button's name to a price and weapon, spends coins, adds the weapon and then refreshes the
 * weapon icons and highlight. AudioHammer plays the hammer sound only when the player is within
 * audioRange.
 */
using UnityEngine;

public class NPCShop : MonoBehaviour
{
    public Backpack playerBackpack;
    public GameObject shopUI;
    public GameObject fala;
    public Animator animator;

    public Weapon bow;
    public Weapon sword;
    public Weapon spear;

    public int bowPrice = 50;
    public int swordPrice = 5;
    public int spearPrice = 100;

    private bool playerInRange;

    public Transform player;
    public float audioRange = 10f;


    public PlayerController playerController;

    void Start()
    {
        // The search runs only when no controller is assigned. If the controller is set in the
        // inspector, player must be set there too, or AudioHammer does nothing.
        if (playerController == null)
        {
            GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
            if (playerObj != null)
            {
                playerController = playerObj.GetComponent<PlayerController>();
                player = playerObj.transform;
            }
        }
    }

    void Update()
    {
        if (playerInRange && Input.GetKeyDown(KeyCode.E))
        {
            shopUI.SetActive(true);
            fala.SetActive(false);
            playerController.EnableInput(false);
            // GameIsPaused is a static flag on PlayerInterface; in this script only CloseShop
            // clears it again.
            PlayerInterface.GameIsPaused = true;
        }
    }

    public void CloseShop()
    {
        shopUI.SetActive(false);
        fala.SetActive(true);

        playerController.EnableInput(true);

        PlayerInterface.GameIsPaused = false;
    }


    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            playerInRange = true;
            fala.SetActive(true);
            animator.SetBool("PlayerInRange", true);
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            playerInRange = false;
            fala.SetActive(false);
            animator.SetBool("PlayerInRange", false);
        }
    }

    public void BuyWeapon(string weaponName)
    {
        int price = 0;
        Weapon weaponToAdd = null;

        switch (weaponName)
        {
            case "Bow":
                price = bowPrice;
                weaponToAdd = bow;
                break;
            case "Sword":
                price = swordPrice;
                weaponToAdd = sword;
                break;
            case "Spear":
                price = spearPrice;
                weaponToAdd = spear;
                break;
        }

        // With 60 coins, buying the Bow at 50 leaves 10. With 40 coins the purchase is refused and
        // the coins stay unchanged.
        if (playerBackpack.coins >= price)
        {
            playerBackpack.coins -= price;
            playerBackpack.AddWeapon(weaponToAdd);
            Debug.Log("Comprou " + weaponName + "!");
        }
        else
        {
            Debug.Log("Moedas insuficientes.");
        }

        // Runs whether or not the purchase succeeded.
        PlayerInterface.Instance.UpdateWeaponIcons();

        // GetCurrentWeaponIndex returns -1 when nothing is equipped.
        int currentWeaponIndex = playerController.GetComponent<PlayerCombat>().GetCurrentWeaponIndex();
        PlayerInterface.Instance.UpdateWeaponHighlight(currentWeaponIndex);
    }

    public void AudioHammer()
    {
        if (player == null)
        {
            return;
        }

        float distance = Vector2.Distance(transform.position, player.position);

        // The bound is inclusive: with audioRange 10, the sound plays at exactly 10 units but not
        // at 10.5.
        if (distance <= audioRange)
        {
            AudioManager.instance.PlayAtPosition("Hammer", transform.position, 1f);
        }
    }
}
