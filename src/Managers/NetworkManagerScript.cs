/*
 * Starts and stops the network session for the gamemode chosen in GameManager. Awake decides the
 * role. An online gamemode runs as a dedicated server, or as a client connecting to the host and
 * port the lobby stored on the master server. An offline gamemode runs a local host. OnDisable
 * repeats the same checks to stop whichever role was started, and Start spawns the scene's
 * networked objects.
 */
using UnityEngine;
using UnityEngine.Networking;
using CubedSnake.Objects;

namespace CubedSnake.Managers
{
    public class NetworkManagerScript : NetworkManager
    {
        public static NetworkManagerScript Instance
        {
            get;
            private set;
        }

        private GamemodeObjectScript gamemode;

        private void OnEnable()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        private void OnDisable()
        {
            if (gamemode != null)
            {
                if (gamemode.IsOnline)
                {
                    if (Utils.IsServer)
                    {
                        StopServer();
                    }
                    else
                    {
                        StopClient();
                    }
                }
                else
                {
                    StopHost();
                }
            }

            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Awake()
        {
            gamemode = GameManager.Gamemode;

            // Without a gamemode the object is removed, and OnDisable then stops nothing because
            // gamemode stays null.
            if (gamemode == null)
            {
                Destroy(gameObject);
            }
            else if (gamemode.IsOnline)
            {
                networkAddress = CubedSnakeMasterServer.ConnectToHost;
                networkPort = CubedSnakeMasterServer.ConnectToPort;

                if (Utils.IsServer)
                {
                    Debug.Log("Starting server...");

                    if (StartServer())
                    {
                        Debug.Log("Server successfully started");
                    }
                    else
                    {
                        // A server that cannot start quits the application, while a client or host
                        // that fails returns to the main menu.
                        Utils.Quit();
                    }
                }
                else
                {
                    Debug.Log("Starting client...");

                    NetworkClient networkClient = StartClient();

                    if (networkClient == null)
                    {
                        LoadingSceneManager.LoadScene("MainMenuScene");
                    }
                    else
                    {
                        Debug.Log("Client successfully started");
                    }
                }
            }
            else
            {
                Debug.Log("Starting host...");

                networkAddress = "localhost";
                // Random.Range with integers excludes the upper bound, hence the + 1, so the port
                // falls between 32768 and 65535 inclusive.
                networkPort = Random.Range(32768, 65535 + 1);

                NetworkClient networkClient = StartHost();

                if (networkClient == null)
                {
                    LoadingSceneManager.LoadScene("MainMenuScene");
                }
                else
                {
                    Debug.Log("Host successfully started");
                }
            }
        }

        private void Start()
        {
            // This runs after Awake has started the server, client or host, and asks the network
            // server to spawn the networked objects placed in the scene.
            NetworkServer.SpawnObjects();
        }
    }
}
