using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CubedSnake;
using CubedSnake.Data;
using CubedSnake.Managers;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The multiplayer lobby played by Ann (player A) through the example's lobby scene; Bob
    /// (player B) acts through the master server calls. The dedicated server runs as the program
    /// started with -batchmode.
    /// </summary>
    public class LobbyTests : GameTest
    {
        // The master server stand-in lives for the whole run: names are unique to each test.
        private readonly string ann = "Ann" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string bob = "Bob" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>Stands in for the game server the master server names, so that the lobby's connect succeeds.</summary>
        private readonly TcpListener gameServer = new TcpListener(IPAddress.Loopback, 7777);

        public LobbyTests()
        {
            try
            {
                gameServer.Start();
            }
            catch (SocketException)
            {
                // Something already listens there: the connect succeeds all the same.
            }
        }

        public override void Dispose()
        {
            gameServer.Stop();
            base.Dispose();
        }

        /// <summary>The player as a named user of the master server.</summary>
        private void User(string player, string name)
        {
            Player(player);
            SaveGame.Instance.Options.DefaultPlayerName = name;
            Assert.NotNull(CubedSnakeMasterServer.CreateSession());
        }

        /// <summary>Bob acts on the master server; then Ann plays on and logs in again.</summary>
        private void AsBob(Action act)
        {
            Player("B");
            act();
            Player("A");
            CubedSnakeMasterServer.CreateSession();
        }

        private static T Notification<T>(string type) where T : class
        {
            return CubedSnakeMasterServer.GetNotificationsActions().Result.FirstOrDefault(n => n.Type == type)?.GetContent<T>();
        }

        private static string Id(string name)
        {
            return CubedSnakeMasterServer.FindUsers(name).FoundUsers.Single().GlobalUUID;
        }

        /// <summary>
        /// Selects the panel that shows the name and presses the button without a frame between:
        /// the lists are rebuilt whenever a poll brings their data (see
        /// SelectedFriendStaysSelectedWhileTheLobbyPolls). It lets the panels' avatar downloads end
        /// first (see RequestRightAfterTheFoundUsersAreListedSucceeds).
        /// </summary>
        private static void Choose(string name, string button)
        {
            System.Threading.Thread.Sleep(50);
            Example.Program.Find<UnityEngine.UI.Toggle>(name).isOn = true;
            Run("click " + button);
        }

        private static bool Shows(string text)
        {
            return Until(() => Screen().Contains(text));
        }

        /// <summary>Ann and Bob as friends; Ann opens the lobby.</summary>
        private void Friends()
        {
            User("A", ann);
            User("B", bob);
            Assert.True(CubedSnakeMasterServer.SendFriendRequest(Id(ann)));
            User("A", ann);
            Assert.True(CubedSnakeMasterServer.AcceptFriendRequest(Notification<FriendRequestsData>("friendRequests").FriendRequests.Single().UUID));
            Open("MultiplayerLobbyScene");
            Assert.True(Until(() => MultiplayerLobbyManagerScript.Instance.FriendsStatus.FriendsStatus.Length == 1));
        }

        private void AssertMatchStarts()
        {
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "MultiplayerGameScene"));
            Assert.Equal(("127.0.0.1", (ushort)7777), (CubedSnakeMasterServer.ConnectToHost, CubedSnakeMasterServer.ConnectToPort));
        }

        [Fact]
        public void UserSearchSendsAFriendRequestAndTheAcceptedFriendIsListed()
        {
            User("B", bob);
            User("A", ann);
            Open("MultiplayerLobbyScene");
            Assert.NotNull(MultiplayerLobbyManagerScript.Instance);
            Run("click Find users", "type UserNameInputField " + bob, "click Search");
            Assert.Contains("[ ] " + bob + "\n", Screen());
            Choose(bob, "Send friend request");
            Assert.DoesNotContain("Send friend request", Screen());

            AsBob(() =>
            {
                FriendRequestData request = Notification<FriendRequestsData>("friendRequests").FriendRequests.Single();
                Assert.Equal(ann, request.Name);
                Assert.True(CubedSnakeMasterServer.AcceptFriendRequest(request.UUID));
            });
            Assert.True(Until(() => MultiplayerLobbyManagerScript.Instance.FriendsStatus.FriendsStatus.Length == 1));
            Run("click Friends");
            Assert.Contains("[ ] " + bob + "\n", Screen());
        }

        [Fact]
        public void FriendRequestIsAcceptedInTheLobbyAndTheFriendIsAskedForAMatch()
        {
            User("A", ann);
            User("B", bob);
            Assert.True(CubedSnakeMasterServer.SendFriendRequest(Id(ann)));
            Player("A");
            Open("MultiplayerLobbyScene");
            Assert.True(Shows("Friend requests"));
            Run("click Friend requests");
            Choose(bob, "Accept");
            Assert.DoesNotContain("Accept", Screen());

            Assert.True(Until(() => MultiplayerLobbyManagerScript.Instance.FriendsStatus.FriendsStatus.Length == 1));
            Run("click Friends");
            Choose(bob, "Request match");
            Assert.DoesNotContain("Request match", Screen());
            Assert.True(Shows("Searching for a match..."));
            AsBob(() => Assert.Equal((ann, EDifficulty.Medium), Notification<MatchRequestsData>("matchRequests").MatchRequests.Select(r => (r.Name, r.Difficulty)).Single()));
        }

        [Fact]
        public void MatchRequestFromAFriendIsAcceptedAndStartsTheMatch()
        {
            Friends();
            AsBob(() =>
            {
                SaveGame.Instance.Options.Difficulty = EDifficulty.Hard;
                Assert.True(CubedSnakeMasterServer.CreateMatchRequest(Id(ann)));
            });
            Assert.True(Shows("Match requests"));
            Run("click Match requests");
            Assert.Contains("[ ] " + bob + "\nHard\n", Screen());
            Choose(bob, "Accept");
            AssertMatchStarts();
        }

        [Fact]
        public void UnfriendAndADeclinedFriendRequestLeaveNoFriend()
        {
            Friends();
            Run("click Friends");
            Choose(bob, "Unfriend");
            Assert.DoesNotContain("Unfriend", Screen());
            AsBob(() =>
            {
                Assert.Null(Notification<FriendsStatusData>("friendsStatus"));
                Assert.True(CubedSnakeMasterServer.SendFriendRequest(Id(ann)));
            });
            Assert.True(Shows("Friend requests"));
            Run("click Friend requests");
            Choose(bob, "Decline");
            Assert.True(Until(() => !Screen().Contains("Friend requests")));
            AsBob(() => Assert.Null(Notification<FriendsStatusData>("friendsStatus")));
        }

        [Fact]
        public void RequestRightAfterTheFoundUsersAreListedSucceeds()
        {
            User("B", bob);
            User("A", ann);
            Open("MultiplayerLobbyScene");
            // Each search starts the avatar download of the user found.
            for (int i = 0; i < 300; i++)
            {
                Run("click Find users", "type UserNameInputField " + bob, "click Search", "toggle " + bob, "click Send friend request");
                Assert.DoesNotContain("Send friend request", Screen());
            }
        }

        [Fact]
        public void SelectedFriendStaysSelectedWhileTheLobbyPolls()
        {
            Friends();
            Run("click Friends", "toggle " + bob);
            for (int i = 0; i < 30; i++)
            {
                Run("frames 1 0.1");
                System.Threading.Thread.Sleep(5);
            }
            Run("click Request match");
            Assert.DoesNotContain("Request match", Screen());
            AsBob(() => Assert.Equal(ann, Notification<MatchRequestsData>("matchRequests").MatchRequests.Single().Name));
        }

        [Fact]
        public void MatchmakingSearchesCancelsAndPairsTwoSearches()
        {
            User("B", bob);
            User("A", ann);
            Open("MultiplayerLobbyScene");
            Run("click Find match");
            Assert.Contains("Searching for a match...", Screen());
            Run("click Cancel search");
            Assert.DoesNotContain("Searching for a match...", Screen());

            AsBob(() =>
            {
                Assert.True(CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Medium));
                Assert.Null(Notification<StartMatchActionData>("startMatch"));
            });
            Run("click Find match");
            AssertMatchStarts();
        }

        /// <summary>The program as a dedicated server of the match: its output once it ends or after 30 s.</summary>
        private static string Serve(string matchUUID, string secret, params string[] commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string argument in new[] { typeof(Example.Program).Assembly.Location, "-batchmode", "-matchUUID", matchUUID, "-serverSecret", secret, "-port", "7777" })
            {
                start.ArgumentList.Add(argument);
            }
            string folder = Path.Combine(Path.GetTempPath(), "cubedsnake-tests", Guid.NewGuid().ToString("N"));
            start.Environment["PERSISTENT_DATA_PATH"] = folder;
            using (Process server = Process.Start(start))
            {
                var output = server.StandardOutput.ReadToEndAsync();
                var log = server.StandardError.ReadToEndAsync();
                foreach (string command in commands)
                {
                    server.StandardInput.WriteLine(command);
                }
                if (!server.WaitForExit(30000))
                {
                    server.Kill();
                }
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
                return output.Result + log.Result;
            }
        }

        [Fact]
        public void DedicatedServerStartsTheGamemodeOfItsMatchAndWaitsForThePlayers()
        {
            User("B", bob);
            Assert.True(CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Hard));
            User("A", ann);
            Assert.True(CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Hard));
            StartMatchActionData match = Notification<StartMatchActionData>("startMatch");

            string output = Serve(match.GlobalUUID, match.ServerSecret, "frames 300", "screen", "quit");
            Assert.Contains("Server successfully started", output);
            Assert.Contains("GameScene\nScore\nSize\n3\n", output);

            // A wrong secret gets no answer: the server quits on its own.
            output = Serve(match.GlobalUUID, "wrong secret", "frames 10");
            Assert.Contains("Application.Quit", output);
            Assert.DoesNotContain("GameScene", output);
        }
    }
}
