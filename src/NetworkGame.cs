/*
 * Carries scene changes from a server to connected clients over Unity's UNET. A NetworkGameClient
 * per connection turns scene events into Message objects. sendMessage serializes each one with
 * BinaryFormatter, cuts the bytes into PartialMessage chunks of at most maxBufferSize bytes that
 * share one send id, and queues them. updateMessageQeueue drains the queue in order, sending only
 * while the connection's outgoing buffer is nearly empty. onMessage collects chunks until the one
 * flagged endOfMessage, rebuilds the bytes, deserializes them through a type-restricting binder
 * and calls parseMessage, which applies the change through SceneManager using scene ids that both
 * sides share. create must run first, and startServer or connectToServer must run before any send,
 * because they fill the id tables.
 */
using System.Reflection;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkGame : NetworkManager
{
    /// <summary>
    /// Set only by create; Self returns it, and sendMessage and the message classes reach the
    /// instance through it.
    /// </summary>
    private static NetworkGame _self = null;

    public enum Mode
    {
        none,
        client,
        server
    }

    /// <summary>
    /// One chunk of a serialized Message. When sending, data is the whole message array and
    /// start/count pick out the slice; after Deserialize, data holds only this chunk, so start is 0
    /// and data.Length equals count.
    /// </summary>
    public class PartialMessage : MessageBase
    {
        static public int maxBufferSize = 1024;

        public ushort sendId;

        public bool endOfMessage;
        public byte[] data;

        private int start;
        private int count;
        
        public PartialMessage()
        {

        }

        public PartialMessage(ushort _sendId, byte[] _data, int _start, int _count)
        {
            sendId = _sendId;
            data = _data;
            start = _start;
            // Clamps the last chunk: for a 2500-byte array with start 2048 and _count 1024, count
            // becomes min(452, 1024) = 452.
            count = Mathf.Min(data.Length - start, _count);
        }

        /// <summary>
        /// Writes sendId, the end flag, the byte count and then each byte in turn; Deserialize must
        /// read them back in this same order.
        /// </summary>
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(this.sendId);
            writer.Write(endOfMessage);

            writer.Write(count);
            for (int i = start; i < start + count; i++)
            {
                writer.Write(data[i]);
            }
        }

        public override void Deserialize(NetworkReader reader)
        {
            this.start = 0;

            sendId = reader.ReadUInt16();
            endOfMessage = reader.ReadBoolean();

            count = reader.ReadInt32();
            data = reader.ReadBytes(count);
        }
    }

    /// <summary>
    /// A queued chunk, with the connection it goes to and the UNET message type it is sent under.
    /// </summary>
    struct SendMessageStr
    {
        public NetworkConnection connection;
        public MessageBase msg;
        public short messageType;

        public SendMessageStr(NetworkConnection _connection, MessageBase _msg, short _messageType)
        {
            connection = _connection;
            msg = _msg;
            messageType = _messageType;
        }
    }

    /// <summary>
    /// Maps UNET message type ids to the Message classes that may be sent; sending a Message whose
    /// class is not listed here fails at the messageIds lookup.
    /// </summary>
    Dictionary<short, System.Type> messageTypes = new Dictionary<short, Type>
    {
        { 100, typeof(NetworkGameClient.AddGamePrefabMessage) },
        { 101, typeof(NetworkGameClient.AddGameUnitMessage) }, 
        { 102, typeof(NetworkGameClient.RemoveGamePrefabMessage) }, 
        { 103, typeof(NetworkGameClient.RemoveGameUnitMessage) }, 
        { 104, typeof(NetworkGameClient.ParentToMessage) }, 
        { 105, typeof(NetworkGameClient.UnparentMessage) },
        { 106, typeof(NetworkGameClient.SceneCompleteMessage) }
    };

    /// <summary>
    /// Reverse of messageTypes, filled by initMessageHandlers; it stays empty until startServer or
    /// connectToServer runs.
    /// </summary>
    Dictionary<System.Type, short> messageIds = new Dictionary<Type, short>();
    Dictionary<System.Type, MethodInfo> messageMethodInfos = new Dictionary<Type, MethodInfo>();

    /// <summary>
    /// Tags every chunk of one message so the receiver can tell messages apart.
    /// </summary>
    ushort nextSendId = 0;

    /// <summary>
    /// Chunks waiting to go out, in the order sendMessage produced them; the receiver's reassembly
    /// depends on that order.
    /// </summary>
    Queue<SendMessageStr> messageQeueue = new Queue<SendMessageStr>();

    private short getMessageIdFromType(Type t) { return messageIds[t]; }

    static Mode _mode;

    NetworkIdentity networkIdentity;

    /// <summary>
    /// Splits a message into chunks without sending anything; updateMessageQeueue does the sending.
    /// Example: 2500 bytes give chunks at 0, 1024 and 2048 of 1024, 1024 and 452 bytes, and only
    /// the third is flagged as the end because 2048 + 1024 &gt;= 2500.
    /// </summary>
    public void sendMessage(NetworkConnection connection, Message msg)
    {

        byte[] bytes = msg.toBytesArray();

        int start = 0;

        while (start < bytes.Length)
        {
            PartialMessage partial = new PartialMessage(nextSendId, bytes, start, PartialMessage.maxBufferSize);

            

            // last one
            if(start + PartialMessage.maxBufferSize >= bytes.Length)
            {
                partial.endOfMessage = true;
            }

            // The type id comes from the message's own class, so all of its chunks travel under
            // that id, though every id is handled by the same onMessage.
            messageQeueue.Enqueue(new SendMessageStr(connection, partial, Self.getMessageIdFromType(msg.GetType())));

            start = start + PartialMessage.maxBufferSize;
        }
        // Modulo ushort.MaxValue - 1 = 65534, so ids run from 0 to 65533 and then restart at 0.
        // The id advances even when an empty byte array queues no chunk.
        nextSendId = (ushort)((nextSendId + 1) % (ushort.MaxValue - 1));
    }

    /// <summary>
    /// Sends queued chunks front to back and stops at the first one that cannot go now, leaving it
    /// at the head for the next call, so the order is kept.
    /// </summary>
    public void updateMessageQeueue()
    {
        while(messageQeueue.Count > 0)
        {
            SendMessageStr sm = messageQeueue.Peek();

            // Chunks for a missing or closed connection are dropped so they cannot block the
            // chunks behind them.
            if (sm.connection == null || !sm.connection.isConnected)
            {
                messageQeueue.Dequeue();
                continue;
            }

            int bufferSize;
            int numMsg;
            int numBufferedMsgPerSecond;
            int lastBufferedMsgSec;
            sm.connection.GetStatsOut(out numMsg, out bufferSize, out numBufferedMsgPerSecond, out lastBufferedMsgSec);

            // Sends only while fewer than 16 bytes wait in the connection's outgoing buffer, as
            // reported by GetStatsOut; otherwise the loop stops until the next call.
            if(bufferSize < 16)
            {

                // The extra 100 bytes leave room beyond the payload for the message header,
                // sendId, end flag and count.
                NetworkWriter writer = new NetworkWriter(new byte[PartialMessage.maxBufferSize + 100]);

                writer.SeekZero();

                writer.StartMessage(sm.messageType);
                sm.msg.Serialize(writer);
                writer.FinishMessage();

                byte[] bytes = writer.ToArray();


                // Sent on channel 0; a failed send leaves the chunk queued and ends this pass.
                if (!sm.connection.SendBytes(bytes, (int)(writer.Position), 0))
                {
                    break;
                }
                else
                {
                    messageQeueue.Dequeue();
                }
            }
            else
            {
                break;
            }
        }
    }

    public static NetworkGame Self { get { return _self; } }
    public static Mode mode { get { return _mode; } }

    public NetworkGame()
    {
    }

    /// <summary>
    /// Clears both tables first, so calling it again does not throw on duplicate keys. Every id in
    /// messageTypes gets the same onMessage handler. It is registered on the client when mode is
    /// client and on NetworkServer otherwise, so mode must be set before this runs.
    /// </summary>
    private void initMessageHandlers()
    {
        messageIds.Clear();
        messageMethodInfos.Clear();

        foreach (short id in messageTypes.Keys)
        {
            MethodInfo m = typeof(NetworkReader).GetMethod("ReadMessage");
            MethodInfo t = m.MakeGenericMethod(new Type[] { typeof(PartialMessage) });

            messageMethodInfos.Add(messageTypes[id], t);
            if (mode == NetworkGame.Mode.client)
            {
                client.RegisterHandler(id, onMessage);
            }
            else
            {
                NetworkServer.RegisterHandler(id, onMessage);
            }
            messageIds.Add(messageTypes[id], id);
        }
    }

    /// <summary>
    /// Must be called before Self is used: instantiates the NETWORK_GAME prefab from Resources,
    /// keeps its NetworkGame component as the singleton and adds a NetworkGameUpdater to the same
    /// object.
    /// </summary>
    public static void create()
    {
        GameObject networkGameObj = (GameObject)Instantiate(Resources.Load(@"NETWORK_GAME"));
        _self = networkGameObj.GetComponent<NetworkGame>();

        _self.gameObject.AddComponent<NetworkGameUpdater>();
    }

    /// <summary>
    /// Handlers are registered before StartServer while mode still holds its previous value, and
    /// any value other than client takes the server branch. mode becomes server only if StartServer
    /// succeeds.
    /// </summary>
    public bool startServer()
    {
        initMessageHandlers();
        bool success = StartServer();
        if (!success)
        {
            return false;
        }
        _mode = Mode.server;
        return true;
    }

    /// <summary>
    /// mode is set and StartClient called before initMessageHandlers, because that method reads
    /// mode and registers on the client field that StartClient fills.
    /// </summary>
    public bool connectToServer()
    {
        _mode = Mode.client;
        NetworkClient s = StartClient();
        initMessageHandlers();

        if(s == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each new connection gets a NetworkGameClient keyed by its connection id, which is added as a
    /// scene listener so later scene changes are forwarded to it.
    /// </summary>
    public override void OnServerConnect(NetworkConnection conn)
    {
        NetworkGameClient client = new NetworkGameClient(conn);

        clients.Add(client.id, client);

        SceneManager.Self.addSceneListener(client);
    }

    public override void OnServerDisconnect(NetworkConnection conn)
    {
        base.OnClientDisconnect(conn);

        // Indexing throws if this connection id was never added; the listener is removed before
        // the entry it was looked up from.
        SceneManager.Self.removeSceneListener(clients[conn.connectionId]);
        clients.Remove(conn.connectionId);
    }

    /// <summary>
    /// Keyed by connectionId, the same value NetworkGameClient.id returns.
    /// </summary>
    private Dictionary<int, NetworkGameClient> clients = new Dictionary<int, NetworkGameClient>();

    /// <summary>
    /// Received chunks of the message being rebuilt; one buffer serves all connections.
    /// </summary>
    private Queue<byte[]> partialMessageBuffer = new Queue<byte[]>();
    private uint partialMessageBufferSize = 0;
    private ushort lastMessageId = 0;

    private void onMessage(NetworkMessage netMsg)
    {
        PartialMessage msg = netMsg.ReadMessage<PartialMessage>();

        // A chunk with a new send id while chunks are still buffered means the earlier message
        // never got its end chunk, so its bytes are discarded.
        if(lastMessageId != msg.sendId && partialMessageBuffer.Count > 0)
        {
            partialMessageBuffer.Clear();
            partialMessageBufferSize = 0;
        }
        lastMessageId = msg.sendId;

        partialMessageBuffer.Enqueue(msg.data);
        partialMessageBufferSize += (uint)msg.data.Length;

        if (msg.endOfMessage)
        {
            byte[] msgData = new byte[partialMessageBufferSize];
            int index = 0;

            while (partialMessageBuffer.Count > 0)
            {
                byte[] data = partialMessageBuffer.Dequeue();
                data.CopyTo(msgData, index);

                // Advances a full maxBufferSize per chunk, which matches sendMessage, where every
                // chunk but the last is exactly that long. For 2500 bytes the chunks are copied at
                // 0, 1024 and 2048.
                index += PartialMessage.maxBufferSize;
            }

            Message m = Message.ReadFrom(msgData);

            m.parseMessage();


            // The queue is already empty after the loop; resetting the size readies the buffer for
            // the next message.
            partialMessageBufferSize = 0;
        }

    }

    [Serializable]
    public abstract class Message
    {
        public abstract void parseMessage();

        protected Message() {}

        /// <summary>
        /// Deserializes through MessageBinder so only allowed types can be created from received
        /// bytes; the cast throws if the root object is not a Message.
        /// </summary>
        public static Message ReadFrom(byte[] data)
        {
            if (GameOptions.Self.debugFileSystem)
            {
                Debug.Log("NETWORKGAME (MESSAGE) -> ReadFrom (start)");
            }

            MemoryStream ms = new MemoryStream(data);
            var formatter = new BinaryFormatter();

            formatter.Binder = new MessageBinder();

            if (GameOptions.Self.debugFileSystem)
            {
                Debug.Log("NETWORKGAME (MESSAGE) -> ReadFrom (end)");
            }
            return (Message)formatter.Deserialize(ms);
        }

        public byte[] toBytesArray()
        {
            if (GameOptions.Self.debugFileSystem)
            {
                Debug.Log("NETWORKGAME (MESSAGE) -> toBytesArray (start)");
            }

            MemoryStream ms = new System.IO.MemoryStream();
            var formatter = new BinaryFormatter();

            formatter.Binder = new VersionDeserializationBinder();

            formatter.Serialize(ms, this);

            if (GameOptions.Self.debugFileSystem)
            {
                Debug.Log("NETWORKGAME (MESSAGE) -> toBytesArray (end)");
            }
            return ms.ToArray();
        }

        /// <summary>
        /// The bytes come from another machine, so only the types a message is made of are bound: the
        /// game's and the engine's, the primitive ones, and arrays and generic collections of those.
        /// A stream that names any other type is refused.
        /// </summary>
        sealed class MessageBinder : SerializationBinder
        {
            readonly VersionDeserializationBinder binder = new VersionDeserializationBinder();

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Name resolution is delegated to VersionDeserializationBinder; a null result is
                // refused just like a disallowed type.
                Type type = binder.BindToType(assemblyName, typeName);
                if (type == null || !allowed(type))
                    throw new SerializationException("NETWORKGAME: refused type " + typeName);
                return type;
            }

            static bool allowed(Type type)
            {
                if (type.IsArray)
                    return allowed(type.GetElementType());
                if (type.IsGenericType && !Array.TrueForAll(type.GetGenericArguments(), allowed))
                    return false;
                // && binds tighter than ||, so the namespace test applies only to generic types.
                // Example: List<Vector3> passes because Vector3 is in the engine's assembly and
                // List is in System.Collections.Generic; an array of Type is refused because Type
                // matches none of these.
                return type.Assembly == typeof(Message).Assembly || type.Assembly == typeof(Vector3).Assembly
                    || type.IsGenericType && type.Namespace == "System.Collections.Generic"
                    || type.IsPrimitive || type == typeof(string) || type == typeof(decimal);
            }
        }
    }
}

