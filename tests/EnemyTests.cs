/*
 * xUnit tests for the enemy scripts. Each test builds a fresh World, advances it with Host.Step at
 * 1/60 s or with Host.Run for longer spans, and then reads the engine's state: rigidbody
 * velocities, scale sign as facing, animator flags, clones found by name in Host.Scene, and
 * whether a destroyed object still compares true. Enemies spawn at a set x distance from a player
 * on a wide ground strip, so the sign of a velocity or scale shows whether the enemy moves toward
 * the player or away.
 */
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so this reset runs before each one.
    /// </summary>
    public EnemyTests() => World.Reset();

    static GameObject Player(float x = 0)
    {
        World.Hud();
        World.Ground(0, -0.5f, 40);
        return World.Player(x);
    }

    static Rigidbody2D Rb(Component c) => c.GetComponent<Rigidbody2D>();
    static void Step() => Host.Step(1f / 60);

    /// <summary>
    /// Builds a free-standing weapon of script T, fills its enemyData and impact fields through
    /// Host.Set and adds a trigger box, so the next Step can report a trigger enter with any body
    /// that overlaps it.
    /// </summary>
    static void Hitter<T>() where T : MonoBehaviour, new()
    {
        GameObject go = World.Child("Weapon", null, 0.3f, 0.5f);
        var w = go.AddComponent<T>();
        Host.Set(w, "enemyData", World.Data());
        Host.Set(w, "impact", Host.Prefab("Impact"));
        go.AddComponent<BoxCollider2D>().isTrigger = true;
    }

    [Fact]
    public void J07_EnemyHealth_DiesDropsCoinAndIsDestroyed()
    {
        var e = World.Enemy<EnemyAIMelee>(0);
        Step();
        // Starting health is 30, as J08's slider shows, so 10 damage leaves 20, and the bar
        // follows.
        e.TakeDamage(10);
        Assert.True(e.currentHealth == 20 && e.HealthBar.Slider.value == 20);
        Assert.True(e.GetComponent<SpriteRenderer>().material.GetFloat("_FlashAmount") > 0.9f);
        e.TakeDamage(20);
        Assert.True(e.isDead && e.animator.GetBool("Die") && !e.enabled && e.gameObject.layer == 9);
        // A hit on a dead enemy must not drop a second coin: exactly one Coin clone is expected,
        // thrown upward at 1 to 2 units per second.
        e.TakeDamage(20);
        Assert.InRange(Rb(Assert.Single(Host.Scene, g => g.name == "Coin(Clone)").transform).linearVelocity.y, 1f, 2f);
        // The body must still exist 2.9 s after death and be gone by 3.0 s; a destroyed Object
        // compares false.
        Host.Run(2.9f);
        Assert.True(e);
        Host.Run(0.1f);
        Assert.False(e);
    }

    [Fact]
    public void J08_EnemyHealthBar_ShowsSliderAndStaysUnmirrored()
    {
        var e = World.Enemy<EnemyHealth>(0);
        var s = e.HealthBar.Slider;
        s.gameObject.SetActive(false);
        Step();
        Assert.True(s.gameObject.activeSelf && s.value == 30);
        // Mirroring the enemy must not mirror its bar, so the bar's world x scale is expected back
        // at +1.
        e.transform.localScale = new Vector3(-1, 1, 1);
        Step();
        Assert.Equal(1f, e.HealthBar.transform.lossyScale.x, 3);
    }

    [Fact]
    public void J09_EnemyAIMelee_ChasesAttacksFleesAndIsKnockedBack()
    {
        GameObject p = Player();
        var e = World.Enemy<EnemyAIMelee>(4);
        Host.Run(0.2f);
        Assert.Equal(-2f, Rb(e).linearVelocity.x);
        Assert.True(e.transform.localScale.x < 0 && e.GetComponent<AudioSource>().isPlaying);
        // By 1.5 s the enemy, spawned 4 to the right, is expected to be attacking with its
        // cooldown flag down; half a second later it moves away at 3.
        Host.Run(1.3f);
        Assert.True(e.animator.GetBool("Attack") && !e.canAttack);
        Host.Run(0.5f);
        Assert.Equal(3f, Rb(e).linearVelocity.x);
        e.KnockBack(p.transform, 5);
        Assert.True(Rb(e).linearVelocity.x > 4.5f);
    }

    [Fact]
    public void J10_EnemyAIRanged_FacesAttacksAndShootsTowardPlayer()
    {
        Player();
        var e = World.Enemy<EnemyAIRanged>(4);
        e.enemyData.projectilePrefab = Host.Prefab("Bolt");
        e.firePoint = World.Child("FirePoint", e.transform, 0.5f).transform;
        Host.Run(0.1f);
        Assert.Equal(-1f, e.transform.localScale.x);
        Assert.True(e.animator.GetBool("Attack"));
        e.gameObject.SendMessage("ShootProjectile");
        // Transform.right here ignores scale, so the mirrored fire point still points +x, while
        // the bolt is expected to point -x, toward the player.
        Assert.Equal(-1f, Assert.Single(Host.Scene, g => g.name == "Bolt(Clone)").transform.right.x, 3);
        Assert.Equal(1f, e.firePoint.right.x, 3);
    }

    [Fact]
    public void J11_EnemyAIFly_ChasesToRangeAndAttacks()
    {
        GameObject p = Player();
        var e = World.Enemy<EnemyAIFly>(4, 2.5f);
        Rb(e).gravityScale = 0;
        Host.Run(0.1f);
        Vector2 v = Rb(e).linearVelocity;
        Assert.Equal(3f, v.magnitude, 3);
        Assert.True(v.y < 0 && e.transform.localScale.x < 0);
        Host.Run(1.2f);
        Assert.True(e.animator.GetBool("Attack") && !e.canAttack);
        Assert.Equal(Vector2.zero, Rb(e).linearVelocity);
        e.KnockBack(p.transform, 5);
        Assert.True(Rb(e).linearVelocity.x > 0);
    }

    [Fact]
    public void J12_EnemyMeleeWeapon_DamagesPlayerUnlessRolling()
    {
        var h = Player().GetComponent<PlayerHealth>();
        PlayerController.isRolling = true;
        Hitter<EnemyMeleeWeapon>();
        Step();
        Assert.Equal(100, h.currentHealth);
        PlayerController.isRolling = false;
        // Physics2D reports an enter only for a pair that did not overlap on the previous step, so
        // the first weapon, still present, cannot hit again; the 10 damage and the single Impact
        // clone come from this second weapon.
        Hitter<EnemyMeleeWeapon>();
        Step();
        Assert.Equal(90, h.currentHealth);
        Assert.Single(Host.Scene, g => g.name == "Impact(Clone)");
    }

    [Fact]
    public void J13_Boss_ChasesAttacksHitsAndDiesIntoOutro()
    {
        World.Audio();
        GameObject p = Player();
        EnemyBossHealth b = World.Boss(4);
        Host.Run(1.4f);
        Assert.True(b.animator.GetBool("Attack"));
        Hitter<EnemyBossMeleeWeapon>();
        Step();
        Assert.Equal(90, p.GetComponent<PlayerHealth>().currentHealth);
        Assert.True(Rb(p.transform).linearVelocity.x < -3f);
        b.TakeDamage(30);
        Assert.True(!b.GetComponent<EnemyAIMeleeBoss>().enabled && World.Playing("Boss3"));
        Assert.True(!b.HealthBar.gameObject.activeSelf && PlayerInterface.Instance.outroPanel.activeSelf);
        Host.Run(3f);
        Assert.False(b);
    }

    [Fact]
    public void EnemyAIMelee_PlayerFarAbove_WalksHomeAndStops()
    {
        GameObject p = Player();
        var e = World.Enemy<EnemyAIMelee>(4);
        Host.Run(0.5f);
        // With gravity off the player stays at (3, 3); the enemy is then expected to walk right at
        // 2, back toward its spawn x of 4, and stop between 3.89 and 4 with its sound off.
        Rb(p.transform).gravityScale = 0;
        p.transform.position = new Vector3(3, 3);
        Step();
        Assert.Equal(2f, Rb(e).linearVelocity.x);
        Host.Run(1f);
        Assert.InRange(e.transform.position.x, 3.89f, 4f);
        Assert.False(e.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void EnemyAIRanged_StillOutOfAgro_FleesAndTurnsAtBarrier()
    {
        GameObject p = Player(-8);
        var e = World.Enemy<EnemyAIRanged>(1);
        Host.Run(0.1f);
        Assert.True(Rb(e).linearVelocity.x == 0 && !e.animator.GetBool("Attack"));
        // An object on layer 10 sits at x 2, to the right of the enemy; once the player comes
        // close from the left, the enemy flees right at 3 and within 0.2 s turns at that object to
        // run left.
        World.Ground(2, 1, 0.2f, 2).layer = 10;
        p.transform.position = new Vector3(0, 0.5f);
        Step();
        Assert.Equal(3f, Rb(e).linearVelocity.x);
        Host.Run(0.2f);
        Assert.Equal(-1f, e.transform.localScale.x);
        Assert.Equal(-3f, Rb(e).linearVelocity.x);
    }

    [Fact]
    public void EnemyAIFly_FleesTooClose_FreezesWhenPaused_ReturnsHome()
    {
        GameObject p = Player();
        var e = World.Enemy<EnemyAIFly>(0.5f);
        Rb(e).gravityScale = 0;
        Host.Run(0.1f);
        Assert.Equal(3f, Rb(e).linearVelocity.x, 3);
        PlayerInterface.GameIsPaused = true;
        Step();
        Assert.Equal(Vector2.zero, Rb(e).linearVelocity);
        PlayerInterface.GameIsPaused = false;
        p.transform.position = new Vector3(-10, 0.5f);
        Step();
        Assert.Equal(-2f, Rb(e).linearVelocity.x, 3);
    }

    [Fact]
    public void Boss_EnragesAtHalfHealth_AndChasesAtRunSpeed()
    {
        Player();
        EnemyBossHealth b = World.Boss(5);
        Step();
        // 14 damage keeps the boss at walking speed 2; one more point reaches half health, and it
        // chases at 3.
        b.TakeDamage(14);
        Step();
        Assert.Equal(-2f, Rb(b).linearVelocity.x);
        b.TakeDamage(1);
        Step();
        Assert.Equal(-3f, Rb(b).linearVelocity.x);
    }
}
