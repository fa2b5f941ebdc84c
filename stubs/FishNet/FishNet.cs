// Stand-in for FishNet (FishNet Networking): host mode in one process. The server and its clients live here; a client
// connects only when its address and port lead to the started server. An RPC call is a message, as FishNet's weaver makes
// it (here a Harmony prefix): it runs on the next frame, a TargetRpc only on its target's device, the local client.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Managing.Client;
using FishNet.Managing.Scened;
using FishNet.Managing.Server;
using FishNet.Managing.Transporting;
using FishNet.Object;
using FishNet.Transporting;
using UnityEngine;
using UScene = UnityEngine.SceneManagement.Scene;
using USceneManager = UnityEngine.SceneManagement.SceneManager;

namespace FishNet
{
    public static class InstanceFinder
    {
        static NetworkManager s_manager;
        public static NetworkManager NetworkManager => s_manager ? s_manager : s_manager = UnityEngine.Object.FindFirstObjectByType<NetworkManager>();
        public static ClientManager ClientManager => NetworkManager?.ClientManager;
        public static ServerManager ServerManager => NetworkManager?.ServerManager;
        public static SceneManager SceneManager => NetworkManager?.SceneManager;
    }
}

namespace FishNet.Broadcast
{
    public interface IBroadcast { }
}

namespace FishNet.Connection
{
    public class NetworkConnection
    {
        public int ClientId { get; }
        public bool IsActive { get; internal set; }
        public bool IsLocalClient => IsActive && InstanceFinder.ClientManager?.Connection == this;
        public readonly List<NetworkObject> Objects = new();
        public NetworkObject FirstObject => Objects.Find(o => o != null);
        public NetworkConnection(int clientId) { ClientId = clientId; }
    }
}

namespace FishNet.Transporting
{
    public enum LocalConnectionState { Stopped, Starting, Started, Stopping }

    public struct ClientConnectionStateArgs
    {
        public LocalConnectionState ConnectionState;
        public ClientConnectionStateArgs(LocalConnectionState state) { ConnectionState = state; }
    }

    public class Transport
    {
        string m_clientAddress = "localhost";
        ushort m_port = 7770;
        public void SetClientAddress(string address) => m_clientAddress = address;
        public string GetClientAddress() => m_clientAddress;
        public void SetPort(ushort port) => m_port = port;
        public ushort GetPort() => m_port;
    }
}

namespace FishNet.Managing.Transporting
{
    public class TransportManager
    {
        public Transport Transport = new();
    }
}

namespace FishNet.Managing
{
    // The network's root object. Host API: ServerManager.StartConnection(port); PlayerPrefab (spawned for each client that
    // connects, as FishNet's PlayerSpawner); ConnectPeer(address, port) connects another client of this process (no screen).
    public class NetworkManager : MonoBehaviour
    {
        public NetworkObject PlayerPrefab;
        public readonly TransportManager TransportManager = new();
        public readonly ServerManager ServerManager;
        public readonly ClientManager ClientManager;
        public readonly SceneManager SceneManager = new();
        int m_nextClientId;

        public NetworkManager()
        {
            ServerManager = new ServerManager(this);
            ClientManager = new ClientManager(this);
        }

        void Awake() => Rpc.Patch();
        void Update() => Rpc.Deliver();
        void OnDestroy() { foreach (var conn in ServerManager.Clients.Values) conn.IsActive = false; }

        public NetworkConnection ConnectPeer(string address, ushort port) => Connect(address, port, false);

        internal NetworkConnection Connect(string address, ushort port, bool local)
        {
            if (!ServerManager.Started || port != ServerManager.Port || (address != "127.0.0.1" && address != "localhost")) return null;
            var conn = new NetworkConnection(m_nextClientId++) { IsActive = true };
            if (local) ClientManager.Connection = conn;
            ServerManager.Clients[conn.ClientId] = conn;
            if (PlayerPrefab) ServerManager.Spawn(Instantiate(PlayerPrefab.gameObject), conn);
            return conn;
        }
    }
}

