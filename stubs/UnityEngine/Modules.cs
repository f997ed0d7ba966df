/*
 * Plain stand-in for the Unity engine: the UI, audio mixer, event system and scene modules.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class StandaloneInputModule : MonoBehaviour
    {
        public bool forceModuleActive;
    }

    public class TouchInputModule : MonoBehaviour { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        // Raised once the old scene's objects are gone: the host builds the new scene's objects here.
        public static Action<Scene> sceneLoaded;

        public static Scene GetActiveScene() => Host.activeScene;
        public static void LoadScene(int sceneBuildIndex) => Load(sceneBuildIndex, "#" + sceneBuildIndex);
        public static void LoadScene(string sceneName) => Load(Host.BuildList.IndexOf(sceneName), sceneName);

        // The load takes effect at the end of the frame; a scene not in the build list loads nothing.
        static void Load(int index, string scene)
        {
            if (index >= 0 && index < Host.BuildList.Count)
                Host.pendingScene = index;
            else
                Console.Error.WriteLine($"Scene '{scene}' is not in the build list.");
        }
    }
}
