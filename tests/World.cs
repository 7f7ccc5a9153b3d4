/*
 * Assembles the shared pieces of a test scene: the HUD, the audio manager, ground, the player,
 * enemies, a boss, and prefabs for arrows, coins and weapons. Reset clears Host and the static
 * flags of PlayerController and PlayerInterface. It also creates the backpack that the HUD, player
 * and coin builders wire in, so it must run first in each test. The prefab builders make new
 * prefabs on each call. Parallel test runs are disabled for the assembly because this state is
 * static.
 */
using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the pieces that many tests share, as the scene and its prefabs join them: fields are set
/// on inactive objects, which are then activated.
/// </summary>
static class World
{
    /// <summary>
    /// Reset replaces this, and objects built before a Reset keep the old instance.
    /// </summary>
    public static Backpack backpack;

    public static void Reset()
    {
        Host.Reset();
        // These flags are static, so without this a value left by an earlier test would leak into
        // the next.
        PlayerController.isDead = false;
        PlayerController.inputEnabled = true;
        PlayerController.isRolling = false;
        PlayerInterface.GameIsPaused = false;
        backpack = ScriptableObject.CreateInstance<Backpack>();
    }

    public static GameObject Child(string name, Transform parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// Each UI part is a child named after its component type.
    /// </summary>
    static T Ui<T>(GameObject parent) where T : Component, new() => Child(typeof(T).Name, parent.transform).AddComponent<T>();

    static GameObject Panel(GameObject parent)
    {
        GameObject go = Child("Panel", parent.transform);
        // Panels start inactive, and tests read activeSelf to see the HUD show them.
        go.SetActive(false);
        return go;
    }

    public static PlayerInterface Hud()
    {
        var go = new GameObject("HUD");
        go.SetActive(false);
        var hud = go.AddComponent<PlayerInterface>();
        hud.backpack = backpack;
        hud.healthSlider = Ui<Slider>(go);
        hud.manaSlider = Ui<Slider>(go);
        hud.healthFill = Ui<Image>(go);
        hud.manaFill = Ui<Image>(go);
        hud.rollCooldownImage = Ui<Image>(go);
        hud.fadeImage = Ui<Image>(go);
        // A clear fade image starts at alpha 0, so any rising alpha in transition tests comes from
        // the fade.
        hud.fadeImage.color = Color.clear;
        // Three slots and three highlights cover the indices 0 to 2 that the tests use.
        hud.weaponSlots = new[] { Ui<Image>(go), Ui<Image>(go), Ui<Image>(go) };
        hud.weaponHighlights = new[] { Panel(go), Panel(go), Panel(go) };
        hud.coinsText = Ui<TMP_Text>(go);
        hud.keysText = Ui<TMP_Text>(go);
        hud.pauseMenu = Panel(go);
        hud.gameoverscrean = Panel(go);
        hud.outroPanel = Panel(go);
        go.SetActive(true);
        return hud;
    }

    public static AudioManager Audio()
    {
        var go = new GameObject("AudioManager");
        go.SetActive(false);
        var audio = go.AddComponent<AudioManager>();
        // Each named sound gets a fresh clip, and Playing can only look up names from this list.
        audio.sounds = new[] { "Change", "Coin", "Chest", "LockedDoor", "StoneDoor", "Fireplace", "Destructible", "Boss3", "Intro", "Hammer", "Music" }
            .Select(n => new Sound { name = n, clip = new AudioClip() }).ToArray();
        go.SetActive(true);
        return audio;
    }

    /// <summary>
    /// First throws if the name is missing, so a misspelt sound fails the test rather than reading
    /// false.
    /// </summary>
    public static bool Playing(string sound) => AudioManager.instance.sounds.First(s => s.name == sound).source.isPlaying;

    public static Weapon Weapon(int damage, int manaCost = 0)
    {
        var w = ScriptableObject.CreateInstance<Weapon>();
        w.damage = damage;
        w.manaCost = manaCost;
        // Every test weapon has knockback 4 and its own sprite, so icon checks can compare by
        // reference.
        w.knockbackForce = 4;
        w.icon = new Sprite();
        return w;
    }

    public static GameObject Ground(float x, float y, float width, float height = 1)
    {
        // The layer matches the player's groundLayer mask. The collider spans width by height
        // around (x, y), so y -0.5 with height 1 puts the top at 0.
        var go = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };
        go.transform.position = new Vector3(x, y);
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    /// <summary>The player prefab: body, controller, combat, health, a fire point and a melee hitbox.</summary>
    public static GameObject Player(float x = 0, float y = 0.5f)
    {
        // Layer 6 is the player's normal layer, which the roll test expects back after rolling.
        var go = new GameObject("Player") { tag = "Player", layer = 6 };
        go.SetActive(false);
        // The default y of 0.5 sets the player's centre half a unit above a floor whose top is at
        // 0.
        go.transform.position = new Vector3(x, y);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        Animator animator = go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<CinemachineImpulseSource>();
        go.AddComponent<FlashEffect>();

        var controller = go.AddComponent<PlayerController>();
        controller.moveSpeed = 5;
        controller.jumpSpeed = 8;
        controller.rollSpeed = 10;
        controller.overlapOffset = 0.55f;
        controller.overlapBoxSize = new Vector2(0.8f, 0.1f);
        controller.groundLayer = LayerMask.GetMask("Ground");
        controller.invencibleLayer = LayerMask.NameToLayer("Invencible");
        // The fire point is 0.6 ahead of the player's centre, and spawned arrows appear there.
        controller.firePoint = Child("FirePoint", go.transform, 0.6f).transform;
        controller.arrowPrefab = ArrowPrefab();

        var combat = go.AddComponent<PlayerCombat>();
        combat.animator = animator;
        combat.backpack = backpack;

        var health = go.AddComponent<PlayerHealth>();
        health.material = new Material();
        health.healParticlesPrefab = Host.Prefab("HealParticles");

        // The attack clip enables the hitbox's collider.
        GameObject hitbox = Child("Hitbox", go.transform, 0.8f);
        // At 0.8 ahead of the player, this trigger overlaps targets placed at x 1.2 in the melee
        // test.
        var box = hitbox.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.enabled = false;
        var melee = hitbox.AddComponent<MeleeWeapon>();
        melee.animator = animator;
        melee.backpack = backpack;
        melee.impact = Host.Prefab("Impact");

        go.SetActive(true);
        return go;
    }

    public static GameObject ArrowPrefab()
    {
        GameObject prefab = Host.Prefab("Arrow");
        var rb = prefab.AddComponent<Rigidbody2D>();
        // Zero gravity keeps arrows on a level path.
        rb.gravityScale = 0;
        prefab.AddComponent<BoxCollider2D>().isTrigger = true;
        var arrow = prefab.AddComponent<Arrow>();
        arrow._rb = rb;
        arrow.impact = Host.Prefab("Impact");
        return prefab;
    }

    public static GameObject CoinPrefab()
    {
        GameObject prefab = Host.Prefab("Coin");
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<BoxCollider2D>().isTrigger = true;
        var coin = prefab.AddComponent<Coin>();
        // The coin is linked to the current backpack, so a pickup adds to the coins the HUD shows.
        coin.backpack = backpack;
        coin.pickup = Host.Prefab("CoinPickup");
        return prefab;
    }

    public static EnemyData Data()
    {
        var d = ScriptableObject.CreateInstance<EnemyData>();
        // Every enemy and the boss start with 30 health. A 10-damage hit leaves 20, and a
        // 20-damage arrow or crusher leaves 10.
        d.maxHealth = 30;
        d.attackDamage = 10;
        d.moveSpeed = 2;
        d.runSpeed = 3;
        d.agroRange = 6;
        d.attackRange = 1.5f;
        d.attackDuration = 0.5f;
        d.attackCooldown = 1;
        d.knockbackForce = 5;
        return d;
    }

    /// <summary>An enemy prefab's body with the given health or AI script and its health bar.</summary>
    public static T Enemy<T>(float x, float y = 0.5f) where T : EnemyHealth, new()
    {
        // The object is named after T and tagged Enemy.
        var go = new GameObject(typeof(T).Name) { tag = "Enemy" };
        go.SetActive(false);
        go.transform.position = new Vector3(x, y);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<FlashEffect>();
        var enemy = go.AddComponent<T>();
        enemy.enemyData = Data();
        // Each enemy gets its own coin prefab to drop.
        enemy.coinPrefab = CoinPrefab();
        // The health bar sits one unit above the body, with its slider as a child.
        var bar = Child("HealthBar", go.transform, 0, 1).AddComponent<EnemyHealthBar>();
        bar.Slider = Child("Slider", bar.transform).AddComponent<Slider>();
        enemy.HealthBar = bar;
        go.SetActive(true);
        return enemy;
    }

    public static EnemyBossHealth Boss(float x)
    {
        // The boss is tagged Boss rather than Enemy and carries both EnemyBossHealth and the boss
        // AI. No coin prefab is set.
        var go = new GameObject("Boss") { tag = "Boss" };
        go.SetActive(false);
        go.transform.position = new Vector3(x, 0.5f);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        var boss = go.AddComponent<EnemyBossHealth>();
        go.AddComponent<EnemyAIMeleeBoss>();
        boss.enemyData = Data();
        boss.HealthBar = Child("HealthBar", go.transform).AddComponent<EnemyHealthBar>();
        boss.HealthBar.Slider = Child("Slider", boss.HealthBar.transform).AddComponent<Slider>();
        go.SetActive(true);
        return boss;
    }
}
