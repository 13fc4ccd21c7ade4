/*
 * Shows the friends' status list as a selectable scroll view and lets the player start a match
 * request with the selected friend or unfriend them. Update rebuilds the panels from the lobby's
 * friends status data whenever that data reports fresh values, filling each controller and
 * tracking it in selections. The CurrentSelection setter keeps each panel's IsOn flag and the
 * select buttons in step with the chosen panel. Both actions send the friend's GlobalUUID to the
 * master server and, on success, disable the lobby menus; they do not remove the panel here, so
 * the list only changes on the next fresh data.
 */
using CubedSnake.Controllers;
using CubedSnake.Data;
using UnityEngine;

namespace CubedSnake.Managers
{
    public class FriendsStatusManagerScript : ScrollViewContentManagerScript
    {
        [SerializeField]
        private GameObject friendStatusPanelAsset = null;

        [SerializeField]
        private GameObject[] selectButtons = null;

        public FriendStatusPanelControllerScript CurrentSelection
        {
            get { return currentSelection; }
            set
            {
                // A repeated assignment of the same value is a no-op, and assignments made while
                // the flag is cleared are ignored.
                if (currentSelection != value && isCurrentSelectionSetable)
                {
                    isCurrentSelectionSetable = false;

                    foreach (FriendStatusPanelControllerScript selection in selections)
                    {
                        // Exactly the matching panel is turned on; with null every panel is turned
                        // off.
                        selection.IsOn = selection == value;
                    }

                    currentSelection = value;

                    if (selectButtons != null)
                    {
                        foreach (GameObject button in selectButtons)
                        {
                            // E.g. selecting a friend shows every select button, and clearing the
                            // selection hides them.
                            button.SetActive(currentSelection != null);
                        }
                    }

                    isCurrentSelectionSetable = true;
                }
            }
        }

        public static FriendsStatusManagerScript Instance
        {
            get; private set;
        }

        /// <summary>
        /// The analytics event fires before the server call, whether or not the request succeeds.
        /// </summary>
        public void CreateMatchRequestForSelected()
        {
            if (currentSelection != null)
            {
                Utils.AnalyticsEvent("createMatchRequest");

                if (CubedSnakeMasterServer.CreateMatchRequest(currentSelection.FriendStatus.GlobalUUID) && MultiplayerLobbyManagerScript.Instance != null)
                {
                    MultiplayerLobbyManagerScript.Instance.DisableMenus();
                }
            }
        }

        public void UnfriendSelected()
        {
            if (currentSelection != null)
            {
                Utils.AnalyticsEvent("unfriend");

                // The selection stays set after a successful unfriend; the panel disappears only
                // when the lobby data is next rebuilt.
                if (CubedSnakeMasterServer.Unfriend(currentSelection.FriendStatus.GlobalUUID) && MultiplayerLobbyManagerScript.Instance != null)
                {
                    MultiplayerLobbyManagerScript.Instance.DisableMenus();
                }
            }
        }

        private FriendStatusPanelControllerScript currentSelection = null;

        private System.Collections.Generic.List<FriendStatusPanelControllerScript> selections = new System.Collections.Generic.List<FriendStatusPanelControllerScript>();

        /// <summary>
        /// Cleared only while the CurrentSelection setter updates panels and buttons.
        /// </summary>
        private bool isCurrentSelectionSetable = true;

        /// <summary>
        /// The first enabled instance becomes Instance and keeps it until it is disabled.
        /// </summary>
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

        private void Update()
        {
            // Skips the frame until both the lobby manager and the panel asset are available.
            if (MultiplayerLobbyManagerScript.Instance != null && friendStatusPanelAsset != null)
            {
                FriendsStatusData data = MultiplayerLobbyManagerScript.Instance.FriendsStatus;

                // The list is rebuilt only on fresh data, and the old selections and the selection
                // are dropped with their panels.
                if (data.ValuesUpdated)
                {
                    CurrentSelection = null;

                    Clear();

                    selections.Clear();

                    foreach (FriendStatusData value in data.FriendsStatus)
                    {
                        GameObject panel = Instantiate(friendStatusPanelAsset);

                        // Panels that Add does not accept are not filled or made selectable.
                        if (panel != null && Add(panel, out FriendStatusPanelControllerScript panelController))
                        {
                            panelController.Fill(value);

                            selections.Add(panelController);
                        }
                    }

                    // Resized once after the rebuild, not per added panel.
                    Resize();
                }
            }
        }
    }
}
