using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using CubedSnake;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (SaveGame, the engine stand-in): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Base of the tests: each test gets its own save folders, a reset engine and the game's
    /// static state as at start. The master server stand-in runs in-process for the whole run.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>The game server secret that the master server stand-in names in startMatch.</summary>
        public const string GameServerSecret = "test-game-server-secret";

        // Static state of the game that a restart of the program starts afresh.
        private static readonly Type[] StaticHolders = { typeof(SaveGame), typeof(CubedSnakeMasterServer), typeof(AchievementsManager), typeof(TexturesCache),
            typeof(GameManager), typeof(AudioManager), typeof(AIMemory), typeof(ResourcesCache), typeof(CubedSnake.Managers.TutorialManagerScript) };
        private static readonly Dictionary<FieldInfo, object> InitialStatics = new Dictionary<FieldInfo, object>();

        /// <summary>What the master server stand-in prints: the start of each new match's game server.</summary>
        private static readonly StringWriter Printed = new StringWriter();
        private static TextWriter printedWriter;

        private readonly string folder = Path.Combine(Path.GetTempPath(), "cubedsnake-tests", Guid.NewGuid().ToString("N"));
        private string player;

        /// <summary>The errors and exceptions the game logged during the test.</summary>
        protected readonly List<string> Errors = new List<string>();

        /// <summary>Everything the game logged during the test.</summary>
        protected readonly List<string> Logged = new List<string>();

        /// <summary>
        /// Starts the master server stand-in on a free loopback port and points MASTER_SERVER_URL
        /// at it before the game's code reads it, then notes the game's statics as they start.
        /// </summary>
        [ModuleInitializer]
        internal static void StartMasterServer()
        {
            // The game busy-waits for its requests: enough pool threads keep the answers coming on a small machine.
            System.Threading.ThreadPool.SetMinThreads(32, 32);
            MasterServer.Server server = new MasterServer.Server(FreePort(), "127.0.0.1", 7777, GameServerSecret);
            Console.SetOut(printedWriter = TextWriter.Synchronized(Printed));
            server.Start();
            Environment.SetEnvironmentVariable("MASTER_SERVER_URL", server.Url);

            foreach (Type type in StaticHolders)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsInitOnly && !field.IsLiteral)
                    {
                        InitialStatics[field] = field.GetValue(null);
                    }
                }
            }
        }

        protected static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        protected GameTest()
        {
            Engine.Reset();
            Player("A");
            Application.logMessageReceived += OnLog;
        }

        private void OnLog(string text, string stack, LogType type)
        {
            Logged.Add(text);
            if (type == LogType.Error || type == LogType.Exception)
            {
                Errors.Add(text);
            }
        }

        /// <summary>The match UUID and the secret of the game server start that the master server printed last.</summary>
        protected static string[] PrintedGameServerStart()
        {
            lock (printedWriter)
            {
                MatchCollection starts = Regex.Matches(Printed.ToString(), "-matchUUID (\\S+) -serverSecret (\\S+)");
                Assert.NotEmpty(starts);
                return new[] { starts[starts.Count - 1].Groups[1].Value, starts[starts.Count - 1].Groups[2].Value };
            }
        }

        /// <summary>Runs the example's commands (the program as a player types them); gives what they print.</summary>
        protected static string Run(params string[] commands)
        {
            string output = "";
            foreach (string command in commands)
            {
                output += Example.Program.Run(command);
            }
            return output;
        }

        /// <summary>What the player sees: the scene's name and every active text.</summary>
        protected static string Screen()
        {
            return Example.Program.Screen();
        }

        protected static void Frames(int count, float seconds = Example.Program.Step)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Frame(seconds);
            }
        }

        /// <summary>Starts the program (intro) and loads the scene as the game does, through the loading scene.</summary>
        protected static void Open(string scene)
        {
            Example.Program.Start();
            LoadingSceneManager.LoadScene(scene);
            Frames(2);
        }

        /// <summary>Runs frames of 0.1 s, waiting a little for the master server between them, until done (at most 10 s).</summary>
        protected static bool Until(Func<bool> done)
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                Engine.Frame(0.1f);
                System.Threading.Thread.Sleep(5);
            }
            return done();
        }

        /// <summary>
        /// The game as the named player starts it on this machine: that player's save folder and
        /// the game's statics (save game, master server session, achievements, textures) afresh.
        /// </summary>
        protected void Player(string name)
        {
            player = name;
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(folder, name));
            ResetStatics();
        }

        /// <summary>The current player starts the game again: the save is read from its file.</summary>
        protected void Restart()
        {
            Player(player);
        }

        private static void ResetStatics()
        {
            foreach (KeyValuePair<FieldInfo, object> initial in InitialStatics)
            {
                if (initial.Value is IDictionary cache)
                {
                    cache.Clear();
                }
                initial.Key.SetValue(null, initial.Value);
            }
        }

        public virtual void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Engine.Reset();
            ResetStatics();
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
