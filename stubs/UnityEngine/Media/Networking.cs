// Stand-in for the Unity engine: UNet's NetworkManager, NetworkServer, NetworkClient, NetworkConnection and NetworkIdentity over an in-process loopback.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking {

    // The loopback: a client connecting to localhost on the port a NetworkServer listens on is paired with
    // a server-side connection. Sent bytes, connects and disconnects are queued and handed to the
    // receiving side's handlers on the next frame by a hidden pump object. Nothing leaves the process.
    internal static class LoopbackTransport {
        private struct Pending {
            public NetworkConnection target;
            public short systemMsg;
            public byte[] data;
            public int channelId;
            public int frame;
        }

        private static readonly Queue<Pending> s_Queue = new Queue<Pending>();
        private static LoopbackPump s_Pump;

        internal static void PostData(NetworkConnection target, byte[] data, int channelId) {
            Post(new Pending { target = target, data = data, channelId = channelId });
        }

        internal static void PostEvent(NetworkConnection target, short msgType) {
            Post(new Pending { target = target, systemMsg = msgType });
        }

        private static void Post(Pending item) {
            item.frame = Time.frameCount;
            s_Queue.Enqueue(item);
            if (s_Pump == null) {
                var go = new GameObject("UNet loopback");
                go.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(go);
                s_Pump = go.AddComponent<LoopbackPump>();
            }
        }

        // Delivers what was posted before this frame, in posting order.
        internal static void Pump() {
            int frame = Time.frameCount;
            while (s_Queue.Count > 0 && s_Queue.Peek().frame < frame) {
                var item = s_Queue.Dequeue();
                try {
                    if (item.data != null) item.target.Receive(item.data, item.channelId);
                    else item.target.ReceiveEvent(item.systemMsg);
                } catch (Exception e) {
                    Debug.LogException(e);
                }
            }
        }
    }

    internal sealed class LoopbackPump : MonoBehaviour {
        private void Update() { LoopbackTransport.Pump(); }
    }

    public class NetworkConnection {
        internal NetworkConnection m_Peer;
        internal Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal bool m_IsServerSide;
        private int m_NumMsgsOut;
        private int m_NumBytesOut;
        private int m_NumMsgsIn;
        private int m_NumBytesIn;

        public int hostId = -1;
        public int connectionId = -1;
        public bool isReady;
        public string address;
        public float lastMessageTime;

        public bool isConnected { get; internal set; }

        public Dictionary<short, NetworkMessageDelegate> handlers { get { return m_Handlers; } }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { m_Handlers[msgType] = handler; }

        public void UnregisterHandler(short msgType) { m_Handlers.Remove(msgType); }

        public bool InvokeHandlerNoData(short msgType) { return InvokeHandler(msgType, new NetworkReader(), 0); }

        public virtual bool Send(short msgType, MessageBase msg) { return SendByChannel(msgType, msg, 0); }

        public virtual bool SendByChannel(short msgType, MessageBase msg, int channelId) {
            var writer = new NetworkWriter();
            writer.StartMessage(msgType);
            msg.Serialize(writer);
            writer.FinishMessage();
            return SendWriter(writer, channelId);
        }

        public virtual bool SendWriter(NetworkWriter writer, int channelId) {
            return SendBytes(writer.AsArray(), writer.Position, channelId);
        }

        // bytes holds one or more whole message frames.
        public virtual bool SendBytes(byte[] bytes, int numBytes, int channelId) {
            if (!isConnected || m_Peer == null) {
                Debug.LogError("NetworkConnection:SendBytes cannot send, connection " + connectionId + " is not connected");
                return false;
            }
            if (numBytes <= 0) {
                Debug.LogError("NetworkConnection:SendBytes cannot send zero bytes");
                return false;
            }
            var copy = new byte[numBytes];
            Array.Copy(bytes, copy, numBytes);
            m_NumMsgsOut++;
            m_NumBytesOut += numBytes;
            LoopbackTransport.PostData(m_Peer, copy, channelId);
            return true;
        }

        // numMsgs counts the messages sent on this connection; nothing is ever buffered by the loopback.
        public virtual void GetStatsOut(out int numMsgs, out int numBufferedMsgs, out int numBytes, out int lastBufferedPerSecond) {
            numMsgs = m_NumMsgsOut;
            numBufferedMsgs = 0;
            numBytes = m_NumBytesOut;
            lastBufferedPerSecond = 0;
        }

        public virtual void GetStatsIn(out int numMsgs, out int numBytes) {
            numMsgs = m_NumMsgsIn;
            numBytes = m_NumBytesIn;
        }

        public void Disconnect() {
            if (!isConnected) return;
            isConnected = false;
            isReady = false;
            if (m_Peer != null) LoopbackTransport.PostEvent(m_Peer, MsgType.Disconnect);
            if (m_IsServerSide) NetworkServer.RemoveConnection(this);
        }

        public override string ToString() {
            return string.Format("hostId: {0} connectionId: {1} isReady: {2}", hostId, connectionId, isReady);
        }

        internal void Receive(byte[] data, int channelId) {
            if (!isConnected) return;
            m_NumBytesIn += data.Length;
            int pos = 0;
            while (pos + 4 <= data.Length) {
                int size = data[pos] | data[pos + 1] << 8;
                short msgType = (short)(data[pos + 2] | data[pos + 3] << 8);
                if (pos + 4 + size > data.Length) {
                    Debug.LogError("NetworkConnection: truncated message " + msgType + " on connection " + connectionId);
                    return;
                }
                var payload = new byte[size];
                Array.Copy(data, pos + 4, payload, 0, size);
                pos += 4 + size;
                m_NumMsgsIn++;
                lastMessageTime = Time.time;
                if (!InvokeHandler(msgType, new NetworkReader(payload), channelId)) {
                    Debug.LogError("Unknown message ID " + msgType + " connId:" + connectionId);
                }
            }
        }

        internal void ReceiveEvent(short msgType) {
            if (msgType == MsgType.Connect) {
                if (m_Peer == null) return;
                isConnected = true;
                if (m_IsServerSide) NetworkServer.AddConnection(this);
            } else if (msgType == MsgType.Disconnect) {
                isConnected = false;
                isReady = false;
                if (m_IsServerSide) NetworkServer.RemoveConnection(this);
            }
            InvokeHandler(msgType, new NetworkReader(), 0);
        }

        private bool InvokeHandler(short msgType, NetworkReader reader, int channelId) {
            NetworkMessageDelegate handler;
            if (!m_Handlers.TryGetValue(msgType, out handler) || handler == null) return false;
            handler(new NetworkMessage { msgType = msgType, conn = this, reader = reader, channelId = channelId });
            return true;
        }
    }

    public sealed class NetworkServer {
        private static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
        private static readonly Dictionary<short, NetworkMessageDelegate> s_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        private static int s_NextConnectionId = 1;

        private NetworkServer() { }

        public static bool active { get; private set; }
        public static int listenPort { get; private set; }

        public static ReadOnlyCollection<NetworkConnection> connections { get { return s_Connections.AsReadOnly(); } }

        public static Dictionary<short, NetworkMessageDelegate> handlers { get { return s_Handlers; } }

        public static bool Listen(int serverPort) {
            active = true;
            listenPort = serverPort;
            return true;
        }

        public static bool Listen(string ipAddress, int serverPort) { return Listen(serverPort); }

        public static void Shutdown() {
            DisconnectAll();
            active = false;
            listenPort = 0;
        }

        public static void DisconnectAll() {
            foreach (var conn in s_Connections.ToArray()) conn.Disconnect();
            s_Connections.Clear();
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { s_Handlers[msgType] = handler; }

        public static void UnregisterHandler(short msgType) { s_Handlers.Remove(msgType); }

        public static void ClearHandlers() { s_Handlers.Clear(); }

        public static bool SendToAll(short msgType, MessageBase msg) {
            bool ok = true;
            foreach (var conn in s_Connections.ToArray()) ok &= conn.Send(msgType, msg);
            return ok;
        }

        public static bool SendToClient(int connectionId, short msgType, MessageBase msg) {
            foreach (var conn in s_Connections) {
                if (conn.connectionId == connectionId) return conn.Send(msgType, msg);
            }
            Debug.LogError("Failed to send message to connection ID '" + connectionId + "', not found in connection list");
            return false;
        }

        // Called by a client connecting on the listening port: makes the server side of the pair.
        internal static NetworkConnection Accept(NetworkConnection clientSide) {
            var conn = new NetworkConnection();
            conn.m_IsServerSide = true;
            conn.m_Handlers = s_Handlers;
            conn.hostId = 0;
            conn.connectionId = s_NextConnectionId++;
            conn.address = "127.0.0.1";
            conn.m_Peer = clientSide;
            return conn;
        }

        internal static void AddConnection(NetworkConnection conn) {
            if (!s_Connections.Contains(conn)) s_Connections.Add(conn);
        }

        internal static void RemoveConnection(NetworkConnection conn) {
            s_Connections.Remove(conn);
        }
    }

    public class NetworkClient {
        private static readonly List<NetworkClient> s_Clients = new List<NetworkClient>();
        private readonly Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        private NetworkConnection m_Connection;

        public NetworkClient() { s_Clients.Add(this); }

        public static List<NetworkClient> allClients { get { return s_Clients; } }
        public static bool active { get { return s_Clients.Count > 0; } }

        public string serverIp { get; private set; }
        public int serverPort { get; private set; }
        public NetworkConnection connection { get { return m_Connection; } }
        public Dictionary<short, NetworkMessageDelegate> handlers { get { return m_Handlers; } }
        public bool isConnected { get { return m_Connection != null && m_Connection.isConnected; } }

        // Connects to the in-process server when it listens on that port; any other address fails,
        // which the client learns through a Disconnect message on the next frame.
        public void Connect(string serverIp, int serverPort) {
            this.serverIp = serverIp;
            this.serverPort = serverPort;
            m_Connection = new NetworkConnection();
            m_Connection.m_Handlers = m_Handlers;
            m_Connection.hostId = 0;
            m_Connection.connectionId = 1;
            m_Connection.address = serverIp;
            bool local = serverIp == "localhost" || serverIp == "127.0.0.1" || serverIp == "::1" || string.IsNullOrEmpty(serverIp);
            if (local && NetworkServer.active && NetworkServer.listenPort == serverPort) {
                var serverSide = NetworkServer.Accept(m_Connection);
                m_Connection.m_Peer = serverSide;
                LoopbackTransport.PostEvent(serverSide, MsgType.Connect);
                LoopbackTransport.PostEvent(m_Connection, MsgType.Connect);
            } else {
                LoopbackTransport.PostEvent(m_Connection, MsgType.Disconnect);
            }
        }

        public bool Send(short msgType, MessageBase msg) {
            if (m_Connection == null) {
                Debug.LogError("NetworkClient Send with no connection");
                return false;
            }
            return m_Connection.Send(msgType, msg);
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { m_Handlers[msgType] = handler; }

        public void UnregisterHandler(short msgType) { m_Handlers.Remove(msgType); }

        public void Disconnect() {
            if (m_Connection != null) m_Connection.Disconnect();
        }

        public void Shutdown() {
            Disconnect();
            s_Clients.Remove(this);
        }
    }

    // The manager wires its virtual callbacks to the Connect/Disconnect messages of the server and client.
    public class NetworkManager : MonoBehaviour {
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public int maxConnections = 4;
        public bool dontDestroyOnLoad = true;
        public bool autoCreatePlayer = true;
        public GameObject playerPrefab;
        public NetworkClient client;
        public bool isNetworkActive;

        public static NetworkManager singleton;

        private void Awake() {
            if (singleton == null) singleton = this;
            if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
        }

        public bool StartServer() {
            NetworkServer.RegisterHandler(MsgType.Connect, msg => OnServerConnect(msg.conn));
            NetworkServer.RegisterHandler(MsgType.Disconnect, msg => OnServerDisconnect(msg.conn));
            if (!NetworkServer.Listen(networkPort)) return false;
            isNetworkActive = true;
            OnStartServer();
            return true;
        }

        public NetworkClient StartClient() {
            client = new NetworkClient();
            client.RegisterHandler(MsgType.Connect, msg => OnClientConnect(msg.conn));
            client.RegisterHandler(MsgType.Disconnect, msg => OnClientDisconnect(msg.conn));
            client.Connect(networkAddress, networkPort);
            isNetworkActive = true;
            OnStartClient(client);
            return client;
        }

        public NetworkClient StartHost() {
            OnStartHost();
            if (!StartServer()) return null;
            return StartClient();
        }

        public void StopServer() {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
            isNetworkActive = false;
        }

        public void StopClient() {
            OnStopClient();
            if (client != null) {
                client.Shutdown();
                client = null;
            }
            isNetworkActive = false;
        }

        public void StopHost() {
            OnStopHost();
            StopServer();
            StopClient();
        }

        public virtual void OnServerConnect(NetworkConnection conn) { }
        public virtual void OnServerDisconnect(NetworkConnection conn) { }
        public virtual void OnServerError(NetworkConnection conn, int errorCode) { }
        public virtual void OnClientConnect(NetworkConnection conn) { }

        // Losing the server stops the client.
        public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }

        public virtual void OnClientError(NetworkConnection conn, int errorCode) { }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStartHost() { }
        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }
        public virtual void OnStopHost() { }
    }

    public sealed class NetworkIdentity : MonoBehaviour {
        public bool serverOnly;
        public bool localPlayerAuthority;

        public bool isServer { get { return NetworkServer.active; } }
        public bool isClient { get { return NetworkClient.active; } }
        public bool isLocalPlayer { get { return false; } }
        public bool hasAuthority { get { return isServer; } }
    }
}
