// Stand-in for the Unity engine (not Unity itself): uGUI, TextMeshPro, scene loading and Cinemachine parts.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill = 1f;
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Slider : Behaviour
    {
        float min, max = 1f, current;

        public float minValue { get => min; set { min = value; this.value = current; } }
        public float maxValue { get => max; set { max = value; this.value = current; } }
        public float value { get => current; set => current = Mathf.Clamp(value, min, max); }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text;
    }

    public class TMP_Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public int value;

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> texts) => texts.ForEach(t => options.Add(new OptionData(t)));
        /// <summary>
        /// Does nothing here, while Unity's TMP_Dropdown redraws its caption from the selected
        /// option.
        /// </summary>
        public void RefreshShownValue() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static string active = "";

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Loads at the end of the frame: objects not kept with DontDestroyOnLoad are destroyed.</summary>
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = active };

        internal static void Loaded(string name)
        {
            active = name;
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            active = "";
            sceneLoaded = null;
        }
    }
}

namespace Unity.Cinemachine
{
    using UnityEngine;

    public class CinemachineCamera : Behaviour
    {
        public Transform Follow;
    }

    public class CinemachineImpulseSource : Behaviour
    {
        public int impulseCount;
        /// <summary>
        /// Only counts calls, while Cinemachine sends an impulse signal to listeners.
        /// </summary>
        public void GenerateImpulse() => impulseCount++;
    }
}
