/*
 * Pools arrays of a value type and reuses freed arrays of exactly the requested length. Arrays
 * shorter than 1024 elements go into a per-length list in mSmallArrays. Longer arrays are kept in
 * mLargeArrays only if their length is a power of two; others are dropped on Free. The static
 * methods forward to the singleton Instance, and Clear or Dispose discard everything that is
 * pooled.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Shared.Pool
{
	public class ValuesPool<TValue> : ThreadSingleton<ValuesPool<TValue>>, IPool where TValue : struct
	{
		/// <summary>
		/// Indexed by array length. A slot stays null until an array of that length is first freed.
		/// </summary>
		private List<TValue[]>[] mSmallArrays;
		private readonly Dictionary<Int32, List<TValue[]>> mLargeArrays;
		private readonly int MaxBytesNumber = 1024;

		public ValuesPool()
		{
			mSmallArrays = new List<TValue[]>[MaxBytesNumber];
			mLargeArrays = new Dictionary<int, List<TValue[]>>();
		}

		void IPool.Clear()
		{
			mSmallArrays = new List<TValue[]>[MaxBytesNumber];
			mLargeArrays.Clear();
		}

		/// <summary>
		/// Estimates bytes held as each array's length times the marshalled element size, plus
		/// int-sized charges for keys, values and list slots. For a small list the index is the
		/// array length, so three freed int arrays of length 10 add 3*10*4 = 120.
		/// </summary>
		Int32 IPool.Usage(out bool outIsInBytes)
		{
			outIsInBytes = true;
			int elemSize = Marshal.SizeOf(typeof(TValue));

			int sum = mLargeArrays.Keys.Count * sizeof(int) + mLargeArrays.Values.Count * sizeof(int);
			foreach (var item in mLargeArrays)
			{
				var l = item.Value;
				if (l != null)
				{
					sum += l.Capacity * sizeof(int);
					for (int i = 0; i < l.Count; i++)
					{
						sum += l[i].Length * elemSize;
					}
				}
			}

			sum += mSmallArrays.Length * sizeof(int);
			for (int i = 0; i < mSmallArrays.Length; i++)
			{
				var l = mSmallArrays[i];
				if (l != null)
				{
					sum += l.Count * i * elemSize;
					sum += (l.Capacity - l.Count) * sizeof(int);
				}
			}

			return sum;
		}
		
		public static TValue[] Allocate(int len)
		{
			return Instance.AllocateImpl(len);
		}

		/// <summary>
		/// The result may be longer than len: after an exact miss it tries the next power of two,
		/// so a request for 1500 can return 2048 elements.
		/// </summary>
		public static TValue[] AllocateNoLess(int len)
		{
			return Instance.AllocateNoLessImpl(len);
		}

		/// <summary>
		/// A null array is just allocated. Otherwise newLen must exceed the current length, or the
		/// call asserts and leaves the array unchanged.
		/// </summary>
		public static void Reallocate(ref TValue[] array, int newLen)
		{
			if (array == null)
			{
				array = Instance.AllocateImpl(newLen);
			}
			else
			{
				Instance.ReallocImpl(ref array, newLen);
			}
		}

		/// <summary>
		/// Nulls the caller's reference once the array is back in the pool.
		/// </summary>
		public static void Free(ref TValue[] array)
		{
			if (array != null)
			{
				Instance.Free(array);
				array = null;
			}
		}

		protected override void Dispose()
		{
			((IPool)this).Clear();
		}
		
		private TValue[] TryFind(int len)
		{
			TValue[] a = null;
			List<TValue[]> l;
			// Takes the most recently freed array of exactly len from the end of its list, or
			// returns null if none is pooled.
			if (len < MaxBytesNumber)
			{
				l = mSmallArrays[len];
				if (l != null)
				{
					var count = l.Count;
					if (count > 0)
					{
						a = l[count - 1];
						l.RemoveAt(count - 1);
					}
				}
			}
			else if (mLargeArrays.TryGetValue(len, out l))
			{
				var count = l.Count;
				if (count > 0)
				{
					a = l[count - 1];
					l.RemoveAt(count - 1);
				}
			}
			return a;
		}

		/// <summary>
		/// A reused array is returned with its previous contents, not zeroed.
		/// </summary>
		private TValue[] AllocateImpl(int len)
		{
			TValue[] a = TryFind(len);
			if (a == null )
				a = new TValue[len];

			return a;
		}

		private TValue[] AllocateNoLessImpl(int len)
		{
			TValue[] a = TryFind(len);
			if (a == null )
			{
				len = NextPow2(len);
				a = TryFind(len);
				if(a == null)
					a = new TValue[len];
			}
			return a;
		}

		private void Free(TValue[] array)
		{
			int arraySize = array.Length;
			if (arraySize < MaxBytesNumber)
			{
				if (mSmallArrays[arraySize] == null)
				{
					mSmallArrays[arraySize] = new List<TValue[]>();
				}
				mSmallArrays[arraySize].Add(array);
			}
			else if ((arraySize&(arraySize-1)) == 0) //is 2^n
			{
				List<TValue[]> l;
				if (!mLargeArrays.TryGetValue(arraySize, out l))
				{
					l = new List<TValue[]>();
					mLargeArrays.Add(arraySize, l);
				}
				l.Add(array);
			}
		}

		private void ReallocImpl(ref TValue[] array, int newLen)
		{
			if (array.Length >= newLen)
			{
				DBG.Diagnostics.Assert(false);
				return ;
			}

			var newArray = AllocateImpl(newLen);
			Array.Copy(array, 0, newArray, 0, array.Length);
			Free(array);
			array = newArray;
		}

		private static int NextPow2(int n)
		{
			// Doubles from 1 until it reaches n, so 0 or 1 gives 1 and 1025 gives 2048.
			int x = 1;
			while (x < n)
			{
				x = x << 1;
			}
			return x;
		}
	} // ValuesPool
} // Shared.Pool
