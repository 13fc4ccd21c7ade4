/*
 * Builds a scrollable list of game-mode panels for either offline or online modes and tracks which
 * one is selected, so it can be started or its highscores shown. Start loads every
 * GamemodeObjectScript under the Resources folder "Gamemodes", creates a panel for each one whose
 * IsOnline matches the serialized isOnline flag, and records each panel's controller. The
 * CurrentSelection setter then switches panels on or off and shows the select buttons only while a
 * panel is selected.
 */
using UnityEngine;
using System.Collections.Generic;

using CubedSnake.Controllers;
using CubedSnake.Objects;

namespace CubedSnake.Managers
{
    public class GamemodesMenuManagerScript : ScrollViewContentManagerScript
    {
        #region Private variables
        [SerializeField]
        private bool isOnline;
        [SerializeField]
        private GameObject gamemodePanelAsset;
        [SerializeField]
        private GameObject[] selectButtons;

        private GamemodePanelControllerScript currentSelection;
        private List<GamemodePanelControllerScript> selections = new List<GamemodePanelControllerScript>();

        /// <summary>
        /// Re-entrancy guard: while the setter is updating panels, any nested assignment to
        /// CurrentSelection is ignored.
        /// </summary>
        private bool isCurrentSelectionSetable = true;
        #endregion
        #region Public properties
        public static GamemodesMenuManagerScript Instance { get; private set; }

        public GamemodePanelControllerScript CurrentSelection
        {
            get { return currentSelection; }
            set
            {
                if(currentSelection != value && isCurrentSelectionSetable)
                {
                    isCurrentSelectionSetable = false;
                    foreach(var i in selections)
                    {
                        // With three panels and the second one assigned, only the second ends up
                        // on; assigning null turns every panel off.
                        i.IsOn = (i == value);
                    }

                    currentSelection = value;

                    if(selectButtons != null)
                    {
                        foreach(var i in selectButtons)
                        {
                            // The select buttons are hidden whenever the selection is null.
                            i.SetActive(currentSelection != null);
                        }
                    }
                    isCurrentSelectionSetable = true;
                }
            }
        }
        #endregion
        #region Public methods
        public void StartSelectedGamemode()
        {
            if(currentSelection != null && SaveGame.Instance != null && currentSelection.Gamemode != null)
            {
                // The difficulty comes from the saved options; nothing happens if there is no
                // selection, no SaveGame or no game mode.
                GameManager.Start(currentSelection.Gamemode, SaveGame.Instance.Options.Difficulty);
            }
        }

        public void ShowHighscoreForSelectedGamemode(bool online)
        {
            if(currentSelection != null && currentSelection.Gamemode != null)
            {
                currentSelection.Gamemode.LoadHighscoreScene(online);
            }
        }
        #endregion
        #region "Callbacks"
        private void OnEnable()
        {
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

        private void Start()
        {
            var gamemodes = Resources.LoadAll<GamemodeObjectScript>("Gamemodes");
            if(gamemodes != null && gamemodePanelAsset != null)
            {
                foreach(var i in gamemodes)
                {
                    if(i.IsOnline == this.isOnline)
                    {
                        var gamemodePanel = Instantiate(gamemodePanelAsset);
                        GamemodePanelControllerScript controller;
                        // A panel that Add rejects is neither filled nor recorded, so it never
                        // takes part in selection.
                        if(Add(gamemodePanel, out controller))
                        {
                            controller.Fill(i);
                            selections.Add(controller);
                        }
                    }
                }
                // Resize runs once, after all matching panels have been added.
                Resize();
            }
        }
        #endregion
    }
}
