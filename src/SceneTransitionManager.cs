using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent store for the inventory between levels, and the delayed scene load used by the
/// level exit and the menu.
/// </summary>
public class SceneTransitionManager : MonoBehaviour
{
    public static SceneTransitionManager Instance;

    public int savedCoins;
    public int savedKeys;
    private List<Weapon> savedWeapons = new List<Weapon>();

    /// <summary>
    /// The last scene entered through TransitionToScene, loaded again by MainMenu.LastLevel.
    /// </summary>
    public string lastScene = "Level1";

    void Awake()
    {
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

    public void SaveCoins(int coins)
    {
        savedCoins = coins;
    }

    public void SaveKeys(int keys)
    {
        savedKeys = keys;
    }

    public void SaveWeapons(List<Weapon> weapons)
    {
        // A copy, so later changes to the backpack do not alter the saved list.
        savedWeapons = new List<Weapon>(weapons);
    }

    public void ResetCoins()
    {
        savedCoins = 0;
    }

    public void ResetKeys()
    {
        savedKeys = 0;
    }

    public void ResetWeapons()
    {
        savedWeapons.Clear();
    }

    public List<Weapon> GetSavedWeapons()
    {
        return savedWeapons;
    }

    public void TransitionToScene(string sceneName)
    {
        lastScene = sceneName;
        StartCoroutine(LoadSceneAfterFade(sceneName));
    }

    IEnumerator LoadSceneAfterFade(string sceneName)
    {
        // Matches the HUD fade, so the load happens behind a covered screen.
        yield return new WaitForSeconds(PlayerInterface.FadeDuration);
        SceneManager.LoadScene(sceneName);
    }
}