public class NetworkGameClient : ISceneManagerListener
{
    public NetworkConnection connection;

    public NetworkGameClient(NetworkConnection conn)
    {
        connection = conn;
    }

    public int id { get { return connection.connectionId; } }

    public void addGamePrefab(GamePrefab gamePrefab)
    {
        // An id is assigned first because the message constructor reads sceneId.Value, and the
        // receiver later uses that id to find the object.
        if(gamePrefab.sceneId == null)
        {
            SceneManager.Self.assignSceneId(gamePrefab, null);
        }
        AddGamePrefabMessage msg = new AddGamePrefabMessage(gamePrefab);
        NetworkGame.Self.sendMessage(connection, msg);
    }

    public void removeGamePrefab(GamePrefab gamePrefab)
    {
        // No id is assigned here, so the prefab must already have one or the constructor's
        // sceneId.Value read throws.
        RemoveGamePrefabMessage msg = new RemoveGamePrefabMessage(gamePrefab);
        NetworkGame.Self.sendMessage(connection, msg);
    }

    
    

    public void addGameUnit(GameUnit gameUnit)
    {
        // Units are identified by their connector's scene id, not by the unit itself.
        if(gameUnit.connector.sceneId == null)
        {
            SceneManager.Self.assignSceneId(gameUnit.connector, null);
        }
        AddGameUnitMessage msg = new AddGameUnitMessage(gameUnit);
        NetworkGame.Self.sendMessage(connection, msg);
    }

