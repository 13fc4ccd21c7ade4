/*
 * Drives the end-of-round screen. Outside code sets IsGameOver, IsPerfect and IsWin, and each
 * change re-renders the panels through UpdateVisuals. After game over, Update waits
 * waitForInputTime seconds, then a key press or touch switches to the name-entry panel.
 * EnterHighscore or CancelHighscore records or skips the score, and both lead to ShowAdDialog.
 * That method either shows a dialog whose answer is handled by OnAdDialogResponse or goes straight
 * to the highscore screen. Start must have run and cached the RectTransform before a dialog can be
 * parented to this object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

using CubedSnake.Objects;
using CubedSnake.Controllers;

namespace CubedSnake
{
    namespace Managers
    {
        public class GameOverManagerScript : MonoBehaviour
        {
            [SerializeField]
            private GameObject gameOverPanel;
            [SerializeField]
            private Text gameOverText;
            [SerializeField]
            private GameObject inputPanel;
            [SerializeField]
            private InputField nameInputField;
            [SerializeField]
            private GameObject dialogPanel;


            [SerializeField]
            private TranslationObjectScript gameOverTranslation = null;
            [SerializeField]
            private TranslationObjectScript perfectTranslation = null;
            [SerializeField]
            private TranslationObjectScript youWinTranslation = null;
            [SerializeField]
            private TranslationObjectScript adDialogTitleTranslation = null;
            [SerializeField]
            private TranslationObjectScript adDialogDescriptionTranslation = null;

            /// <summary>
            /// Set through SnakeController; supplies the size and score that are saved or reported
            /// at the end of a round.
            /// </summary>
            private SnakeControllerScript snakeController;
            private bool isGameOver = false;
            private bool isPerfect = false;
            private bool isWin = false;
            private bool isShowingInput = false;
            /// <summary>
            /// Delay in seconds after game over during which key presses and touches are not
            /// checked; the name-entry panel can only be opened once it has passed.
            /// </summary>
            [SerializeField]
            private float waitForInputTime = 1.0f;

            /// <summary>
            /// Time accumulated in Update while the game-over panel is visible; compared against
            /// waitForInputTime.
            /// </summary>
            private float elapsedTime = 0.0f;

            /// <summary>
            /// Cached in Start; ShowAdDialog shows no dialog while this is still null.
            /// </summary>
            private RectTransform rectTransform;

            public SnakeControllerScript SnakeController
            {
                get
                {
                    return snakeController;
                }
                // Null assignments are ignored, so once a controller is set it cannot be cleared
                // through this property.
                set
                {
                    if (value != null)
                    {
                        snakeController = value;
                    }
                }
            }

            public bool IsGameOver
            {
                get
                {
                    return isGameOver;
                }
                // Only an actual change re-runs UpdateVisuals; IsPerfect and IsWin below follow
                // the same rule.
                set
                {
                    if (isGameOver != value)
                    {
                        isGameOver = value;
                        UpdateVisuals();
                    }
                }
            }
            public bool IsPerfect
            {
                get
                {
                    return isPerfect;
                }
                set
                {
                    if (isPerfect != value)
                    {
                        isPerfect = value;
                        UpdateVisuals();
                    }
                }
            }
            public bool IsWin
            {
                get
                {
                    return isWin;
                }
                set
                {
                    if (isWin != value)
                    {
                        isWin = value;
                        UpdateVisuals();
                    }
                }
            }
            public bool IsShowingInput
            {
                get
                {
                    return isShowingInput;
                }
                set
                {
                    if (isShowingInput != value)
                    {
                        if (value)
                        {
                            // Focus moves to the input panel before the flag flips and
                            // UpdateVisuals activates the panel; switching input off leaves the
                            // current selection unchanged.
                            EventSystem.current.SetSelectedGameObject(inputPanel);
                        }
                        isShowingInput = value;
                        UpdateVisuals();
                    }
                }
            }

            /// <summary>
            /// Set by OnEnable to the first enabled instance and cleared only when that same
            /// instance is disabled.
            /// </summary>
            public static GameOverManagerScript Instance { get; private set; }

            /// <summary>
            /// During game over exactly one panel is active: the game-over panel until input
            /// starts, then the input panel; outside game over both are hidden. The text prefers
            /// perfect over win over plain game over, so IsPerfect and IsWin both true show the
            /// perfect text.
            /// </summary>
            private void UpdateVisuals()
            {
                if (gameOverPanel != null)
                {
                    gameOverPanel.SetActive(isGameOver && !isShowingInput);
                }
                if (inputPanel != null)
                {
                    inputPanel.SetActive(isGameOver && isShowingInput);
                }
                if (gameOverText != null)
                {
                    gameOverText.text = isPerfect ? perfectTranslation.ToString() : isWin ? youWinTranslation.ToString() : gameOverTranslation.ToString();
                }
            }

            private void ShowAdDialog()
            {
                // Stays true unless a dialog was actually shown, in which case the highscore
                // screen waits for OnAdDialogResponse instead.
                bool isContinue = true;

                if (Utils.IsAdSupported)
                {
                    if (rectTransform != null && dialogPanel != null)
                    {
                        GameObject dialogPanelInstance = Instantiate(dialogPanel);

                        if (dialogPanelInstance != null)
                        {
                            RectTransform dialogPanelInstanceRectTransform = dialogPanelInstance.GetComponent<RectTransform>();
                            DialogControllerScript dialogControllerScriptInstance = dialogPanelInstance.GetComponent<DialogControllerScript>();

                            // A prefab lacking either component is discarded and the flow falls
                            // back to opening the highscore screen directly.
                            if (dialogPanelInstanceRectTransform == null || dialogControllerScriptInstance == null)
                            {
                                Destroy(dialogPanelInstance);
                            }
                            else
                            {
                                // Passing false keeps the prefab's local layout values relative to
                                // this panel instead of its world position.
                                dialogPanelInstanceRectTransform.SetParent(rectTransform, false);

                                // Missing translations give an empty title or description rather
                                // than suppressing the dialog.
                                dialogControllerScriptInstance.Show(adDialogTitleTranslation != null ? adDialogTitleTranslation.ToString() : string.Empty, adDialogDescriptionTranslation != null ? adDialogDescriptionTranslation.ToString() : string.Empty, EDialogType.Info, OnAdDialogResponse);

                                isContinue = false;
                            }
                        }
                    }
                }

                if (isContinue)
                {
                    GameManager.ShowHighscore();
                }
            }


            /// <summary>
            /// A name that is empty or only whitespace does nothing, leaving the input panel up.
            /// Otherwise the untrimmed text becomes the saved default name and the entry is stored
            /// with the snake's size and score, the current gamemode and the difficulty.
            /// </summary>
            public void EnterHighscore()
            {
                if (snakeController != null)
                {
                    if (nameInputField.text.Trim().Length > 0)
                    {
                        if (SaveGame.Instance != null)
                        {
                            SaveGame.Instance.Options.DefaultPlayerName = nameInputField.text;
                        }

                        Highscore.AddEntry(nameInputField.text, snakeController.Size, snakeController.Score, GameManager.Gamemode.Gamemode, GameManager.Difficulty);

                        ShowAdDialog();
                    }
                }
                else
                {
                    // Without a snake controller, no entry is stored, but the flow still continues
                    // to ShowAdDialog.
                    Debug.LogError("No snake controller defined");

                    ShowAdDialog();
                }
            }
            /// <summary>
            /// Reports the skipped score to analytics when a snake controller exists, then
            /// continues exactly as a saved entry does.
            /// </summary>
            public void CancelHighscore()
            {
                if (snakeController != null)
                {
                    Utils.AnalyticsEvent("cancelHighscore", new Dictionary<string, object>()
                    {
                        { "size", snakeController != null ? snakeController.Size : 0 },
                        { "score", snakeController != null ? snakeController.Score : 0L },
                        { "difficulty", SaveGame.Instance.Options.Difficulty },
                        { "gamemode", GameManager.Gamemode.Gamemode }
                    });
                }
                else
                {
                    Debug.LogError("No snake controller defined");
                }
                ShowAdDialog();
            }


            /// <summary>
            /// A true answer plays an ad and credits 50 to the wallet; either answer then opens the
            /// highscore screen.
            /// </summary>
            private void OnAdDialogResponse(bool state)
            {
                if (state)
                {
                    Utils.ShowAd();
                    Wallet.Earn(50UL);
                }
                GameManager.ShowHighscore();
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
            /// <summary>
            /// Prefills the name box with the saved default name, which EnterHighscore overwrites
            /// on every stored entry.
            /// </summary>
            void Start()
            {
                rectTransform = GetComponent<RectTransform>();

                if (nameInputField != null)
                {
                    if (SaveGame.Instance != null)
                    {
                        nameInputField.text = SaveGame.Instance.Options.DefaultPlayerName;
                    }
                }
            }

            void Update()
            {
                // Counts only while the game-over panel is visible; once the input panel shows,
                // the timer stops.
                if (isGameOver && !isShowingInput)
                {
                    elapsedTime += Time.deltaTime;

                    if (elapsedTime >= waitForInputTime)
                    {
                        // Example: with waitForInputTime 1.0 and frames of 0.4 s, the check first
                        // passes on the third frame, at 1.2 s, and a key or touch then opens the
                        // input panel.
                        if (UnityEngine.Input.anyKeyDown || UnityEngine.Input.touchCount > 0)
                        {
                            IsShowingInput = true;
                        }
                    }
                }
            }
        }
    }
}
