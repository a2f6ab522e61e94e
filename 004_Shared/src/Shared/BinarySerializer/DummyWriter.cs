/*
 * Counts how many bytes a serialization would take without writing any, by running the same Add
 * calls as DataWriter and adding each value's size to a running total. Fixed-size values add their
 * byte size; strings and collections add the length-prefix size from Helper plus their elements.
 * IDataStruct values add a presence byte, an optional 2-byte model index, then recurse through
 * their own Serialize with this counter. The total accumulates across calls, so Reset must run
 * before each new measurement.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Shared.BinarySerializer
{
    public abstract class DummyWriter : IBinarySerializer
    {
        /// <summary>
        /// The running byte total read through size; every Add adds to it, and only Reset clears
        /// it.
        /// </summary>
        protected int _mySize;
        protected DummyWriter() { }

        public DummyWriter(bool hasModelFactory)
        {
            // Decides whether each non-null struct also counts a 16-bit model index, as DataWriter
            // emits when its factory serialises model indexes.
            HasModelFactory = hasModelFactory;
        }

        public bool HasModelFactory { get; private set; }

        public int size { get { return _mySize; } }

        public void Reset()
        {
            _mySize = 0;
        }

        public bool isReader() { return false; }

        public void Add(ref char v)
        {
            // sizeof(char) is 2 in C#, so each character counts as two bytes.
            _mySize += sizeof(char);
        }

        public void Add(ref bool v)
        {
            _mySize += sizeof(bool);
        }

        public void Add(ref byte v)
        {
            _mySize += sizeof(byte);
        }

        public void Add(ref sbyte v)
        {
            _mySize += sizeof(sbyte);
        }

        public void Add(ref short v)
        {
            _mySize += sizeof(short);
        }

        public void Add(ref ushort v)
        {
            _mySize += sizeof(ushort);
        }

        public void Add(ref int v)
        {
            _mySize += sizeof(int);
        }

        public void Add(ref uint v)
        {
            _mySize += sizeof(uint);
        }

        public void Add(ref long v)
        {
            _mySize += sizeof(long);
        }

        public void Add(ref ulong v)
        {
            _mySize += sizeof(ulong);
        }

        public void Add(ref float v)
        {
            _mySize += sizeof(float);
        }

        public void Add(ref double v)
        {
            _mySize += sizeof(double);
        }

        public void Add(ref string v)
        {
            AddStringSize(v);
        }

        public void Add(ref Time v)
        {
            _mySize += GetTimeSize();
        }

        public void Add(ref TimeSpan v)
        {
            _mySize += GetTimeSpanSize();
        }

        public void Add(ref DeltaTime v)
        {
            _mySize += GetDeltaTimeSize();
        }

        public void Add(ref Color32 c)
        {
            _mySize += GetColor32Size();
        }

        public void Add(ref Geom2d.Vector v)
        {
            _mySize += GetVector2dSize();
        }

        public void Add(ref Geom2d.Rect r)
        {
            _mySize += GetRect2dSize();
        }

        public void Add(ref Geom2d.Rotation v)
        {
            _mySize += GetRotationSize();
        }

        public void Add(ref Geom3d.Vector3 v)
        {
            _mySize += GetVector3dSize();
        }

        public void Add<T>(ref ID<T> v)
        {
            _mySize += GetIDSize();
        }

        public void AddIDLong<T>(ref IDLong<T> v)
        {
            _mySize += sizeof(long);
        }

        public void Add(ref Battle.Common.AlgorithmID v)
        {
            _mySize += GetAlgorithmIDSize();
        }

        public void Add(ref Battle.Common.ResourceID v)
        {
            _mySize += GetResourceIDSize();
        }

        public void Add(ref Battle.BattleTopology.PlayerRole v)
        {
            _mySize += GetPlayerRoleSize();
        }

        public void Add(ref ByteArray v)
        {
            // Length-prefix size for v.Length plus one byte per element, the same layout as a
            // byte[].
            _mySize += Helper.GetArrayLengthSize(v.Length) + v.Length * sizeof(byte);
        }

        public void Add(ref byte[] v)
        {
            _mySize += GetArrayDataSize(v, sizeof(byte));
        }

        public void Add(ref bool[] v)
        {
            _mySize += GetArrayDataSize(v, sizeof(bool));
        }

        public void Add(ref int[] v)
        {
            _mySize += GetArrayDataSize(v, sizeof(int));
        }

        public void Add(ref uint[] v)
        {
            _mySize += GetArrayDataSize(v, sizeof(uint));
        }

        public void Add(ref long[] v)
        {
            _mySize += GetArrayDataSize(v, sizeof(long));
        }

        public void Add(ref ushort[] v)
        {
            _mySize += GetArrayDataSize(v, sizeof(ushort));
        }

        public void Add(ref short[] v)
        {
            _mySize += GetArrayDataSize(v, sizeof(short));
        }

        public void Add(ref float[] v)
        {
            _mySize += GetArrayDataSize(v, sizeof(float));
        }

        public void Add<T>(ref ID<T>[] v)
        {
            _mySize += GetArrayDataSize(v, GetIDSize());
        }

        public void Add<T>(ref IDLong<T>[] v)
        {
            _mySize += GetArrayDataSize(v, sizeof(long));
        }

        public void Add(ref Time[] v)
        {
            _mySize += GetArrayDataSize(v, GetTimeSize());
        }

        public void Add(ref DeltaTime[] v)
        {
            _mySize += GetArrayDataSize(v, GetDeltaTimeSize());
        }

        public void Add(ref Shared.Battle.Common.AlgorithmID[] v)
        {
            _mySize += GetArrayDataSize(v, GetAlgorithmIDSize());
        }

        public void Add(ref Shared.Battle.Common.ResourceID[] v)
        {
            _mySize += GetArrayDataSize(v, GetResourceIDSize());
        }

        public void Add(ref string[] v)
        {
            // Counts the prefix for the array length, then each string's own prefix and
            // characters; a null array adds only the prefix.
            _mySize += Helper.GetArrayLengthSize((ICollection)v);
            if (v != null)
                for (int i = 0; i < v.Length; ++i)
                    AddStringSize(v[i]);
        }

        public bool Add<T>(ref T v)
            where T : IDataStruct
        {
            // The presence byte is counted even for null, matching the 0 byte the writer emits.
            ++_mySize;
            if (v != null)
            {
                // Example: a non-null struct whose Serialize adds one int counts 1 + 2 + 4 = 7
                // bytes with a model factory, and 5 without one.
                if (HasModelFactory)
                    _mySize += sizeof(short);
                return v.Serialize(this);
            }
            return true;
        }

        public bool Add<T>(ref T[] v)
            where T : IDataStruct
        {
            return AddIDeserializeCollectionSize(v);
        }

        public bool Add<T>(ref List<T> v)
            where T : IDataStruct
        {
            return AddIDeserializeCollectionSize(v);
        }

        private int GetTimeSize()
        {
            return sizeof(int);
        }

        private int GetTimeSpanSize()
        {
            return 2 * sizeof(int);
        }

        private int GetColor32Size()
        {
            return 4 * sizeof(byte);
        }

        private int GetDeltaTimeSize()
        {
            return sizeof(int);
        }

        private int GetIDSize()
        {
            return sizeof(int);
        }

        private int GetVector2dSize()
        {
            return 2 * sizeof(float);
        }

        private int GetRect2dSize()
        {
            return 4 * sizeof(float);
        }

        private int GetRotationSize()
        {
            return sizeof(float);
        }

        private int GetVector3dSize()
        {
            return 3 * sizeof(float);
        }

        /// <summary>
        /// Type and data id packed into a single 16-bit value.
        /// </summary>
        private int GetResourceIDSize()
        {
            return sizeof(short);
        }

        private int GetAlgorithmIDSize()
        {
            // One type byte plus a 16-bit data id, as WriteAlgorithmId emits.
            return sizeof(short) + sizeof(byte);
        }

        private int GetPlayerRoleSize()
        {
            return sizeof(byte);
        }

        private int GetArrayDataSize(Array array, int typeSize)
        {
            // Prefix size plus length times element size; a null array adds only the prefix. An
            // int[3] adds the prefix plus 12.
            var length = Helper.GetArrayLengthSize(array);
            if (array != null)
                length += array.Length * typeSize;
            return length;
        }

        private void AddStringSize(string v)
        {
            // Example: the string abc adds its prefix plus 3 * 2 = 6 bytes; null adds only the
            // prefix.
            _mySize += Helper.GetArrayLengthSize(v);
            if (v != null)
                _mySize += v.Length * sizeof(char);
        }

        /// <summary>
        /// Arrays and List&lt;T&gt; both implement ICollection&lt;T&gt;, so both overloads land
        /// here. Each element goes through Add&lt;T&gt;, and the first failure returns false with
        /// the partial total kept.
        /// </summary>
        private bool AddIDeserializeCollectionSize<T>(ICollection<T> v)
            where T : IDataStruct
        {
            _mySize += Helper.GetArrayLengthSize(v);
            if (v != null)
                foreach (var item in v)
                {
                    var itemCopy = item;
                    if (!Add(ref itemCopy))
                        return false;
                }
            return true;
        }
    }
}