namespace FishNet.Managing.Server
{
    public class ServerManager
    {
        readonly NetworkManager m_manager;
        public bool Started { get; private set; }
        public ushort Port { get; private set; }
        public readonly Dictionary<int, NetworkConnection> Clients = new();
        internal ServerManager(NetworkManager manager) { m_manager = manager; }

        // Starts the server on 127.0.0.1 at the port.
        public bool StartConnection(ushort port)
        {
            // Always succeeds here and opens no transport; FishNet's StartConnection returns false
            // when its transport can't start.
            Port = port;
            Started = true;
            Debug.Log($"[FishNet] Server started on 127.0.0.1:{port}");
            return true;
        }

        public void Spawn(GameObject go, NetworkConnection ownerConnection = null, UScene scene = default)
        {
            NetworkObject nob = go.GetComponent<NetworkObject>();
            // A missing NetworkObject is added here; FishNet's Spawn refuses such an object with a
            // logged message.
            if (!nob) nob = go.AddComponent<NetworkObject>();
            if (nob.IsSpawned) return;
            nob.Owner = ownerConnection;
            nob.IsSpawned = true;
            if (scene.IsValid() && go.transform.parent == null) go.m_sceneHandle = scene.handle;
            ownerConnection?.Objects.Add(nob);
        }

        // FishNet's default despawn of a non-pooled object: stop its behaviours, then destroy it.
        public void Despawn(NetworkObject nob)
        {
            if (!nob || !nob.IsSpawned) return;
            nob.IsSpawned = false;
            nob.Owner?.Objects.Remove(nob);
            foreach (var nb in nob.GetComponents<NetworkBehaviour>()) nb.OnStopNetwork();
            UnityEngine.Object.Destroy(nob.gameObject);
        }

    }
}

namespace FishNet.Managing.Client
{
    public class ClientManager
    {
        readonly NetworkManager m_manager;
        public NetworkConnection Connection { get; internal set; } = new NetworkConnection(-1);
        public event Action<ClientConnectionStateArgs> OnClientConnectionState;
        internal ClientManager(NetworkManager manager) { m_manager = manager; }

        // Connects to the transport's address and port; the answer comes after a round trip, as over a network.
        public bool StartConnection()
        {
            if (Connection.IsActive) return false;
            Raise(LocalConnectionState.Starting);
            m_manager.StartCoroutine(Connect());
            return true;
        }

        IEnumerator Connect()
        {
            yield return new WaitForSeconds(0.1f);
            Transport t = m_manager.TransportManager.Transport;
            if (m_manager.Connect(t.GetClientAddress(), t.GetPort(), true) == null)
            {
                Debug.Log($"[FishNet] No server at {t.GetClientAddress()}:{t.GetPort()}");
                Raise(LocalConnectionState.Stopped);
            }
            else Raise(LocalConnectionState.Started);
        }

        void Raise(LocalConnectionState state) => OnClientConnectionState?.Invoke(new ClientConnectionStateArgs(state));
    }
}

namespace FishNet.Managing.Scened
{
    public class SceneLookupData
    {
        public string Name;
        public SceneLookupData(string name) { Name = name; }
    }

    public class SceneLoadData
    {
        public SceneLookupData[] SceneLookupDatas;
        public SceneLoadData(string sceneName) { SceneLookupDatas = new[] { new SceneLookupData(sceneName) }; }
    }

    public class SceneUnloadData
    {
        public SceneLookupData[] SceneLookupDatas;
        public SceneUnloadData(string sceneName) { SceneLookupDatas = new[] { new SceneLookupData(sceneName) }; }
    }

    // Loads scenes additively for connections; a scene is unloaded when no connection is left in it.
    public class SceneManager
    {
        readonly Dictionary<string, HashSet<NetworkConnection>> m_sceneConnections = new();

        public void LoadConnectionScenes(NetworkConnection[] conns, SceneLoadData sceneLoadData)
        {
            foreach (var lookup in sceneLoadData.SceneLookupDatas)
            {
                if (!m_sceneConnections.TryGetValue(lookup.Name, out var set)) m_sceneConnections[lookup.Name] = set = new();
                if (!USceneManager.GetSceneByName(lookup.Name).isLoaded)
                    USceneManager.LoadScene(lookup.Name, UnityEngine.SceneManagement.LoadSceneMode.Additive);
                set.UnionWith(conns);
            }
        }

