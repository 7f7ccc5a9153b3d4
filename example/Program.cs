// Does the engine's part for one small level, built from the game's classes and played with scripted input.
using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;

GameObject Child(string name, GameObject parent, float x = 0, float y = 0)
{
    var go = new GameObject(name);
    go.transform.SetParent(parent.transform);
    go.transform.localPosition = new Vector3(x, y);
    return go;
}

BoxCollider2D Trigger(GameObject go, bool enabled)
{
    var box = go.AddComponent<BoxCollider2D>();
    box.isTrigger = true;
    box.enabled = enabled;
    return box;
}

Weapon Weapon(int damage, int manaCost)
{
    var weapon = ScriptableObject.CreateInstance<Weapon>();
    weapon.damage = damage;
    weapon.manaCost = manaCost;
    weapon.knockbackForce = 4;
    weapon.icon = new Sprite();
    return weapon;
}

var backpack = ScriptableObject.CreateInstance<Backpack>();
backpack.AddWeapon(Weapon(10, 3));
backpack.AddWeapon(Weapon(15, 5));

var hudObject = new GameObject("HUD");
hudObject.SetActive(false);
T Ui<T>(string name) where T : Component, new() => Child(name, hudObject).AddComponent<T>();
var hud = hudObject.AddComponent<PlayerInterface>();
hud.backpack = backpack;
hud.healthSlider = Ui<Slider>("HealthBar");
hud.manaSlider = Ui<Slider>("ManaBar");
hud.healthFill = Ui<Image>("HealthFill");
hud.manaFill = Ui<Image>("ManaFill");
hud.rollCooldownImage = Ui<Image>("RollCooldown");
hud.fadeImage = Ui<Image>("Fade");
hud.weaponSlots = Enumerable.Range(1, 3).Select(i => Ui<Image>("Slot" + i)).ToArray();
hud.weaponHighlights = Enumerable.Range(1, 3).Select(i => Child("Highlight" + i, hudObject)).ToArray();
hud.coinsText = Ui<TMP_Text>("Coins");
hud.keysText = Ui<TMP_Text>("Keys");
hudObject.SetActive(true);
hud.UpdateWeaponIcons();
hud.UpdateWeaponHighlight(-1);

var audioObject = new GameObject("AudioManager");
audioObject.SetActive(false);
audioObject.AddComponent<AudioManager>().sounds = new[] { "Coin", "Change", "Music" }
    .Select(n => new Sound { name = n, clip = new AudioClip() }).ToArray();
audioObject.SetActive(true);

new GameObject("SceneTransitionManager").AddComponent<SceneTransitionManager>();

var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };
ground.transform.position = new Vector3(5, -0.5f);
ground.AddComponent<BoxCollider2D>().size = new Vector2(30, 1);

GameObject impact = Host.Prefab("Impact");
GameObject coinPrefab = Host.Prefab("Coin");
Trigger(coinPrefab, true);
var coin = coinPrefab.AddComponent<Coin>();
coin.backpack = backpack;
coin.pickup = Host.Prefab("CoinPickup");
Object.Instantiate(coinPrefab, new Vector3(4.5f, 3), Quaternion.identity);

var player = new GameObject("Player") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
player.SetActive(false);
player.transform.position = new Vector3(0, 0.5f);
player.AddComponent<Rigidbody2D>();
player.AddComponent<BoxCollider2D>();
var animator = player.AddComponent<Animator>();
player.AddComponent<AudioSource>();
player.AddComponent<SpriteRenderer>();
player.AddComponent<CinemachineImpulseSource>();
player.AddComponent<FlashEffect>();
var controller = player.AddComponent<PlayerController>();
controller.moveSpeed = 5;
controller.jumpSpeed = 8;
controller.overlapOffset = 0.55f;
controller.overlapBoxSize = new Vector2(0.8f, 0.1f);
controller.groundLayer = LayerMask.GetMask("Ground");
controller.firePoint = Child("FirePoint", player, 0.6f).transform;
var combat = player.AddComponent<PlayerCombat>();
combat.animator = animator;
combat.backpack = backpack;
var health = player.AddComponent<PlayerHealth>();
health.material = new Material();
BoxCollider2D hitbox = Trigger(Child("Hitbox", player, 0.8f), false);
var melee = hitbox.gameObject.AddComponent<MeleeWeapon>();
melee.animator = animator;
melee.backpack = backpack;
melee.impact = impact;
player.SetActive(true);

var data = ScriptableObject.CreateInstance<EnemyData>();
data.maxHealth = 30;
data.attackDamage = 10;
data.moveSpeed = 2;
data.runSpeed = 3;
data.agroRange = 4;
data.attackRange = 1.5f;
data.attackDuration = 0.5f;
data.attackCooldown = 1;
var enemyObject = new GameObject("MeleeEnemy") { tag = "Enemy" };
enemyObject.SetActive(false);
enemyObject.transform.position = new Vector3(8.5f, 0.5f);
enemyObject.AddComponent<Rigidbody2D>();
enemyObject.AddComponent<BoxCollider2D>();
enemyObject.AddComponent<Animator>();
enemyObject.AddComponent<AudioSource>();
enemyObject.AddComponent<SpriteRenderer>();
enemyObject.AddComponent<FlashEffect>();
var enemy = enemyObject.AddComponent<EnemyAIMelee>();
enemy.enemyData = data;
enemy.coinPrefab = coinPrefab;
enemy.HealthBar = Child("HealthBar", enemyObject, 0, 1).AddComponent<EnemyHealthBar>();
enemy.HealthBar.Slider = Child("Slider", enemy.HealthBar.gameObject).AddComponent<Slider>();
var enemyWeapon = Trigger(Child("Hitbox", enemyObject, 0.8f), false).gameObject.AddComponent<EnemyMeleeWeapon>();
enemyWeapon.enemyData = data;
enemyWeapon.impact = impact;
enemyObject.SetActive(true);

void Report(string step)
{
    Vector3 p = player.transform.position;
    System.Console.WriteLine($"{step,-17} player ({p.x:0.00}, {p.y:0.00})  hp {health.currentHealth}  mana {controller.currentMana}  "
        + $"coins {hud.coinsText.text}  weapon {combat.GetCurrentWeaponIndex() + 1}  enemy hp {enemy.currentHealth}");
}

// Scripted input
Host.Run(0.5f);
Report("start");
Host.SetAxis("Horizontal", 1);
Host.Run(0.6f);
Report("walk right");
Host.SetAxis("Jump", 1);
Host.Run(0.1f);
Host.SetAxis("Jump", 0);
Report("jump");
Host.Run(0.3f);
Host.SetAxis("Horizontal", 0);
Report("pick the coin up");
Host.Run(1.3f);
Report("land");
Host.Press(KeyCode.Alpha1);
Host.Run(0.7f);
Report("equip weapon 1");
Host.PressButton("Fire1");
Host.Step(1f / 60);
// The attack clip, started by the Attack trigger, enables the hitbox's collider for the swing.
hitbox.enabled = animator.GetBool("Attack");
Host.Run(0.2f);
hitbox.enabled = false;
Report("attack the enemy");
