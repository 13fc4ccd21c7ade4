using System;
using CubedSnake.Data;
using CubedSnake.Objects;
using UnityEngine;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Starts a dedicated server (Utils.IsServer): takes "-matchUUID", "-serverSecret" and "-port"
    /// from the command line, tells the master server that it serves, and starts the online
    /// gamemode and difficulty of the answer. GameManagerScript reports the end of the match.
    /// </summary>
    public class DedicatedServerManagerScript : MonoBehaviour
    {
        private void Start()
        {
            if (Utils.IsServer)
            {
                var args = Environment.GetCommandLineArgs();

                for (var i = 0; i + 1 < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "-matchUUID":
                            CubedSnakeMasterServer.MatchUUID = args[i + 1];
                            break;
                        case "-serverSecret":
                            CubedSnakeMasterServer.ServerSecret = args[i + 1];
                            break;
                        case "-port":
                            CubedSnakeMasterServer.ConnectToPort = ushort.Parse(args[i + 1]);
                            break;
                    }
                }

                OnServerClientInitEventData match = CubedSnakeMasterServer.OnServerClientInitEvent(CubedSnakeMasterServer.ConnectToPort);

                if (match == null)
                {
                    Utils.Quit();
                }
                else
                {
                    foreach (var gamemode in Resources.LoadAll<GamemodeObjectScript>("Gamemodes"))
                    {
                        if (gamemode.IsOnline && gamemode.Gamemode == match.Gamemode)
                        {
                            GameManager.Start(gamemode, match.Difficulty);
                        }
                    }
                }
            }
        }
    }
}
