/*
 * A first-in first-out queue that several threads may use at once: one lock guards every call.
 */
using System.Collections.Generic;

namespace Shared
{
	public class TinyConcurrentQueue<T>
	{
		private readonly Queue<T> mItems = new Queue<T>();

		public void Enqueue(T item)
		{
			lock (mItems)
				mItems.Enqueue(item);
		}

		public bool TryDequeue(out T item)
		{
			lock (mItems)
			{
				if (mItems.Count > 0)
				{
					item = mItems.Dequeue();
					return true;
				}
			}
			item = default(T);
			return false;
		}
	}
}