    public void removeGameUnit(GameUnit gameUnit)
    {
        RemoveGameUnitMessage msg = new RemoveGameUnitMessage(gameUnit);
        NetworkGame.Self.sendMessage(connection, msg);
    }

    /// <summary>
    /// Both ids are ensured so the receiver can look up the child and its parent.
    /// </summary>
    public void parentTo(SceneObject obj, GamePrefab parent)
    {
        if (obj.sceneId == null)
        {
            SceneManager.Self.assignSceneId(obj, null);
        }
        if (parent.sceneId == null)
        {
            SceneManager.Self.assignSceneId(parent, null);
        }

        ParentToMessage msg = new ParentToMessage(obj, parent);
        NetworkGame.Self.sendMessage(connection, msg);
    }
    /// <summary>
    /// A GameUnit parent is sent as its connector's id, matching how units are identified
    /// elsewhere.
    /// </summary>
    public void parentTo(SceneObject obj, GameUnit parent)
    {
        if (obj.sceneId == null)
        {
            SceneManager.Self.assignSceneId(obj, null);
        }
        if (parent.connector.sceneId == null)
        {
            SceneManager.Self.assignSceneId(parent.connector, null);
        }

        ParentToMessage msg = new ParentToMessage(obj, parent.connector);
        NetworkGame.Self.sendMessage(connection, msg);
    }

