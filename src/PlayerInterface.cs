using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Persistent HUD: health and mana bars, roll cooldown, weapon slots, coins and keys, the screen
/// fade, and the game over and outro panels.
/// </summary>
public class PlayerInterface : MonoBehaviour
{
    public static PlayerInterface Instance;
    public static bool GameIsPaused = false;

    public GameObject pauseMenu;
    public GameObject gameoverscrean;
    public GameObject outroPanel;

    public Backpack backpack;

    [Header("Health / Mana")]
    public Slider healthSlider;
    public Slider manaSlider;
    public Image healthFill;
    public Image manaFill;
    [SerializeField] private Color flashColor = Color.white;

    [Header("Roll")]
    public Image rollCooldownImage;

    [Header("Weapons")]
    public Image[] weaponSlots;
    public GameObject[] weaponHighlights;

    [Header("Currency")]
    public TMP_Text coinsText;
    public TMP_Text keysText;

    [Header("Fade")]
    public Image fadeImage;
    public const float FadeDuration = 0.8f;

    void Awake()
    {
        // Set here because PlayerController.Awake and PlayerHealth.Start read it.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        // The shop and doors change the backpack without notifying the HUD.
        RefreshCurrencyDisplay();
    }

    public void SetMaxHealth(int health)
    {
        healthSlider.maxValue = health;
    }

    public void SetHealth(int health)
    {
        healthSlider.value = health;
    }

    public void FlashHealthDamage()
    {
        StartCoroutine(FlashFill(healthFill));
    }

    public void SetMaxMana(int mana)
    {
        manaSlider.maxValue = mana;
    }

    public void SetMana(int mana)
    {
        manaSlider.value = mana;
    }

    public void FlashManaWarning()
    {
        StartCoroutine(FlashFill(manaFill));
    }

    IEnumerator FlashFill(Image fill)
    {
        Color original = fill.color;
        // A flash already showing is left to finish, so it does not save the flash colour as the
        // original.
        if (original.Equals(flashColor)) yield break;

        fill.color = flashColor;
        yield return new WaitForSeconds(0.1f);
        fill.color = original;
    }

    public void UpdateRollCooldown(float progress)
    {
        rollCooldownImage.fillAmount = progress;
    }

    public void UpdateWeaponIcons()
    {
        for (int i = 0; i < weaponSlots.Length; i++)
        {
            if (i < backpack.weapons.Count)
            {
                weaponSlots[i].sprite = backpack.weapons[i].icon;
                weaponSlots[i].enabled = true;
            }
            else
            {
                weaponSlots[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Shows only the highlight at index; -1 hides them all.
    /// </summary>
    public void UpdateWeaponHighlight(int index)
    {
        for (int i = 0; i < weaponHighlights.Length; i++)
        {
            weaponHighlights[i].SetActive(i == index);
        }
    }

    public void RefreshCurrencyDisplay()
    {
        coinsText.text = backpack.coins.ToString();
        keysText.text = backpack.keys.ToString();
    }

    public void FadeOut()
    {
        StartCoroutine(FadeRoutine());
    }

    /// <summary>
    /// Fades to black over 0.8 s, then back over 0.8 s. Door and the level exit act at the 0.8 s
    /// mark, while the screen is covered.
    /// </summary>
    IEnumerator FadeRoutine()
    {
        Color color = fadeImage.color;
        float timer = 0f;

        while (timer < FadeDuration)
        {
            timer += Time.deltaTime;
            color.a = Mathf.Clamp01(timer / FadeDuration);
            fadeImage.color = color;
            yield return null;
        }

        timer = 0f;
        while (timer < FadeDuration)
        {
            timer += Time.deltaTime;
            color.a = 1f - Mathf.Clamp01(timer / FadeDuration);
            fadeImage.color = color;
            yield return null;
        }
    }

    public void GameOverScreen()
    {
        gameoverscrean.SetActive(true);
        Time.timeScale = 0f;
    }

    public void OpenOutro()
    {
        outroPanel.SetActive(true);
    }

    /// <summary>
    /// Subscribed by MainMenu.LastLevel; runs once after the saved scene loads.
    /// </summary>
    public void OnSceneReloaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= OnSceneReloaded;
        UpdateWeaponIcons();
        UpdateWeaponHighlight(-1);
        RefreshCurrencyDisplay();
    }
}
