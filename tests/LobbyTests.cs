using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CubedSnake;
using CubedSnake.Data;
using CubedSnake.Managers;
using UnityEngine;
using UnityEngine.Networking;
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
        private readonly string carl = "Carl" + Guid.NewGuid().ToString("N").Substring(0, 8);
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
        /// the lists are rebuilt whenever a poll brings their data.
        /// </summary>
        private static void Choose(string name, string button)
        {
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

        /// <summary>
        /// No startMatch before the game server that the master server printed tells it that it
        /// serves (as DedicatedServerManagerScript does); then Ann's lobby connects and starts the
        /// client role of the online gamemode.
        /// </summary>
        private void AssertMatchStarts()
        {
            AsBob(() => Assert.Null(Notification<StartMatchActionData>("startMatch")));
            string[] start = PrintedGameServerStart();
            CubedSnakeMasterServer.MatchUUID = start[0];
            CubedSnakeMasterServer.ServerSecret = start[1];
            Assert.NotNull(CubedSnakeMasterServer.OnServerClientInitEvent(7777));

            Assert.True(Until(() => SceneManager.GetActiveScene().name == "MultiplayerGameScene"));
            Assert.Equal(("127.0.0.1", (ushort)7777), (CubedSnakeMasterServer.ConnectToHost, CubedSnakeMasterServer.ConnectToPort));
            Assert.True(GameManager.Gamemode.IsOnline);
            Assert.False(NetworkServer.active);
            Assert.Contains("Client successfully started", Logged);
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

            // The lobby's poll logs in by itself while no session exists yet.
            FutureResponseData poll = CubedSnakeMasterServer.GetNotificationsActionsAsync();
            Assert.True(Until(() => poll.IsDone));
            Assert.True(poll.Response.IsSuccess);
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
                User("C", carl);
                Assert.True(CubedSnakeMasterServer.CreateMatchRequest(Id(ann)));
            });
            Assert.True(Shows("Match requests"));
            Run("click Match requests");
            Assert.True(Shows(carl));
            Assert.Contains("[ ] " + bob + "\nHard\n", Screen());

            // Selecting another request switches the first one off.
            Example.Program.Find<UnityEngine.UI.Toggle>(carl).isOn = true;
            Example.Program.Find<UnityEngine.UI.Toggle>(bob).isOn = true;
            Assert.False(Example.Program.Find<UnityEngine.UI.Toggle>(carl).isOn);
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

        /// <summary>
        /// The program as the match's dedicated server on the port, with its standard input closed:
        /// its output once it has printed the text (without one, once it quit), or after 30 s. Until it is stopped, the
        /// lobby's connect probe must reach it.
        /// </summary>
        private static string Serve(string matchUUID, string secret, int port, string until)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string argument in new[] { typeof(Example.Program).Assembly.Location, "-batchmode", "-matchUUID", matchUUID, "-serverSecret", secret, "-port", port.ToString() })
            {
                start.ArgumentList.Add(argument);
            }
            string folder = Path.Combine(Path.GetTempPath(), "cubedsnake-tests", Guid.NewGuid().ToString("N"));
            start.Environment["PERSISTENT_DATA_PATH"] = folder;
            StringBuilder output = new StringBuilder();
            using (Process server = Process.Start(start))
            {
                server.OutputDataReceived += (sender, line) => { lock (output) output.AppendLine(line.Data); };
                server.ErrorDataReceived += (sender, line) => { lock (output) output.AppendLine(line.Data); };
                server.BeginOutputReadLine();
                server.BeginErrorReadLine();
                server.StandardInput.Close();
                Stopwatch watch = Stopwatch.StartNew();
                while (!server.HasExited && (until == null || !Printed(output).Contains(until)) && watch.ElapsedMilliseconds < 30000)
                {
                    System.Threading.Thread.Sleep(20);
                }
                if (!server.HasExited)
                {
                    Assert.Equal(NetworkConnectionError.NoError, Network.Connect("127.0.0.1", port, secret));
                    server.Kill();
                }
                server.WaitForExit();
            }
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            return Printed(output);
        }

        private static string Printed(StringBuilder output)
        {
            lock (output) return output.ToString();
        }

        [Fact]
        public void DedicatedServerStartsTheGamemodeOfItsMatchThenBothPlayersGetStartMatch()
        {
            User("B", bob);
            Assert.True(CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Hard));
            User("A", ann);
            Assert.True(CubedSnakeMasterServer.FindCreateMatch(EDifficulty.Hard));
            string[] start = PrintedGameServerStart();
            int port = FreePort();

            // A wrong secret gets no answer: the server quits on its own.
            string output = Serve(start[0], "wrong secret", port, null);
            Assert.Contains("Application.Quit", output);
            Assert.DoesNotContain("Server successfully started", output);
            Assert.Null(Notification<StartMatchActionData>("startMatch"));

            output = Serve(start[0], start[1], port, "Server successfully started");
            Assert.Contains("Server successfully started", output);
            StartMatchActionData match = Notification<StartMatchActionData>("startMatch");
            Assert.Equal((start[0], GameServerSecret), (match.GlobalUUID, match.ServerSecret));
        }
    }
}
