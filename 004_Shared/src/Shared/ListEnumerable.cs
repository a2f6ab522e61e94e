/*
 * A read-only view of a list that counts, indexes and enumerates it without allocating (its
 * enumerator is a struct). The battle's repositories hand their entities out so.
 */
using System.Collections;
using System.Collections.Generic;

namespace Shared
{
    /// <summary>
    /// Wraps the list without copying it. A default value or a null list counts 0 and enumerates
    /// nothing, but the indexer still throws on it.
    /// </summary>
    public struct ListEnumerable<T> : IEnumerable<T>
    {
        private readonly IReadOnlyList<T> mList;

        public ListEnumerable(IReadOnlyList<T> list)
        {
            mList = list;
        }

        public int Count
        {
            get { return mList != null ? mList.Count : 0; }
        }

        public T this[int index]
        {
            get { return mList[index]; }
        }

        /// <summary>
        /// The public GetEnumerator returns the struct itself, so foreach over a ListEnumerable
        /// variable binds to it and boxes nothing; the interface versions below box it.
        /// </summary>
        public Enumerator GetEnumerator()
        {
            return new Enumerator(mList);
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public struct Enumerator : IEnumerator<T>
        {
            private readonly IReadOnlyList<T> mList;
            private int mIndex;

            public Enumerator(IReadOnlyList<T> list)
            {
                mList = list;
                // Starts before the first element; the first MoveNext raises it to 0.
                mIndex = -1;
            }

            public T Current
            {
                get { return mList[mIndex]; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                // A null list ends at once. Each call moves one step, so a list of 3 gives true
                // for indexes 0, 1 and 2, then false once mIndex reaches 3. Count is read on every
                // call.
                return mList != null && ++mIndex < mList.Count;
            }

            public void Reset()
            {
                mIndex = -1;
            }

            public void Dispose()
            {
            }
        }
    }
}
