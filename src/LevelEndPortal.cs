/*
 * When the player enters the trigger, fades out the current music over one second and saves the
 * backpack's coins, keys and weapons through SceneTransitionManager. It then fades the interface
 * and moves to nextSceneName.
 */
using UnityEngine;

public class LevelEndPortal : MonoBehaviour
{
    public string nextSceneName;
    public Backpack backpack;
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            AudioManager.instance.FadeOut(AudioManager.currentMusic, 1f);
            SceneTransitionManager.Instance.SaveCoins(backpack.coins);
            SceneTransitionManager.Instance.SaveKeys(backpack.keys);
            SceneTransitionManager.Instance.SaveWeapons(backpack.weapons);
            PlayerInterface.Instance.FadeOut();
            SceneTransitionManager.Instance.TransitionToScene(nextSceneName);
        }
    }
}
