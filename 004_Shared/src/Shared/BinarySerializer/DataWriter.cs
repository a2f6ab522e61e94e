/*
 * Writes values into a buffer held by a ManagedWriter, producing the layout DataReader reads back.
 * Each Add overload takes its value by ref only to share a signature with the reader, so an
 * IDataStruct's Serialize can call the same Adds in either direction; the writer never assigns to
 * the value. Arrays, lists and strings go out as a length from Helper.WriteArraySize followed by
 * their elements, with -1 marking null or oversize data. Structs go out as a presence byte, an
 * optional 16-bit model index from the factory, then whatever their Serialize writes. Reset clears
 * the buffer for reuse, and GetByteData or ShowByteData hand out the result.
 */
using System;
using System.Collections.Generic;

namespace Shared.BinarySerializer
{
    public class DataWriter : IBinarySerializer, IBinaryWriter
    {
        /// <summary>
        /// Created in the constructor, and recreated by Reset if it is ever null.
        /// </summary>
        private ManagedWriter _writer;
        IDataStructFactory _factory;

        /// <summary>
        /// Protected, so instances come only from derived classes, which supply the factory used
        /// for model indexes.
        /// </summary>
        protected DataWriter(IDataStructFactory factory)
        {
            _writer = new ManagedWriter();
            _factory = factory;
        }

        public int size { get { return _writer.size; } }

        public void Reset()
        {
            if (_writer == null)
                _writer = new ManagedWriter();
            _writer.Clear();
        }

        public ByteArray GetByteData()
        {
            return _writer.GetByteData();
        }

        //not safe with release function
        public ByteArray ShowByteData()
        {
            // Wraps the first size bytes of the writer's current buffer, as returned by ShowData,
            // in a ByteArray.
            return ByteArray.AssumeControl(_writer.ShowData(), _writer.size, false);
        }

        public void GetByteData(byte[] dst, int startPos)
        {
            // Copies only when dst can hold all size bytes starting at startPos; otherwise it does
            // nothing. With size 10 and startPos 5, dst needs at least 15 bytes.
            if (dst != null && dst.Length >= startPos + _writer.size)
                Buffer.BlockCopy(_writer.ShowData(), 0, dst, startPos, _writer.size);
        }

        public void AppendBy(DataWriter writer)
        {
            // Appends the other writer's bytes raw, with no length prefix, so a reader sees them
            // as if this writer had written them directly.
            _writer.AddBytes(writer._writer.ShowData(), 0, writer._writer.size);
        }

        public void Add(ref char v)
        {
            _writer.AddChar(v);
        }

        public void Add(ref bool v)
        {
            _writer.AddBoolean(v);
        }

        public void Add(ref byte v)
        {
            _writer.AddByte(v);
        }

        public void Add(ref sbyte v)
        {
            _writer.AddSByte(v);
        }

        public void Add(ref short v)
        {
            _writer.AddInt16(v);
        }

        public void Add(ref ushort v)
        {
            _writer.AddUInt16(v);
        }

        public void Add(ref int v)
        {
            _writer.AddInt32(v);
        }

        public void Add(ref uint v)
        {
            _writer.AddUInt32(v);
        }

        public void Add(ref long v)
        {
            _writer.AddInt64(v);
        }

        public void Add(ref ulong v)
        {
            _writer.AddUInt64(v);
        }

        public void Add(ref float v)
        {
            _writer.AddSingle(v);
        }

        public void Add(ref double v)
        {
            _writer.AddDouble(v);
        }

        public void Add(ref string v)
        {
            WriteString(v);
        }

        public void Add(ref Time v)
        {
            WriteTime(v);
        }

        public void Add(ref TimeSpan v)
        {
            WriteTimeSpan(v);
        }

        public void Add(ref DeltaTime v)
        {
            WriteDeltaTime(v);
        }

        public void Add(ref Color32 c)
        {
            WriteColor32(c);
        }

        public void Add(ref Geom2d.Vector v)
        {
            // Components are copied to locals because the float Add takes a ref. They go out in
            // the order the reader's constructor call reads them.
            var x = v.x;
            this.Add(ref x);
            var y = v.y;
            this.Add(ref y);
        }

        public void Add(ref Geom2d.Rect r)
        {
            var x = r.X;
            this.Add(ref x);
            var y = r.Y;
            this.Add(ref y);
            var width = r.Width;
            this.Add(ref width);
            var height = r.Height;
            this.Add(ref height);
        }

