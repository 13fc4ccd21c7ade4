using System;
using System.Linq;
using CubedSnake;
using CubedSnake.Data;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's master server calls (CubedSnakeMasterServer) against the stand-in, played by two
    /// players on one machine, each with their own save folder.
    /// </summary>
    public class MasterServerTests : GameTest
    {
        // The stand-in lives for the whole run: names are unique to each test.
        private readonly string ann = "Ann" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string bob = "Bob" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private string annId;
        private string bobId;

        /// <summary>The player starts as a new user with a name (and an avatar) and logs in.</summary>
        private void NewUser(string player, string name, Texture2D avatar = null)
        {
            Player(player);
            if (avatar != null)
            {
                TexturesCache.Add("avatar", avatar, true);
            }
            SaveGame.Instance.Options.DefaultPlayerName = name;
            Assert.NotNull(CubedSnakeMasterServer.CreateSession());
        }

        /// <summary>Ann (player A) and Bob (player B) as new users who looked each other up; A plays on.</summary>
        private void TwoNewUsers(Texture2D annAvatar = null)
        {
            NewUser("B", bob);
            NewUser("A", ann, annAvatar);
            bobId = FindOne(bob);
            Player("B");
            annId = FindOne(ann);
            Player("A");
        }

        private static string FindOne(string name)
        {
            return CubedSnakeMasterServer.FindUsers(name).FoundUsers.Single().GlobalUUID;
        }

        /// <summary>The content of the current player's notification of that type, null without one.</summary>
        private static T Notification<T>(NotificationsActionsData notifications, string type) where T : class
        {
            return notifications.Result.FirstOrDefault(n => n.Type == type)?.GetContent<T>();
        }

        private static NotificationsActionsData Notifications()
        {
            return CubedSnakeMasterServer.GetNotificationsActions();
        }

        [Fact]
        public void NewUsersGetSessionsFindEachOtherAndBecomeFriends()
        {
            NewUser("B", bob);
            string bobUser = SaveGame.Instance.UserUUID;
            NewUser("A", ann);
            Restart();
            Assert.NotEqual("", SaveGame.Instance.UserUUID);
            Assert.NotEqual(bobUser, SaveGame.Instance.UserUUID);

            FoundUserData found = CubedSnakeMasterServer.FindUsers(bob.Substring(0, 9)).FoundUsers.Single();
            Assert.Equal(bob, found.Name);
            Assert.True(CubedSnakeMasterServer.SendFriendRequest(found.GlobalUUID));

            Player("B");
            Assert.Equal(bobUser, SaveGame.Instance.UserUUID);
            FriendRequestData request = Notification<FriendRequestsData>(Notifications(), "friendRequests").FriendRequests.Single();
            Assert.Equal(ann, request.Name);
            Assert.True(CubedSnakeMasterServer.AcceptFriendRequest(request.UUID));
            NotificationsActionsData bobsView = Notifications();
            Assert.Null(Notification<FriendRequestsData>(bobsView, "friendRequests"));
            FriendStatusData annStatus = Notification<FriendsStatusData>(bobsView, "friendsStatus").FriendsStatus.Single();
            Assert.Equal((request.GlobalUUID, ann), (annStatus.GlobalUUID, annStatus.Name));
            Assert.InRange((long)annStatus.Timestamp, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds());

            Player("A");
            FriendStatusData bobStatus = Notification<FriendsStatusData>(Notifications(), "friendsStatus").FriendsStatus.Single();
            Assert.Equal((found.GlobalUUID, bob), (bobStatus.GlobalUUID, bobStatus.Name));
        }

        [Fact]
        public void AcceptedMatchRequestStartsTheMatchForBoth()
        {
            TwoNewUsers();
            SaveGame.Instance.Options.Difficulty = EDifficulty.Hard;
            Assert.True(CubedSnakeMasterServer.CreateMatchRequest(bobId));
            Assert.Equal(EDifficulty.Hard, Notification<SearchingRequestedMatchData>(Notifications(), "requestedMatch").Difficulty);

            Player("B");
            MatchRequestData request = Notification<MatchRequestsData>(Notifications(), "matchRequests").MatchRequests.Single();
            Assert.Equal((annId, ann, EDifficulty.Hard), (request.GlobalUUID, request.Name, request.Difficulty));
            Assert.True(CubedSnakeMasterServer.AcceptMatchRequest(request.UUID));
            StartMatchActionData bobsStart = Notification<StartMatchActionData>(Notifications(), "startMatch");

            Player("A");
            StartMatchActionData annsStart = Notification<StartMatchActionData>(Notifications(), "startMatch");
            Assert.Equal(bobsStart.GlobalUUID, annsStart.GlobalUUID);
            Assert.Equal(("127.0.0.1", (ushort)7777, GameServerSecret), (annsStart.ServerIP, annsStart.ServerPort, annsStart.ServerSecret));
        }

        [Fact]
        public void MatchmakingPairsSearchesAtOneDifficultyAndCancelWithdraws()
        {
            TwoNewUsers();
            Assert.True(CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Easy));
            Assert.Equal(EDifficulty.Easy, Notification<SearchingRequestedMatchData>(Notifications(), "searchingMatch").Difficulty);
            Assert.True(CubedSnakeMasterServer.CancelAllFindMatchMatchRequests());
            Assert.Null(Notification<SearchingRequestedMatchData>(Notifications(), "searchingMatch"));

            Player("B");
            Assert.True(CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Easy));
            Assert.Null(Notification<StartMatchActionData>(Notifications(), "startMatch"));

            Player("A");
            Assert.True(CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Hard));
            Assert.Null(Notification<StartMatchActionData>(Notifications(), "startMatch"));
            Assert.True(CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Easy));
            StartMatchActionData annsStart = Notification<StartMatchActionData>(Notifications(), "startMatch");

            Player("B");
            Assert.Equal(annsStart.GlobalUUID, Notification<StartMatchActionData>(Notifications(), "startMatch").GlobalUUID);
        }

        [Fact]
        public void DedicatedServerEventsNeedTheSecretAndCountFinishedMatches()
        {
            TwoNewUsers();
            CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Hard);
            Player("B");
            CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Hard);
            StartMatchActionData finished = Notification<StartMatchActionData>(Notifications(), "startMatch");
            CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Easy);
            Player("A");
            CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Easy);
            StartMatchActionData canceled = Notifications().Result.Where(n => n.Type == "startMatch")
                .Select(n => n.GetContent<StartMatchActionData>()).Single(m => m.GlobalUUID != finished.GlobalUUID);

            // The dedicated server of the first match.
            CubedSnakeMasterServer.MatchUUID = finished.GlobalUUID;
            CubedSnakeMasterServer.ServerSecret = "wrong secret";
            Assert.Null(CubedSnakeMasterServer.OnServerClientInitEvent(finished.ServerPort));
            CubedSnakeMasterServer.ServerSecret = finished.ServerSecret;
            OnServerClientInitEventData init = CubedSnakeMasterServer.OnServerClientInitEvent(finished.ServerPort);
            Assert.Equal((EGamemode.Classic, EDifficulty.Hard), (init.Gamemode, init.Difficulty));
            Assert.True(CubedSnakeMasterServer.OnFinishedMatchEvent(new UserHighscoreData(annId, 9, 900, true), new UserHighscoreData(bobId, 4, 300, false)));
            Assert.False(CubedSnakeMasterServer.OnCanceledMatchEvent());

            // The second match's server: one player left first.
            CubedSnakeMasterServer.MatchUUID = canceled.GlobalUUID;
            Assert.True(CubedSnakeMasterServer.OnCanceledMatchEvent());
            Assert.False(CubedSnakeMasterServer.OnFinishedMatchEvent(new UserHighscoreData(annId, 9, 900, true), new UserHighscoreData(bobId, 4, 300, false)));

            MultiplayerStatsData annsStats = CubedSnakeMasterServer.GetMultiplayerStats();
            Assert.Equal((1u, 1u), (annsStats.Matches, annsStats.Wins));
            Player("B");
            MultiplayerStatsData bobsStats = CubedSnakeMasterServer.GetMultiplayerStats();
            Assert.Equal((1u, 0u), (bobsStats.Matches, bobsStats.Wins));
        }

        [Fact]
        public void HighscoreEnteredOfflineShowsInTheOnlineList()
        {
            TwoNewUsers();
            Highscore.AddEntry(ann, 7, 4321, EGamemode.FeastRally, EDifficulty.Hard);

            Player("B");
            Assert.Contains(CubedSnakeMasterServer.GetOnlineHighscore(EGamemode.FeastRally).Highscore,
                e => (e.name, e.size, e.score, e.difficulty) == (ann, 7u, 4321L, EDifficulty.Hard));
            Assert.DoesNotContain(CubedSnakeMasterServer.GetOnlineHighscore(EGamemode.Classic).Highscore, e => e.name == ann);
        }

        [Fact]
        public void ChangedNameReachesTheOtherPlayer()
        {
            TwoNewUsers();
            string renamed = "Renamed" + ann;
            Assert.True(CubedSnakeMasterServer.ChangeName(renamed));

            Player("B");
            Assert.Equal(annId, FindOne(renamed));
            Assert.DoesNotContain(CubedSnakeMasterServer.FindUsers(ann).FoundUsers, u => u.Name == ann);
        }

        [Fact]
        public void UploadedAvatarIsServedWithItsSize()
        {
            Texture2D avatar = new Texture2D(1, 1);
            Assert.True(avatar.LoadImage(RulesTests.Png(3, 2, 6)));
            TwoNewUsers(avatar);

            Player("B");
            Texture2D annsAvatar = CubedSnakeMasterServer.GetAvatar(annId);
            Assert.Equal((3, 2), (annsAvatar.width, annsAvatar.height));
            Assert.Null(CubedSnakeMasterServer.GetAvatar(bobId));
        }

        [Fact]
        public void WrongKeyOrMissingSessionIsRefused()
        {
            Assert.Null(CubedSnakeMasterServer.FindUsers(bob));
            NewUser("A", ann);

            ResponseData wrongKey = CubedSnakeMasterServer.SendData("<WRONG_KEY>", new RequestWithSessionData(SaveGame.Instance.UserUUID, ""));
            ResponseData noSession = CubedSnakeMasterServer.SendData("<FIND_USERS_KEY>", new RequestFindUserData(SaveGame.Instance.UserUUID, "", ann));
            foreach (ResponseData refused in new[] { wrongKey, noSession })
            {
                Assert.False(refused.IsSuccess);
                Assert.Null(refused.GetContent<FoundUsersData>());
            }
        }
    }
}
