/*
 * Wire code shared by the stand-in Photon client (Photon.cs) and the stand-in servers'
 * transport (stubs/Servers/Transport, which references Plugins.dll for it). The format is
 * this project's own; it is described here and in the header of Photon.cs.
 *
 * Message (the unit both transports carry), all integers little-endian:
 *   byte type, then by type:
 *     1 Connect            value appName, value customData
 *     2 ConnectAck         -
 *     3 Disconnect         byte DisconnectCode
 *     4 OperationRequest   byte opCode, value parameters
 *     5 OperationResponse  byte opCode, int16 returnCode, value debugMessage, value parameters
 *     6 Event              byte code, value parameters
 *     7 Ping               int32 sender tick
 *     8 Pong               int32 the tick of the ping it answers
 *   A value is a type tag and its body:
 *     0 null | 1 byte | 2 bool (1 byte) | 3 int16 | 4 int32 | 5 int64 | 6 float | 7 double
 *     8 string (int32 UTF-8 byte count, bytes) | 9 byte[] (int32 count, bytes)
 *     10 int[] | 11 long[] | 12 string[] (int32 count, bodies) | 13 object[] (int32 count, values)
 *     14 Dictionary<byte,object> (int32 count, then count times: byte key, value)
 *   Parameters that arrive as null are handed on as an empty dictionary.
 *
 * TCP: a stream of frames, each an int32 payload length (at most MaxFrameSize) and one message.
 *
 * UDP: one datagram = a 9-byte header and a body:
 *     byte kind, uint32 session (chosen at random by the client per connection), uint32 sequence
 *     kind 1 Unreliable       body = one message; sequence 0
 *     kind 2 Reliable         body = one message, or the last piece of one
 *     kind 3 ReliablePiece    body = a piece of a message, more pieces follow
 *     kind 4 Ack              sequence = the reliable sequence acknowledged; body = uint32 the
 *                             receiver's next expected sequence (all below it arrived)
 *   Reliable datagrams are numbered 1, 2, 3... per direction; each is acknowledged on arrival,
 *   resent until acknowledged (timeout from the measured round trip, growing by half per resend
 *   up to the larger of 500 ms and twice that timeout), and delivered to the receiver in
 *   sequence order exactly once. A message longer than MaxDatagramBody is cut into pieces sent
 *   reliably (also when it was sent unreliably). At most SendWindow reliable datagrams are
 *   unacknowledged at once; the rest wait their turn. The client's Connect is always reliable
 *   datagram 1 of its session: a server creates a peer only for such a datagram, and drops
 *   datagrams of sessions it does not know.
 *
 * Lifecycle: the client sends Connect (appName, custom data); the server answers ConnectAck,
 * or ConnectAck then Disconnect to refuse. While connected the client sends Ping every second
 * and the server answers Pong. The client's Disconnect goes unreliably (twice over UDP) just
 * before it closes; the server's Disconnect goes reliably after what it sent before, and the
 * server then waits briefly for the client to close (TCP) or acknowledge (UDP).
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Plugins.Wire
{
    public enum MessageType : byte
    {
        Connect = 1,
        ConnectAck = 2,
        Disconnect = 3,
        OperationRequest = 4,
        OperationResponse = 5,
        Event = 6,
        Ping = 7,
        Pong = 8,
    }

    /// <summary>Why a side ends the connection; the client maps the server codes onto its statuses.</summary>
    public enum DisconnectCode : byte
    {
        /// <summary>The client disconnects.</summary>
        ClientDisconnect = 0,
        /// <summary>The server disconnects the client (client status DisconnectByServer).</summary>
        ServerDisconnect = 1,
        /// <summary>The server is full (client status DisconnectByServerUserLimit).</summary>
        ServerUserLimit = 2,
        /// <summary>The server's logic rejects the client (client status DisconnectByServerLogic).</summary>
        ServerLogic = 3,
    }

    /// <summary>One message of the wire; which fields count depends on Type.</summary>
    public sealed class WireMessage
    {
        public MessageType Type;
        /// <summary>Operation code or event code.</summary>
        public byte Code;
        public short ReturnCode;
        /// <summary>Connect: the application name. OperationResponse: the debug message.</summary>
        public string Text;
        /// <summary>Connect: the custom data.</summary>
        public object CustomData;
        public Dictionary<byte, object> Parameters;
        /// <summary>Ping and Pong: the pinging side's tick.</summary>
        public int Timestamp;
        public DisconnectCode DisconnectCode;

        public static WireMessage Connect(string appName, object customData)
        {
            return new WireMessage { Type = MessageType.Connect, Text = appName, CustomData = customData };
        }

        public static WireMessage ConnectAck()
        {
            return new WireMessage { Type = MessageType.ConnectAck };
        }

        public static WireMessage Disconnect(DisconnectCode code)
        {
            return new WireMessage { Type = MessageType.Disconnect, DisconnectCode = code };
        }

        public static WireMessage OperationRequest(byte opCode, Dictionary<byte, object> parameters)
        {
            return new WireMessage { Type = MessageType.OperationRequest, Code = opCode, Parameters = parameters };
        }

        public static WireMessage OperationResponse(byte opCode, short returnCode, string debugMessage, Dictionary<byte, object> parameters)
        {
            return new WireMessage { Type = MessageType.OperationResponse, Code = opCode, ReturnCode = returnCode, Text = debugMessage, Parameters = parameters };
        }

        public static WireMessage Event(byte code, Dictionary<byte, object> parameters)
        {
            return new WireMessage { Type = MessageType.Event, Code = code, Parameters = parameters };
        }

        public static WireMessage Ping(int timestamp)
        {
            return new WireMessage { Type = MessageType.Ping, Timestamp = timestamp };
        }

        public static WireMessage Pong(int timestamp)
        {
            return new WireMessage { Type = MessageType.Pong, Timestamp = timestamp };
        }
    }

    /// <summary>Encodes and decodes messages (see the file header). Stateless and thread-safe.</summary>
    public static class WireCodec
    {
        private const byte TagNull = 0, TagByte = 1, TagBool = 2, TagShort = 3, TagInt = 4, TagLong = 5,
            TagFloat = 6, TagDouble = 7, TagString = 8, TagBytes = 9, TagIntArray = 10, TagLongArray = 11,
            TagStringArray = 12, TagObjectArray = 13, TagDictionary = 14;

        private const int MaxDepth = 32;

        private static readonly UTF8Encoding Utf8 = new UTF8Encoding(false, true);

        /// <summary>Encodes a message. Throws NotSupportedException for a value of a type the wire does not carry.</summary>
        public static byte[] Encode(WireMessage message)
        {
            var w = new Writer();
            w.Byte((byte)message.Type);
            switch (message.Type)
            {
                case MessageType.Connect:
                    WriteValue(w, message.Text, 0);
                    WriteValue(w, message.CustomData, 0);
                    break;
                case MessageType.ConnectAck:
                    break;
                case MessageType.Disconnect:
                    w.Byte((byte)message.DisconnectCode);
                    break;
                case MessageType.OperationRequest:
                case MessageType.Event:
                    w.Byte(message.Code);
                    WriteValue(w, message.Parameters, 0);
                    break;
                case MessageType.OperationResponse:
                    w.Byte(message.Code);
                    w.Short(message.ReturnCode);
                    WriteValue(w, message.Text, 0);
                    WriteValue(w, message.Parameters, 0);
                    break;
                case MessageType.Ping:
                case MessageType.Pong:
                    w.Int(message.Timestamp);
                    break;
                default:
                    throw new NotSupportedException("Unknown message type " + message.Type);
            }

            return w.ToArray();
        }

        /// <summary>Decodes one message. Throws InvalidDataException for malformed input.</summary>
        public static WireMessage Decode(byte[] buffer, int offset, int count)
        {
            var r = new Reader(buffer, offset, count);
            var m = new WireMessage { Type = (MessageType)r.Byte() };
            switch (m.Type)
            {
                case MessageType.Connect:
                    m.Text = ReadValue(r, 0) as string;
                    m.CustomData = ReadValue(r, 0);
                    break;
                case MessageType.ConnectAck:
                    break;
                case MessageType.Disconnect:
                    m.DisconnectCode = (DisconnectCode)r.Byte();
                    break;
                case MessageType.OperationRequest:
                case MessageType.Event:
                    m.Code = r.Byte();
                    m.Parameters = ReadParameters(r);
                    break;
                case MessageType.OperationResponse:
                    m.Code = r.Byte();
                    m.ReturnCode = r.Short();
                    m.Text = ReadValue(r, 0) as string;
                    m.Parameters = ReadParameters(r);
                    break;
                case MessageType.Ping:
                case MessageType.Pong:
                    m.Timestamp = r.Int();
                    break;
                default:
                    throw new InvalidDataException("Unknown message type " + (byte)m.Type);
            }

            if (r.Remaining != 0)
            {
                throw new InvalidDataException("Trailing bytes after message");
            }

            return m;
        }

        private static Dictionary<byte, object> ReadParameters(Reader r)
        {
            var value = ReadValue(r, 0);
            if (value == null)
            {
                return new Dictionary<byte, object>();
            }

            var dict = value as Dictionary<byte, object>;
            if (dict == null)
            {
                throw new InvalidDataException("Parameters are not a dictionary");
            }

            return dict;
        }

        private static void WriteValue(Writer w, object value, int depth)
        {
            if (depth > MaxDepth)
            {
                throw new NotSupportedException("Values nested too deep");
            }

            switch (value)
            {
                case null:
                    w.Byte(TagNull);
                    break;
                case byte b:
                    w.Byte(TagByte);
                    w.Byte(b);
                    break;
                case bool bo:
                    w.Byte(TagBool);
                    w.Byte(bo ? (byte)1 : (byte)0);
                    break;
                case short s:
                    w.Byte(TagShort);
                    w.Short(s);
                    break;
                case int i:
                    w.Byte(TagInt);
                    w.Int(i);
                    break;
                case long l:
                    w.Byte(TagLong);
                    w.Long(l);
                    break;
                case float f:
                    w.Byte(TagFloat);
                    w.Int(BitConverter.SingleToInt32Bits(f));
                    break;
                case double d:
                    w.Byte(TagDouble);
                    w.Long(BitConverter.DoubleToInt64Bits(d));
                    break;
                case string str:
                    w.Byte(TagString);
                    w.String(str);
                    break;
                case byte[] bytes:
                    w.Byte(TagBytes);
                    w.Int(bytes.Length);
                    w.Bytes(bytes);
                    break;
                case int[] ints:
                    w.Byte(TagIntArray);
                    w.Int(ints.Length);
                    foreach (var x in ints)
                    {
                        w.Int(x);
                    }

                    break;
                case long[] longs:
                    w.Byte(TagLongArray);
                    w.Int(longs.Length);
                    foreach (var x in longs)
                    {
                        w.Long(x);
                    }

                    break;
                case string[] strings:
                    w.Byte(TagStringArray);
                    w.Int(strings.Length);
                    foreach (var x in strings)
                    {
                        WriteValue(w, x, depth + 1);
                    }

                    break;
                case object[] objects:
                    w.Byte(TagObjectArray);
                    w.Int(objects.Length);
                    foreach (var x in objects)
                    {
                        WriteValue(w, x, depth + 1);
                    }

                    break;
                case Dictionary<byte, object> dict:
                    w.Byte(TagDictionary);
                    w.Int(dict.Count);
                    foreach (var pair in dict)
                    {
                        w.Byte(pair.Key);
                        WriteValue(w, pair.Value, depth + 1);
                    }

                    break;
                default:
                    throw new NotSupportedException("The wire does not carry values of type " + value.GetType().FullName);
            }
        }

        private static object ReadValue(Reader r, int depth)
        {
            if (depth > MaxDepth)
            {
                throw new InvalidDataException("Values nested too deep");
            }

            byte tag = r.Byte();
            switch (tag)
            {
                case TagNull:
                    return null;
                case TagByte:
                    return r.Byte();
                case TagBool:
                    return r.Byte() != 0;
                case TagShort:
                    return r.Short();
                case TagInt:
                    return r.Int();
                case TagLong:
                    return r.Long();
                case TagFloat:
                    return BitConverter.Int32BitsToSingle(r.Int());
                case TagDouble:
                    return BitConverter.Int64BitsToDouble(r.Long());
                case TagString:
                    return r.String();
                case TagBytes:
                    return r.Bytes(r.Count(1));
                case TagIntArray:
                {
                    var a = new int[r.Count(4)];
                    for (int i = 0; i < a.Length; i++)
                    {
                        a[i] = r.Int();
                    }

                    return a;
                }
                case TagLongArray:
                {
                    var a = new long[r.Count(8)];
                    for (int i = 0; i < a.Length; i++)
                    {
                        a[i] = r.Long();
                    }

                    return a;
                }
                case TagStringArray:
                {
                    var a = new string[r.Count(1)];
                    for (int i = 0; i < a.Length; i++)
                    {
                        object v = ReadValue(r, depth + 1);
                        if (v != null && !(v is string))
                        {
                            throw new InvalidDataException("string[] holds a non-string");
                        }

                        a[i] = (string)v;
                    }

                    return a;
                }
                case TagObjectArray:
                {
                    var a = new object[r.Count(1)];
                    for (int i = 0; i < a.Length; i++)
                    {
                        a[i] = ReadValue(r, depth + 1);
                    }

                    return a;
                }
                case TagDictionary:
                {
                    int n = r.Count(2);
                    var d = new Dictionary<byte, object>(n);
                    for (int i = 0; i < n; i++)
                    {
                        byte key = r.Byte();
                        d[key] = ReadValue(r, depth + 1);
                    }

                    return d;
                }
                default:
                    throw new InvalidDataException("Unknown value tag " + tag);
            }
        }

        private sealed class Writer
        {
            private byte[] mBuffer = new byte[64];
            private int mLength;

            private Span<byte> Grow(int n)
            {
                if (mLength + n > mBuffer.Length)
                {
                    Array.Resize(ref mBuffer, Math.Max(mBuffer.Length * 2, mLength + n));
                }

                var span = new Span<byte>(mBuffer, mLength, n);
                mLength += n;
                return span;
            }

            public void Byte(byte v) { Grow(1)[0] = v; }
            public void Short(short v) { BinaryPrimitives.WriteInt16LittleEndian(Grow(2), v); }
            public void Int(int v) { BinaryPrimitives.WriteInt32LittleEndian(Grow(4), v); }
            public void Long(long v) { BinaryPrimitives.WriteInt64LittleEndian(Grow(8), v); }
            public void Bytes(byte[] v) { v.AsSpan().CopyTo(Grow(v.Length)); }

            public void String(string v)
            {
                int n = Utf8.GetByteCount(v);
                Int(n);
                Utf8.GetBytes(v, Grow(n));
            }

            public byte[] ToArray()
            {
                var result = new byte[mLength];
                Array.Copy(mBuffer, result, mLength);
                return result;
            }
        }

        private sealed class Reader
        {
            private readonly byte[] mBuffer;
            private int mPos;
            private readonly int mEnd;

            public Reader(byte[] buffer, int offset, int count)
            {
                if (buffer == null || offset < 0 || count < 0 || offset + count > buffer.Length)
                {
                    throw new ArgumentException("Bad buffer range");
                }

                mBuffer = buffer;
                mPos = offset;
                mEnd = offset + count;
            }

            public int Remaining { get { return mEnd - mPos; } }

            private ReadOnlySpan<byte> Take(int n)
            {
                if (n < 0 || n > mEnd - mPos)
                {
                    throw new InvalidDataException("Message truncated");
                }

                var span = new ReadOnlySpan<byte>(mBuffer, mPos, n);
                mPos += n;
                return span;
            }

            public byte Byte() { return Take(1)[0]; }
            public short Short() { return BinaryPrimitives.ReadInt16LittleEndian(Take(2)); }
            public int Int() { return BinaryPrimitives.ReadInt32LittleEndian(Take(4)); }
            public long Long() { return BinaryPrimitives.ReadInt64LittleEndian(Take(8)); }
            public byte[] Bytes(int n) { return Take(n).ToArray(); }

            /// <summary>Reads an element count and checks it against what is left, given each element's least size.</summary>
            public int Count(int minElementSize)
            {
                int n = Int();
                if (n < 0 || (long)n * minElementSize > Remaining)
                {
                    throw new InvalidDataException("Bad element count " + n);
                }

                return n;
            }

            public string String()
            {
                int n = Count(1);
                try
                {
                    return Utf8.GetString(Take(n));
                }
                catch (DecoderFallbackException e)
                {
                    throw new InvalidDataException("Bad UTF-8 string", e);
                }
            }
        }
    }

    /// <summary>TCP framing: an int32 little-endian payload length, then the payload.</summary>
    public static class TcpFraming
    {
        public const int HeaderSize = 4;
        public const int MaxFrameSize = 16 * 1024 * 1024;

        public static byte[] BuildFrame(byte[] payload)
        {
            if (payload.Length > MaxFrameSize)
            {
                throw new NotSupportedException("Message of " + payload.Length + " bytes exceeds the frame limit");
            }

            var frame = new byte[HeaderSize + payload.Length];
            BinaryPrimitives.WriteInt32LittleEndian(frame, payload.Length);
            payload.CopyTo(frame, HeaderSize);
            return frame;
        }

        /// <summary>
        /// Reads one frame's payload; null at a clean end of stream between frames. Throws
        /// EndOfStreamException when the stream ends inside a frame, InvalidDataException for a bad length.
        /// </summary>
        public static async Task<byte[]> ReadFrameAsync(Stream stream, CancellationToken cancel)
        {
            var header = new byte[HeaderSize];
            int got = await stream.ReadAtLeastAsync(header, HeaderSize, false, cancel).ConfigureAwait(false);
            if (got == 0)
            {
                return null;
            }

            if (got < HeaderSize)
            {
                throw new EndOfStreamException("Stream ended inside a frame header");
            }

            int length = BinaryPrimitives.ReadInt32LittleEndian(header);
            if (length < 0 || length > MaxFrameSize)
            {
                throw new InvalidDataException("Bad frame length " + length);
            }

            var payload = new byte[length];
            await stream.ReadExactlyAsync(payload, cancel).ConfigureAwait(false);
            return payload;
        }
    }

    /// <summary>Smoothed round trip time and its variance, in milliseconds.</summary>
    public sealed class RttEstimator
    {
        private bool mHasSample;

        public int RoundTripTime { get; private set; }

        public int Variance { get; private set; }

        public void AddSample(int sampleMs)
        {
            if (sampleMs < 0)
            {
                return;
            }

            if (!mHasSample)
            {
                mHasSample = true;
                RoundTripTime = sampleMs;
                Variance = sampleMs / 2;
                return;
            }

            Variance = (3 * Variance + Math.Abs(RoundTripTime - sampleMs)) / 4;
            RoundTripTime = (7 * RoundTripTime + sampleMs) / 8;
        }

        /// <summary>Time to wait for an acknowledgement before the first resend.</summary>
        public int ResendTimeout
        {
            get { return mHasSample ? Math.Clamp(RoundTripTime + 4 * Variance + 10, 25, 1000) : 200; }
        }
    }

    public enum DatagramKind : byte
    {
        Unreliable = 1,
        Reliable = 2,
        ReliablePiece = 3,
        Ack = 4,
    }

    /// <summary>
    /// One direction pair of a UDP session: numbers, acknowledges, resends, orders and reassembles
    /// (see the file header). Not thread-safe: its owner serialises the calls. Times are
    /// Environment.TickCount values; outgoing datagrams go to the output delegate given to each call.
    /// </summary>
    public sealed class ReliableUdpChannel
    {
        public const int HeaderSize = 9;
        public const int MaxDatagramBody = 1200;
        public const int SendWindow = 128;
        /// <summary>How far past the next expected sequence an out-of-order datagram is still kept.</summary>
        public const int ReceiveWindow = 4096;

        private sealed class Pending
        {
            public byte[] Datagram;
            public int FirstSent;
            public int LastSent;
            public int Timeout;
            public int Sends;
        }

        private readonly uint mSession;
        private readonly RttEstimator mRtt;
        private uint mNextSendSeq = 1;
        private readonly SortedDictionary<uint, Pending> mInFlight = new SortedDictionary<uint, Pending>();
        private readonly Queue<byte[]> mWaiting = new Queue<byte[]>();
        private uint mNextExpected = 1;
        private readonly Dictionary<uint, byte[]> mOutOfOrder = new Dictionary<uint, byte[]>();
        private MemoryStream mPieces;
        private bool mDroppingPieces;

        public ReliableUdpChannel(uint session, RttEstimator rtt)
        {
            mSession = session;
            mRtt = rtt ?? new RttEstimator();
        }

        public uint Session { get { return mSession; } }

        public RttEstimator Rtt { get { return mRtt; } }

        /// <summary>Reliable datagrams sent but not acknowledged, plus those waiting for the window.</summary>
        public int PendingReliableCount { get { return mInFlight.Count + mWaiting.Count; } }

        private uint FirstKey()
        {
            foreach (var key in mInFlight.Keys)
            {
                return key;
            }

            return 0;
        }

        /// <summary>Age of the oldest unacknowledged reliable datagram (0 when none).</summary>
        public int OldestUnackedAge(int now)
        {
            foreach (var pair in mInFlight)
            {
                return now - pair.Value.FirstSent;
            }

            return 0;
        }

        public static bool TryReadHeader(byte[] datagram, int count, out DatagramKind kind, out uint session, out uint sequence)
        {
            kind = 0;
            session = 0;
            sequence = 0;
            if (count < HeaderSize)
            {
                return false;
            }

            kind = (DatagramKind)datagram[0];
            if (kind < DatagramKind.Unreliable || kind > DatagramKind.Ack)
            {
                return false;
            }

            session = BinaryPrimitives.ReadUInt32LittleEndian(new ReadOnlySpan<byte>(datagram, 1, 4));
            sequence = BinaryPrimitives.ReadUInt32LittleEndian(new ReadOnlySpan<byte>(datagram, 5, 4));
            return true;
        }

        private byte[] BuildDatagram(DatagramKind kind, uint sequence, byte[] body, int offset, int count)
        {
            var datagram = new byte[HeaderSize + count];
            datagram[0] = (byte)kind;
            BinaryPrimitives.WriteUInt32LittleEndian(new Span<byte>(datagram, 1, 4), mSession);
            BinaryPrimitives.WriteUInt32LittleEndian(new Span<byte>(datagram, 5, 4), sequence);
            if (count > 0)
            {
                Array.Copy(body, offset, datagram, HeaderSize, count);
            }

            return datagram;
        }

        /// <summary>Sends one encoded message. A message too long for one datagram goes reliably in pieces.</summary>
        public void Send(byte[] message, bool reliable, int now, Action<byte[]> output)
        {
            if (!reliable && message.Length <= MaxDatagramBody)
            {
                output(BuildDatagram(DatagramKind.Unreliable, 0, message, 0, message.Length));
                return;
            }

            int offset = 0;
            do
            {
                int n = Math.Min(MaxDatagramBody, message.Length - offset);
                bool last = offset + n >= message.Length;
                mWaiting.Enqueue(BuildDatagram(last ? DatagramKind.Reliable : DatagramKind.ReliablePiece, mNextSendSeq++, message, offset, n));
                offset += n;
            }
            while (offset < message.Length);

            FillWindow(now, output);
        }

        private void FillWindow(int now, Action<byte[]> output)
        {
            while (mWaiting.Count > 0 && mInFlight.Count < SendWindow)
            {
                var datagram = mWaiting.Dequeue();
                uint seq = BinaryPrimitives.ReadUInt32LittleEndian(new ReadOnlySpan<byte>(datagram, 5, 4));
                mInFlight[seq] = new Pending { Datagram = datagram, FirstSent = now, LastSent = now, Timeout = mRtt.ResendTimeout, Sends = 1 };
                output(datagram);
            }
        }

        /// <summary>Resends what has waited too long for its acknowledgement.</summary>
        public void Update(int now, Action<byte[]> output)
        {
            foreach (var pending in mInFlight.Values)
            {
                if (now - pending.LastSent >= pending.Timeout)
                {
                    pending.LastSent = now;
                    pending.Sends++;
                    // Gentle backoff with a low ceiling, so a lossy link recovers well within a disconnect timeout.
                    pending.Timeout = Math.Min(pending.Timeout * 3 / 2, Math.Max(500, 2 * mRtt.ResendTimeout));
                    output(pending.Datagram);
                }
            }

            FillWindow(now, output);
        }

        /// <summary>
        /// Handles one datagram of this session (the caller checked the session): acknowledges,
        /// and hands each message that is now complete and in order to deliver, with whether it
        /// came reliably. Returns false for a malformed datagram.
        /// </summary>
        public bool Receive(byte[] datagram, int count, int now, Action<byte[]> output, Action<byte[], bool> deliver)
        {
            DatagramKind kind;
            uint session, seq;
            if (!TryReadHeader(datagram, count, out kind, out session, out seq) || session != mSession)
            {
                return false;
            }

            switch (kind)
            {
                case DatagramKind.Ack:
                {
                    if (count < HeaderSize + 4)
                    {
                        return false;
                    }

                    Pending pending;
                    if (mInFlight.TryGetValue(seq, out pending))
                    {
                        if (pending.Sends == 1)
                        {
                            mRtt.AddSample(now - pending.FirstSent);
                        }

                        mInFlight.Remove(seq);
                    }

                    // Everything below the receiver's next expected sequence has arrived too,
                    // which makes up for acknowledgements that were lost.
                    uint received = BinaryPrimitives.ReadUInt32LittleEndian(new ReadOnlySpan<byte>(datagram, HeaderSize, 4));
                    while (mInFlight.Count > 0)
                    {
                        uint oldest = FirstKey();
                        if (oldest >= received)
                        {
                            break;
                        }

                        mInFlight.Remove(oldest);
                    }

                    FillWindow(now, output);
                    return true;
                }
                case DatagramKind.Unreliable:
                {
                    var body = new byte[count - HeaderSize];
                    Array.Copy(datagram, HeaderSize, body, 0, body.Length);
                    deliver(body, false);
                    return true;
                }
                default:
                {
                    if (seq == 0)
                    {
                        return false;
                    }

                    if (seq - mNextExpected >= ReceiveWindow && seq >= mNextExpected)
                    {
                        // Too far ahead to keep: no acknowledgement, so the sender repeats it later.
                        return true;
                    }

                    var ready = new List<byte[]>();
                    if (seq >= mNextExpected && !mOutOfOrder.ContainsKey(seq))
                    {
                        var stored = new byte[count];
                        Array.Copy(datagram, stored, count);
                        mOutOfOrder[seq] = stored;
                        byte[] next;
                        while (mOutOfOrder.TryGetValue(mNextExpected, out next))
                        {
                            mOutOfOrder.Remove(mNextExpected);
                            mNextExpected++;
                            ready.Add(next);
                        }
                    }

                    // Acknowledged (duplicates again) before delivery, so a delivery that ends
                    // the connection still lets the acknowledgement go out.
                    var ackBody = new byte[4];
                    BinaryPrimitives.WriteUInt32LittleEndian(ackBody, mNextExpected);
                    output(BuildDatagram(DatagramKind.Ack, seq, ackBody, 0, 4));
                    foreach (var datagramReady in ready)
                    {
                        DeliverReliable(datagramReady, deliver);
                    }

                    return true;
                }
            }
        }

        private void DeliverReliable(byte[] datagram, Action<byte[], bool> deliver)
        {
            int bodyLength = datagram.Length - HeaderSize;
            if ((DatagramKind)datagram[0] == DatagramKind.ReliablePiece)
            {
                if (mDroppingPieces)
                {
                    return;
                }

                if (mPieces == null)
                {
                    mPieces = new MemoryStream();
                }

                mPieces.Write(datagram, HeaderSize, bodyLength);
                if (mPieces.Length > TcpFraming.MaxFrameSize)
                {
                    // Same limit as a TCP frame: a longer message is dropped.
                    mPieces = null;
                    mDroppingPieces = true;
                }

                return;
            }

            if (mDroppingPieces)
            {
                mDroppingPieces = false;
                return;
            }

            byte[] message;
            if (mPieces != null)
            {
                mPieces.Write(datagram, HeaderSize, bodyLength);
                message = mPieces.ToArray();
                mPieces = null;
            }
            else
            {
                message = new byte[bodyLength];
                Array.Copy(datagram, HeaderSize, message, 0, bodyLength);
            }

            deliver(message, true);
        }
    }
}
