using System.Collections;
using UnityEngine;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    public float volume = 1f;
    public bool loop;

    [HideInInspector]
    public AudioSource source;
}

/// <summary>
/// Persistent sound player. Each Sound gets its own AudioSource and is addressed by name.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    /// <summary>
    /// Set by LevelMusic so the level exit can fade out the current track.
    /// </summary>
    public static string currentMusic;

    public Sound[] sounds;

    void Awake()
    {
        // The first instance persists across scenes; later copies remove themselves.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.loop = s.loop;
        }
    }

    public void Play(string name)
    {
        Sound s = FindSound(name);
        if (s == null) return;
        s.source.Play();
    }

    public void Stop(string name)
    {
        Sound s = FindSound(name);
        if (s == null) return;
        s.source.Stop();
    }

    public void FadeOut(string name, float duration)
    {
        Sound s = FindSound(name);
        if (s == null) return;
        StartCoroutine(FadeOutRoutine(s, duration));
    }

    IEnumerator FadeOutRoutine(Sound s, float duration)
    {
        float startVolume = s.source.volume;
        float timer = 0f;

        while (timer < duration)
        {
            timer += Time.deltaTime;
            s.source.volume = Mathf.Lerp(startVolume, 0f, timer / duration);
            yield return null;
        }

        s.source.Stop();
        // Restored so the next Play is heard at the normal volume.
        s.source.volume = startVolume;
    }

    /// <summary>
    /// Plays the clip once at a world position, through a temporary source.
    /// </summary>
    public void PlayAtPosition(string name, Vector3 position, float volume)
    {
        Sound s = FindSound(name);
        if (s == null) return;
        AudioSource.PlayClipAtPoint(s.clip, position, volume);
    }

    Sound FindSound(string name)
    {
        Sound s = System.Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
        }
        return s;
    }
}
