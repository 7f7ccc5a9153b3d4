/*
 * Starts this scene's music on Start and records its name as the current music, which
 * LevelEndPortal later fades out.
 */
using UnityEngine;

public class LevelMusic : MonoBehaviour
{
    [SerializeField] private string musicName;
    
    private void Start()
    {
        AudioManager.instance.Play(musicName);
        AudioManager.currentMusic = musicName;
    }
}
