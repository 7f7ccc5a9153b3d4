using UnityEngine;

/// <summary>
/// Shared stats for an enemy type, read by the health, AI and weapon scripts.
/// </summary>
public class EnemyData : ScriptableObject
{
    [Header("Health / Damage")]
    public int maxHealth;
    public int attackDamage;

    [Header("Movement")]
    public float moveSpeed;
    public float runSpeed;

    [Header("Combat")]
    public float agroRange;
    public float attackRange;
    public float attackDuration;
    public float attackCooldown;
    public float knockbackForce;

    public GameObject projectilePrefab;
}
