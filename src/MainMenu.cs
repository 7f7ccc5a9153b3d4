/*
 * Runs the main menu's settings and game-start actions. On start it plays the menu music and fills
 * the resolution dropdown with four fixed sizes. It forces 1920 x 1080 and fills the quality
 * dropdown from the project's quality names, selecting level 3. The slider callbacks turn linear
 * slider values into decibels on mixer parameters. PlayGame and LastLevel both clear the static
 * death and pause state, unfreeze time, destroy the current "Player" object and empty the
 * backpack. PlayGame then resets the SceneTransitionManager counters and loads "Level1", while
 * LastLevel refills the backpack from saved values and reloads the stored scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using System.Collections;              // <-- para coroutines
using System.Collections.Generic;

public class MainMenu : MonoBehaviour
{
    public SceneTransitionManager stm;
    public Backpack backpack;
    public AudioMixer audioMixer;
    public GameObject introPanel;

    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider sfxSlider;
    [SerializeField] private Slider mstSlider;
    public TMP_Dropdown resolutionDropdown;
    public TMP_Dropdown qualityDropdown;

    /// <summary>
    /// Filled in Start in the same order as the dropdown options, so dropdown index i selects
    /// resolutions[i]. SetResolution therefore relies on Start having already run.
    /// </summary>
    Resolution[] resolutions;

    void Start()
    {
        GetComponent<AudioSource>().Play();

        List<Resolution> res = new List<Resolution>
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
            new Resolution { width = 2560, height = 1440 }
        };
        resolutions = res.ToArray();

        resolutionDropdown.ClearOptions();
        var options = new List<string>();

        int currentResolutionIndex = 0;

        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + " x " + resolutions[i].height;
            options.Add(option);

            // 1920 x 1080 is the third entry, so the dropdown starts on index 2, which matches the
            // resolution forced just below.
            if (resolutions[i].width == 1920 && resolutions[i].height == 1080)
            {
                currentResolutionIndex = i;
            }
        }

        // ⚙️ força resolução correta na inicialização
        Screen.SetResolution(1920, 1080, Screen.fullScreen);

        resolutionDropdown.AddOptions(options);
        resolutionDropdown.value = currentResolutionIndex;
        resolutionDropdown.RefreshShownValue();

        qualityDropdown.ClearOptions();
        var optionsq = new List<string>(QualitySettings.names);
        qualityDropdown.AddOptions(optionsq);
        // Index 3 into QualitySettings.names, so the project needs at least four quality levels.
        // Calling SetQuality(3) keeps the applied level equal to the one shown.
        qualityDropdown.value = 3;
        qualityDropdown.RefreshShownValue();

        SetQuality(3); //Qualidade de Atualizações type Alta
    }

    public void SetResolution(int resolutionIndex)
    {
        StartCoroutine(ApplyResolution(resolutionIndex));
    }

    private IEnumerator ApplyResolution(int resolutionIndex)
    {
        Resolution resolution = resolutions[resolutionIndex];

        // Changes only the size and keeps the current fullscreen state.
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);

        yield return null; // espera 1 frame

        Canvas.ForceUpdateCanvases(); // força recalcular o tamanho da UI

        yield return null; // aguarda mais um frame para evitar cortes
    }

    public void SetQuality(int qualityIndex)
    {
        QualitySettings.SetQualityLevel(qualityIndex);
    }

    public void SetFullScreen(bool isFullScreen)
    {
        Screen.fullScreen = isFullScreen;
    }

    public void SetMasterVolume()
    {
        float volume = mstSlider.value;
        // Converts the linear slider value to decibels. A value of 1 gives 0 dB, 0.5 gives about
        // -6 dB and 0.1 gives -20 dB. The exposed mixer parameter names must match these strings
        // exactly.
        audioMixer.SetFloat("MasterVolume", Mathf.Log10(volume) * 20);
    }

    public void SetMusicVolume()
    {
        float volume = musicSlider.value;
        audioMixer.SetFloat("MusicVolume", Mathf.Log10(volume) * 20);
    }

    public void SetSFXVolume()
    {
        float volume = sfxSlider.value;
        audioMixer.SetFloat("SFXVolume", Mathf.Log10(volume) * 20);
    }

    public void PlayGame()
    {
        introPanel.SetActive(false);
        AudioManager.instance.Stop("Intro");

        // These flags are static on PlayerController and survive scene loads, so a game started
        // after a death or from the pause menu must clear them here. Time.timeScale is restored
        // for the same reason.
        PlayerController.isDead = false;
        PlayerController.inputEnabled = true;

        Time.timeScale = 1f;

        if (PlayerInterface.Instance != null)
        {
            PlayerInterface.GameIsPaused = false;
            PlayerInterface.Instance.pauseMenu.SetActive(false);
            PlayerInterface.Instance.gameoverscrean.SetActive(false);
        }

        // Remove o player antigo
        GameObject oldPlayer = GameObject.FindGameObjectWithTag("Player");
        if (oldPlayer != null)
        {
            // A destroyed object compares equal to null in Unity, so the player in the loaded
            // scene can register itself as the single PlayerController instance in its Awake.
            Destroy(oldPlayer);
        }

        // Reset OBRIGATÓRIO
        backpack.ResetBackpack();

        if (SceneTransitionManager.Instance != null)
        {
            SceneTransitionManager.Instance.ResetCoins();
            SceneTransitionManager.Instance.ResetKeys();
            SceneTransitionManager.Instance.ResetWeapons(); // MUITO IMPORTANTE
        }

        // Carrega a fase
        SceneManager.LoadScene("Level1");

        // LoadScene finishes on a later frame, so these calls refresh the interface from the
        // backpack reset above rather than from Level1's objects.
        if (PlayerInterface.Instance != null)
        {
            PlayerInterface.Instance.UpdateWeaponIcons();
            PlayerInterface.Instance.UpdateWeaponHighlight(-1);
            PlayerInterface.Instance.RefreshCurrencyDisplay();
        }
    }

    public void LastLevel()
    {
        GetComponent<AudioSource>().Stop();

        PlayerController.isDead = false;
        PlayerController.inputEnabled = true;

        Time.timeScale = 1f;

        if (PlayerInterface.Instance != null)
        {
            PlayerInterface.GameIsPaused = false;
            PlayerInterface.Instance.pauseMenu.SetActive(false);
            PlayerInterface.Instance.gameoverscrean.SetActive(false);
        }

        GameObject oldPlayer = GameObject.FindGameObjectWithTag("Player");
        if (oldPlayer != null)
        {
            Destroy(oldPlayer);
        }

        backpack.ResetBackpack();

        // Copied after ResetBackpack so the saved coins, keys and weapons replace the backpack's
        // contents instead of adding to them. Weapons are re-added in their saved order.
        backpack.coins = SceneTransitionManager.Instance.savedCoins;
        backpack.keys = SceneTransitionManager.Instance.savedKeys;

        foreach (Weapon weapon in SceneTransitionManager.Instance.GetSavedWeapons())
        {
            backpack.AddWeapon(weapon);
        }

        if (PlayerInterface.Instance != null)
        {
            // Subscribed before loading so that PlayerInterface's handler runs once the stored
            // scene has finished loading.
            SceneManager.sceneLoaded += PlayerInterface.Instance.OnSceneReloaded;
        }
        SceneManager.LoadScene(SceneTransitionManager.Instance.lastScene);
    }

    public void QuitGame()
    {
        Debug.Log("Quit");
        Application.Quit();
    }

    public void OpenIntro()
    {
        GetComponent<AudioSource>().Stop();

        // PlayGame later hides this panel and stops the "Intro" sound started here.
        introPanel.SetActive(true);

        AudioManager.instance.Play("Intro");
    }
}
