/*
 * A seeded random generator that gives the numbers a seeded System.Random gave on .NET Framework 4
 * (a subtractive lagged-Fibonacci generator over 55 ints), written out here so that the numbers do
 * not depend on the runtime. Without a seed it takes one from the clock.
 */
using System;

namespace Shared.CommonData
{
	public class RandomDotNet4 : IRandomShared
	{
		private const int MBIG = int.MaxValue;
		private const int MSEED = 161803398;

		private readonly int[] mSeedArray = new int[56];
		private int mNext;
		private int mNextP;

		public RandomDotNet4() : this(Environment.TickCount)
		{
		}

		public RandomDotNet4(int seed)
		{
			int subtraction = seed == int.MinValue ? int.MaxValue : Math.Abs(seed);
			int mj = MSEED - subtraction;
			mSeedArray[55] = mj;
			int mk = 1;
			for (int i = 1; i < 55; i++)
			{
				int ii = (21 * i) % 55;
				mSeedArray[ii] = mk;
				mk = mj - mk;
				if (mk < 0)
					mk += MBIG;
				mj = mSeedArray[ii];
			}
			for (int k = 1; k < 5; k++)
			{
				for (int i = 1; i < 56; i++)
				{
					mSeedArray[i] -= mSeedArray[1 + (i + 30) % 55];
					if (mSeedArray[i] < 0)
						mSeedArray[i] += MBIG;
				}
			}
			mNext = 0;
			mNextP = 21;
		}

		public int Next()
		{
			return InternalSample();
		}

		public int Next(int maxValue)
		{
			if (maxValue < 0)
				throw new ArgumentOutOfRangeException("maxValue");
			return (int)(Sample() * maxValue);
		}

		public int Next(int minValue, int maxValue)
		{
			if (minValue > maxValue)
				throw new ArgumentOutOfRangeException("minValue");
			long range = (long)maxValue - minValue;
			if (range <= int.MaxValue)
				return (int)(Sample() * range) + minValue;
			return (int)((long)(SampleForLargeRange() * range) + minValue);
		}

		public double NextDouble()
		{
			return Sample();
		}

		private double Sample()
		{
			return InternalSample() * (1.0 / MBIG);
		}

		private int InternalSample()
		{
			int next = mNext;
			int nextP = mNextP;
			if (++next >= 56)
				next = 1;
			if (++nextP >= 56)
				nextP = 1;
			int result = mSeedArray[next] - mSeedArray[nextP];
			if (result == MBIG)
				result--;
			if (result < 0)
				result += MBIG;
			mSeedArray[next] = result;
			mNext = next;
			mNextP = nextP;
			return result;
		}

		private double SampleForLargeRange()
		{
			// One sample gives 31 bits; a second one decides the sign, which widens the range.
			int result = InternalSample();
			bool negative = InternalSample() % 2 == 0;
			if (negative)
				result = -result;
			double d = result;
			d += int.MaxValue - 1;
			d /= 2 * (uint)int.MaxValue - 1;
			return d;
		}
	}
}
