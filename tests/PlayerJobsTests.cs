/*
 * Drives the player's actions through simulated input: rolling, attacking with mana, switching
 * weapons, melee hits, damage, death and healing. Each test gets a fresh World with a HUD, an
 * audio manager, a 40-unit floor and a player. The player's controller, health and animator are
 * kept in fields. Step runs one 60 Hz frame. Fire and Key press a button or key and then step
 * once, so the press is read in that frame.
 */
using System.Linq;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerJobsTests
{
    readonly PlayerInterface hud;
    readonly GameObject p;
    readonly PlayerController pc;
    readonly PlayerHealth h;
    readonly Animator an;

    public PlayerJobsTests()
    {
        World.Reset();
        hud = World.Hud();
        World.Audio();
        World.Ground(0, -0.5f, 40);
        p = World.Player();
        pc = p.GetComponent<PlayerController>();
        h = p.GetComponent<PlayerHealth>();
        an = p.GetComponent<Animator>();
    }

    static void Step() => Host.Step(1f / 60);
    static void Fire(string b) { Host.PressButton(b); Step(); }
    static void Key(KeyCode k) { Host.Press(k); Step(); }

    [Fact]
    public void J02_PlayerController_RollIsInvincibleThenCoolsDown()
    {
        Host.Run(0.1f);
        // During the roll the player is on layer 8 instead of 6, so the 10 damage is ignored, and
        // the cooldown image drops to 0.
        Fire("Fire2");
        Assert.True(PlayerController.isRolling);
        Assert.Equal(8, p.layer);
        Assert.True(an.GetBool("Roll"));
        Assert.Equal(0f, hud.rollCooldownImage.fillAmount);
        h.TakeDamage(10);
        Assert.Equal(100, h.currentHealth);
        Host.Run(0.5f);
        Assert.False(PlayerController.isRolling);
        Assert.Equal(6, p.layer);
        // At rollSpeed 10, the half second of rolling carries the player past x 4.
        Assert.True(p.transform.position.x > 4);
        Host.Run(1);
        // One second after the roll the cooldown image is about half full. It is full, with the
        // roll available again, 1.1 s after that.
        Assert.Equal(0.5f, hud.rollCooldownImage.fillAmount, 1);
        Host.Run(1.1f);
        Assert.True(pc.isRollAvailable);
        Assert.Equal(1f, hud.rollCooldownImage.fillAmount);
    }

    [Fact]
    public void J03_PlayerController_AttackSpendsManaRegensAndShootsArrow()
    {
        // The weapon costs 5 mana, so from a full 12 the attack leaves 7 on the HUD slider.
        p.GetComponent<PlayerCombat>().currentWeapon = World.Weapon(10, 5);
        Host.Run(0.1f);
        Fire("Fire1");
        Assert.Equal(7f, hud.manaSlider.value);
        Assert.True(an.GetBool("Attack"));
        Assert.True(pc.isAttacking);
        Host.Run(0.3f);
        Assert.False(pc.isAttacking);
        // Mana regenerates while the test runs: to 8 by the end of the attack, and no higher than
        // 12 after three more seconds.
        Assert.Equal(8, pc.currentMana);
        Host.Run(3);
        Assert.Equal(12, pc.currentMana);

        Host.SetAxis("Horizontal", -1);
        Step();
        // The Arrow message spawns an arrow at the fire point. With the player facing left, its
        // right vector points along -x.
        p.SendMessage("Arrow");
        Transform a = Host.Scene.Single(g => g.name == "Arrow(Clone)").transform;
        Assert.Equal(pc.firePoint.position, a.position);
        Assert.Equal(-1f, a.right.x, 3);
    }

    [Fact]
    public void J04_PlayerCombat_KeysEquipBackpackSlots()
    {
        World.backpack.weapons.Add(World.Weapon(5));
        World.backpack.weapons.Add(World.Weapon(8));
        // Alpha2 selects backpack index 1. The animator's WeaponIndex is that index plus one, and
        // animator layer 2 gets full weight.
        Key(KeyCode.Alpha2);
        Assert.Equal(1, p.GetComponent<PlayerCombat>().GetCurrentWeaponIndex());
        Assert.Equal(2, an.GetInteger("WeaponIndex"));
        Assert.Equal(1f, an.GetLayerWeight(2));
        Assert.True(hud.weaponHighlights[1].activeSelf);
        Assert.True(World.Playing("Change"));
    }

    [Fact]
    public void J05_MeleeWeapon_HitsEnemyBossAndDestructibles()
    {
        World.backpack.weapons.Add(World.Weapon(10));
        // The enemy, the boss and the vase all sit at x 1.2, inside the hitbox that is 0.8 ahead
        // of the player.
        var e = World.Enemy<EnemyAIMelee>(1.2f);
        var b = World.Boss(1.2f);
        var d = new GameObject("Vase") { tag = "Destructibles" };
        d.transform.position = new Vector3(1.2f, 0.5f);
        d.AddComponent<BoxCollider2D>().isTrigger = true;
        d.AddComponent<Animator>();
        var ds = d.AddComponent<Destructibles>();
        ds.maxHealth = 20;
        Key(KeyCode.Alpha1);
        Host.Run(0.1f);

        // Enabling the collider directly makes the hitbox overlap all three targets on the next
        // frame.
        Host.Scene.First(g => g.name == "Hitbox").GetComponent<BoxCollider2D>().enabled = true;
        Step();
        // 10 damage takes the enemy and the boss from 30 to 20 and the vase from 20 to 10. It also
        // pushes the enemy right and leaves one impact per target.
        Assert.Equal(20, e.currentHealth);
        Assert.True(e.GetComponent<Rigidbody2D>().linearVelocity.x > 3);
        Assert.Equal(20, b.currentHealth);
        Assert.Equal(10, ds.currentHealth);
        Assert.Equal(3, Host.Scene.Count(g => g.name == "Impact(Clone)"));
    }

    [Fact]
    public void J06_PlayerHealth_DamageThenDeathDissolvesToGameOver()
    {
        Host.Run(0.1f);
        hud.healthFill.color = Color.red;
        // 30 damage sets the health slider to 70, flashes the fill white, fires one camera impulse
        // and starts the sprite flash.
        h.TakeDamage(30);
        Assert.Equal(70f, hud.healthSlider.value);
        Assert.Equal(Color.white, hud.healthFill.color);
        Assert.Equal(1, p.GetComponent<CinemachineImpulseSource>().impulseCount);
        Assert.True(p.GetComponent<SpriteRenderer>().material.GetFloat("_FlashAmount") > 0.9f);

        h.TakeDamage(80);
        Assert.True(PlayerController.isDead);
        Assert.True(an.GetBool("Die"));
        // A hit after death is ignored, and health stays at the -10 left by the 80-point hit.
        h.TakeDamage(10);
        Assert.Equal(-10, h.currentHealth);
        // The dissolve fade is half done 1.5 s after death and complete at 2 s, when the game-over
        // panel appears.
        Host.Run(1.5f);
        Assert.Equal(0.5f, h.material.GetFloat("_Fade"), 1);
        Assert.False(hud.gameoverscrean.activeSelf);
        Host.Run(0.5f);
        Assert.Equal(0f, h.material.GetFloat("_Fade"), 3);
        Assert.True(hud.gameoverscrean.activeSelf);
    }

    [Fact]
    public void Rules_ShortManaOrBareHandsGiveNoAttack()
    {
        // The weapon costs 20 mana, more than the 12 available. The attack is refused, mana stays
        // at 12 and the mana fill flashes white.
        World.backpack.weapons.Add(World.Weapon(10, 20));
        hud.manaFill.color = Color.red;
        Key(KeyCode.Alpha1);
        Fire("Fire1");
        Assert.Equal(12, pc.currentMana);
        Assert.Equal(Color.white, hud.manaFill.color);
        Assert.False(an.GetBool("Attack"));

        // Alpha3 points at an empty third slot, which leaves the player bare-handed. That means
        // index -1, WeaponIndex 0, the base layer at full weight and no attack on Fire1.
        Key(KeyCode.Alpha3);
        Assert.Equal(-1, p.GetComponent<PlayerCombat>().GetCurrentWeaponIndex());
        Assert.Equal(0, an.GetInteger("WeaponIndex"));
        Assert.Equal(1f, an.GetLayerWeight(0));
        Assert.False(hud.weaponHighlights[0].activeSelf);
        Fire("Fire1");
        Assert.False(an.GetBool("Attack"));
    }

    [Fact]
    public void Rules_HealClampsToMaxAndSpawnsParticles()
    {
        Step();
        h.TakeDamage(10);
        Assert.False(h.IsFullHealth());
        // 90 plus 25 is clamped to the maximum of 100, and one HealParticles instance appears.
        h.Heal(25);
        Assert.Equal(100, h.currentHealth);
        Assert.True(h.IsFullHealth());
        Assert.Single(Host.Scene, g => g.name == "HealParticles(Clone)");
    }
}
