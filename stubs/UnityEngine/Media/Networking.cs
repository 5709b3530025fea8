// Stand-in for the Unity engine: UNet's NetworkManager, NetworkServer, NetworkClient, NetworkConnection and NetworkIdentity over TCP sockets.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking {

    // The transport: a NetworkServer listens on a TCP port of the loopback (127.0.0.1), so the players of this
    // machine connect to each other; a NetworkClient connects to the address and port it is given. A reading
    // thread per connection queues each whole message frame it receives, and connects and disconnects; a hidden
    // pump object hands them to the receiving connection's handlers in the main thread, once a frame.
    internal static class LoopbackTransport {
        private struct Pending {
            public NetworkConnection target;
            public short systemMsg;
            public byte[] data;
        }

        private static readonly ConcurrentQueue<Pending> s_Queue = new ConcurrentQueue<Pending>();
        private static LoopbackPump s_Pump;

        internal static void PostData(NetworkConnection target, byte[] data) {
            s_Queue.Enqueue(new Pending { target = target, data = data });
        }

        internal static void PostEvent(NetworkConnection target, short msgType) {
            s_Queue.Enqueue(new Pending { target = target, systemMsg = msgType });
        }

        // Called in the main thread before anything can be posted.
        internal static void EnsurePump() {
            if (s_Pump == null) {
                var go = new GameObject("UNet transport");
                go.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(go);
                s_Pump = go.AddComponent<LoopbackPump>();
            }
        }

        // Delivers what has arrived, in arrival order.
        internal static void Pump() {
            Pending item;
            while (s_Queue.TryDequeue(out item)) {
                try {
                    if (item.data != null) item.target.Receive(item.data, 0);
                    else item.target.ReceiveEvent(item.systemMsg);
                } catch (Exception e) {
                    Debug.LogException(e);
                }
            }
        }

        // Reads the frames [ushort size][short msgType][payload] of a connection until its socket closes.
        internal static void StartReading(NetworkConnection conn) {
            var thread = new Thread(() => {
                var stream = conn.m_Stream;
                try {
                    var header = new byte[4];
                    while (true) {
                        stream.ReadExactly(header, 0, 4);
                        var frame = new byte[4 + (header[0] | header[1] << 8)];
                        header.CopyTo(frame, 0);
                        stream.ReadExactly(frame, 4, frame.Length - 4);
                        PostData(conn, frame);
                    }
                } catch (Exception) {
                    if (!conn.m_Closed) PostEvent(conn, MsgType.Disconnect);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }

    internal sealed class LoopbackPump : MonoBehaviour {
        private void Update() { LoopbackTransport.Pump(); }
    }

    public class NetworkConnection {
        internal TcpClient m_Socket;
        internal NetworkStream m_Stream;
        internal volatile bool m_Closed;
        internal string m_Error;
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

        /// <summary>
        /// channelId has no effect: every message goes over the one TCP stream in send order and
        /// reaches the receiver's handler with channel 0, unlike UNet, where the channel chooses
        /// the quality of service.
        /// </summary>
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

        // bytes holds one or more whole message frames, written to the socket at once.
        public virtual bool SendBytes(byte[] bytes, int numBytes, int channelId) {
            if (!isConnected || m_Stream == null) {
                Debug.LogError("NetworkConnection:SendBytes cannot send, connection " + connectionId + " is not connected");
                return false;
            }
            if (numBytes <= 0) {
                Debug.LogError("NetworkConnection:SendBytes cannot send zero bytes");
                return false;
            }
            try {
                m_Stream.Write(bytes, 0, numBytes);
            } catch (IOException e) {
                Debug.LogError("NetworkConnection:SendBytes failed on connection " + connectionId + ": " + e.Message);
                return false;
            }
            m_NumMsgsOut++;
            m_NumBytesOut += numBytes;
            return true;
        }

        // numMsgs counts the messages sent on this connection; a send writes to the socket at once, so nothing is buffered.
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

        // Closes the socket: the other side learns it through its Disconnect message.
        public void Disconnect() {
            Close();
            if (!isConnected) return;
            isConnected = false;
            isReady = false;
            if (m_IsServerSide) NetworkServer.RemoveConnection(this);
        }

        internal void Close() {
            m_Closed = true;
            if (m_Socket != null) m_Socket.Close();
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
                isConnected = true;
                if (m_IsServerSide) NetworkServer.AddConnection(this);
            } else if (msgType == MsgType.Disconnect) {
                if (m_Error != null) Debug.LogWarning("NetworkConnection " + connectionId + ": " + m_Error);
                Close();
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

        private static TcpListener s_Listener;

        // Listens on the loopback; each connection accepted is handed to the main thread as its Connect message.
        public static bool Listen(int serverPort) {
            var listener = new TcpListener(IPAddress.Loopback, serverPort);
            try {
                listener.Start();
            } catch (SocketException e) {
                Debug.LogError("NetworkServer: cannot listen on port " + serverPort + ": " + e.Message);
                return false;
            }
            LoopbackTransport.EnsurePump();
            s_Listener = listener;
            active = true;
            listenPort = serverPort;
            var thread = new Thread(() => {
                try {
                    while (true) {
                        Accept(listener.AcceptTcpClient());
                    }
                } catch (Exception) {
                    // The listener was stopped.
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        /// <summary>
        /// ipAddress is ignored and the server always binds to the loopback, unlike UNet, which
        /// listens on the address given.
        /// </summary>
        public static bool Listen(string ipAddress, int serverPort) { return Listen(serverPort); }

        public static void Shutdown() {
            DisconnectAll();
            if (s_Listener != null) s_Listener.Stop();
            s_Listener = null;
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

        // A client connected on the listening port: the server side of the connection.
        private static void Accept(TcpClient socket) {
            var conn = new NetworkConnection();
            conn.m_IsServerSide = true;
            conn.m_Handlers = s_Handlers;
            conn.hostId = 0;
            conn.connectionId = Interlocked.Increment(ref s_NextConnectionId) - 1;
            conn.address = ((IPEndPoint)socket.Client.RemoteEndPoint).Address.ToString();
            conn.m_Socket = socket;
            conn.m_Stream = socket.GetStream();
            LoopbackTransport.PostEvent(conn, MsgType.Connect);
            LoopbackTransport.StartReading(conn);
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

        // Connects in the background; the client learns the outcome through a Connect or a Disconnect message.
        public void Connect(string serverIp, int serverPort) {
            this.serverIp = serverIp;
            this.serverPort = serverPort;
            var conn = new NetworkConnection();
            m_Connection = conn;
            conn.m_Handlers = m_Handlers;
            conn.hostId = 0;
            conn.connectionId = 1;
            conn.address = serverIp;
            LoopbackTransport.EnsurePump();
            var thread = new Thread(() => {
                var socket = new TcpClient();
                try {
                    socket.Connect(serverIp, serverPort);
                } catch (SocketException e) {
                    conn.m_Error = "cannot connect to " + serverIp + ":" + serverPort + ": " + e.Message;
                    socket.Close();
                    LoopbackTransport.PostEvent(conn, MsgType.Disconnect);
                    return;
                }
                conn.m_Socket = socket;
                conn.m_Stream = socket.GetStream();
                LoopbackTransport.PostEvent(conn, MsgType.Connect);
                LoopbackTransport.StartReading(conn);
            });
            thread.IsBackground = true;
            thread.Start();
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
        /// <summary>
        /// maxConnections is never read, so the server accepts any number of clients, while UNet's
        /// manager configures the host with this limit.
        /// </summary>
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

        /// <summary>
        /// The host's client reaches its own server through a real socket on the loopback, unlike
        /// UNet's StartHost, which joins a local client to the server without going through the
        /// network.
        /// </summary>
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
        /// <summary>
        /// Empty here; UNet's default destroys the player objects of the connection that left.
        /// </summary>
        public virtual void OnServerDisconnect(NetworkConnection conn) { }
        /// <summary>
        /// Never called here, nor is OnClientError: failures reach the handlers only as a
        /// Disconnect message and no Error message is ever posted, while UNet calls these callbacks
        /// on MsgType.Error.
        /// </summary>
        public virtual void OnServerError(NetworkConnection conn, int errorCode) { }
        /// <summary>
        /// Empty here, so autoCreatePlayer and playerPrefab do nothing; UNet's default makes the
        /// connection ready and, when autoCreatePlayer is set, adds a player.
        /// </summary>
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

        /// <summary>
        /// These values are global rather than per object: isServer and hasAuthority follow whether
        /// a server is listening, isClient whether any NetworkClient exists, and isLocalPlayer is
        /// always false, while UNet sets them for each spawned object.
        /// </summary>
        public bool isServer { get { return NetworkServer.active; } }
        public bool isClient { get { return NetworkClient.active; } }
        public bool isLocalPlayer { get { return false; } }
        public bool hasAuthority { get { return isServer; } }
    }
}
