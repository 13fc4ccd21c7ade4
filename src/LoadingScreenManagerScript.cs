/*
 * Starts loading the scene named by LoadingSceneManager.SceneName asynchronously as soon as this
 * object starts, and exposes the first enabled copy through Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace CubedSnake
{
    namespace Managers
    {
        public class LoadingScreenManagerScript : MonoBehaviour
        {
            private AsyncOperation asyncOperation;

            public static LoadingScreenManagerScript Instance { get; private set; }

            void OnEnable()
            {
                if (Instance == null)
                {
                    Instance = this;
                }
            }
            void OnDisable()
            {
                if (Instance == this)
                {
                    Instance = null;
                }
            }
            void Start()
            {
                // The default single load mode replaces the loading scene itself once the target
                // scene has finished loading.
                asyncOperation = SceneManager.LoadSceneAsync(LoadingSceneManager.SceneName);
            }
        }
    }
}
