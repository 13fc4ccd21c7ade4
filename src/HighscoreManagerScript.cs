/*
 * Builds one row per highscore entry for the gamemode and online or local list currently chosen in
 * Highscore, showing at most the first ten. Any input from UniversalInput returns to the main
 * menu, but only while no ad is showing. Instance refers to the first enabled copy.
 */
using UnityEngine;
using UnityEngine.UI;

using CubedSnake.Data;
using CubedSnake.Controllers;

namespace CubedSnake
{
    namespace Managers
    {
        [RequireComponent(typeof(RectTransform))]
        public class HighscoreManagerScript : MonoBehaviour
        {
            [SerializeField]
            private GameObject highscorePanelAsset;

            /// <summary>
            /// Set by the first enabled instance and cleared only when that instance is disabled.
            /// </summary>
            public static HighscoreManagerScript Instance { get; private set; }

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
                RectTransform rectTransform = GetComponent<RectTransform>();
                if (highscorePanelAsset != null && rectTransform != null)
                {
                    HighscoreData[] highscoreList = Highscore.GetHighscoreList(Highscore.Gamemode, Highscore.IsOnline).Highscore;
                    // Caps the rows at ten: a list of 4 gives 4 rows, and an empty list gives
                    // none.
                    int min = Mathf.Min(10, highscoreList.Length);
                    for (int i = 0; i < min; i++)
                    {
                        GameObject highscorePanelInstance = Instantiate(highscorePanelAsset);

                        if (highscorePanelInstance != null)
                        {
                            RectTransform highscorePanelInstanceRectTransform = highscorePanelInstance.GetComponent<RectTransform>();
                            HighscoreTextControllerScript highscorePanelInstanceHighscoreText = highscorePanelInstance.GetComponent<HighscoreTextControllerScript>();
                            // Both components are needed to place and fill a row; otherwise the
                            // copy is destroyed and that entry is skipped, so fewer than ten rows
                            // can appear.
                            if (highscorePanelInstanceRectTransform != null && highscorePanelInstanceHighscoreText != null)
                            {
                                // Passing false keeps the prefab's local layout so the row sits
                                // inside this container.
                                highscorePanelInstanceRectTransform.SetParent(rectTransform, false);
                                highscorePanelInstanceHighscoreText.Fill(highscoreList[i]);
                            }
                            else
                            {
                                Destroy(highscorePanelInstance);
                            }
                        }
                    }
                }
            }

            void Update()
            {
                // Input is ignored while an ad is on screen.
                if (!Utils.IsShowingAd && UniversalInput.AnyKey)
                {
                    LoadingSceneManager.LoadScene("MainMenuScene");
                }
            }
        }
    }
}