    public void unparent(SceneObject obj)
    {
        if (obj.sceneId == null)
        {
            SceneManager.Self.assignSceneId(obj, null);
        }
        UnparentMessage msg = new UnparentMessage(obj, null);
        NetworkGame.Self.sendMessage(connection, msg);
    }

    public void sceneComplete()
    {
        SceneCompleteMessage msg = new SceneCompleteMessage();
        NetworkGame.Self.sendMessage(connection, msg);
    }


    /// <summary>
    /// Carries the sender's scene id and a savedata snapshot; BinaryFormatter serializes these
    /// private fields.
    /// </summary>
    [Serializable]
    public class AddGamePrefabMessage : NetworkGame.Message
    {
        uint sceneId;
        GamePrefabEditorSavedata savedata;

        public AddGamePrefabMessage()
        {

        }

        public AddGamePrefabMessage(GamePrefab gp)
        {
            sceneId = gp.sceneId.Value;
            savedata = new GamePrefabEditorSavedata(gp);
        }
        public override void parseMessage()
        {
            // Rebuilds the prefab from savedata, then gives it the sender's scene id, so later
            // remove and parent messages find it by the same number.
            GamePrefab gp = savedata.instantiate(true);
            if(gp == null)
            {
                Debug.LogError(" AddGamePrefabMessage: ERROR");
                return;
            }

            // A prefab carrying a TileMap3dManager gets its scene-loaded step run, and the shared
            // manager's tree is regenerated.
            TileMap3dManager tm3dm = gp.GetComponent<TileMap3dManager>();
            if(tm3dm != null)
            {
                tm3dm.OnSceneLoaded();
                TileMap3dManager.Self.GenerateTree();
            }


            SceneManager.Self.assignSceneId(gp, sceneId);
            
        }
    }

