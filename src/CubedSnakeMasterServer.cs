/*
 * Client for the master server over HTTP. Each call builds a request object, serializes it as
 * JSON, posts it with a command key to a single URL, and reads a success flag or typed content
 * from the response. Most player calls first run AutoLogIn, which reuses or renews the session
 * held in sessionUUID. When SaveGame has no user UUID, these calls return false or null without
 * sending anything. Match event calls skip the login and identify the game by MatchUUID and
 * ServerSecret. Highscore lists are cached per view, and avatars go through TexturesCache.
 */
using CubedSnake.Data;
using CubedSnake.Objects;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace CubedSnake {
    public static class CubedSnakeMasterServer {
        /// <summary>
        /// Read from an environment variable, with a built-in fallback; also the base path for
        /// avatar downloads.
        /// </summary>
        private static readonly string URL = Environment.GetEnvironmentVariable("MASTER_SERVER_URL") ?? "http://masterserver.example/cubed-snake/";
        /// <summary>
        /// Passed as the timeout to every WWWTask request.
        /// </summary>
        private static readonly double TIMEOUT = 2000;

        private static string sessionUUID;
        /// <summary>
        /// Time of the last successful CreateSession; AutoLogIn renews the session once two minutes
        /// have passed since then.
        /// </summary>
        private static DateTime lastSessionCreation;
        private static string matchUUID;
        private static string serverSecret;
        /// <summary>
        /// Last list received for each gamemode and friends flag, used when a later request gives
        /// nothing.
        /// </summary>
        private static Dictionary<string, HighscoreListData> onlineCache = new Dictionary<string, HighscoreListData>();

        /// <summary>
        /// The getter never returns null and turns an unset value into an empty string; the setter
        /// ignores null.
        /// </summary>
        public static string MatchUUID {
            get {
                if (matchUUID == null) {
                    matchUUID = string.Empty;
                }

                return matchUUID;
            }
            set {
                if (value != null) {
                    matchUUID = value;
                }
            }
        }

        /// <summary>
        /// Same null handling as MatchUUID; sent with the client init event.
        /// </summary>
        public static string ServerSecret {
            get {
                if (serverSecret == null) {
                    serverSecret = string.Empty;
                }

                return serverSecret;
            }
            set {
                if (value != null) {
                    serverSecret = value;
                }
            }
        }

        /// <summary>
        /// Connection target, defaulting to the local machine on port 7777; no request in this
        /// class reads it.
        /// </summary>
        private static string connectToHost = "localhost";
        private static ushort connectToPort = 7777;

        public static string ConnectToHost {
            get {
                if (connectToHost == null) {
                    connectToHost = string.Empty;
                }

                return connectToHost;
            }
            set {
                if (value != null) {
                    connectToHost = value;
                }
            }
        }
        public static ushort ConnectToPort {
            get {
                return connectToPort;
            }
            set {
                connectToPort = value;
            }
        }

        /// <summary>
        /// An empty user UUID means no request is sent and the result is false. With no session
        /// yet, or one at least two minutes old, a new session is created, and success depends on
        /// CreateSession returning data. Otherwise the current session is used without contacting
        /// the server.
        /// </summary>
        private static bool AutoLogIn() {
            bool isLoggedIn = false;

            if (SaveGame.Instance.UserUUID.Length > 0) {
                if (sessionUUID == null) {
                    isLoggedIn = (CreateSession() != null);
                } else if ((DateTime.Now - lastSessionCreation).TotalMinutes >= 2) {
                    isLoggedIn = (CreateSession() != null);
                } else {
                    isLoggedIn = true;
                }
            }

            return isLoggedIn;
        }

        public static SessionData CreateSession() {
            SessionData result = null;
            // Sends the user UUID, the default player name and the cached avatar texture; this
            // call does not go through AutoLogIn.
            ResponseData response = SendData("<CREATE_SESSION_KEY>", new RequestCreateMultiplayerSessionData(SaveGame.Instance.UserUUID, SaveGame.Instance.Options.DefaultPlayerName, TexturesCache.Get("avatar", true)));

            if (response != null) {
                result = response.GetContent<SessionData>();

                if (result != null) {
                    // The server may return a different user UUID; it replaces the saved one and
                    // is written to file at once.
                    if (SaveGame.Instance.UserUUID != result.UserUUID) {
                        SaveGame.Instance.UserUUID = result.UserUUID;

                        SaveGame.Save();
                    }

                    // Session and creation time change only on success, so a failed renewal keeps
                    // the old values and the next AutoLogIn tries again.
                    sessionUUID = result.SessionUUID;
                    lastSessionCreation = DateTime.Now;
                }
            }

            return result;
        }

        public static HighscoreListData GetOnlineHighscore(EGamemode gamemode, bool showFriends = false) {
            HighscoreListData result = null;
            bool doLoad = true;

            // Only the friends view needs a session; the global list is requested without logging
            // in, sending whatever session is stored.
            if (showFriends) {
                doLoad = AutoLogIn();
            }

            if (doLoad) {
                ResponseData response = SendData("<GET_ONLINE_HIGHSCORE_KEY>", new RequestGetOnlineHighscoreData(gamemode, showFriends, SaveGame.Instance.UserUUID, sessionUUID));

                if (response != null) {
                    result = response.GetContent<HighscoreListData>();
                }
            }

            // Cached per gamemode and view, so a failed request falls back to the same list.
            string cacheKey = gamemode + "/" + showFriends;

            // The key joins the enum name and the bool text, for example a gamemode name followed
            // by /True for the friends view.
            if (result == null) {
                onlineCache.TryGetValue(cacheKey, out result);
            } else {
                onlineCache[cacheKey] = result;
            }

            // Never returns null: with no response and nothing cached, the caller gets an empty
            // list.
            if (result == null) {
                result = new HighscoreListData();
            }

            return result;
        }

        public static bool SyncOnlineHighscore() {
            bool result = false;

            if (AutoLogIn()) {
                // Sends the local best score and its entry ID; true only if the server reports
                // success.
                ResponseData response = SendData("<SYNC_ONLINE_HIGHSCORE_KEY>", new RequestSyncOnlineHighscoreData(SaveGame.Instance.UserUUID, sessionUUID, Highscore.Entries.Highscore, Highscore.Entries.ID));

                if (response != null) {
                    result = response.IsSuccess;
                }
            }

            return result;
        }

        public static MultiplayerStatsData GetMultiplayerStats() {
            MultiplayerStatsData result = null;

            if (AutoLogIn()) {
                // Only this call catches exceptions from the request, logging them and returning
                // null.
                try {
                    ResponseData response = SendData("<GET_MULTIPLAYER_STATS_KEY>", new RequestWithSessionData(SaveGame.Instance.UserUUID, sessionUUID));

                    if (response != null) {
                        result = response.GetContent<MultiplayerStatsData>();
                    }
                } catch (Exception ex) {
                    Debug.LogError(ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Renames the player on the server only; the saved default player name is not changed
        /// here.
        /// </summary>
        public static bool ChangeName(string name) {
            bool result = false;

            if (AutoLogIn()) {
                ResponseData response = SendData("<CHANGE_NAME_KEY>", new RequestChangeNameData(SaveGame.Instance.UserUUID, sessionUUID, name));

                if (response != null) {
                    result = response.IsSuccess;
                }
            }

            return result;
        }

        public static FutureResponseData GetNotificationsActionsAsync() {
            // Returns null when not logged in. SendData disposes its future itself, but this
            // method hands the pending future to the caller.
            return AutoLogIn() ? SendDataAsync("<GET_NOTIFICATIONS_ACTIONS_KEY>", new RequestWithSessionData(SaveGame.Instance.UserUUID, sessionUUID)) : null;
        }

        public static NotificationsActionsData GetNotificationsActions() {
            NotificationsActionsData result = null;

            if (AutoLogIn()) {
                // Same request as the async form, but returns the content once the response has
                // been read.
                ResponseData response = SendData("<GET_NOTIFICATIONS_ACTIONS_KEY>", new RequestWithSessionData(SaveGame.Instance.UserUUID, sessionUUID));

                if (response != null) {
                    result = response.GetContent<NotificationsActionsData>();
                }
            }

            return result;
        }

        /// <summary>
        /// The filter is passed unchanged; null means not logged in, no response or unreadable
        /// content.
        /// </summary>
        public static FoundUsersData FindUsers(string nameFilter) {
            FoundUsersData result = null;

            if (AutoLogIn()) {
                ResponseData response = SendData("<FIND_USERS_KEY>", new RequestFindUserData(SaveGame.Instance.UserUUID, sessionUUID, nameFilter));

                if (response != null) {
                    result = response.GetContent<FoundUsersData>();
                }
            }

            return result;
        }

        public static string GetAvatarURL(string globalUUID) {
            // Builds the address only; nothing is downloaded or cached.
            return URL + "avatars/" + globalUUID + ".png";
        }

        public static Texture2D GetAvatar(string globalUUID) {
            Texture2D result = null;

            if (globalUUID != null) {
                // A cached texture for this UUID is returned without a request.
                result = TexturesCache.Get(globalUUID, false);

                if (result == null) {
                    try {
                        WWWTask www = WWWTask.LoadURL(URL + "avatars/" + globalUUID + ".png", TIMEOUT);

                        if (www != null) {
                            byte[] avatarData = www.Bytes;
                            int width;
                            int height;
                            TextureFormat format;

                            // The PNG header supplies the size and format for the new texture;
                            // data that does not parse produces no texture.
                            if (Utils.ParsePNGHeader(avatarData, out width, out height, out format)) {
                                Texture2D texture = new Texture2D(width, height, format, false, true);
                                bool loaded = texture.LoadImage(avatarData);

                                if (loaded) {
                                    TexturesCache.Add(globalUUID, texture, false);

                                    result = texture;
                                } else {
                                    // A texture whose image fails to load is destroyed so it is
                                    // not left behind, and null is returned.
                                    UnityEngine.Object.Destroy(texture);
                                }
                            }
                        }
                    } catch (Exception ex) {
                        // Network and parsing errors are logged and give null.
                        Debug.LogError(ex);
                    }
                }
            }

            return result;
        }

        public static bool SendFriendRequest(string globalUUID) {
            bool result = false;

            if (AutoLogIn()) {
                ResponseData response = SendData("<SEND_FRIEND_REQUEST_KEY>", new RequestWithFriendData(SaveGame.Instance.UserUUID, sessionUUID, globalUUID));

                if (response != null) {
                    result = response.IsSuccess;
                }
            }

            return result;
        }

        public static bool AcceptFriendRequest(string friendRequestUUID) {
            bool result = false;

            if (AutoLogIn()) {
                // Takes the UUID of the friend request itself, not of the user who sent it.
                ResponseData response = SendData("<ACCEPT_FRIEND_REQUEST_KEY>", new RequestAcceptDeclineFriendRequestData(SaveGame.Instance.UserUUID, sessionUUID, friendRequestUUID));

                if (response != null) {
                    result = response.IsSuccess;
                }
            }

            return result;
        }

        public static bool DeclineFriendRequest(string friendRequestUUID) {
            bool result = false;

            if (AutoLogIn()) {
                ResponseData response = SendData("<DECLINE_FRIEND_REQUEST_KEY>", new RequestAcceptDeclineFriendRequestData(SaveGame.Instance.UserUUID, sessionUUID, friendRequestUUID));

                if (response != null) {
                    result = response.IsSuccess;
                }
            }

            return result;
        }

        public static bool Unfriend(string globalUUID) {
            bool result = false;

            if (AutoLogIn()) {
                ResponseData response = SendData("<UNFRIEND_KEY>", new RequestWithFriendData(SaveGame.Instance.UserUUID, sessionUUID, globalUUID));

                if (response != null) {
                    result = response.IsSuccess;
                }
            }

            return result;
        }

        public static bool FindCreateMatch(EDifficulty difficulty) {
            bool result = false;

            if (AutoLogIn()) {
                ResponseData response = SendData("<FIND_CREATE_MATCH_KEY>", new RequestFindCreateMatchData(SaveGame.Instance.UserUUID, sessionUUID, difficulty));

                // Only the success flag is returned; no match details are read from the response.
                if (response != null) {
                    result = response.IsSuccess;
                }
            }

            return result;
        }

        public static bool CancelAllFindMatchMatchRequests() {
            bool result = false;

            if (AutoLogIn()) {
                ResponseData response = SendData("<CANCEL_FIND_MATCH_REQUESTS_KEY>", new RequestWithSessionData(SaveGame.Instance.UserUUID, sessionUUID));

                if (response != null) {
                    result = response.IsSuccess;
                }
            }

            return result;
        }

        public static bool CreateMatchRequest(string globalUUID) {
            bool result = false;

            if (AutoLogIn()) {
                // Uses the difficulty from the saved options rather than a parameter.
                ResponseData response = SendData("<CREATE_MATCH_REQUEST_KEY>", new RequestCreateMatchRequestData(SaveGame.Instance.UserUUID, sessionUUID, globalUUID, SaveGame.Instance.Options.Difficulty));

                if (response != null) {
                    result = response.IsSuccess;
                }
            }

            return result;
        }

        public static bool AcceptMatchRequest(string matchRequestUUID) {
            bool result = false;

            if (AutoLogIn()) {
                ResponseData response = SendData("<ACCEPT_MATCH_REQUEST_KEY>", new RequestDeclineAcceptMatchRequestData(SaveGame.Instance.UserUUID, sessionUUID, matchRequestUUID));

                if (response != null) {
                    result = response.IsSuccess;
                }
            }

            return result;
        }

        public static bool DeclineMatchRequest(string matchRequestUUID) {
            bool result = false;

            if (AutoLogIn()) {
                ResponseData response = SendData("<DECLINE_MATCH_REQUEST_KEY>", new RequestDeclineAcceptMatchRequestData(SaveGame.Instance.UserUUID, sessionUUID, matchRequestUUID));

                if (response != null) {
                    result = response.IsSuccess;
                }
            }

            return result;
        }

        public static bool ReportMatch(string matchGlobalUUID, string reason) {
            bool result = false;

            if (AutoLogIn()) {
                ResponseData response = SendData("<REPORT_MATCH_KEY>", new RequestReportMatchData(SaveGame.Instance.UserUUID, sessionUUID, matchGlobalUUID, reason));

                if (response != null) {
                    result = response.IsSuccess;
                }
            }

            return result;
        }

        /// <summary>
        /// This call and the event calls after it up to OnFinishedMatchEvent skip AutoLogIn and
        /// identify the match by MatchUUID. MatchUUID, and for this call also ServerSecret, must be
        /// set beforehand.
        /// </summary>
        public static OnServerClientInitEventData OnServerClientInitEvent(ushort serverPort) {
            OnServerClientInitEventData result = null;
            ResponseData response = SendData("<SERVER_CLIENT_INIT_EVENT_KEY>", new RequestOnServerClientInitEventData(MatchUUID, serverPort, ServerSecret));

            if (response != null) {
                result = response.GetContent<OnServerClientInitEventData>();
            }

            return result;
        }

        public static OnUserJoinedMatchEventData OnUserJoinedMatchEvent(string sessionUUID) {
            OnUserJoinedMatchEventData result = null;
            // The parameter shadows the sessionUUID field, so the session passed in is sent, not
            // this client's own session.
            ResponseData response = SendData("<USER_JOINED_MATCH_EVENT_KEY>", new RequestOnUserJoinedMatchEventData(sessionUUID, MatchUUID));

            if (response != null) {
                result = response.GetContent<OnUserJoinedMatchEventData>();
            }

            return result;
        }

        /// <summary>
        /// True only if the server answered and reported success.
        /// </summary>
        public static bool OnCanceledMatchEvent() {
            bool result = false;
            ResponseData response = SendData("<CANCELED_MATCH_EVENT_KEY>", new RequestOnCanceledMatchEventData(MatchUUID));

            if (response != null) {
                result = response.IsSuccess;
            }

            return result;
        }

        public static bool OnFinishedMatchEvent(UserHighscoreData firstUserHighscoreEntry, UserHighscoreData secondUserHighscoreEntry) {
            bool result = false;
            // Both players' results are sent in one request.
            ResponseData response = SendData("<FINISHED_MATCH_EVENT_KEY>", new RequestOnFinishedMatchEventData(MatchUUID, firstUserHighscoreEntry, secondUserHighscoreEntry));

            if (response != null) {
                result = response.IsSuccess;
            }

            return result;
        }

        public static bool OnConnectionErrorEvent(string globalUUID, string serverIP, ushort serverPort, string serverSecret, string error) {
            bool result = false;

            if (AutoLogIn()) {
                // The serverSecret parameter is sent as given and leaves the ServerSecret property
                // unchanged.
                ResponseData response = SendData("<CONNECTION_ERROR_EVENT_KEY>", new RequestOnConnectionErrorEventData(SaveGame.Instance.UserUUID, sessionUUID, globalUUID, serverIP, serverPort, serverSecret, error));

                if (response != null) {
                    result = response.IsSuccess;
                }
            }

            return result;
        }

        public static FutureResponseData SendDataAsync(string key, object arguments = null) {
            // The body is form-encoded: the key and the JSON arguments are each URL-escaped, and
            // an EmptyData object is serialized when arguments is null. The text is sent as UTF-8
            // bytes to URL.
            return new FutureResponseData(WWWTask.LoadURL(URL, System.Text.UTF8Encoding.UTF8.GetBytes("key=" + WWW.EscapeURL(key) + "&args=" + WWW.EscapeURL(JsonUtility.ToJson(arguments != null ? arguments : new EmptyData()))), TIMEOUT));
        }

        public static ResponseData SendData(string key, object arguments = null) {
            ResponseData result = null;

            // Response is read inside the using block and the future is then disposed; a null
            // result means no usable response.
            using (FutureResponseData response = SendDataAsync(key, arguments)) {
                result = response.Response;
            }

            return result;
        }
    }
}
