/*
 * Collects actions under a lock, ignoring null. Run invokes them in registration order while
 * holding the lock. Run does not clear the list, so each call runs every action registered so far.
 */
using System;
using System.Collections.Generic;

public static class DeferredWorkCollector
{
	private static List<Action> works = new List<Action>();

	/// <summary>
	/// Registrates new DeferredWork the thread-safe way :)
	/// </summary>
	public static void Registrate(Action action)
	{
		if(action != null)
		{
			lock (works)
			{
				works.Add(action);
			}
		}
	}

	public static void Run()
	{
		lock (works)
		{
			// Count is re-read each pass, so an action registered on this thread during Run (the
			// lock is reentrant) also runs in this same pass.
			for(int i = 0; i < works.Count; ++i)
			{
				works[i]();
			}
		}
	}
}
