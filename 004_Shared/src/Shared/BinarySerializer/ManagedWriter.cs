/*
 * Appends values to a pooled byte array, advancing _bufferPos after each write and growing the
 * array through Extend before every store. Multi-byte values go through the writers held by
 * EndianIndependentSerializer, which return the next free index. Unsigned values are cast to the
 * signed writer of the same width, which keeps their bit pattern. Clear only rewinds the position,
 * so one instance can be reused without reallocating.
 */
using Shared.Pool;

namespace Shared.BinarySerializer
{
	public sealed class ManagedWriter 
	{
		byte[] _buffer;		
		int _capacity;		
		int _bufferPos;		

		public ManagedWriter()
			:this(128)
		{
		}

		public ManagedWriter(int capacity)
		{
			_capacity = capacity;
			_buffer = BytesPool.Allocate(_capacity);
			Clear();
		}

		/// <summary>
		/// Runs init once, before the first instance is built or any static member is used, so init
		/// has been called before any Add method uses the writer fields.
		/// </summary>
		static ManagedWriter()
		{
			EndianIndependentSerializer.init();
		}

		public int size
		{
			get { return _bufferPos; }
		}

		public void Clear()
		{
			_bufferPos = 0;
		}

		/// <summary>
		/// Grows to double the capacity, or to exactly what is needed plus one if doubling falls
		/// short: with capacity 128, position 120 and 300 new bytes, 256 is too small, so the
		/// capacity becomes 421.
		/// </summary>
		void Extend(int dSize)
		{
			if (_bufferPos + dSize >= _capacity)
			{
				_capacity *= 2;
				if (_capacity < _bufferPos + dSize + 1)
					_capacity = _bufferPos + dSize + 1;
				BytesPool.Reallocate(ref _buffer, _capacity);
			}
		}

		public void AddBoolean(bool v)
		{
			AddByte((byte)(v ?1:0));
		}

		public void AddByte(byte v)
		{
			Extend(1);
			_buffer[_bufferPos++] = v;
		}

		public void AddChar(char v)
		{
			Extend(2);
			_bufferPos = EndianIndependentSerializer.charWriter.write(_buffer, _bufferPos, v);
		}

		public void AddDouble(double v)
		{
			Extend(8);
			_bufferPos = EndianIndependentSerializer.doubleWriter.write(_buffer, _bufferPos, v);
		}

		public void AddInt16(short v)
		{
			Extend(2);
			_bufferPos = EndianIndependentSerializer.shortWriter.write(_buffer, _bufferPos, v);
		}

		public void AddInt32(int v)
		{
			Extend(4);
			_bufferPos = EndianIndependentSerializer.intWriter.write(_buffer, _bufferPos, v);
		}

		public void AddInt64(long v)
		{
			Extend(8);
			_bufferPos = EndianIndependentSerializer.longWriter.write(_buffer, _bufferPos, v);
		}

		public void AddSByte(sbyte v)
		{
			Extend(1);
			_buffer[_bufferPos++] = (byte)v;
		}

		public void AddSingle(float v)
		{
			Extend(4);
			_bufferPos = EndianIndependentSerializer.floatWriter.write(_buffer, _bufferPos, v);
		}

		public void AddUInt16(ushort v)
		{
			Extend(2);
			_bufferPos = EndianIndependentSerializer.shortWriter.write(_buffer, _bufferPos, (short)v);
		}

		public void AddUInt32(uint v)
		{
			Extend(4);
			_bufferPos = EndianIndependentSerializer.intWriter.write(_buffer, _bufferPos, (int)v);
		}

		public void AddUInt64(ulong v)
		{
			Extend(8);
			_bufferPos =EndianIndependentSerializer.longWriter.write(_buffer, _bufferPos, (long)v);
		}

		public void AddBytes(byte[] bytes)
		{
			Extend(bytes.Length);
			System.Buffer.BlockCopy(bytes, 0, _buffer, _bufferPos, bytes.Length);
			_bufferPos += bytes.Length;
		}
	
		public void AddBytes(byte[] bytes, int from, int count)
		{
			Extend(count);
			System.Buffer.BlockCopy(bytes, from, _buffer, _bufferPos, count);
			_bufferPos += count;
		}

		public ByteArray GetByteData()
		{
			return ByteArray.Allocate(_buffer, 0, _bufferPos);
		}

		/// <summary>
		/// Returns the whole backing array, including stale bytes past size; only the first size
		/// bytes belong to the current data.
		/// </summary>
		public byte[] ShowData()
		{
			return _buffer;
		}
	}
}
