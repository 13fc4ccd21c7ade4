// Stand-in for the Unity engine: UNet (UnityEngine.Networking) in-process. Commands and RPCs are plain calls; a host spawns its player prefab as the local player.
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SyncVarAttribute : Attribute { public string hook; }
    [AttributeUsage(AttributeTargets.Method)] public sealed class CommandAttribute : Attribute { public int channel; }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ClientRpcAttribute : Attribute { public int channel; }
    [AttributeUsage(AttributeTargets.Method)] public sealed class TargetRpcAttribute : Attribute { public int channel; }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ServerAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ClientAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ServerCallbackAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ClientCallbackAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class NetworkSettingsAttribute : Attribute { public int channel; public float sendInterval = 0.1f; }

    [Serializable]
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        [SerializeField] private uint m_Value;
        public NetworkInstanceId(uint value) { m_Value = value; }
        public uint Value { get { return m_Value; } }
        public static NetworkInstanceId Invalid { get { return new NetworkInstanceId(uint.MaxValue); } }
        public bool IsEmpty() { return m_Value == 0; }
        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value == b.m_Value; }
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value != b.m_Value; }
        public bool Equals(NetworkInstanceId other) { return m_Value == other.m_Value; }
        public override bool Equals(object obj) { return obj is NetworkInstanceId n && n.m_Value == m_Value; }
        public override int GetHashCode() { return (int)m_Value; }
        public override string ToString() { return m_Value.ToString(); }
    }

    public class NetworkConnection
    {
        public int connectionId;
        public string address;
        public bool isReady = true;
        public bool isConnected = true;
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        [SerializeField] private bool m_ServerOnly;
        [SerializeField] private bool m_LocalPlayerAuthority;
        [NonSerialized] internal NetworkInstanceId m_NetId;
        [NonSerialized] internal bool m_IsServer, m_IsClient, m_IsLocalPlayer, m_HasAuthority;
        [NonSerialized] internal NetworkConnection m_ConnectionToClient;

        public NetworkInstanceId netId { get { return m_NetId; } }
        public bool isServer { get { return m_IsServer && NetworkServer.active; } }
        public bool isClient { get { return m_IsClient; } }
        public bool isLocalPlayer { get { return m_IsLocalPlayer; } }
        public bool hasAuthority { get { return m_HasAuthority; } }
        public bool serverOnly { get { return m_ServerOnly; } set { m_ServerOnly = value; } }
        public bool localPlayerAuthority { get { return m_LocalPlayerAuthority; } set { m_LocalPlayerAuthority = value; } }
        public NetworkConnection connectionToClient { get { return m_ConnectionToClient; } }
        public NetworkConnection connectionToServer { get { return m_IsClient ? NetworkServer.s_LocalConnection : null; } }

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
        public bool hasAuthority { get { NetworkIdentity i = Identity; return i != null && i.hasAuthority; } }
        public bool localPlayerAuthority { get { NetworkIdentity i = Identity; return i != null && i.localPlayerAuthority; } }
        public NetworkInstanceId netId { get { NetworkIdentity i = Identity; return i != null ? i.netId : default(NetworkInstanceId); } }
        public NetworkIdentity netIdentity { get { return Identity; } }
        public NetworkConnection connectionToClient { get { NetworkIdentity i = Identity; return i != null ? i.connectionToClient : null; } }
        public NetworkConnection connectionToServer { get { NetworkIdentity i = Identity; return i != null ? i.connectionToServer : null; } }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStopAuthority() { }
        public virtual void OnNetworkDestroy() { }
        public virtual int GetNetworkChannel() { return 0; }
        public virtual float GetNetworkSendInterval() { return 0.1f; }
        public void SetDirtyBit(uint dirtyBit) { }
    }

    public class NetworkClient
    {
        internal bool m_Connected;
        public static bool active { get { return NetworkServer.localClientActive || s_Remote != null; } }
        internal static NetworkClient s_Remote;
        public bool isConnected { get { return m_Connected; } }
        public NetworkConnection connection { get; internal set; }
        public string serverIp { get; internal set; }
        public int serverPort { get; internal set; }
        public void Disconnect() { m_Connected = false; }
        public void Shutdown() { m_Connected = false; }
    }

    public static class NetworkServer
    {
        private static readonly Dictionary<uint, NetworkIdentity> s_Objects = new Dictionary<uint, NetworkIdentity>();
        private static uint s_NextId;
        internal static NetworkConnection s_LocalConnection;
        private static NetworkManager s_PendingPlayerFor;

        public static bool active { get; private set; }
        public static bool localClientActive { get; private set; }
        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects
        {
            get
            {
                var d = new Dictionary<NetworkInstanceId, NetworkIdentity>();
                foreach (var p in s_Objects) d[new NetworkInstanceId(p.Key)] = p.Value;
                return d;
            }
        }

        public static bool Listen(int serverPort) { active = true; return true; }
        public static void Shutdown()
        {
            active = false; localClientActive = false;
            s_Objects.Clear(); s_LocalConnection = null; s_PendingPlayerFor = null;
        }

        public static void Spawn(GameObject obj) { SpawnAs(obj, false, null); }

        /// <summary>Spawns the scene's NetworkIdentity objects (active or not) that are not spawned yet, activating them.</summary>
        public static bool SpawnObjects()
        {
            if (!active) return false;
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.m_Destroyed || go.m_IsAsset || go.transform.root.gameObject.m_IsAsset) continue;
                NetworkIdentity id = go.GetComponent<NetworkIdentity>();
                if (id == null || !id.m_NetId.IsEmpty()) continue;
                if (!go.activeSelf) go.SetActive(true);
                SpawnAs(go, false, null);
            }
            return true;
        }

        public static void Destroy(GameObject obj)
        {
            if (obj == null) return;
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id != null)
            {
                foreach (NetworkBehaviour nb in obj.GetComponents<NetworkBehaviour>()) Call(nb.OnNetworkDestroy);
                Forget(id);
            }
            Object.Destroy(obj);
        }
        public static void UnSpawn(GameObject obj)
        {
            NetworkIdentity id = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            if (id != null) Forget(id);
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

        private static void SpawnAs(GameObject obj, bool localPlayer, NetworkConnection owner)
        {
            if (!active) { Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server."); return; }
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id == null) { Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj); return; }
            if (!id.m_NetId.IsEmpty()) return;
            id.m_NetId = new NetworkInstanceId(++s_NextId);
            id.m_IsServer = true;
            id.m_IsClient = localClientActive;
            id.m_IsLocalPlayer = localPlayer;
            id.m_HasAuthority = localPlayer || (localClientActive && !id.localPlayerAuthority);
            id.m_ConnectionToClient = owner;
            s_Objects[id.m_NetId.Value] = id;
            NetworkBehaviour[] behaviours = obj.GetComponents<NetworkBehaviour>();
            foreach (NetworkBehaviour nb in behaviours) Call(nb.OnStartServer);
            if (localClientActive)
            {
                foreach (NetworkBehaviour nb in behaviours) Call(nb.OnStartClient);
                if (localPlayer) foreach (NetworkBehaviour nb in behaviours) Call(nb.OnStartLocalPlayer);
                if (id.m_HasAuthority) foreach (NetworkBehaviour nb in behaviours) Call(nb.OnStartAuthority);
            }
        }

        private static void Call(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void StartServer(bool withLocalClient, NetworkManager manager)
        {
            active = true;
            localClientActive = withLocalClient;
            s_LocalConnection = withLocalClient ? new NetworkConnection { connectionId = 0, address = "localClient" } : null;
            s_PendingPlayerFor = withLocalClient && manager.autoCreatePlayer ? manager : null;
        }

        // Called at the start of each frame: the local client's connection is handled and its player added (as UNet does one update after StartHost).
        internal static void Update()
        {
            NetworkManager manager = s_PendingPlayerFor;
            s_PendingPlayerFor = null;
            if (manager == null || !active || !localClientActive) return;
            if (manager.playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object."); return; }
            GameObject player = Object.Instantiate(manager.playerPrefab, Vector3.zero, Quaternion.identity);
            SpawnAs(player, true, s_LocalConnection);
        }

        internal static void ResetState() { Shutdown(); NetworkClient.s_Remote = null; }
    }

    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public GameObject playerPrefab;
        public bool autoCreatePlayer = true;
        public List<GameObject> spawnPrefabs = new List<GameObject>();
        [NonSerialized] public NetworkClient client;
        [NonSerialized] public bool isNetworkActive;

        public static NetworkManager singleton;

        internal override void OnEngineAwake() { if (singleton == null) singleton = this; }
        internal override void OnEngineDestroy() { if (singleton == this) singleton = null; }

        public bool StartServer()
        {
            NetworkServer.StartServer(false, this);
            isNetworkActive = true;
            NetworkServer.SpawnObjects();
            return true;
        }

        public NetworkClient StartHost()
        {
            NetworkServer.StartServer(true, this);
            isNetworkActive = true;
            NetworkServer.SpawnObjects();
            client = new NetworkClient { m_Connected = true, connection = NetworkServer.s_LocalConnection, serverIp = "localhost", serverPort = networkPort };
            return client;
        }

        /// <summary>A client of a server elsewhere: play between two machines is not rebuilt, so it never connects.</summary>
        public NetworkClient StartClient()
        {
            client = new NetworkClient { serverIp = networkAddress, serverPort = networkPort };
            NetworkClient.s_Remote = client;
            isNetworkActive = true;
            Debug.Log("NetworkManager.StartClient: " + networkAddress + ":" + networkPort + " (remote play is not rebuilt)");
            return client;
        }

        public void StopServer() { NetworkServer.Shutdown(); isNetworkActive = false; }
        public void StopHost() { StopServer(); StopClient(); }
        public void StopClient()
        {
            if (client != null) client.Shutdown();
            client = null;
            NetworkClient.s_Remote = null;
            isNetworkActive = NetworkServer.active;
        }
    }
}

namespace UnityEngine
{
    public enum NetworkConnectionError
    {
        InternalDirectConnectFailed = -5, EmptyConnectTarget = -4, IncorrectParameters = -3, CreateSocketOrThreadFailure = -2,
        AlreadyConnectedToAnotherServer = -1, NoError = 0, ConnectionFailed = 15, TooManyConnectedPlayers = 18,
        RSAPublicKeyMismatch = 21, ConnectionBanned = 22, InvalidPassword = 23, NATTargetNotConnected = 69,
        NATTargetConnectionLost = 71, NATPunchthroughFailed = 73
    }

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
        public static NetworkConnectionError Connect(string IP, int remotePort) { return Connect(IP, remotePort, ""); }
    }
}
