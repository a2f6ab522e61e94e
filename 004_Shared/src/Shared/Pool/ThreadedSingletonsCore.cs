/*
 * Holds a list of threaded singletons and forwards Registrate and Unregistrate to each one, in the
 * order they were added.
 */
using System.Collections.Generic;


namespace Shared.Pool
{
	public class ThreadedSingletonsCore
	{
		private readonly List<IThreadedSingleton>	mSingletons = new List<IThreadedSingleton>();

		public ThreadedSingletonsCore()
		{
		}

		public void Registrate()
		{
			foreach (var singleton in mSingletons)
			{
				singleton.Registrate();
			}
		}

		public void Unregistrate()
		{
			foreach (var singleton in mSingletons)
			{
				singleton.Unregistrate();
			}
		}

		/// <summary>
		/// Null is skipped. Adding a singleton does not register it; the parameterless Registrate
		/// does that.
		/// </summary>
		public void Registrate(IThreadedSingleton singleton)
		{
			if (singleton != null)
			{
				mSingletons.Add(singleton);
			}
		}
	}
}
