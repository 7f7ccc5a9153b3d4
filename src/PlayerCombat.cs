using UnityEngine;

public class PlayerCombat : MonoBehaviour
{
    public Animator animator;

    [Header("BackPack Settings")]
    public Backpack backpack;
    public Weapon currentWeapon;

    /// <summary>
    /// Keys 1 to 3 select backpack slots 0 to 2. The change sound plays even when the slot is
    /// empty.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            EquipWeapon(0);
            AudioManager.instance.Play("Change");
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            EquipWeapon(1);
            AudioManager.instance.Play("Change");
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            EquipWeapon(2);
            AudioManager.instance.Play("Change");
        }
    }

    void EquipWeapon(int index)
    {
        // A slot at or beyond the backpack count falls through to empty hands.
        if (index < backpack.weapons.Count)
        {
            currentWeapon = backpack.weapons[index];

            // Envia o índice da layer ao animator (com base em como você configurou na Animator Controller)
            animator.SetInteger("WeaponIndex", index + 1); // Ex: 1 para Sword, 2 para Spear (se 0 for em mãos livres)

            // Atualiza os pesos das layers
            UpdateAnimatorLayers(index + 1);

            PlayerInterface.Instance.UpdateWeaponHighlight(index);
        }
        else
        {
            // Sem arma equipada (mãos vazias)
            currentWeapon = null;
            animator.SetInteger("WeaponIndex", 0);

            UpdateAnimatorLayers(0);

            PlayerInterface.Instance.UpdateWeaponHighlight(-1);
        }
    }

    /// <summary>
    /// Exactly one of animator layers 0 to 3 gets weight 1. The controller needs at least four
    /// layers, and an index above 3 leaves all four at 0.
    /// </summary>
    void UpdateAnimatorLayers(int weaponLayerIndex)
    {
        for (int i = 0; i <= 3; i++) // 0 = Base (Hands), 1 = Sword, 2 = Spear, 3 = Bow (exemplo)
        {
            animator.SetLayerWeight(i, i == weaponLayerIndex ? 1f : 0f);
        }
    }

    public int GetCurrentWeaponIndex()
    {
        if (currentWeapon == null) return -1; // Se não houver arma, retornar -1
        // Also returns -1 when the current weapon is no longer in the backpack list.
        return backpack.weapons.IndexOf(currentWeapon);
    }
}
