// Stand-in for the Unity engine: UNet's NetworkWriter/NetworkReader (little-endian binary), MessageBase and NetworkMessage.
using System;
using System.Buffers.Binary;
using System.Text;

namespace UnityEngine.Networking {

    public abstract class MessageBase {
        public virtual void Deserialize(NetworkReader reader) { }
        public virtual void Serialize(NetworkWriter writer) { }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class MsgType {
        public const short Connect = 32;
        public const short Disconnect = 33;
        public const short Error = 34;
        public const short Highest = 47;
    }

    public class NetworkMessage {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;
        public int channelId;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new() {
            var msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }

        public void ReadMessage<TMsg>(TMsg msg) where TMsg : MessageBase {
            msg.Deserialize(reader);
        }
    }

    // A message frame is [ushort payload size][short msgType][payload], written by StartMessage/FinishMessage.
    public class NetworkWriter {
        private byte[] m_Buffer;
        private int m_Pos;

        public NetworkWriter() { m_Buffer = new byte[64]; }

        public NetworkWriter(byte[] buffer) { m_Buffer = buffer; }

        public short Position { get { return (short)m_Pos; } }

        public void SeekZero() { m_Pos = 0; }

        public byte[] ToArray() {
            var bytes = new byte[m_Pos];
            Array.Copy(m_Buffer, bytes, m_Pos);
            return bytes;
        }

        public byte[] AsArray() { return m_Buffer; }

        public void StartMessage(short msgType) {
            SeekZero();
            Write((ushort)0);
            Write(msgType);
        }

        public void FinishMessage() {
            BinaryPrimitives.WriteUInt16LittleEndian(m_Buffer.AsSpan(0, 2), (ushort)(m_Pos - 4));
        }

        private Span<byte> Take(int count) {
            if (m_Pos + count > m_Buffer.Length) Array.Resize(ref m_Buffer, Math.Max(m_Buffer.Length * 2, m_Pos + count));
            var span = m_Buffer.AsSpan(m_Pos, count);
            m_Pos += count;
            return span;
        }

        public void Write(byte value) { Take(1)[0] = value; }
        public void Write(sbyte value) { Take(1)[0] = (byte)value; }
        public void Write(bool value) { Take(1)[0] = (byte)(value ? 1 : 0); }
        public void Write(short value) { BinaryPrimitives.WriteInt16LittleEndian(Take(2), value); }
        public void Write(ushort value) { BinaryPrimitives.WriteUInt16LittleEndian(Take(2), value); }
        public void Write(int value) { BinaryPrimitives.WriteInt32LittleEndian(Take(4), value); }
        public void Write(uint value) { BinaryPrimitives.WriteUInt32LittleEndian(Take(4), value); }
        public void Write(long value) { BinaryPrimitives.WriteInt64LittleEndian(Take(8), value); }
        public void Write(ulong value) { BinaryPrimitives.WriteUInt64LittleEndian(Take(8), value); }
        public void Write(float value) { BinaryPrimitives.WriteInt32LittleEndian(Take(4), BitConverter.SingleToInt32Bits(value)); }
        public void Write(double value) { BinaryPrimitives.WriteInt64LittleEndian(Take(8), BitConverter.DoubleToInt64Bits(value)); }

        // UTF-8 bytes after a ushort byte count; null is written as an empty string.
        public void Write(string value) {
            var bytes = Encoding.UTF8.GetBytes(value ?? "");
            if (bytes.Length > 32768) throw new IndexOutOfRangeException("Serialize(string) too long: " + bytes.Length);
            Write((ushort)bytes.Length);
            bytes.CopyTo(Take(bytes.Length));
        }

        public void Write(byte[] buffer, int count) { Write(buffer, 0, count); }

        public void Write(byte[] buffer, int offset, int count) { buffer.AsSpan(offset, count).CopyTo(Take(count)); }

