/*
 * Runs the in-game pause menu: a static Instance is claimed on enable, IsInMenu shows or hides the
 * menu canvas, and the button handlers clear GameManager.IsPaused before resuming, restarting or
 * loading the main menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CubedSnake.Managers
{
    public class GameMenuManagerScript : MonoBehaviour
    {
        public static GameMenuManagerScript Instance { get; private set; }

        [SerializeField]
        private Canvas menuCanvas;

        public bool IsInMenu
        {
            get { return menuCanvas.gameObject.activeSelf; }
            set
            {
                // The canvas is toggled only for a non-online game mode and only when its state
                // really changes, so the pause or resume analytics event fires once per actual
                // change.
                if(GameManager.Gamemode != null && !GameManager.Gamemode.IsOnline && menuCanvas != null && menuCanvas.gameObject.activeSelf != value)
                {
                    Utils.AnalyticsEvent(value ? "pauseGame" : "resumeGame");
                    menuCanvas.gameObject.SetActive(value);
                }
            }
        }

        public void ResumeGame()
        {
            GameManager.IsPaused = false;
        }

        public void RestartGame()
        {
            GameManager.IsPaused = false;
            GameManager.Restart();
        }

        public void ExitGame()
        {
            GameManager.IsPaused = false;

            Utils.AnalyticsEvent("exitGame");
            LoadingSceneManager.LoadScene("MainMenuScene");
        }

        private void OnEnable()
        {
            // The first enabled instance keeps the slot; OnDisable clears it only if this instance
            // holds it.
            if(Instance == null)
            {
                Instance = this;
            }
        }

        private void OnDisable()
        {
            if(Instance == this)
            {
                Instance = null;
            }
        }
    }
}
