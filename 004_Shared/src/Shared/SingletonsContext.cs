/*
 * Collects the thread singletons made under one context so they can be walked or dropped together.
 * Each context takes an id from a static counter bumped with Interlocked, so the first gets 1 and
 * contexts built at the same time never share one.
 */
using System.Collections.Generic;
using System.Threading;

namespace Shared
{
	public class SingletonsContext
	{
		private static int mIdCounter = 0;
		private readonly int mId = Interlocked.Increment(ref mIdCounter);
		public int Id { get { return mId; } }
		private readonly List<IThreadedSingleton> mSingletons = new List<IThreadedSingleton>();

		public SingletonsContext()
		{
		}

		public void Add(IThreadedSingleton singleton)
		{
			mSingletons.Add(singleton);
		}

		public IEnumerable<IThreadedSingleton> Enumerate()
		{
			return mSingletons;
		}

		public void Clear()
		{
			mSingletons.Clear();
		}
	}
}
