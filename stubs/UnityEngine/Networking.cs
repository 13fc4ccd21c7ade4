// Stand-in for the Unity engine: UNet (UnityEngine.Networking) in-process. Commands and RPCs are plain calls; a host spawns its player prefab as the local player; a server listens on its TCP port.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    // UNet's attributes carry no behaviour here: a command or an RPC is a plain call, a SyncVar a plain field.
    [AttributeUsage(AttributeTargets.Field)] public sealed class SyncVarAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class CommandAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ClientRpcAttribute : Attribute { }

    [Serializable]
    public struct NetworkInstanceId
    {
        [SerializeField] private uint m_Value;
        public NetworkInstanceId(uint value) { m_Value = value; }
        public uint Value { get { return m_Value; } }
        public bool IsEmpty() { return m_Value == 0; }
        public override bool Equals(object obj) { return obj is NetworkInstanceId n && n.m_Value == m_Value; }
        public override int GetHashCode() { return (int)m_Value; }
        public override string ToString() { return m_Value.ToString(); }
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        [NonSerialized] internal NetworkInstanceId m_NetId;
        [NonSerialized] internal bool m_IsServer, m_IsClient, m_IsLocalPlayer;

        public NetworkInstanceId netId { get { return m_NetId; } }
        public bool isServer { get { return m_IsServer && NetworkServer.active; } }
        public bool isClient { get { return m_IsClient; } }
        public bool isLocalPlayer { get { return m_IsLocalPlayer; } }

        internal override void OnEngineDestroy()
        {
            if (!m_NetId.IsEmpty()) NetworkServer.Forget(this);
        }
    }

    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        private NetworkIdentity Identity { get { return GetComponent<NetworkIdentity>(); } }

        public bool isServer { get { NetworkIdentity i = Identity; return i != null && i.isServer; } }
        public bool isClient { get { NetworkIdentity i = Identity; return i != null && i.isClient; } }
        public bool isLocalPlayer { get { NetworkIdentity i = Identity; return i != null && i.isLocalPlayer; } }
        public NetworkInstanceId netId { get { NetworkIdentity i = Identity; return i != null ? i.netId : default(NetworkInstanceId); } }

        public virtual void OnStartLocalPlayer() { }
    }

    public class NetworkClient { }

    public static class NetworkServer
    {
        private static readonly Dictionary<uint, NetworkIdentity> s_Objects = new Dictionary<uint, NetworkIdentity>();
        private static uint s_NextId;
        private static NetworkManager s_PendingPlayerFor;
        private static TcpListener s_Listener;

        public static bool active { get; private set; }
        public static bool localClientActive { get; private set; }

        internal static void Shutdown()
        {
            active = false; localClientActive = false;
            s_Objects.Clear(); s_PendingPlayerFor = null;
            s_Listener?.Stop(); s_Listener = null;
        }

        // Accepts and closes each connection in the background, so that a client's probe (Network.Connect) reaches the server.
        internal static bool Listen(int port)
        {
            var listener = new TcpListener(IPAddress.Any, port);
            try { listener.Start(); }
            catch (SocketException e) { Debug.LogError("StartServer listen failed on port " + port + ": " + e.Message); return false; }
            s_Listener = listener;
            Task.Run(async () =>
            {
                try { while (true) using (await listener.AcceptTcpClientAsync().ConfigureAwait(false)) { } }
                catch (Exception) { } // stopped
            });
            return true;
        }

        public static void Spawn(GameObject obj) { SpawnAs(obj, false); }

        /// <summary>Spawns the scene's active NetworkIdentity objects that are not spawned yet (a builder's objects count once it activates them).</summary>
        public static bool SpawnObjects()
        {
            if (!active) return false;
            foreach (GameObject go in Engine.LiveObjects())
            {
                NetworkIdentity id = go.activeInHierarchy ? go.GetComponent<NetworkIdentity>() : null;
                if (id != null && id.m_NetId.IsEmpty()) SpawnAs(go, false);
            }
            return true;
        }

        public static void Destroy(GameObject obj)
        {
            if (obj == null) return;
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id != null) Forget(id);
            Object.Destroy(obj);
        }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            NetworkIdentity id;
            return s_Objects.TryGetValue(netId.Value, out id) && id != null ? id.gameObject : null;
        }

        internal static void Forget(NetworkIdentity id)
        {
            s_Objects.Remove(id.m_NetId.Value);
        }

        private static void SpawnAs(GameObject obj, bool localPlayer)
        {
            if (!active) { Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server."); return; }
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id == null) { Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj); return; }
            if (!id.m_NetId.IsEmpty()) return;
            id.m_NetId = new NetworkInstanceId(++s_NextId);
            id.m_IsServer = true;
            id.m_IsClient = localClientActive;
            id.m_IsLocalPlayer = localPlayer;
            s_Objects[id.m_NetId.Value] = id;
            if (localClientActive && localPlayer)
                foreach (NetworkBehaviour nb in obj.GetComponents<NetworkBehaviour>()) Call(nb.OnStartLocalPlayer);
        }

        private static void Call(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void StartServer(bool withLocalClient, NetworkManager manager)
        {
            active = true;
            localClientActive = withLocalClient;
            s_PendingPlayerFor = withLocalClient ? manager : null;
        }

        // Called at the start of each frame: the local client's connection is handled and its player added (as UNet does one update after StartHost).
        internal static void Update()
        {
            NetworkManager manager = s_PendingPlayerFor;
            s_PendingPlayerFor = null;
            if (manager == null || !active || !localClientActive) return;
            if (manager.playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object."); return; }
            GameObject player = Object.Instantiate(manager.playerPrefab, Vector3.zero, Quaternion.identity);
            SpawnAs(player, true);
        }

        internal static void ResetState() { Shutdown(); }
    }

    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public GameObject playerPrefab;

        /// <summary>Listens on networkPort (false when it can't be bound) and spawns the scene's network objects (as UNet does without an online scene).</summary>
        public bool StartServer()
        {
            if (!NetworkServer.Listen(networkPort)) return false;
            NetworkServer.StartServer(false, this);
            NetworkServer.SpawnObjects();
            return true;
        }

        /// <summary>A server with a local client: its player prefab is spawned as the local player at the start of the next frame.</summary>
        public NetworkClient StartHost()
        {
            NetworkServer.StartServer(true, this);
            NetworkServer.SpawnObjects();
            return new NetworkClient();
        }

        /// <summary>A client of a server elsewhere: it starts and waits as connected (play between two machines is not rebuilt).</summary>
        public NetworkClient StartClient()
        {
            Debug.Log("NetworkManager.StartClient " + networkAddress + ":" + networkPort + " (play between two machines is not rebuilt)");
            return new NetworkClient();
        }

        public void StopServer() { NetworkServer.Shutdown(); }
        public void StopHost() { StopServer(); StopClient(); }
        public void StopClient() { }
    }
}

namespace UnityEngine
{
    public enum NetworkConnectionError { EmptyConnectTarget = -4, NoError = 0, ConnectionFailed = 15 }

    public static class Network
    {
        /// <summary>Tries a TCP connection to ip:port (the password is not checked).</summary>
        public static NetworkConnectionError Connect(string IP, int remotePort, string password)
        {
            if (string.IsNullOrEmpty(IP)) return NetworkConnectionError.EmptyConnectTarget;
            try
            {
                using (var tcp = new TcpClient())
                {
                    if (!tcp.ConnectAsync(IP, remotePort).Wait(3000)) return NetworkConnectionError.ConnectionFailed;
                    return tcp.Connected ? NetworkConnectionError.NoError : NetworkConnectionError.ConnectionFailed;
                }
            }
            catch (Exception) { return NetworkConnectionError.ConnectionFailed; }
        }
    }
}