        public void UnloadConnectionScenes(NetworkConnection[] conns, SceneUnloadData sceneUnloadData)
        {
            foreach (var lookup in sceneUnloadData.SceneLookupDatas)
            {
                if (!m_sceneConnections.TryGetValue(lookup.Name, out var set)) continue;
                set.ExceptWith(conns);
                if (set.Count > 0) continue;
                m_sceneConnections.Remove(lookup.Name);
                USceneManager.UnloadSceneAsync(lookup.Name);
            }
        }

        // Host API: whether that connection's device shows the scene (one loaded for connections stays on the server for the others).
        public bool IsShownTo(NetworkConnection conn, string scene) => scene == null || !m_sceneConnections.TryGetValue(scene, out var set) || set.Contains(conn);
    }
}

namespace FishNet.Object
{
    /// <summary>
    /// RequireOwnership is never read here, so any caller's ServerRpc runs; in FishNet, when it is
    /// true, a call from a client that doesn't own the object is not sent.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)] public class ServerRpcAttribute : Attribute { public bool RequireOwnership = true; }
    [AttributeUsage(AttributeTargets.Method)] public class ObserversRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class TargetRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ServerAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientAttribute : Attribute { }

    // The RPC messages: queued when called, delivered by the NetworkManager's next Update; a call to a despawned object is dropped.
    internal static class Rpc
    {
        static readonly List<(object target, MethodBase method, object[] args)> s_calls = new();
        static bool s_patched, s_delivering;

        static bool IsRpc(MethodInfo m) => m.IsDefined(typeof(ServerRpcAttribute)) || m.IsDefined(typeof(ObserversRpcAttribute)) || m.IsDefined(typeof(TargetRpcAttribute));

        internal static void Patch()
        {
            if (s_patched) return;
            s_patched = true;
            var harmony = new Harmony("FishNet.Rpc");
            var send = new HarmonyMethod(typeof(Rpc).GetMethod(nameof(Send), BindingFlags.NonPublic | BindingFlags.Static));
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "Stubs")))
                foreach (var m in a.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)).Where(IsRpc))
                    harmony.Patch(m, send);
        }

        static bool Send(object __instance, object[] __args, MethodBase __originalMethod)
        {
            if (s_delivering) { s_delivering = false; return true; }
            s_calls.Add((__instance, __originalMethod, (object[])__args.Clone()));
            return false;
        }

        internal static void Deliver()
        {
            var calls = s_calls.ToArray();
            s_calls.Clear();
            foreach (var (target, method, args) in calls)
            {
                if (target is UnityEngine.Object o && !o) continue;
                if (method.IsDefined(typeof(TargetRpcAttribute)) && !(args[0] is NetworkConnection conn && conn.IsLocalClient)) continue;
                s_delivering = true;
                try { method.Invoke(target, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                finally { s_delivering = false; }
            }
        }
    }

    public class NetworkObject : MonoBehaviour
    {
        public NetworkConnection Owner { get; internal set; }
        [field: NonSerialized] public bool IsSpawned { get; internal set; }
        public void Despawn() => InstanceFinder.ServerManager?.Despawn(this);
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkObject NetworkObject => GetComponent<NetworkObject>();
        public NetworkManager NetworkManager => InstanceFinder.NetworkManager;
        public NetworkConnection Owner => NetworkObject ? NetworkObject.Owner : null;
        // True on the device whose client owns the object: here, where the owner is the local client's connection.
        public bool IsOwner => Owner != null && Owner.IsLocalClient;
        public void Spawn(GameObject go, NetworkConnection ownerConnection = null, UScene scene = default) => NetworkManager.ServerManager.Spawn(go, ownerConnection, scene);
        public virtual void Awake() { }
        public virtual void OnStopNetwork() { }
    }
}
