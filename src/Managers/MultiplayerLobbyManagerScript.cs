/*
 * Keeps the multiplayer lobby alive across scenes, switches its panels and polls the master server
 * for notification actions. OnEnable creates a master server session and keeps the first instance
 * as Instance, falling back to the main menu if no session is made. Update waits
 * notificationsActionsRequestTime seconds and then starts an async request. When the reply
 * arrives, Update copies friend requests, friends status and match requests into the three data
 * objects that other managers read, empties any the reply left out, and starts an online match
 * when told to. Each Show method first hides the four panels and the close button, then turns on
 * its own panel and the close button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using CubedSnake.Data;
using CubedSnake.Objects;

namespace CubedSnake.Managers
{
    public class MultiplayerLobbyManagerScript : MonoBehaviour
    {
        /// <summary>
        /// These colors are indexed by the integer value of the searching match's difficulty. A
        /// value outside the array leaves the indicator's color unchanged.
        /// </summary>
        [SerializeField]
        private Color[] difficultyColors;
        [SerializeField]
        private GameObject friendRequestsPanel;
        [SerializeField]
        private GameObject friendsStatusPanel;
        [SerializeField]
        private GameObject matchRequestsPanel;
        [SerializeField]
        private GameObject findUsersPanel;
        [SerializeField]
        private Image searchingRequestedMatchImage;
        [SerializeField]
        private GameObject friendRequestsButton;
        [SerializeField]
        private GameObject matchRequestsButton;
        [SerializeField]
        private GameObject closeButton;
        /// <summary>
        /// This reflects the latest parsed reply only: it is reset to null at the start of each
        /// one, so the indicator stays on only while the server keeps reporting a search or
        /// request.
        /// </summary>
        private SearchingRequestedMatchData searchingRequestedMatchData;
        /// <summary>
        /// This is the number of seconds between the end of one notification poll and the start of
        /// the next. The timer does not run while a request is in flight.
        /// </summary>
        [SerializeField]
        private float notificationsActionsRequestTime = 2.0f;
        private float elapsedNotificationsActionsRequestTime = 0.0f;
        /// <summary>
        /// This is null while no poll is outstanding; Update uses that to switch between counting
        /// time and waiting for the reply.
        /// </summary>
        private FutureResponseData notificationsActionsResponseData;

        /// <summary>
        /// These objects are created once and never replaced, because Update only assigns their
        /// arrays. References handed out through the properties therefore keep seeing new data.
        /// </summary>
        private FriendRequestsData friendRequests = new FriendRequestsData();
        private FriendsStatusData friendsStatus = new FriendsStatusData();
        private MatchRequestsData matchRequests = new MatchRequestsData();

        public static MultiplayerLobbyManagerScript Instance
        {
            get;
            private set;
        }

        public FriendRequestsData FriendRequests
        {
            get
            {
                return friendRequests;
            }
        }

        public FriendsStatusData FriendsStatus
        {
            get
            {
                return friendsStatus;
            }
        }

        public MatchRequestsData MatchRequests
        {
            get
            {
                return matchRequests;
            }
        }

        /// <summary>
        /// This method takes no arguments, so the call inside resolves to Unity's Object.Destroy
        /// and removes this whole lobby object, which DontDestroyOnLoad would otherwise keep.
        /// </summary>
        public void Destroy()
        {
            Destroy(gameObject);
        }

        public void ShowMultiplayerLobby()
        {
            Utils.AnalyticsEvent("showMultiplayerLobby");

            DisableMenus();
        }

        /// <summary>
        /// Hides the four panels and the close button, skipping any field left unassigned.
        /// </summary>
        public void DisableMenus()
        {
            if (friendRequestsPanel != null)
            {
                friendRequestsPanel.SetActive(false);
            }

            if (friendsStatusPanel != null)
            {
                friendsStatusPanel.SetActive(false);
            }

            if (matchRequestsPanel != null)
            {
                matchRequestsPanel.SetActive(false);
            }

            if (findUsersPanel != null)
            {
                findUsersPanel.SetActive(false);
            }

            if (closeButton != null)
            {
                closeButton.SetActive(false);
            }
        }

        public void ShowFriendRequests()
        {
            Utils.AnalyticsEvent("showFriendRequests");

            DisableMenus();

            if (friendRequestsPanel != null)
            {
                friendRequestsPanel.SetActive(true);
            }

            if (closeButton != null)
            {
                closeButton.SetActive(true);
            }
        }

        public void ShowFriendsStatus()
        {
            Utils.AnalyticsEvent("showFriendsStatus");

            DisableMenus();

            if (friendsStatusPanel != null)
            {
                friendsStatusPanel.SetActive(true);
            }

            if (closeButton != null)
            {
                closeButton.SetActive(true);
            }
        }

        public void ShowMatchRequests()
        {
            Utils.AnalyticsEvent("showMatchRequests");

            DisableMenus();

            if (matchRequestsPanel != null)
            {
                matchRequestsPanel.SetActive(true);
            }

            if (closeButton != null)
            {
                closeButton.SetActive(true);
            }
        }

        public void ShowFindUsers()
        {
            Utils.AnalyticsEvent("showFindUsers");

            DisableMenus();

            if (findUsersPanel != null)
            {
                findUsersPanel.SetActive(true);
            }

            if (closeButton != null)
            {
                closeButton.SetActive(true);
            }
        }

        public void FindCreateMatch()
        {
            // The indicator appears as soon as the server accepts the request and keeps its
            // current color. The next parsed poll hides it again if the reply reports no searching
            // or requested match.
            if (CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Medium) && searchingRequestedMatchImage != null)
            {
                searchingRequestedMatchImage.gameObject.SetActive(true);
            }
        }

        public void CancelAllFindMatchMatchRequests()
        {
            // The indicator is hidden only when cancelling succeeds; after a failed call, the next
            // parsed poll decides its state.
            if (CubedSnakeMasterServer.CancelAllFindMatchMatchRequests() && searchingRequestedMatchImage != null)
            {
                searchingRequestedMatchImage.gameObject.SetActive(false);
            }
        }

        private void OnEnable()
        {
            if (Instance == null)
            {
                // Only the first lobby creates a session and duplicates are destroyed. If session
                // creation fails, the player is sent back to the main menu and this object is
                // removed.
                if (CubedSnakeMasterServer.CreateSession() != null)
                {
                    Instance = this;

                    DontDestroyOnLoad(gameObject);
                }
                else
                {
                    LoadingSceneManager.LoadScene("MainMenuScene");

                    Destroy(gameObject);
                }
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void OnDisable()
        {
            if (Instance == this)
            {
                // Leaving the lobby cancels outstanding find-match requests, but only for the
                // instance that holds Instance.
                CubedSnakeMasterServer.CancelAllFindMatchMatchRequests();

                Instance = null;
            }
        }

        private void Update()
        {
            if (notificationsActionsResponseData == null)
            {
                elapsedNotificationsActionsRequestTime += Time.deltaTime;

                // With the default 2.0 seconds at 60 frames per second, about 120 frames pass
                // before a new request starts. The counter resets to 0 instead of subtracting the
                // interval, so leftover time is dropped.
                if (elapsedNotificationsActionsRequestTime >= notificationsActionsRequestTime)
                {
                    elapsedNotificationsActionsRequestTime = 0.0f;
                    notificationsActionsResponseData = CubedSnakeMasterServer.GetNotificationsActionsAsync();
                }
            }
            else if (notificationsActionsResponseData.IsDone)
            {
                // A failed reply or null content changes nothing: the lobby data, indicator and
                // buttons keep their previous state until a later poll succeeds.
                if (notificationsActionsResponseData.Response.IsSuccess)
                {
                    NotificationsActionsData notificationsActionsData = notificationsActionsResponseData.Response.GetContent<NotificationsActionsData>();

                    if (notificationsActionsData != null)
                    {
                        // Each flag turns false only when its action type arrives with content, so
                        // any list missing from the reply is emptied below.
                        bool isMissingFriendRequestsData = true;
                        bool isMissingFriendsStatusData = true;
                        bool isMissingMatchRequestsData = true;

                        searchingRequestedMatchData = null;

                        foreach (NotificationActionData notificationActionData in notificationsActionsData.Result)
                        {
                            // Each action is handled in its own try block, so a malformed action
                            // is logged and the rest of the reply is still applied.
                            try
                            {
                                switch (notificationActionData.Type)
                                {
                                    case "startMatch":
                                        {
                                            StartMatchActionData startMatchActionData = notificationActionData.GetContent<StartMatchActionData>();

                                            // Network.Connect gets the server's IP, port and
                                            // secret. On success, the host and port are stored on
                                            // the master server, and the network manager reads
                                            // them when the online gamemode starts.
                                            NetworkConnectionError networkConnectionError = Network.Connect(startMatchActionData.ServerIP, startMatchActionData.ServerPort, startMatchActionData.ServerSecret);

                                            if (networkConnectionError == NetworkConnectionError.NoError)
                                            {
                                                Utils.AnalyticsEvent("startMatch");

                                                CubedSnakeMasterServer.ConnectToHost = startMatchActionData.ServerIP;
                                                CubedSnakeMasterServer.ConnectToPort = startMatchActionData.ServerPort;

                                                GameManager.StartOnline(Resources.Load<GamemodeObjectScript>("Gamemodes/OnlineClassicGamemode"));
                                            }
                                            else
                                            {
                                                // Connection failures are reported to the master
                                                // server with the match's global UUID, address,
                                                // secret and error name. The loop then carries on
                                                // with the remaining actions.
                                                CubedSnakeMasterServer.OnConnectionErrorEvent(startMatchActionData.GlobalUUID, startMatchActionData.ServerIP, startMatchActionData.ServerPort, startMatchActionData.ServerSecret, networkConnectionError.ToString());
                                            }
                                        }
                                        break;

                                    case "friendRequests":
                                        {
                                            FriendRequestsData friendRequestsData = notificationActionData.GetContent<FriendRequestsData>();

                                            if (friendRequestsData != null)
                                            {
                                                friendRequests.FriendRequests = friendRequestsData.FriendRequests;

                                                isMissingFriendRequestsData = false;
                                            }
                                        }
                                        break;

                                    case "friendsStatus":
                                        {
                                            FriendsStatusData friendsStatusData = notificationActionData.GetContent<FriendsStatusData>();

                                            if (friendsStatusData != null)
                                            {
                                                friendsStatus.FriendsStatus = friendsStatusData.FriendsStatus;

                                                isMissingFriendsStatusData = false;
                                            }
                                        }
                                        break;

                                    case "searchingMatch":
                                        {
                                            // Searching and requested matches share one field, so
                                            // if both arrive, whichever comes later in the reply
                                            // wins.
                                            searchingRequestedMatchData = notificationActionData.GetContent<SearchingRequestedMatchData>();
                                        }
                                        break;

                                    case "requestedMatch":
                                        {
                                            searchingRequestedMatchData = notificationActionData.GetContent<SearchingRequestedMatchData>();
                                        }
                                        break;

                                    case "matchRequests":
                                        {
                                            MatchRequestsData matchRequestsData = notificationActionData.GetContent<MatchRequestsData>();

                                            if (matchRequestsData != null)
                                            {
                                                matchRequests.MatchRequests = matchRequestsData.MatchRequests;

                                                isMissingMatchRequestsData = false;
                                            }
                                        }
                                        break;
                                }
                            }
                            catch (Exception e)
                            {
                                Debug.LogError(e);
                            }
                        }

                        if (isMissingFriendRequestsData)
                        {
                            // The array is replaced only while it still holds entries, so an
                            // already empty list is not reassigned on every poll.
                            if (friendRequests.FriendRequests.Length > 0)
                            {
                                friendRequests.FriendRequests = new FriendRequestData[0];
                            }
                        }

                        if (isMissingFriendsStatusData)
                        {
                            if (friendsStatus.FriendsStatus.Length > 0)
                            {
                                friendsStatus.FriendsStatus = new FriendStatusData[0];
                            }
                        }

                        if (isMissingMatchRequestsData)
                        {
                            if (matchRequests.MatchRequests.Length > 0)
                            {
                                matchRequests.MatchRequests = new MatchRequestData[0];
                            }
                        }

                        if (searchingRequestedMatchImage != null)
                        {
                            bool isActive = searchingRequestedMatchData != null;

                            // The image is touched only when its visibility must change, so the
                            // color is chosen at the moment it turns on and is not refreshed while
                            // it stays on. For example, an index of 2 with three colors uses
                            // difficultyColors[2], while with two colors the old color is kept.
                            if (isActive != searchingRequestedMatchImage.gameObject.activeSelf)
                            {
                                if (isActive && difficultyColors != null)
                                {
                                    int difficultyIndex = (int)searchingRequestedMatchData.Difficulty;

                                    if (difficultyIndex >= 0 && difficultyColors.Length > difficultyIndex)
                                    {
                                        searchingRequestedMatchImage.color = difficultyColors[difficultyIndex];
                                    }
                                }

                                searchingRequestedMatchImage.gameObject.SetActive(isActive);
                            }
                        }

                        if (friendRequestsButton != null)
                        {
                            // The request buttons follow the lists as they stand after this poll
                            // and are shown only while their list holds at least one entry.
                            friendRequestsButton.SetActive(friendRequests.FriendRequests.Length > 0);
                        }

                        if (matchRequestsButton != null)
                        {
                            matchRequestsButton.SetActive(matchRequests.MatchRequests.Length > 0);
                        }
                    }
                }

                // The finished request is disposed and cleared whether or not it succeeded, so the
                // next frame starts counting toward the next poll.
                notificationsActionsResponseData.Dispose();
                notificationsActionsResponseData = null;
            }
        }
    }
}