    [Serializable]
    public class AddGameUnitMessage : NetworkGame.Message
    {
        uint sceneId;
        GameUnitEditorSavedata savedata;

        public AddGameUnitMessage () {}

        public AddGameUnitMessage(GameUnit gu)
        {
            sceneId = gu.connector.sceneId.Value;
            savedata = new GameUnitEditorSavedata(gu, false);
        }
        public override void parseMessage()
        {
            GameUnit gu = savedata.instantiate(true);
            if (gu == null)
            {
                Debug.LogError("AddGameUnitMessage: ERROR");
                return;
            }

            // Registers the connector, not the unit, under the sender's id, matching what
            // RemoveGameUnitMessage looks up.
            SceneManager.Self.assignSceneId(gu.connector, sceneId);
        }
    }

    /// <summary>
    /// Actual Remove GamePrefab Message
    /// </summary>
    [Serializable]
    public class RemoveGamePrefabMessage : NetworkGame.Message
    {
        uint sceneId;

        public RemoveGamePrefabMessage() { }

        public RemoveGamePrefabMessage(GamePrefab gp)
        {
            sceneId = gp.sceneId.Value;
        }

        public override void parseMessage()
        {
            SceneObject so = SceneManager.Self.getObjectFromSceneId(sceneId);
            // Logs and does nothing if the id is unknown or belongs to an object that is not a
            // GamePrefab.
            if (so == null || !(so is GamePrefab))
            {
                Debug.LogError("RemoveGamePrefabMessage: ERROR");
                return;
            }

            SceneManager.Self.removeGamePrefab((GamePrefab)so, true);
        }
    }

