using UnityEngine;

/// <summary>
/// Weapon asset kept in the Backpack. The icon is shown in the HUD's weapon slots.
/// </summary>
public class Weapon : ScriptableObject
{
    public int damage;
    public float knockbackForce;
    public int manaCost;
    public Sprite icon;
}
