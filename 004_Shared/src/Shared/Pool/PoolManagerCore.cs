/*
 * Keeps an explicit list of pools added through Registrate, and clears or measures them in the
 * order they were registered.
 */
using System;
using System.Collections.Generic;


namespace Shared.Pool
{
	public class PoolManagerCore
	{
		private readonly List<IPool>	mPools	=	new List<IPool>();

		public PoolManagerCore()
		{
		}

		/// <summary>
		/// Null is ignored, and a pool registered twice is cleared and reported twice.
		/// </summary>
		public void Registrate(IPool pool)
		{
			if (pool != null)
			{
				mPools.Add(pool);
			}
		}

		public void Clear()
		{
			foreach (var pool in mPools)
			{
				pool.Clear();
			}
		}

		public Int32 Usage(List<String> outPoolNames, List<Int32> outPoolMemUsage, List<Boolean> outIsInBytes)
		{
			foreach(var pool in mPools)
			{
				bool inBytes;
				var usage = pool.Usage(out inBytes);
				outPoolNames.Add(pool.ToString());
				outPoolMemUsage.Add(usage);
				outIsInBytes.Add(inBytes);
			}
			// Returns the registered count rather than the lists' length, since the lists may
			// already hold entries.
			return mPools.Count;
		}
	}
}
