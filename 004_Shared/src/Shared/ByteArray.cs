/*
 * A reference-counted run of bytes: the first Length bytes of Data. It starts with one reference;
 * AddRef takes another, Release (or Dispose) drops one, and the last Release gives a pooled array
 * back to BytesPool. Allocate copies into a pooled array, AssumeControl takes an array as it is.
 */
using System;
using Shared.Pool;

namespace Shared
{
	public sealed class ByteArray : IDisposable
	{
		private byte[] mData;
		private readonly int mLength;
		private readonly bool mPooled;
		private int mRefCount = 1;

		public ByteArray(byte[] data, int length)
			: this(data, length, false)
		{
		}

		private ByteArray(byte[] data, int length, bool pooled)
		{
			mData = data;
			mLength = length;
			mPooled = pooled;
		}

		public static ByteArray Allocate(int length)
		{
			return new ByteArray(BytesPool.Allocate(length), length, true);
		}

		public static ByteArray Allocate(byte[] source, int offset, int length)
		{
			var data = BytesPool.Allocate(length);
			Buffer.BlockCopy(source, offset, data, 0, length);
			return new ByteArray(data, length, true);
		}

		public static ByteArray AssumeControl(byte[] data)
		{
			return new ByteArray(data, data.Length, false);
		}

		/// <summary>
		/// Wraps the array without copying; with pooled, the last Release gives it to BytesPool.
		/// </summary>
		public static ByteArray AssumeControl(byte[] data, int length, bool pooled)
		{
			return new ByteArray(data, length, pooled);
		}

		/// <summary>
		/// Takes over a reference the caller holds (as GetRawData of a message hands one out): the
		/// same array, whose reference now belongs to the receiver.
		/// </summary>
		public static ByteArray AssumeControl(ByteArray data)
		{
			return data;
		}

		public byte[] Data { get { return mData; } }

		public int Length { get { return mLength; } }

		public ByteArray AddRef()
		{
			mRefCount++;
			return this;
		}

		public void Release()
		{
			if (mRefCount <= 0)
			{
				Log.e("ByteArray released too many times");
				return;
			}
			if (--mRefCount == 0 && mPooled && mData != null)
				BytesPool.Free(ref mData);
		}

		public void Dispose()
		{
			Release();
		}

		/// <summary>
		/// A new array holding exactly the Length bytes.
		/// </summary>
		public byte[] DataCopy()
		{
			var copy = new byte[mLength];
			Buffer.BlockCopy(mData, 0, copy, 0, mLength);
			return copy;
		}
	}
}
