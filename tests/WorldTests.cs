/*
 * Checks the world's hazards and pickups: arrows, a crossbow, a crusher, breakable props, coins, a
 * chest with a key, and doors. Trig builds an unnamed trigger of a chosen size at a chosen point.
 * Player gives each test a HUD, an audio manager, a floor and a player at (0, 0.5). Shoot fires a
 * fresh arrow instance from (-3, 0.8) toward the origin. Count tallies scene objects by name, S
 * runs one frame and Hp reads the player's health.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    public WorldTests() => World.Reset();

    static T Trig<T>(float x, float y, float w = 1, float h = 1) where T : Component, new()
    {
        var g = new GameObject();
        g.transform.position = new Vector3(x, y);
        var c = g.AddComponent<BoxCollider2D>();
        c.isTrigger = true;
        c.size = new Vector2(w, h);
        return g.AddComponent<T>();
    }

    static GameObject Player()
    {
        World.Hud();
        World.Audio();
        World.Ground(0, -0.5f, 40);
        return World.Player();
    }

    static void Shoot() => Object.Instantiate(World.ArrowPrefab(), new Vector3(-3, 0.8f), Quaternion.identity);
    static int Count(string n) => Host.Scene.Count(g => g.name == n);
    static void S() => Host.Step(1f / 60);
    static int Hp(GameObject p) => p.GetComponent<PlayerHealth>().currentHealth;

    [Fact]
    public void J14_Arrow_HitsEnemyAndLeavesImpact()
    {
        var e = World.Enemy<EnemyHealth>(0);
        Shoot();
        Host.Run(0.2f);
        // The arrow's 20 damage takes the enemy from 30 to 10. The arrow is gone and one impact
        // remains.
        Assert.Equal((10, 0, 1), (e.currentHealth, Count("Arrow(Clone)"), Count("Impact(Clone)")));
    }

    [Fact]
    public void J15_Crossbow_AimsAndShootsEvery3_1s()
    {
        Player();
        // The crossbow's trigger is 10 wide and centred at x 3, so it reaches the player at x 0.
        var cb = Trig<Crossbow>(3, 0.5f, 10, 1);
        cb.anim = cb.gameObject.AddComponent<Animator>();
        cb.arrowPrefab = Host.Prefab("Bolt");
        cb.firePoint = World.Child("", cb.transform, 0.6f).transform;
        Host.Run(1.2f);
        GameObject a = Host.Scene.Single(g => g.name == "Bolt(Clone)");
        Assert.Equal(cb.firePoint.position, a.transform.position);
        // The bolt leaves the fire point aimed along -x, toward the player on its left.
        Assert.Equal(-1f, a.transform.right.x, 3);
        Host.Run(3f);
        // A second bolt appears only between 4.2 s and 4.3 s, which fits the 3.1 s interval in the
        // test's name.
        Assert.Equal(1, Count("Bolt(Clone)"));
        Host.Run(0.1f);
        Assert.Equal(2, Count("Bolt(Clone)"));
    }

    [Fact]
    public void J16_Crusher_FallsShakesDamagesAndRises()
    {
        var p = Player();
        var e = World.Enemy<EnemyHealth>(0);
        var c = Trig<Crusher>(0, 4);
        // The crusher drops 2.8 units from y 4 to 1.2 at downspeed 10, about 0.28 s, so the 0.35 s
        // run covers the fall.
        c.up = World.Child("", null, 0, 4).transform;
        c.down = World.Child("", null, 0, 1.2f).transform;
        c.downspeed = 10;
        c.upspeed = 2;
        c.camAnim = new GameObject().AddComponent<Animator>();
        Host.Run(0.35f);
        Assert.True(c.camAnim.GetBool("shake"));
        // The player and the enemy under the crusher each take 20, from 100 to 80 and from 30 to
        // 10. The camera animator's shake is set.
        Assert.Equal((80, 10), (Hp(p), e.currentHealth));
        Host.Run(0.5f);
        // At upspeed 2 it is back above y 2 half a second later.
        Assert.True(c.transform.position.y > 2f);
    }

    [Fact]
    public void J17_Destructibles_DiesDropsCoinAndIsRemoved()
    {
        World.Audio();
        var d = Trig<Destructibles>(0, 0);
        d.gameObject.AddComponent<Animator>();
        var sh = d.gameObject.AddComponent<UnityEngine.Rendering.Universal.ShadowCaster2D>();
        // With 25 health, 10 damage leaves 15 and 20 more kills it.
        d.maxHealth = 25;
        d.coinPrefab = World.CoinPrefab();
        S();
        d.TakeDamage(10);
        Assert.Equal(15, d.currentHealth);
        d.TakeDamage(20);
        Assert.True(d.animator.GetBool("Die") && World.Playing("Destructible"));
        // On death the collider and the 2D shadow caster are switched off, and one coin drops.
        Assert.False(d.GetComponent<BoxCollider2D>().enabled || sh.enabled);
        Assert.Equal(1, Count("Coin(Clone)"));
        Host.Run(0.6f);
        // A Unity object's bool conversion stays true until the object is destroyed, which happens
        // between 0.6 s and 0.7 s after death.
        Assert.True(d);
        Host.Run(0.1f);
        Assert.False(d);
    }

    [Fact]
    public void J18_Coin_PickupAddsValueAndShowsHud()
    {
        var p = Player();
        GameObject c = World.CoinPrefab();
        c.GetComponent<Coin>().value = 3;
        // The coin appears on the player, so one frame is enough to collect it. Its value of 3
        // goes into the backpack, a pickup effect replaces the coin and the HUD text updates.
        Object.Instantiate(c, p.transform.position, Quaternion.identity);
        S();
        Assert.True(World.backpack.coins == 3 && World.Playing("Coin"));
        Assert.Equal((0, 1), (Count("Coin(Clone)"), Count("CoinPickup(Clone)")));
        Assert.Equal("3", PlayerInterface.Instance.coinsText.text);
    }

    [Fact]
    public void J19_Chest_OpensOnceDropsKeyToPickUp()
    {
        var p = Player();
        // The chest's 1 by 3 trigger is centred at y 2 and spans y 0.5 to 3.5, so it reaches the
        // player standing at 0.5.
        var ch = Trig<Chest>(0, 2, 1, 3);
        var an = ch.gameObject.AddComponent<Animator>();
        Host.Set(ch, "anim", an);
        GameObject kp = Host.Prefab("Key");
        kp.AddComponent<BoxCollider2D>().isTrigger = true;
        kp.AddComponent<Key>().backpack = World.backpack;
        Host.Set(ch, "keyPrefab", kp);
        Host.Run(0.4f);
        // By 0.4 s the chest is open with no key yet, and by 0.45 s one key is at y 1.5.
        Assert.True(an.GetBool("Open") && World.Playing("Chest") && Count("Key(Clone)") == 0);
        Host.Run(0.05f);
        Assert.Equal(1.5f, Host.Scene.Single(g => g.name == "Key(Clone)").transform.position.y, 3);
        // The player steps onto the key, moves away to x 5 and comes back into the chest trigger.
        // Ending with one collected key and none in the scene shows the chest does not drop
        // another.
        p.transform.position = new Vector3(0, 1.5f);
        S();
        p.transform.position = Vector3.right * 5;
        S();
        p.transform.position = Vector3.up;
        Host.Run(0.5f);
        Assert.Equal((1, 0), (World.backpack.keys, Count("Key(Clone)")));
    }

    static Door Door(bool b)
    {
        var d = Trig<Door>(0, 0.5f);
        // One flag sets both needKey and needInteraction, and the door sends the player to x 8.
        d.needKey = d.needInteraction = b;
        d.newPosition = Vector2.right * 8;
        return d;
    }

    [Fact]
    public void J20_Door_EWithKeyFadesAndMovesPlayer()
    {
        var p = Player();
        var d = Door(true);
        d.objectToEnable = new GameObject();
        d.objectToEnable.SetActive(false);
        d.objectToDisable = new GameObject();
        S();
        // Pressing E without a key does nothing, and input stays enabled.
        Host.Press(KeyCode.E);
        S();
        Assert.True(PlayerController.inputEnabled);
        World.backpack.keys = 1;
        // With a key, E spends it, plays the locked-door sound and enables objectToEnable.
        Host.Press(KeyCode.E);
        S();
        Assert.True(World.backpack.keys == 0 && World.Playing("LockedDoor") && d.objectToEnable.activeSelf);
        // Half a second in, input is blocked, the screen is fading and the player has not moved
        // yet. 0.35 s later the player is at x 8, input is back and objectToDisable is hidden.
        Host.Run(0.5f);
        Assert.False(PlayerController.inputEnabled || p.transform.position.x > 1);
        Assert.True(PlayerInterface.Instance.fadeImage.color.a > 0.5f);
        Host.Run(0.35f);
        Assert.Equal(8f, p.transform.position.x, 2);
        Assert.True(PlayerController.inputEnabled && !d.objectToDisable.activeSelf);
    }

    [Fact]
    public void Door_NoInteractionOpensOnEntry()
    {
        var p = Player();
        Door(false);
        // Without needKey or needInteraction, standing in the trigger moves the player within a
        // second.
        Host.Run(1f);
        Assert.Equal(8f, p.transform.position.x, 2);
    }

    [Fact]
    public void Arrow_SkipsInvenciblePlayer_HitsOthers_Expires()
    {
        var p = Player();
        // On the Invencible layer the arrow passes through: health stays at 100 and the arrow is
        // still in flight.
        p.layer = LayerMask.NameToLayer("Invencible");
        Shoot();
        Host.Run(0.3f);
        Assert.Equal((100, 1), (Hp(p), Count("Arrow(Clone)")));
        p.layer = 6;
        Shoot();
        Host.Run(0.3f);
        // Back on layer 6 the second arrow hits for 20, and the arrow still counted is the first
        // one.
        Assert.Equal((80, 1), (Hp(p), Count("Arrow(Clone)")));
        // 2.5 s later every arrow and impact has expired.
        Host.Run(2.5f);
        Assert.Equal(0, Count("Arrow(Clone)") + Count("Impact(Clone)"));
    }
}
