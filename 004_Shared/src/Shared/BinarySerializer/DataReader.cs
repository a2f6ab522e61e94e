/*
 * Reads values back from a byte buffer through a ManagedReader, in the order and layout DataWriter
 * writes them. Every Add overload takes its target by ref and overwrites it with the decoded
 * value, so an IDataStruct's Serialize method can run the same sequence of Add calls against a
 * reader or a writer. Add<T> for an IDataStruct creates the instance through the factory, then
 * hands this reader to its Serialize. Arrays and strings start with a length from
 * Helper.ReadArraySize, where a negative length means null. Reset must attach input data before
 * any Add call, and each call advances the shared read position.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Shared;

namespace Shared.BinarySerializer
{
    public class DataReader : IBinarySerializer, IBinaryReader
    {
        /// <summary>
        /// The field default; the ownsData constructor replaces it.
        /// </summary>
        protected ManagedReader _reader = new ManagedReader();
        /// <summary>
        /// Created on the first non-empty string and reused for every later one; it is cleared
        /// before each use.
        /// </summary>
        private StringBuilder _sb = null;
        private readonly IDataStructFactory _factory;
        /// <summary>
        /// Cached once from the factory. When true, each non-null IDataStruct is preceded by a
        /// 16-bit model index that picks the concrete type. It must match the writer's factory
        /// setting, or every struct after the presence byte is read two bytes off.
        /// </summary>
        private readonly bool _SerialiseModelIndex;

        /// <summary>
        /// Leaves the factory unset and model-index reading off; only the default ManagedReader is
        /// prepared.
        /// </summary>
        protected DataReader()
        {

        }

        public DataReader(IDataStructFactory factory)
        {
            _factory = factory;
            // The flag is read once here, so later answers from the factory do not affect this
            // reader.
            _SerialiseModelIndex = _factory.SerialiseModelIndex();
        }

        /// <summary>
        /// Without ownsData the reader takes no reference on the data it is reset to; the caller
        /// keeps it alive and releases it.
        /// </summary>
        public DataReader(IDataStructFactory factory, bool ownsData)
            : this(factory)
        {
            // Replaces the reader made by the field initializer so that the ownsData setting takes
            // effect.
            _reader = new ManagedReader(ownsData);
        }

        public bool isEndOfBuffer { get { return _reader.IsEndOfBuffer; } }

        public int bufferSize { get { return _reader.bufferSize; } }

        public int bufferPos { get { return _reader.bufferPos; } }


        /// <summary>
        /// Attaches the input and starts reading at startIndex; this must come before any Add call.
        /// </summary>
        public void Reset(ByteArray inputData, int startIndex)
        {
            _reader.Reset(inputData, startIndex);
        }

        /// <summary>
        /// Moves the read position within the current input without replacing it.
        /// </summary>
        public void Reset(int startIndex)
        {
            if (_reader == null)
                return;
            _reader.Reset(startIndex);
        }

        public void Reset()
        {
            // Resets to null data at position 0, detaching the last input; DataReaderSingleton
            // calls this on dispose.
            _reader.Reset(null, 0);
        }

        public void Add(ref char v)
        {
            v = _reader.ReadChar();
        }

        public void Add(ref bool v)
        {
            v = _reader.ReadBoolean();
        }

        public void Add(ref byte v)
        {
            v = _reader.ReadByte();
        }

        public void Add(ref sbyte v)
        {
            v = _reader.ReadSByte();
        }

        public void Add(ref short v)
        {
            v = _reader.ReadInt16();
        }

        public void Add(ref ushort v)
        {
            v = _reader.ReadUInt16();
        }

        public void Add(ref int v)
        {
            v = _reader.ReadInt32();
        }

        public void Add(ref uint v)
        {
            v = _reader.ReadUInt32();
        }

        public void Add(ref long v)
        {
            v = _reader.ReadInt64();
        }

        public void Add(ref ulong v)
        {
            v = _reader.ReadUInt64();
        }

        public void Add(ref float v)
        {
            v = _reader.ReadSingle();
        }

        public void Add(ref double v)
        {
            v = _reader.ReadDouble();
        }

        public void Add(ref string v)
        {
            v = ReadString();
        }

        public void Add(ref Time v)
        {
            v = ReadTime();
        }

        public void Add(ref TimeSpan v)
        {
            v = ReadTimeSpan();
        }

        public void Add(ref DeltaTime v)
        {
            v = ReadDeltaTime();
        }

        public void Add(ref Color32 c)
        {
            c = ReadColor32();
        }

        public void Add(ref Geom2d.Vector v)
        {
            // C# evaluates arguments left to right, so x is read before y, matching the writer's
            // order. The same holds for Rect, Vector3, Color32 and TimeSpan.
            v = new Geom2d.Vector(_reader.ReadSingle(), _reader.ReadSingle());
        }

        public void Add(ref Geom2d.Rect r)
        {
            r = new Geom2d.Rect(_reader.ReadSingle(), _reader.ReadSingle(), _reader.ReadSingle(), _reader.ReadSingle());
        }

        public void Add(ref Geom2d.Rotation v)
        {
            v = new Geom2d.Rotation(_reader.ReadSingle());
        }

        public void Add(ref Geom3d.Vector3 v)
        {
            v = new Geom3d.Vector3(_reader.ReadSingle(), _reader.ReadSingle(), _reader.ReadSingle());
        }

        public void Add<T>(ref ID<T> v)
        {
            v = ReadID<T>();
        }

        public void AddIDLong<T>(ref IDLong<T> v)
        {
            v = ReadIDLong<T>();
        }

        public void Add(ref Battle.Common.AlgorithmID v)
        {
            // Three bytes: a type byte, then a 16-bit data id.
            ReadAlgorithmID(ref v);
        }

        public void Add(ref Battle.Common.ResourceID v)
        {
            ReadResourceID(ref v);
        }

        public void Add(ref Battle.BattleTopology.PlayerRole v)
        {
            ReadPlayerRole(ref v);
        }


        public void Add(ref ByteArray v)
        {
            // Any ByteArray already held in v is released before v is overwritten, so callers must
            // not keep using it. The bytes come from the pooled byte[] read below and are wrapped
            // with AssumeControl; a null marker leaves v null.
            if (v != null)
                v.Release();
            byte[] value = null;
            Add(ref value);
            v = value == null ? null : ByteArray.AssumeControl(value, value.Length, true);
        }

        public void Add(ref byte[] v)
        {
            int length = Helper.ReadArraySize(_reader);
            // A negative length is the null marker the writer emits for a null array.
            if (length < 0)
            {
                v = null;
                return;
            }

            // The buffer comes from Pool.BytesPool rather than new, and ReadBytes fills it from
            // the stream.
            v = Pool.BytesPool.Allocate(length);
            _reader.ReadBytes(v);
        }

        public void Add(ref bool[] v)
        {
            // GetArray reads the length prefix and allocates the array. On a null marker it sets v
            // to null and the loop is skipped; a zero length gives an empty array.
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
                v[i] = _reader.ReadBoolean();
        }

        public void Add(ref int[] v)
        {
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
                v[i] = _reader.ReadInt32();
        }

        public void Add(ref uint[] v)
        {
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
                v[i] = _reader.ReadUInt32();
        }

        public void Add(ref long[] v)
        {
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
                v[i] = _reader.ReadInt64();
        }

        public void Add(ref ushort[] v)
        {
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
                v[i] = _reader.ReadUInt16();
        }

        public void Add(ref short[] v)
        {
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
                v[i] = _reader.ReadInt16();
        }

        public void Add(ref float[] v)
        {
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
                v[i] = _reader.ReadSingle();
        }

        public void Add<T>(ref ID<T>[] v)
        {
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
                v[i] = ReadID<T>();
        }

        public void Add<T>(ref IDLong<T>[] v)
        {
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
                v[i] = ReadIDLong<T>();
        }

        public void Add(ref Time[] v)
        {
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
                v[i] = ReadTime();
        }

        public void Add(ref DeltaTime[] v)
        {
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
                v[i] = ReadDeltaTime();
        }

        public void Add(ref Shared.Battle.Common.AlgorithmID[] v)
        {
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                // Starts from Invalid because ReadAlgorithmID fills an existing struct through
                // FromRawData rather than returning a new one.
                Battle.Common.AlgorithmID data = Shared.Battle.Common.AlgorithmID.Invalid;
                Add(ref data);
                v[i] = data;
            }
        }

        public void Add(ref Shared.Battle.Common.ResourceID[] v)
        {
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                Battle.Common.ResourceID data = Shared.Battle.Common.ResourceID.Invalid;
                Add(ref data);
                v[i] = data;
            }
        }

        public void Add(ref string[] v)
        {
            if (!GetArray(ref v))
                return;

            for (int i = 0; i < v.Length; ++i)
                v[i] = ReadString();
        }

        /// <summary>
        /// Returns true for a null array. Returns false as soon as one element fails to
        /// deserialize, leaving the remaining slots at their default.
        /// </summary>
        public bool Add<T>(ref T[] v)
            where T : IDataStruct
        {
            if (!GetArray(ref v))
                return true;

            for (int i = 0; i < v.Length; ++i)
            {
                T value = default(T);
                if (!Add(ref value))
                    return false;
                v[i] = value;
            }
            return true;
        }

        public bool Add<T>(ref List<T> v)
            where T : IDataStruct
        {
            if (!GetArray(ref v))
                return true;

            // The list was just created with the read length as its capacity, so Capacity equals
            // the element count here, while Count starts at zero and grows as elements are added.
            for (int i = 0; i < v.Capacity; ++i)
            {
                T value = default(T);
                if (!Add(ref value))
                    return false;
                v.Add(value);
            }
            return true;
        }

        /// <summary>
        /// Wire layout: one presence byte, where 0 means null or default; then, when model indexes
        /// are on, a 16-bit index; then the fields written by the type's own Serialize. Example:
        /// presence 1 and index 7 produce whatever type the factory maps to 7, and Serialize then
        /// reads that type's fields from this reader.
        /// </summary>
        public bool Add<T>(ref T v)
            where T : IDataStruct
        {
            byte exist = _reader.ReadByte();
            if (exist == 0)
            {
                v = default(T);
                return true;
            }

            object data;
            if (_SerialiseModelIndex)
            {
                short index = _reader.ReadInt16();
                data = _factory.CreateDataStruct(index);
                if (data == null)
                {
                    // An unknown index returns false with v unchanged, and the caller stops, since
                    // the following bytes cannot be interpreted.
                    global::Log.e("Can't deserialize data - can not find type for model index {0}, target type - {1})", index, typeof(T));
                    return false;
                }
            }
            else
            {
                // Without indexes, the declared type T decides the instance, so the writer must
                // have written exactly that type's fields.
                data = _factory.CreateDataStruct(typeof(T));
            }
            // The factory result is cast to T; an index mapping to a type not assignable to T
            // throws InvalidCastException here.
            v = (T)data;

            return v.Serialize(this);
        }

        public bool isReader()
        {
            return true;
        }

        private Time ReadTime()
        {
            // Times and delta times travel as 32-bit millisecond counts.
            return Time.FromMiliseconds(_reader.ReadInt32());
        }

        private TimeSpan ReadTimeSpan()
        {
            // Reads the length first and the end second, the order WriteTimeSpan writes them.
            return new TimeSpan(DeltaTime.FromMiliseconds(_reader.ReadInt32()), Time.FromMiliseconds(_reader.ReadInt32()));
        }

        private DeltaTime ReadDeltaTime()
        {
            return DeltaTime.FromMiliseconds(_reader.ReadInt32());
        }

        private Color32 ReadColor32()
        {
            return new Color32(_reader.ReadByte(), _reader.ReadByte(), _reader.ReadByte(), _reader.ReadByte());
        }


        private ID<T> ReadID<T>()
        {
            return ID<T>.DeserializeFrom(_reader.ReadInt32());
        }

        private IDLong<T> ReadIDLong<T>()
        {
            return IDLong<T>.DeserializeFrom(_reader.ReadInt64());
        }

        private void ReadAlgorithmID(ref Shared.Battle.Common.AlgorithmID v)
        {
            v.FromRawData(_reader.ReadByte(), _reader.ReadInt16());
        }

        private void ReadResourceID(ref Shared.Battle.Common.ResourceID v)
        {
            int raw = _reader.ReadInt16();
            // The 16 bits hold a 5-bit type at the top and an 11-bit data id below. Raw 6244 gives
            // type 6244 >> 11 = 3 and data 6244 & 2047 = 100.
            v.FromRawData(raw >> 11, raw & ((1 << 11) - 1));
        }

        private void ReadPlayerRole(ref Shared.Battle.BattleTopology.PlayerRole v)
        {
            int data = _reader.ReadByte();
            // One byte holds the team in the high nibble and the player index in the low nibble;
            // 37 gives team 2 and player 5.
            v.FromRawData(data >> 4, data & ((1 << 4) - 1));
        }

        private string ReadString()
        {
            // Strings are a length prefix followed by one ReadChar per character. A negative
            // length gives null, and zero gives the empty string without touching the builder.
            int length = Helper.ReadArraySize(_reader);
            if (length < 0)
                return null;
            if (length == 0)
                return string.Empty;

            if (_sb == null)
                _sb = new StringBuilder();

            _sb.Length = 0;
            // Capacity only grows, so a builder sized for a long string stays large for later
            // reads.
            _sb.Capacity = Math.Max(_sb.Capacity, length);

            for (int i = 0; i < length; ++i)
                _sb.Append(_reader.ReadChar());
            return _sb.ToString();
        }

        /// <summary>
        /// Allocates a new list with the read length as capacity; the caller adds the elements.
        /// Returns false only for the null marker.
        /// </summary>
        private bool GetArray<T>(ref List<T> v)
        {
            int length = Helper.ReadArraySize(_reader);
            if (length < 0)
            {
                v = null;
                return false;
            }

            v = new List<T>(length);
            return true;
        }

        private bool GetArray<T>(ref T[] v)
        {
            int length = Helper.ReadArraySize(_reader);
            if (length < 0)
            {
                v = null;
                return false;
            }

            v = new T[length];
            return true;
        }
    }
}
