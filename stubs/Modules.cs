// Stand-in for Unity's UI, TextMeshPro, events, video and scene modules: texts, values and video
// only hold their state; scenes load through the engine loop in Engine.cs.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }
    }
}

namespace TMPro
{
    public class TMP_InputField : UnityEngine.Component
    {
        public string text = "";
        public UnityEvent<string> onEndEdit = new();
    }

    public class TMP_Dropdown : UnityEngine.Component
    {
        /// <summary>
        /// A plain field: setting it calls no onValueChanged listeners, unlike TextMeshPro's
        /// dropdown, whose value setter invokes them.
        /// </summary>
        public int value;
    }

    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    // Loads take effect at the end of the current step.
    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.scenes.Length;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene, name = Engine.scenes[Engine.activeScene].name };
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
        public static void LoadScene(string sceneName) => LoadScene(Array.FindIndex(Engine.scenes, s => s.name == sceneName));
    }
}
