using UnityEngine.SceneManagement;

namespace CubedSnake {
    /// <summary>
    /// Loads scenes through the loading screen: the name is kept here and the loading scene's
    /// LoadingScreenManagerScript then loads it.
    /// </summary>
    public static class LoadingSceneManager {
        private const string LoadingSceneName = "LoadingScene";

        public static string SceneName { get; private set; }

        public static void LoadScene(string sceneName) {
            SceneName = sceneName;

            SceneManager.LoadScene(LoadingSceneName);
        }
    }
}