        public void Add(ref Geom2d.Rotation v)
        {
            var angle = v.Angle;
            this.Add(ref angle);
        }

        public void Add(ref Geom3d.Vector3 v)
        {
            var x = v.x;
            this.Add(ref x);
            var y = v.y;
            this.Add(ref y);
            var z = v.z;
            this.Add(ref z);
        }

        public void Add<T>(ref ID<T> v)
        {
            WriteID(v);
        }

        public void AddIDLong<T>(ref IDLong<T> v)
        {
            WriteIDLong(v);
        }

        public void Add(ref Battle.Common.AlgorithmID v)
        {
            WriteAlgorithmId(v);
        }

        public void Add(ref Battle.Common.ResourceID v)
        {
            WriteResourceId(v);
        }

        public void Add(ref Battle.BattleTopology.PlayerRole v)
        {
            WritePlayerRole(v);
        }

        public void Add(ref ByteArray v)
        {
            // Writes v.Length as the prefix and then the raw bytes from v.Data, the same layout as
            // a byte[]; the reader returns it as a ByteArray.
            if (!PrepareWriteArray(v.Length))
                return;

            _writer.AddBytes(v.Data, 0, v.Length);
        }

        public void Add(ref byte[] v)
        {
            // PrepareWriteArray writes the count or the null marker. It returns false for null or
            // oversize arrays, so no elements follow.
            if (!PrepareWriteArray(v))
                return;

            _writer.AddBytes(v);
        }

        public void Add(ref bool[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                this.Add(ref value);
            }
        }

        public void Add(ref int[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                this.Add(ref value);
            }
        }

        public void Add(ref uint[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                this.Add(ref value);
            }
        }

        public void Add(ref long[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                this.Add(ref value);
            }
        }

        public void Add(ref ushort[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                this.Add(ref value);
            }
        }

        public void Add(ref short[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                this.Add(ref value);
            }
        }

        public void Add(ref float[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                this.Add(ref value);
            }
        }

        public void Add<T>(ref ID<T>[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                this.Add(ref value);
            }
        }

        public void Add<T>(ref IDLong<T>[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                // Goes through AddIDLong, because IDLong values are written by their own 64-bit
                // method rather than by an Add overload.
                this.AddIDLong(ref value);
            }
        }

        public void Add(ref Time[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                this.Add(ref value);
            }
        }

        public void Add(ref DeltaTime[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                this.Add(ref value);
            }
        }

        public void Add(ref Shared.Battle.Common.AlgorithmID[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                this.Add(ref value);
            }
        }

        public void Add(ref Shared.Battle.Common.ResourceID[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                this.Add(ref value);
            }
        }

        public void Add(ref string[] v)
        {
            if (!PrepareWriteArray(v))
                return;

            for (int i = 0; i < v.Length; ++i)
            {
                var value = v[i];
                this.Add(ref value);
            }
        }

        public bool Add<T>(ref T v)
            where T : IDataStruct
        {
            return WriteDataStruct(ref v);
        }

        public bool Add<T>(ref T[] v)
            where T : IDataStruct
        {
            return WriteDataStructCollection<T>(v);
        }

        public bool Add<T>(ref List<T> v)
            where T : IDataStruct
        {
            return WriteDataStructCollection<T>(v);
        }

        public bool isReader()
        {
            return false;
        }

        private void WriteTime(Time v)
        {
            // Sent as a 32-bit millisecond count, matching ReadTime.
            _writer.AddInt32(v.MilliSeconds);
        }

        private void WriteTimeSpan(TimeSpan v)
        {
            // Length first and end second; the reader builds the TimeSpan from the two in that
            // order.
            _writer.AddInt32(v.Length.MilliSeconds);
            _writer.AddInt32(v.End.MilliSeconds);
        }

        private void WriteDeltaTime(DeltaTime v)
        {
            _writer.AddInt32(v.MilliSeconds);
        }

        private void WriteColor32(Color32 c)
        {
            _writer.AddByte(c.R);
            _writer.AddByte(c.G);
            _writer.AddByte(c.B);
            _writer.AddByte(c.A);
        }

        private void WriteID<T>(ID<T> v)
        {
            _writer.AddInt32(v.SerializeTo());
        }

        private void WriteIDLong<T>(IDLong<T> v)
        {
            _writer.AddInt64(v.SerializeTo());
        }

