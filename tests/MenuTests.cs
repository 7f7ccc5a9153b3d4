/*
 * Exercises the main menu's display settings and volume sliders, and its buttons for a new run,
 * the last level, the intro and quitting. The constructor resets World and builds the HUD, the
 * audio manager and a SceneTransitionManager. It then builds a menu object with its own
 * AudioSource, a mixer, a hidden intro panel and two dropdowns. One frame runs so that each test
 * starts after the menu's startup. Scene, Music and Db read back the active scene name, whether
 * the menu music plays, and a mixer parameter rounded to whole decibels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    PlayerInterface hud;
    SceneTransitionManager stm;
    MainMenu m;

    public MenuTests()
    {
        World.Reset();
        hud = World.Hud();
        World.Audio();
        stm = new GameObject("STM").AddComponent<SceneTransitionManager>();
        var go = new GameObject("Menu");
        go.AddComponent<AudioSource>();
        m = go.AddComponent<MainMenu>();
        m.backpack = World.backpack;
        m.audioMixer = new AudioMixer();
        (m.introPanel = new GameObject("Intro")).SetActive(false);
        m.resolutionDropdown = go.AddComponent<TMP_Dropdown>();
        m.qualityDropdown = go.AddComponent<TMP_Dropdown>();
        Host.Step(1f / 60);
    }

    string Scene => SceneManager.GetActiveScene().name;
    bool Music => m.GetComponent<AudioSource>().isPlaying;
    /// <summary>
    /// Rounding lets the -6.02 from a 0.5 slider compare equal to -6.
    /// </summary>
    float Db(string p) { m.audioMixer.GetFloat(p, out float v); return System.MathF.Round(v); }

    [Fact]
    public void J27_MainMenu_SettingsListsAndVolumes()
    {
        TMP_Dropdown r = m.resolutionDropdown, q = m.qualityDropdown;
        // After startup the resolution list has 4 entries with 1920 x 1080 selected, and quality
        // level 3 shows as High.
        Assert.Equal((true, 4, "1920 x 1080", "High", 1920, 3), (Music, r.options.Count, r.options[r.value].text, q.options[q.value].text, Screen.width, QualitySettings.GetQualityLevel()));
        m.SetResolution(0); m.SetQuality(1); m.SetFullScreen(true);
        Assert.Equal((720, 1, true), (Screen.height, QualitySettings.GetQualityLevel(), Screen.fullScreen));
        string[] f = { "musicSlider", "sfxSlider", "mstSlider" }; float[] v = { 0.5f, 0.1f, 1 };
        for (int i = 0; i < 3; i++) Host.Set(m, f[i], new UnityEngine.UI.Slider { value = v[i] });
        m.SetMusicVolume(); m.SetSFXVolume(); m.SetMasterVolume();
        // The expected -6, -20 and 0 equal 20·log10 of the slider values 0.5, 0.1 and 1.
        Assert.Equal((-6f, -20f, 0f), (Db("MusicVolume"), Db("SFXVolume"), Db("MasterVolume")));
    }

    [Fact]
    public void J28_MainMenu_PlayGameResetsRunAndLoadsLevel1()
    {
        World.Player();
        World.backpack.AddWeapon(World.Weapon(10));
        stm.SaveWeapons(World.backpack.weapons);
        // This is the run state a dead player leaves behind: paused, dead, game over shown and
        // time stopped.
        PlayerInterface.GameIsPaused = PlayerController.isDead = true;
        hud.gameoverscrean.SetActive(true);
        Time.timeScale = 0;
        m.PlayGame();
        // Slot icons are cleared at once, while the scene load and player removal show only after
        // the next frame.
        Assert.False(hud.weaponSlots[0].enabled);
        Host.Step(1f / 60);
        Assert.Null(GameObject.FindGameObjectWithTag("Player"));
        Assert.Equal(("Level1", 1f, false, false, false), (Scene, Time.timeScale, PlayerInterface.GameIsPaused, PlayerController.isDead, hud.gameoverscrean.activeSelf));
        Assert.Empty(stm.GetSavedWeapons());
    }

    [Fact]
    public void J29_MainMenu_LastLevelRefillsBackpackAndReloads()
    {
        var w = World.Weapon(10);
        stm.SaveCoins(7); stm.SaveKeys(2); stm.SaveWeapons(new() { w });
        stm.lastScene = "Level2";
        hud.UpdateWeaponIcons();
        // LastLevel is first called with no HUD instance. The assertions follow the second call,
        // made with the HUD restored.
        PlayerInterface.Instance = null;
        m.LastLevel();
        PlayerInterface.Instance = hud;
        m.LastLevel();
        var b = World.backpack;
        Assert.Equal((false, 7, 2, w), (Music, b.coins, b.keys, b.weapons[0]));
        // Icons stay disabled until Level2 has loaded, one frame later.
        Assert.False(hud.weaponSlots[0].enabled);
        Host.Step(1f / 60);
        Assert.Equal(("Level2", true), (Scene, hud.weaponSlots[0].enabled));
    }

    [Fact]
    public void J30_MainMenu_OpenIntroAndQuit()
    {
        m.OpenIntro();
        Assert.Equal((false, true, true), (Music, m.introPanel.activeSelf, World.Playing("Intro")));
        // The test expects QuitGame to raise Application.quitting.
        bool quit = false; Application.quitting += () => quit = true;
        m.QuitGame(); Assert.True(quit);
    }
}
