/*
 * Reads values from a byte array in the order ManagedWriter wrote them, advancing bufferPos after
 * each read; multi-byte values go through the readers held by EndianIndependentSerializer. A reader
 * that owns its data holds one reference to the data it reads and drops it on the next Reset.
 * Reading past the end throws.
 */
using System;

namespace Shared.BinarySerializer
{
	public sealed class ManagedReader
	{
		ByteArray _data;
		byte[] _buffer;
		int _bufferSize;
		int _bufferPos;
		readonly bool _ownsData;

		public ManagedReader()
			: this(true)
		{
		}

		public ManagedReader(bool ownsData)
		{
			_ownsData = ownsData;
		}

		static ManagedReader()
		{
			EndianIndependentSerializer.init();
		}

		public int bufferSize
		{
			get { return _bufferSize; }
		}

		public int bufferPos
		{
			get { return _bufferPos; }
		}

		public bool IsEndOfBuffer
		{
			get { return _bufferPos >= _bufferSize; }
		}

		public void Reset(ByteArray data, int startIndex)
		{
			if (_ownsData && _data != null && _data != data)
				_data.Release();
			_data = data;
			_buffer = data != null ? data.Data : null;
			_bufferSize = data != null ? data.Length : 0;
			_bufferPos = startIndex;
		}

		public void Reset(int startIndex)
		{
			_bufferPos = startIndex;
		}

		void Need(int count)
		{
			if (_bufferPos + count > _bufferSize)
				throw new IndexOutOfRangeException(string.Format("Read of {0} bytes at {1} passes the end of {2} bytes", count, _bufferPos, _bufferSize));
		}

		public bool ReadBoolean()
		{
			return ReadByte() != 0;
		}

		public byte ReadByte()
		{
			Need(1);
			return _buffer[_bufferPos++];
		}

		public sbyte ReadSByte()
		{
			return (sbyte)ReadByte();
		}

		public char ReadChar()
		{
			Need(2);
			return EndianIndependentSerializer.charReader.read(_buffer, ref _bufferPos);
		}

		public short ReadInt16()
		{
			Need(2);
			return EndianIndependentSerializer.shortReader.read(_buffer, ref _bufferPos);
		}

		public ushort ReadUInt16()
		{
			return (ushort)ReadInt16();
		}

		public int ReadInt32()
		{
			Need(4);
			return EndianIndependentSerializer.intReader.read(_buffer, ref _bufferPos);
		}

		public uint ReadUInt32()
		{
			return (uint)ReadInt32();
		}

		public long ReadInt64()
		{
			Need(8);
			return EndianIndependentSerializer.longReader.read(_buffer, ref _bufferPos);
		}

		public ulong ReadUInt64()
		{
			return (ulong)ReadInt64();
		}

		public float ReadSingle()
		{
			Need(4);
			return EndianIndependentSerializer.floatReader.read(_buffer, ref _bufferPos);
		}

		public double ReadDouble()
		{
			Need(8);
			return EndianIndependentSerializer.doubleReader.read(_buffer, ref _bufferPos);
		}

		/// <summary>
		/// Fills the whole array with the next bytes.
		/// </summary>
		public void ReadBytes(byte[] bytes)
		{
			Need(bytes.Length);
			Buffer.BlockCopy(_buffer, _bufferPos, bytes, 0, bytes.Length);
			_bufferPos += bytes.Length;
		}
	}
}
