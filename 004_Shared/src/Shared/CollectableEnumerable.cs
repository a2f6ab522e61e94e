/*
 * A pooled list handed to a caller (the battle's transport gives the server ticks it received so):
 * it goes back to its pool once enumerated to its end.
 */
using System.Collections;
using System.Collections.Generic;
using Shared.Pool;

namespace Shared
{
    /// <summary>
    /// Take one with ObjectPool&lt;CollectableEnumerable&lt;T&gt;&gt;.Allocate and fill it; whoever
    /// gets it enumerates it once: the end of that enumeration releases it.
    /// </summary>
    public class CollectableEnumerable<T> : Collectable, IEnumerable<T>
    {
        private readonly List<T> mItems = new List<T>();

        public CollectableEnumerable()
        {
        }

        public int Count
        {
            get { return mItems.Count; }
        }

        public void Add(T item)
        {
            mItems.Add(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            try
            {
                for (int i = 0; i < mItems.Count; ++i)
                    yield return mItems[i];
            }
            finally
            {
                Release();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected override void Collect()
        {
            mItems.Clear();
        }
    }
}
