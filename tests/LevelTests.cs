/*
 * Checks level props one scene at a time: a door, a healing fireplace, hit flashes, the level-end
 * portal, scenery motion and the weapon shop. xUnit builds a new instance for each test, so the
 * constructor's World.Reset gives every test fresh static flags and a fresh backpack, which B
 * reads. Each test places objects with Obj or Trigger and assigns the fields a scene would hold.
 * It then drives frames through Host and asserts on the resulting state. Hero and Shop attach to
 * World's current backpack and audio manager, so they must run after the reset.
 */
using System.Linq;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
    public LevelTests() => World.Reset();

    /// <summary>
    /// One frame at 60 frames per second, for single Host.Step calls.
    /// </summary>
    const float F = 1f / 60;
    static Backpack B => World.backpack;

    static GameObject Obj(string n, float x = 0, float y = 0)
    {
        // The tag is set to the name, so objects named Player or MainCamera carry the tags of the
        // same name.
        var g = new GameObject(n) { tag = n };
        g.transform.position = new Vector3(x, y);
        return g;
    }

    static T Trigger<T>(float x = 0) where T : Component, new()
    {
        // x defaults to 0, where Hero places the player, so the trigger overlaps it.
        var g = Obj("T", x);
        g.AddComponent<BoxCollider2D>().isTrigger = true;
        return g.AddComponent<T>();
    }

    static GameObject Hero()
    {
        // Builds the HUD, the audio manager and a 60-unit-wide floor whose top is at y 0, then the
        // player standing on it at (0, 0.5).
        World.Hud(); World.Audio(); World.Ground(0, -0.5f, 60);
        return World.Player();
    }

    static NPCShop Shop()
    {
        var s = Trigger<NPCShop>();
        s.animator = s.gameObject.AddComponent<Animator>();
        (s.shopUI, s.fala, s.playerBackpack, s.bow) = (Obj("UI"), Obj("Fala"), B, World.Weapon(5));
        // The shop UI starts hidden so that opening it shows up through activeSelf.
        s.shopUI.SetActive(false);
        return s;
    }

    [Fact]
    public void J21_DoorBehavior_OpensWithSoundAndCloses()
    {
        World.Audio();
        var d = Obj("Door").AddComponent<DoorBehavior>();
        (d.up, d.down, d.doorSpeed) = (Obj("Up", 0, 3).transform, Obj("Down").transform, 2);
        d.OpenDoor();
        Assert.True(World.Playing("StoneDoor"));
        // Up is 3 units above the door, and 2 seconds of opening at doorSpeed 2 reach it. Half a
        // second of closing then lowers it by 1, to the asserted y of 2.
        Host.Run(2);
        d.CloseDoor();
        Host.Run(0.5f);
        Assert.Equal(2f, d.transform.position.y, 3);
    }

    [Fact]
    public void J22_FireplaceHealing_HealsInsideWithSound()
    {
        var h = Hero().GetComponent<PlayerHealth>();
        var f = Trigger<FireplaceHealing>();
        (f.healAmount, f.healInterval) = (5, 0.09f);
        Host.Step(F);
        h.TakeDamage(30);
        // From 70, half a second at one heal every 0.09 s gives five heals of 5, which is the
        // asserted 95.
        Host.Run(0.5f);
        Assert.True(World.Playing("Fireplace"));
        Assert.Equal(95, h.currentHealth);
        // Moving the player out of the fireplace trigger must stop both the sound and the healing.
        h.transform.position = new Vector3(5, 0.5f);
        Host.Run(0.5f);
        Assert.False(World.Playing("Fireplace"));
        Assert.Equal(95, h.currentHealth);
    }

    [Fact]
    public void J23_FlashEffect_FadesOwnMaterialAndRestarts()
    {
        var r = Obj("Hit").AddComponent<SpriteRenderer>();
        // The material is shared. The test checks that Flash changes only the renderer's own copy,
        // which r.material returns, and leaves m at 0.
        var m = r.sharedMaterial = new Material();
        var fx = r.gameObject.AddComponent<FlashEffect>();
        float A() => r.material.GetFloat("_FlashAmount");
        fx.Flash();
        Assert.Equal(1f, A());
        Assert.Equal(0f, m.GetFloat("_FlashAmount"));
        Host.Run(0.1f);
        Assert.Equal(0.6f, A(), 3);
        // A second Flash mid-fade must lift the amount back near 1 rather than continue down from
        // 0.6.
        fx.Flash();
        Assert.True(A() > 0.9f);
        Host.Run(0.3f);
        Assert.Equal(0f, A());
    }

    [Fact]
    public void J24_LevelEndPortal_FadesSavesAndLoadsNext()
    {
        Hero();
        var stm = Obj("S").AddComponent<SceneTransitionManager>();
        // The portal test needs a playing level theme to fade, and the audio list includes a
        // "Music" sound for it.
        Host.Set(Obj("M").AddComponent<LevelMusic>(), "musicName", "Music");
        var portal = Trigger<LevelEndPortal>();
        (portal.nextSceneName, portal.backpack) = ("Level2", B);
        var w = World.Weapon(5);
        (B.coins, B.keys) = (7, 2);
        B.weapons.Add(w);
        // Half a second in, the transition is midway. The music volume is 0.5, the HUD fade image
        // is above 0.6 alpha, and coins, keys and weapons are already saved.
        Host.Run(0.5f);
        Assert.True(World.Playing("Music"));
        // Clearing the backpack before the check shows that the saved weapons are kept in a list
        // apart from the backpack's.
        B.weapons.Clear();
        Assert.Equal(0.5f, AudioManager.instance.sounds.Last().source.volume, 2);
        Assert.True(PlayerInterface.Instance.fadeImage.color.a > 0.6f);
        Assert.Equal((7, 2, w), (stm.savedCoins, stm.savedKeys, stm.GetSavedWeapons().Single()));
        // By 1.1 s the next scene is active and the music has stopped.
        Host.Run(0.6f);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.False(World.Playing("Music"));
    }

    [Fact]
    public void J25_Scenery_ChainParallaxAndCameraFollow()
    {
        var chain = Obj("C").AddComponent<Chain>();
        chain.swingFrequency = 10;
        var cam = Obj("MainCamera", 10, 4);
        cam.AddComponent<Camera>();
        var layer = Obj("L", 0, 2);
        Host.Set(layer.AddComponent<ParallaxLayer>(), "parallaxMultiplier", 0.5f);
        var cm = Obj("CM").AddComponent<CinemachineCamera>();
        var follow = cm.gameObject.AddComponent<CameraFollow>();
        var p = Obj("Player");
        // The chain's tilt is sampled over 72 frames, or 1.2 seconds. The peak absolute y of its
        // right vector must stay inside a narrow band.
        var max = Enumerable.Range(0, 72).Max(_ => { Host.Step(F); return Mathf.Abs(chain.transform.right.y); });
        Assert.InRange(max, 0.08f, 0.0872f);
        // The layer has not moved yet, so parallax measures camera motion from where the camera
        // started.
        Assert.Equal(new Vector3(0, 2), layer.transform.position);
        // The camera moves by (10, 2). With multiplier 0.5 the layer moves by (5, 1), from (0, 2)
        // to (5, 3).
        cam.transform.position = new Vector3(20, 6);
        Host.Step(F);
        Assert.Equal(new Vector3(5, 3), layer.transform.position);
        // CameraFollow has taken the object named and tagged Player as the Cinemachine follow
        // target.
        Assert.Same(p.transform, cm.Follow);
        GameObject.Destroy(p);
        p = Obj("Player", 3);
        // After the old player is destroyed and a new one is made, ReconfigurarCamera must switch
        // the follow target to the new transform within a quarter second.
        follow.ReconfigurarCamera();
        Host.Run(0.25f);
        Assert.Same(p.transform, cm.Follow);
    }

    [Fact]
    public void J26_NPCShop_OpensSellsClosesAndHammers()
    {
        var p = Hero();
        var s = Shop();
        var hud = PlayerInterface.Instance;
        B.coins = 60;
        // E is pressed while the player stands in the shop's trigger. This opens the UI, pauses
        // the game and blocks player input.
        Host.Press(KeyCode.E);
        Host.Step(F);
        Assert.True(s.shopUI.activeSelf && PlayerInterface.GameIsPaused && !PlayerController.inputEnabled);
        // A lit highlight in slot 2 must be switched off by the purchase.
        hud.weaponHighlights[2].SetActive(true);
        s.BuyWeapon("Bow");
        // 60 coins minus the bow's price of 50 leaves 10. The bow becomes the only weapon and the
        // first slot icon.
        Assert.Equal((10, s.bow), (B.coins, B.weapons.Single()));
        Assert.Same(s.bow.icon, hud.weaponSlots[0].sprite);
        Assert.False(hud.weaponHighlights[2].activeSelf);
        s.CloseShop();
        Assert.False(s.shopUI.activeSelf || PlayerInterface.GameIsPaused || !PlayerController.inputEnabled);
        // With the player near, AudioHammer leaves one "One shot audio" object playing. That is
        // the name AudioSource.PlayClipAtPoint gives its temporary object.
        s.gameObject.SendMessage("AudioHammer");
        Assert.True(Host.Scene.Single(g => g.name == "One shot audio").GetComponent<AudioSource>().isPlaying);
        // At x 11 the player is far enough away that a second call creates no new one-shot object.
        p.transform.position = new Vector3(11, 0.5f);
        s.gameObject.SendMessage("AudioHammer");
        Assert.Single(Host.Scene, g => g.name == "One shot audio");
    }

    [Fact]
    public void NPCShop_SellsOnlyForEnoughCoins()
    {
        Hero();
        var s = Shop();
        // 49 coins is one short of the bow's price, so this purchase must change nothing.
        Host.Step(F);
        B.coins = 49;
        s.BuyWeapon("Bow");
        Assert.Equal(49, B.coins);
        B.coins = 50;
        s.BuyWeapon("Bow");
        // With 0 coins left, the Axe request adds nothing, and the backpack holds only the bow.
        s.BuyWeapon("Axe");
        Assert.Equal((0, 1), (B.coins, B.weapons.Count));
    }
}
