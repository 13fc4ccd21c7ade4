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

        [Fact]
        public void DedicatedServerEventsNeedTheSecretAndCountFinishedMatches()
        {
            TwoNewUsers();
            CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Hard);
            Player("B");
            CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Hard);
            string[] start = PrintedGameServerStart();

            // The match's dedicated server.
            CubedSnakeMasterServer.MatchUUID = start[0];
            CubedSnakeMasterServer.ServerSecret = "wrong secret";
            Assert.Null(CubedSnakeMasterServer.OnServerClientInitEvent(7777));
            CubedSnakeMasterServer.ServerSecret = start[1];
            OnServerClientInitEventData init = CubedSnakeMasterServer.OnServerClientInitEvent(7777);
            Assert.Equal((EGamemode.Classic, EDifficulty.Hard), (init.Gamemode, init.Difficulty));
            Assert.True(CubedSnakeMasterServer.OnFinishedMatchEvent(new UserHighscoreData(annId, 9, 900, true), new UserHighscoreData(bobId, 4, 300, false)));

            MultiplayerStatsData bobsStats = CubedSnakeMasterServer.GetMultiplayerStats();
            Assert.Equal((1u, 0u), (bobsStats.Matches, bobsStats.Wins));
            Player("A");
            MultiplayerStatsData annsStats = CubedSnakeMasterServer.GetMultiplayerStats();
            Assert.Equal((1u, 1u), (annsStats.Matches, annsStats.Wins));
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
    }
}
