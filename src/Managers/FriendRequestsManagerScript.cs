/*
 * Shows incoming friend requests as a selectable scroll list and lets the player accept or decline
 * the selected one. Each frame Update checks the lobby's friend request data, and when it reports
 * fresh values it rebuilds the panels through the base Clear, Add and Resize, filling each
 * controller and keeping it in selections. The CurrentSelection setter keeps each panel's IsOn
 * flag and the select buttons in step with the chosen panel. Accepting or declining sends the
 * request UUID to the master server and, on success, removes that panel; once none are left the
 * lobby menus are disabled.
 */
using CubedSnake.Data;
using CubedSnake.Controllers;
using UnityEngine;

namespace CubedSnake.Managers
{
    public class FriendRequestsManagerScript : ScrollViewContentManagerScript
    {
        [SerializeField]
        private GameObject friendRequestPanelAsset = null;

        [SerializeField]
        private GameObject[] selectButtons = null;
        
        public FriendRequestPanelControllerScript CurrentSelection
        {
            get { return currentSelection; }
            set
            {
                // Assigning the value already held does nothing, and while the flag is cleared
                // below any nested assignment made during the update is ignored.
                if (currentSelection != value && isCurrentSelectionSetable)
                {
                    isCurrentSelectionSetable = false;

                    foreach (FriendRequestPanelControllerScript selection in selections)
                    {
                        // Only the panel equal to value ends up on; assigning null turns every
                        // panel off.
                        selection.IsOn = selection == value;
                    }

                    currentSelection = value;

                    if (selectButtons != null)
                    {
                        foreach (GameObject button in selectButtons)
                        {
                            // The buttons are shown only while a panel is selected, so clearing
                            // the selection hides them all.
                            button.SetActive(currentSelection != null);
                        }
                    }

                    isCurrentSelectionSetable = true;
                }
            }
        }

        /// <summary>
        /// With nothing selected this does nothing. The analytics event is sent before the server
        /// call, so it is logged even when the accept fails.
        /// </summary>
        public void AddSelectedAsFriend()
        {
            if (currentSelection != null)
            {
                Utils.AnalyticsEvent("acceptFriendRequest");

                if (CubedSnakeMasterServer.AcceptFriendRequest(currentSelection.FriendRequest.UUID))
                {
                    // The panel is removed from the list only when the server reports success, and
                    // before it is destroyed, so later setter loops never touch it.
                    selections.Remove(currentSelection);

                    Destroy(currentSelection.gameObject);

                    // Assigned through the property, not the field, so the select buttons are
                    // hidden as well.
                    CurrentSelection = null;

                    // Handling the last remaining request closes the lobby menus.
                    if (selections.Count <= 0 && MultiplayerLobbyManagerScript.Instance != null)
                    {
                        MultiplayerLobbyManagerScript.Instance.DisableMenus();
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AddSelectedAsFriend, but declines the request on the server instead of accepting
        /// it.
        /// </summary>
        public void DeclineSelected()
        {
            if (currentSelection != null)
            {
                Utils.AnalyticsEvent("declineFriendRequest");

                if (CubedSnakeMasterServer.DeclineFriendRequest(currentSelection.FriendRequest.UUID))
                {
                    selections.Remove(currentSelection);

                    Destroy(currentSelection.gameObject);

                    CurrentSelection = null;

                    if (selections.Count <= 0 && MultiplayerLobbyManagerScript.Instance != null)
                    {
                        MultiplayerLobbyManagerScript.Instance.DisableMenus();
                    }
                }
            }
        }

        /// <summary>
        /// Set by the first instance to be enabled; a later one does not replace it until that
        /// instance is disabled.
        /// </summary>
        public static FriendRequestsManagerScript Instance
        {
            get; private set;
        }

        private FriendRequestPanelControllerScript currentSelection = null;

        private System.Collections.Generic.List<FriendRequestPanelControllerScript> selections = new System.Collections.Generic.List<FriendRequestPanelControllerScript>();

        /// <summary>
        /// Cleared only while the CurrentSelection setter runs its update.
        /// </summary>
        private bool isCurrentSelectionSetable = true;

        private void OnEnable()
        {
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

        /// <summary>
        /// Does nothing until both the lobby manager and the panel asset exist.
        /// </summary>
        private void Update()
        {
            if (MultiplayerLobbyManagerScript.Instance != null && friendRequestPanelAsset != null)
            {
                FriendRequestsData data = MultiplayerLobbyManagerScript.Instance.FriendRequests;

                if (data.ValuesUpdated)
                {
                    // Old panels and their controllers are dropped together, with the selection,
                    // so neither selections nor the selection holds destroyed panels.
                    CurrentSelection = null;

                    Clear();

                    selections.Clear();

                    foreach (FriendRequestData value in data.FriendRequests)
                    {
                        GameObject panel = Instantiate(friendRequestPanelAsset);

                        // Only panels that Add accepts are filled and tracked as selectable.
                        if (panel != null && Add(panel, out FriendRequestPanelControllerScript panelController))
                        {
                            panelController.Fill(value);

                            selections.Add(panelController);
                        }
                    }

                    // Called once after all panels are added, rather than per panel.
                    Resize();
                }
            }
        }
    }
}
