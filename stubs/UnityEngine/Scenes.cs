// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes are built by host-registered builders) and AsyncOperation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal bool m_Done;
        private bool m_AllowSceneActivation = true;
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : 0.9f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get { return m_AllowSceneActivation; } set { m_AllowSceneActivation = value; } }
        public event Action<AsyncOperation> completed;
        internal void Complete() { m_Done = true; completed?.Invoke(this); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        private readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name { get { return m_Name; } }
        public bool isLoaded { get { return m_Name != null; } }
        public bool IsValid() { return m_Name != null; }
        public int buildIndex { get { return SceneManager.IndexOf(m_Name); } }
        public static bool operator ==(Scene a, Scene b) { return a.m_Name == b.m_Name; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Name != b.m_Name; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_Name != null ? m_Name.GetHashCode() : 0; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static readonly List<string> s_Order = new List<string>();
        private static Scene s_Active = new Scene("");
        private static string s_Pending;
        private static AsyncOperation s_PendingOp;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host: the builder that stands in for the scene asset <paramref name="name"/>.</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!s_Builders.ContainsKey(name)) s_Order.Add(name);
            s_Builders[name] = build;
        }

        public static Scene GetActiveScene() { return s_Active; }
        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return s_Order.Count; } }
        internal static int IndexOf(string name) { return s_Order.IndexOf(name); }

        public static void LoadScene(string sceneName) { Queue(sceneName); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Queue(sceneBuildIndex >= 0 && sceneBuildIndex < s_Order.Count ? s_Order[sceneBuildIndex] : "#" + sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName); }

        private static AsyncOperation Queue(string name)
        {
            if (!s_Builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            s_Pending = name;
            s_PendingOp = new AsyncOperation();
            return s_PendingOp;
        }

        internal static void ProcessPendingLoad()
        {
            if (s_Pending == null || !s_PendingOp.allowSceneActivation) return;
            string name = s_Pending;
            AsyncOperation op = s_PendingOp;
            s_Pending = null; s_PendingOp = null;
            foreach (GameObject go in Engine.LiveObjects())
                if (!go.m_Destroyed && !go.m_IsAsset && !go.m_DontDestroyOnLoad && go.transform.parent == null) go.DestroyNow();
            s_Active = new Scene(name);
            Time.LevelLoaded();
            s_Builders[name]();
            op.Complete();
            sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
        }

        internal static void ResetState()
        {
            s_Pending = null; s_PendingOp = null;
            s_Active = new Scene("");
        }
    }
}
