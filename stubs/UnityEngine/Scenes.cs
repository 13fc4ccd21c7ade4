// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes are built by host-registered builders) and AsyncOperation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Empty in this stub, while Unity's AsyncOperation reports isDone and progress and lets
    /// activation be held back.
    /// </summary>
    public class AsyncOperation { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name { get { return m_Name; } }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static Scene s_Active = new Scene("");
        private static string s_Pending;

        /// <summary>Host: the builder that stands in for the scene asset <paramref name="name"/>.</summary>
        public static void RegisterScene(string name, Action build)
        {
            s_Builders[name] = build;
        }

        public static Scene GetActiveScene() { return s_Active; }

        public static void LoadScene(string sceneName) { Queue(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(sceneName); }

        private static AsyncOperation Queue(string name)
        {
            if (!s_Builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            s_Pending = name;
            return new AsyncOperation();
        }

        internal static void ProcessPendingLoad()
        {
            if (s_Pending == null) return;
            string name = s_Pending;
            s_Pending = null;
            foreach (GameObject go in Engine.LiveObjects())
                if (!go.m_Destroyed && !go.m_IsAsset && !go.m_DontDestroyOnLoad && go.transform.parent == null) go.DestroyNow();
            s_Active = new Scene(name);
            s_Builders[name]();
        }

        internal static void ResetState()
        {
            s_Pending = null;
            s_Active = new Scene("");
        }
    }
}
