/*
 * Byte arrays from the per-thread values pool: Allocate gives exactly the length asked for,
 * AllocateNoLess at least that length, Reallocate grows an array and keeps its contents.
 */
namespace Shared.Pool
{
	public static class BytesPool
	{
		public static byte[] Allocate(int length)
		{
			return ValuesPool<byte>.Allocate(length);
		}

		public static byte[] AllocateNoLess(int length)
		{
			return ValuesPool<byte>.AllocateNoLess(length);
		}

		public static void Reallocate(ref byte[] array, int newLength)
		{
			ValuesPool<byte>.Reallocate(ref array, newLength);
		}

		public static void Free(ref byte[] array)
		{
			ValuesPool<byte>.Free(ref array);
		}
	}
}