    /// <summary>
    /// Remove => GameUnitConnector => GameUnit
    /// </summary>
    [Serializable]
    public class RemoveGameUnitMessage : NetworkGame.Message
    {
        uint sceneId;

        public RemoveGameUnitMessage () {}

        public RemoveGameUnitMessage(GameUnit gu)
        {
            sceneId = gu.connector.sceneId.Value;
        }
        public override void parseMessage()
        {
            // The id resolves to the connector; its gameUnit is what gets removed.
            SceneObject so = SceneManager.Self.getObjectFromSceneId(sceneId);
            if(so == null || !(so is GameUnitConnector))
            {
                Debug.LogError("RemoveGameUnitMessage: ERROR");
                return;
            }

            SceneManager.Self.removeGameUnit(((GameUnitConnector)so).gameUnit, false);
        }
    }

    [Serializable]
    public class ParentToMessage : NetworkGame.Message
    {
        uint sceneId, parentSceneId;

        public ParentToMessage() { }

        public ParentToMessage(SceneObject obj, SceneObject parent)
        {
            sceneId = obj.sceneId.Value;
            parentSceneId = parent.sceneId.Value;
        }
        public override void parseMessage()
        {
            SceneObject so = SceneManager.Self.getObjectFromSceneId(sceneId);
            SceneObject pso = SceneManager.Self.getObjectFromSceneId(parentSceneId);
            if (so == null || pso == null)
            {
                Debug.LogError("RemoveGameUnitMessage: ERROR");
                return;
            }

            // Reparents the child under the parent's GameObject.
            SceneManager.Self.ParentTo(so, pso.gameObject);
        }
    }

    [Serializable]
    public class UnparentMessage : NetworkGame.Message
    {
        uint sceneId;

        public UnparentMessage() { }

        /// <summary>
        /// Only the child's id is carried; the parent argument is not stored.
        /// </summary>
        public UnparentMessage(SceneObject obj, SceneObject parent)
        {
            sceneId = obj.sceneId.Value;
        }
        public override void parseMessage()
        {
            SceneObject so = SceneManager.Self.getObjectFromSceneId(sceneId);
            if (so == null)
            {
                Debug.LogError("UnparentMessage: ERROR");
                return;
            }

            SceneManager.Self.unparentObject(so);
        }
    }

    [Serializable]
    public class SceneCompleteMessage : NetworkGame.Message
    {
        public SceneCompleteMessage() { }

        

        public override void parseMessage()
        {
            
            // Carries no data; receiving it resumes scene logic on this side.
            SceneManager.Self.resumeLogic();
        }
    }
}
