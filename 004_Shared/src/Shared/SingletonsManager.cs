/*
 * Keeps the thread singletons made on the calling thread in that thread's context, so they can be
 * walked (pools, for their usage) or reset together.
 */
using System.Collections.Generic;

namespace Shared
{
	public static class SingletonsManager
	{
		[System.ThreadStatic]
		private static SingletonsContext mContext;

		private static SingletonsContext Context
		{
			get
			{
				if (mContext == null)
					mContext = new SingletonsContext();
				return mContext;
			}
		}

		public static void Add(IThreadedSingleton singleton)
		{
			Context.Add(singleton);
		}

		public static IEnumerable<IThreadedSingleton> Enumerate()
		{
			return Context.Enumerate();
		}
	}
}