        /// <summary>
        /// count is cast to ushort with no size check, so a count over 65535 writes a wrapped size
        /// (70000 gives 4464) followed by all 70000 bytes, while UNet logs an error and writes
        /// nothing for a buffer over 64K.
        /// </summary>
        public void WriteBytesAndSize(byte[] buffer, int count) {
            if (buffer == null || count == 0) {
                Write((ushort)0);
                return;
            }
            Write((ushort)count);
            Write(buffer, 0, count);
        }

        public void WriteBytesFull(byte[] buffer) {
            WriteBytesAndSize(buffer, buffer != null ? buffer.Length : 0);
        }

        public void Write(Vector2 value) { Write(value.x); Write(value.y); }
        public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
        public void Write(Vector4 value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }
        public void Write(Quaternion value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }
        public void Write(Color value) { Write(value.r); Write(value.g); Write(value.b); Write(value.a); }
        public void Write(Color32 value) { Write(value.r); Write(value.g); Write(value.b); Write(value.a); }

        public void Write(MessageBase msg) { msg.Serialize(this); }
    }

    public class NetworkReader {
        private readonly byte[] m_Buffer;
        private int m_Pos;

        public NetworkReader() : this(new byte[0]) { }

        public NetworkReader(byte[] buffer) { m_Buffer = buffer; }

        public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }

        public uint Position { get { return (uint)m_Pos; } }
        public int Length { get { return m_Buffer.Length; } }

        public void SeekZero() { m_Pos = 0; }

        private ReadOnlySpan<byte> Take(int count) {
            if (count < 0 || m_Pos + count > m_Buffer.Length) {
                throw new IndexOutOfRangeException("NetworkReader: reading " + count + " bytes at " + m_Pos + " of " + m_Buffer.Length);
            }
            var span = new ReadOnlySpan<byte>(m_Buffer, m_Pos, count);
            m_Pos += count;
            return span;
        }

        public byte ReadByte() { return Take(1)[0]; }
        public sbyte ReadSByte() { return (sbyte)Take(1)[0]; }
        public bool ReadBoolean() { return Take(1)[0] != 0; }
        public short ReadInt16() { return BinaryPrimitives.ReadInt16LittleEndian(Take(2)); }
        public ushort ReadUInt16() { return BinaryPrimitives.ReadUInt16LittleEndian(Take(2)); }
        public int ReadInt32() { return BinaryPrimitives.ReadInt32LittleEndian(Take(4)); }
        public uint ReadUInt32() { return BinaryPrimitives.ReadUInt32LittleEndian(Take(4)); }
        public long ReadInt64() { return BinaryPrimitives.ReadInt64LittleEndian(Take(8)); }
        public ulong ReadUInt64() { return BinaryPrimitives.ReadUInt64LittleEndian(Take(8)); }
        public float ReadSingle() { return BitConverter.Int32BitsToSingle(ReadInt32()); }
        public double ReadDouble() { return BitConverter.Int64BitsToDouble(ReadInt64()); }

        public string ReadString() {
            int count = ReadUInt16();
            return Encoding.UTF8.GetString(Take(count));
        }

        public byte[] ReadBytes(int count) { return Take(count).ToArray(); }

        public byte[] ReadBytesAndSize() {
            int count = ReadUInt16();
            return count == 0 ? new byte[0] : ReadBytes(count);
        }

        public Vector2 ReadVector2() { return new Vector2(ReadSingle(), ReadSingle()); }
        public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }
        public Vector4 ReadVector4() { return new Vector4(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }
        public Quaternion ReadQuaternion() { return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }
        public Color ReadColor() { return new Color(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }
        public Color32 ReadColor32() { return new Color32(ReadByte(), ReadByte(), ReadByte(), ReadByte()); }

        // The only method named ReadMessage: the game looks it up by name through reflection.
        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new() {
            var msg = new TMsg();
            msg.Deserialize(this);
            return msg;
        }
    }
}