        private void WriteAlgorithmId(Shared.Battle.Common.AlgorithmID v)
        {
            // TypeId must fit in 8 bits and DataId in 16 bits; the casts below keep only those
            // bits.
            DBG.Diagnostics.Assert(v.TypeId < (1 << 8) && v.DataId < (1 << 16));
            _writer.AddByte((byte)v.TypeId);
            _writer.AddInt16((short)v.DataId);
        }

        private void WriteResourceId(Shared.Battle.Common.ResourceID v)
        {
            DBG.Diagnostics.Assert(v.TypeId < (1 << 5) && v.ResDataId < (1 << 11));
            // Packs a 5-bit type above an 11-bit data id: TypeId 3 and ResDataId 100 give (3 <<
            // 11) | 100 = 6244.
            _writer.AddInt16((short)((v.TypeId << 11) | v.ResDataId));
        }

        private void WritePlayerRole(Shared.Battle.BattleTopology.PlayerRole v)
        {
            DBG.Diagnostics.Assert(v.TeamId < (1 << 4) && v.PlayerIdInTeam < (1 << 4));
            // Team in the high nibble, player in the low: team 2 and player 5 give (2 << 4) | 5 =
            // 37.
            _writer.AddByte((byte)((v.TeamId << 4) | v.PlayerIdInTeam));
        }

        public void WriteString(string v)
        {
            // Writes a length prefix, then each character with AddChar; the reader reads one char
            // per counted character.
            if (v == null)
            {
                Helper.WriteArraySize(_writer, -1);
                return;
            }

            // Strings longer than 32766 characters are logged and sent as the null marker, so they
            // read back as null.
            if (v.Length > 32766)
            {
                global::Log.e("Can't serialize data - string is too long ({0} chars)", v.Length);
                Helper.WriteArraySize(_writer, -1);
                return;
            }

            // Returns without writing characters when the helper reports that it could not write
            // the length.
            if (!Helper.WriteArraySize(_writer, v.Length))
                return;

            for (int i = 0; i < v.Length; ++i)
                _writer.AddChar(v[i]);
        }

        private bool PrepareWriteArray(System.Collections.ICollection v)
        {
            // Arrays and List<T> both implement ICollection, so every collection overload passes
            // through here; null becomes a count of -1.
            return PrepareWriteArray(v != null ? v.Count : -1);
        }

        private bool PrepareWriteArray(int count)
        {
            // Oversize collections are logged and written as the null marker, and false tells the
            // caller to write no elements.
            if (count > 32766)
            {
                global::Log.e("Can't serialize data - array is too long ({0} elements)", count);
                Helper.WriteArraySize(_writer, -1);
                return false;
            }
            // Writes the count, including -1 for null. Only a non-negative count lets the caller
            // continue; a count of 0 writes the prefix and returns true with nothing to follow.
            Helper.WriteArraySize(_writer, count);
            return count >= 0;
        }

        /// <summary>
        /// Layout is a presence byte, then a 16-bit model index when the factory asks for one, then
        /// the struct's own fields via Serialize. Example: a value whose type has index 7 writes 1,
        /// then 7 as Int16, then its fields.
        /// </summary>
        public bool WriteDataStruct<T>(ref T v)
            where T : IDataStruct
        {

            // The object cast lets the null test compile for any T; a value-type T is never null
            // here.
            if ((object)v == null)
            {
                _writer.AddByte(0);
                return true;
            }

            if (_factory.SerialiseModelIndex())
            {
                var index = _factory.GetIndexForModel(v.GetType());
                if (index != null)
                {
                    _writer.AddByte(1);
                    _writer.AddInt16((short)index);
                }
                else
                {
                    // Skip serialization - it's not important
                    var eee = string.Format("Can't serialize data - {0} has no model index )", v.GetType());
                    // A type without an index is written as absent, so the reader sees null or
                    // default. Returning true lets the surrounding write carry on.
                    _writer.AddByte(0);
                    global::Log.e(eee);
                    return true;
                }
            }
            else
            {
                _writer.AddByte(1);
            }

            return v.Serialize(this);
        }

        public bool WriteDataStructCollection<T>(System.Collections.ICollection v)
            where T : IDataStruct
        {

            // A null collection gets the -1 marker and counts as success; an oversize one also
            // gets the marker but returns false.
            if (!PrepareWriteArray(v))
                return v == null;

            foreach (T current in v)
            {
                // Copied to a local because a foreach variable cannot be passed by ref. The first
                // element that fails stops the loop and returns false, with the count already
                // written.
                var current1 = current;
                if (!Add(ref current1))
                    return false;
            }

            return true;
        }
    }
}
