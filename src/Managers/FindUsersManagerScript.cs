/*
 * Runs the user search screen. FindUsers asks CubedSnakeMasterServer for users matching the typed
 * name and rebuilds the scroll view with one panel per result, tracked in selections.
 * CurrentSelection keeps at most one panel on and shows the select buttons only while one is
 * chosen. SendFriendRequestToSelected sends a request to the chosen user's global UUID and closes
 * the lobby menus when it succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CubedSnake.Controllers;
using CubedSnake.Data;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Searches users by the typed name, lists them as selectable panels and sends a friend
    /// request to the selected one.
    /// </summary>
    public class FindUsersManagerScript : ScrollViewContentManagerScript
    {
        [SerializeField]
        private GameObject foundUserPanelAsset;
        [SerializeField]
        private InputField nameInputField;
        [SerializeField]
        private GameObject[] selectButtons;

        private FoundUserPanelControllerScript currentSelection;
        /// <summary>
        /// Holds only the panels built by the latest FindUsers call; the selection setter walks
        /// this list to switch panels on and off.
        /// </summary>
        private List<FoundUserPanelControllerScript> selections = new List<FoundUserPanelControllerScript>();
        private bool isCurrentSelectionSetable = true;

        public static FindUsersManagerScript Instance { get; private set; }

        public FoundUserPanelControllerScript CurrentSelection
        {
            get { return currentSelection; }
            set
            {
                // Setting IsOn on the panels calls back into this setter; the flag drops those
                // nested calls.
                if (currentSelection != value && isCurrentSelectionSetable)
                {
                    isCurrentSelectionSetable = false;

                    foreach (FoundUserPanelControllerScript selection in selections)
                    {
                        // Every listed panel is set, so the old one turns off and the new one
                        // turns on; with value null, all turn off.
                        selection.IsOn = selection == value;
                    }

                    currentSelection = value;

                    if (selectButtons != null)
                    {
                        foreach (GameObject button in selectButtons)
                        {
                            // The select buttons are shown exactly when a panel is selected.
                            button.SetActive(currentSelection != null);
                        }
                    }

                    isCurrentSelectionSetable = true;
                }
            }
        }

        public void FindUsers()
        {
            if (nameInputField != null && foundUserPanelAsset != null)
            {
                Utils.AnalyticsEvent("findUsers");

                FoundUsersData foundUsers = CubedSnakeMasterServer.FindUsers(nameInputField.text);

                // The selection is cleared before the panels and the list go, so the buttons hide
                // and no stale panel stays selected.
                CurrentSelection = null;
                Clear();
                selections.Clear();

                // A null result still leaves the old list cleared, so a failed search shows an
                // empty view.
                if (foundUsers != null)
                {
                    foreach (FoundUserData foundUser in foundUsers.FoundUsers)
                    {
                        GameObject panel = Instantiate(foundUserPanelAsset);

                        if (Add(panel, out FoundUserPanelControllerScript panelController))
                        {
                            panelController.Fill(foundUser);

                            selections.Add(panelController);
                        }
                    }
                }

                Resize();
            }
        }

        public void SendFriendRequestToSelected()
        {
            if (currentSelection != null)
            {
                Utils.AnalyticsEvent("sendFriendRequest");

                // Menus close only when the server call returns true and a lobby manager exists;
                // on false, the selection and the screen stay as they were.
                if (CubedSnakeMasterServer.SendFriendRequest(currentSelection.FoundUser.GlobalUUID) && MultiplayerLobbyManagerScript.Instance != null)
                {
                    MultiplayerLobbyManagerScript.Instance.DisableMenus();
                }
            }
        }

        private void OnEnable()
        {
            // Only the first enabled instance registers; one enabled while another is registered
            // is not reachable through Instance.
            if (Instance == null)
            {
                Instance = this;
            }
        }

        private void OnDisable()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
