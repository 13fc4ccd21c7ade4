/*
 * Lists the lobby's pending match requests as selectable panels and lets the player accept or
 * decline the chosen one. Each frame, Update reads the match request data held by the lobby
 * manager. When that data reports new values, Update drops the selection, removes every panel and
 * builds one panel per request, keeping the built panels in selections. Picking a panel goes
 * through CurrentSelection, which switches the panels' on state and shows the select buttons only
 * while something is chosen. The accept and decline calls send the chosen request's UUID to the
 * master server and, on success, hide the lobby menus.
 */
using UnityEngine;
using CubedSnake.Controllers;
using CubedSnake.Data;

namespace CubedSnake.Managers
{
    public class MatchRequestsManagerScript : ScrollViewContentManagerScript
    {
        [SerializeField]
        private GameObject matchRequestPanelAsset;
        [SerializeField]
        private GameObject[] selectButtons;
        private MatchRequestPanelControllerScript currentSelection;

        public MatchRequestPanelControllerScript CurrentSelection
        {
            get
            {
                return currentSelection;
            }
            set
            { 
                // Assigning the current value does nothing. While this setter is still running the
                // flag is false, so any nested assignment is ignored and one selection change
                // cannot start another partway through.
                if (currentSelection != value && isCurrentSelectionSetable)
                {
                    isCurrentSelectionSetable = false;

                    // Only panels in selections, the ones Update built last, are toggled.
                    foreach (MatchRequestPanelControllerScript selection in selections)
                    {
                        selection.IsOn = selection == value;
                    }

                    currentSelection = value;

                    if (selectButtons != null)
                    {
                        foreach (GameObject selectButton in selectButtons)
                        {
                            // All select buttons share one state: they are active while a panel is
                            // selected and inactive after the selection is set to null.
                            selectButton.SetActive(currentSelection != null);
                        }
                    }

                    isCurrentSelectionSetable = true;
                }
            }
        }

        private System.Collections.Generic.List<MatchRequestPanelControllerScript> selections = new System.Collections.Generic.List<MatchRequestPanelControllerScript>();
        private bool isCurrentSelectionSetable = true;

        public static MatchRequestsManagerScript Instance
        {
            get;
            private set;
        }

        public void AcceptMatchRequestForSelected()
        {
            if (currentSelection != null)
            {
                // The analytics event is recorded before the server call, so it is logged even
                // when the server rejects the request.
                Utils.AnalyticsEvent("acceptMatchRequest");

                // Menus are hidden only when the server call returns true and a lobby manager
                // exists; otherwise the panel list stays as it is.
                if (CubedSnakeMasterServer.AcceptMatchRequest(currentSelection.MatchRequest.UUID) && MultiplayerLobbyManagerScript.Instance != null)
                {
                    MultiplayerLobbyManagerScript.Instance.DisableMenus();
                }
            }
        }

        public void DeclineMatchRequestForSelected()
        {
            if (currentSelection != null)
            {
                Utils.AnalyticsEvent("declineMatchRequest");

                if (CubedSnakeMasterServer.DeclineMatchRequest(currentSelection.MatchRequest.UUID) && MultiplayerLobbyManagerScript.Instance != null)
                {
                    MultiplayerLobbyManagerScript.Instance.DisableMenus();
                }
            }
        }

        private void OnEnable()
        {
            // Only the first enabled instance becomes Instance. OnDisable clears it only when it
            // is that same instance, so disabling a later one leaves the first in place.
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
            if (MultiplayerLobbyManagerScript.Instance != null && matchRequestPanelAsset != null)
            {
                MatchRequestsData matchRequestsData = MultiplayerLobbyManagerScript.Instance.MatchRequests;

                // Nothing is rebuilt in frames where the data reports no update, so the panels and
                // the selection carry over between updates.
                if (matchRequestsData.ValuesUpdated)
                {
                    // All existing panels, and the selection, are removed before the rebuild, so an
                    // empty request list leaves the view empty.
                    CurrentSelection = null;

                    Clear();

                    selections.Clear();

                    foreach (MatchRequestData matchRequestData in matchRequestsData.MatchRequests)
                    {
                        GameObject matchRequestPanelAssetInstance = Instantiate(matchRequestPanelAsset);

                        if (matchRequestPanelAssetInstance != null)
                        {
                            MatchRequestPanelControllerScript matchRequestPanelController;

                            // A panel that Add refuses is neither filled nor kept in selections,
                            // so CurrentSelection never toggles it.
                            if (Add<MatchRequestPanelControllerScript>(matchRequestPanelAssetInstance, out matchRequestPanelController))
                            {
                                matchRequestPanelController.Fill(matchRequestData);

                                selections.Add(matchRequestPanelController);
                            }
                        }
                    }

                    Resize();
                }
            }
        }
    }
}
