/*
 * The length prefix of strings and arrays. The length plus one is written in one byte when it is
 * below 0x80, else in two bytes, the first with its high bit set; so null (-1) is the single byte
 * 0, and the longest length that fits is 32766.
 */
using System.Collections;
using System.Collections.Generic;

namespace Shared.BinarySerializer
{
	internal static class Helper
	{
		public const int MaxArrayLength = 32766;

		public static bool WriteArraySize(ManagedWriter writer, int length)
		{
			if (length < -1 || length > MaxArrayLength)
			{
				global::Log.e("Can't serialize array size {0}", length);
				return false;
			}
			int n = length + 1;
			if (n < 0x80)
			{
				writer.AddByte((byte)n);
			}
			else
			{
				writer.AddByte((byte)(0x80 | (n >> 8)));
				writer.AddByte((byte)n);
			}
			return true;
		}

		public static int ReadArraySize(ManagedReader reader)
		{
			int n = reader.ReadByte();
			if ((n & 0x80) != 0)
				n = ((n & 0x7F) << 8) | reader.ReadByte();
			return n - 1;
		}

		public static int GetArrayLengthSize(int length)
		{
			return length + 1 < 0x80 ? 1 : 2;
		}

		public static int GetArrayLengthSize(string v)
		{
			return GetArrayLengthSize(v != null ? v.Length : -1);
		}

		public static int GetArrayLengthSize(ICollection v)
		{
			return GetArrayLengthSize(v != null ? v.Count : -1);
		}

		public static int GetArrayLengthSize<T>(ICollection<T> v)
		{
			return GetArrayLengthSize(v != null ? v.Count : -1);
		}
	}
}
