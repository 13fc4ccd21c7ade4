/*
 * Runs the main menu. Each public Show or Start method logs an analytics event and then loads a
 * scene or opens an external page. On startup the anonymous-data dialog appears until it has been
 * answered once, and its answer chains into InitShowTutorial, which offers the tutorial until the
 * player declines it. ShowDialog places the dialog prefab under this object, so Start must cache
 * rectTransform before any dialog opens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using CubedSnake.Controllers;
using CubedSnake.Objects;

namespace CubedSnake
{
    namespace Managers
    {
        public class MainMenuManagerScript : MonoBehaviour
        {
            [SerializeField]
            private GameObject dialogPanel = null;
            [SerializeField]
            private GameObject tutorialButton = null;
            [SerializeField]
            private TranslationObjectScript tutorialDialogTitleTranslation = null;
            [SerializeField]
            private TranslationObjectScript tutorialDialogDescriptionTranslation = null;
            [SerializeField]
            private TranslationObjectScript collectAnonymousDataTitleTranslation = null;
            [SerializeField]
            private TranslationObjectScript collectAnonymousDataDescriptionTranslation = null;

            /// <summary>
            /// Cached in Start and used as the parent of every dialog.
            /// </summary>
            private RectTransform rectTransform;

            /// <summary>
            /// Set by the first enabled instance and cleared only when that instance is disabled.
            /// </summary>
            public static MainMenuManagerScript Instance { get; private set; }

            public void ShowGamemodes()
            {
                // The navigation methods below share one pattern: an analytics event named after
                // the action, then a scene load through LoadingSceneManager.
                Utils.AnalyticsEvent("showGamemodes");

                LoadingSceneManager.LoadScene("GamemodesScene");
            }
            public void ShowMultiplayer()
            {
                Utils.AnalyticsEvent("showMultiplayer");

                LoadingSceneManager.LoadScene("MultiplayerLobbyScene");
            }
            public void ShowInventory()
            {
                Utils.AnalyticsEvent("showInventory");

                LoadingSceneManager.LoadScene("InventoryScene");
            }
            public void ShowShop()
            {
                Utils.AnalyticsEvent("showShop");

                LoadingSceneManager.LoadScene("ShopScene");
            }
            /// <summary>
            /// Opens an external profile page with Application.OpenURL; the menu scene stays
            /// loaded.
            /// </summary>
            public void ShowFacebook()
            {
                Utils.AnalyticsEvent("showFacebook");

                Application.OpenURL("https://facebook.com/lorvaza");
            }
            public void ShowTwitter()
            {
                Utils.AnalyticsEvent("showTwitter");

                Application.OpenURL("https://twitter.com/TheLorvaZa");
            }
            public void StartClassicMode()
            {
                Utils.AnalyticsEvent("startClassicMode");

                LoadingSceneManager.LoadScene("ClassicGameScene");
            }
            public void StartFeastRallyMode()
            {
                Utils.AnalyticsEvent("startFeastRallyMode");

                LoadingSceneManager.LoadScene("FeastRallyGameScene");
            }
            public void StartMeteoritesMode()
            {
                Utils.AnalyticsEvent("startMeteoritesMode");

                LoadingSceneManager.LoadScene("MeteoritesGameScene");
            }
            public void StartMultiColorMode()
            {
                Utils.AnalyticsEvent("startMultiColorMode");

                LoadingSceneManager.LoadScene("MultiColorGameScene");
            }
            /// <summary>
            /// Asks an existing multiplayer lobby instance to destroy itself before the menu
            /// reloads.
            /// </summary>
            public void ShowMainMenu()
            {
                Utils.AnalyticsEvent("showMainMenu");

                if (MultiplayerLobbyManagerScript.Instance != null)
                {
                    MultiplayerLobbyManagerScript.Instance.Destroy();
                }

                LoadingSceneManager.LoadScene("MainMenuScene");
            }
            public void ShowHighscores()
            {
                Utils.AnalyticsEvent("showHighscores");

                LoadingSceneManager.LoadScene("HighscoresScene");
            }
            public void ShowOnlineHighscore()
            {
                Utils.AnalyticsEvent("showOnlineHighscore");

                LoadingSceneManager.LoadScene("OnlineHighscoreScene");
            }
            public void ShowAchievements()
            {
                Utils.AnalyticsEvent("showAchievements");

                LoadingSceneManager.LoadScene("AchievementsScene");
            }
            public void ShowCredits()
            {
                Utils.AnalyticsEvent("showCredits");

                LoadingSceneManager.LoadScene("CreditsScene");
            }
            /// <summary>
            /// While a multiplayer lobby instance exists, this entry leads back to the lobby scene
            /// instead of the options scene.
            /// </summary>
            public void ShowOptions()
            {
                Utils.AnalyticsEvent("showOptions");

                LoadingSceneManager.LoadScene(MultiplayerLobbyManagerScript.Instance != null ? "MultiplayerLobbyScene" : "OptionsScene");
            }
            public void ShowMusic()
            {
                Utils.AnalyticsEvent("showMusic");

                LoadingSceneManager.LoadScene("MusicScene");
            }
            public void ShowPatchnotes()
            {
                Utils.AnalyticsEvent("showPatchnotes");

                LoadingSceneManager.LoadScene("PatchnotesScene");
            }
            public void ShowPrivacyPolicy()
            {
                Utils.AnalyticsEvent("showPrivacyPolicy");

                // Opens the privacy policy page externally through Application.OpenURL.
                Application.OpenURL("https://termsfeed.com/privacy-policy/7e595d2ea803e1a74ea832871f2ebb4c");
            }
            public void ShowWebCam()
            {
                Utils.AnalyticsEvent("showWebCam");

                LoadingSceneManager.LoadScene("WebCamScene");
            }

            /// <summary>
            /// A null dialogPanel does nothing, and a prefab lacking RectTransform or
            /// DialogControllerScript is destroyed; in both cases action is never called, so a
            /// chain such as the first-run dialogs stops there.
            /// </summary>
            public void ShowDialog(string title, string description, EDialogType dialogType, Action<bool> action)
            {
                if (dialogPanel != null)
                {
                    GameObject dialogPanelInstance = Instantiate(dialogPanel);

                    if (dialogPanelInstance != null)
                    {
                        RectTransform dialogPanelInstanceRectTransform = dialogPanelInstance.GetComponent<RectTransform>();
                        DialogControllerScript dialogControllerScriptInstance = dialogPanelInstance.GetComponent<DialogControllerScript>();

                        if (dialogPanelInstanceRectTransform == null || dialogControllerScriptInstance == null)
                        {
                            Destroy(dialogPanelInstance);
                        }
                        else
                        {
                            // Passing false keeps the prefab's anchors and offsets relative to
                            // this menu.
                            dialogPanelInstanceRectTransform.SetParent(rectTransform, false);

                            dialogControllerScriptInstance.Show(title, description, dialogType, action);
                        }
                    }
                }
            }
            public void ShowCollectAnonymousDataDialog()
            {
                // Missing translations yield an empty title or description, but the dialog is
                // still shown.
                ShowDialog(collectAnonymousDataTitleTranslation != null ? collectAnonymousDataTitleTranslation.ToString() : string.Empty, collectAnonymousDataDescriptionTranslation != null ? collectAnonymousDataDescriptionTranslation.ToString() : string.Empty, EDialogType.Info, OnCollectAnonymousDataDialogResponse);
            }
            /// <summary>
            /// The tutorial is offered only while it is not completed, or when no save exists;
            /// without a dialogPanel nothing happens.
            /// </summary>
            public void ShowTutorial()
            {
                if (dialogPanel != null)
                {
                    if (SaveGame.Instance == null || !SaveGame.Instance.TutorialCompleted)
                    {
                        ShowDialog(tutorialDialogTitleTranslation != null ? tutorialDialogTitleTranslation.ToString() : string.Empty, tutorialDialogDescriptionTranslation != null ? tutorialDialogDescriptionTranslation.ToString() : string.Empty, EDialogType.Info, OnTutorialDialogResponse);
                    }
                }
            }
            /// <summary>
            /// Unlike ShowTutorial, this also skips the offer once TutorialSeen is set, so a player
            /// who declined is not asked again at startup.
            /// </summary>
            private void InitShowTutorial()
            {
                if (SaveGame.Instance == null || !SaveGame.Instance.TutorialSeen)
                {
                    ShowTutorial();
                }
            }

            public void ExitGame()
            {
                Utils.Quit();
            }

            /// <summary>
            /// A true answer switches anonymous data collection off; either answer marks the dialog
            /// as seen and saves, and the tutorial offer follows.
            /// </summary>
            private void OnCollectAnonymousDataDialogResponse(bool result)
            {
                if (SaveGame.Instance != null)
                {
                    if (result)
                    {
                        SaveGame.Instance.DisableCollectingAnonymousData = true;
                    }

                    SaveGame.Instance.CollectAnonymousDataDialogSeen = true;
                    SaveGame.Save();
                }

                InitShowTutorial();
            }
            /// <summary>
            /// Accepting starts the tutorial only when a save exists; declining marks the tutorial
            /// as seen and saves, so InitShowTutorial stops offering it.
            /// </summary>
            private void OnTutorialDialogResponse(bool result)
            {
                if (result)
                {
                    if (SaveGame.Instance != null)
                    {
                        GameManager.StartTutorial();
                    }
                }
                else
                {
                    SaveGame.Instance.TutorialSeen = true;
                    SaveGame.Save();
                }
            }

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
                rectTransform = GetComponent<RectTransform>();

                // Example: when CollectAnonymousDataDialogSeen is false, the data dialog appears
                // and the tutorial offer waits for its answer; once it is true, the tutorial offer
                // appears directly if TutorialSeen is still false.
                if (SaveGame.Instance != null && SaveGame.Instance.CollectAnonymousDataDialogSeen)
                {
                    InitShowTutorial();
                }
                else
                {
                    ShowCollectAnonymousDataDialog();
                }

                // The tutorial button is hidden once the tutorial is completed; with no save it
                // stays visible.
                if (SaveGame.Instance != null && tutorialButton != null && SaveGame.Instance.TutorialCompleted)
                {
                    tutorialButton.SetActive(false);
                }
            }
        }
    }
}
