using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared inventory asset holding the player's coins, keys and weapons.
/// </summary>
public class Backpack : ScriptableObject
{
    public int coins;
    public int keys;
    public List<Weapon> weapons = new List<Weapon>();

    public void AddCoins(int amount)
    {
        coins += amount;
    }

    public void AddWeapon(Weapon weapon)
    {
        // A null (unknown shop name) or a weapon already held adds nothing.
        if (weapon != null && !weapons.Contains(weapon))
        {
            weapons.Add(weapon);
        }
    }

    public void ResetBackpack()
    {
        coins = 0;
        keys = 0;
        weapons.Clear();
    }
}
