/*
 * Lets a collection of a derived element type TC be enumerated as its base type T without copying.
 * Build keeps the untyped IEnumerable, and the nested Enumerator casts each element to T as it is
 * read.
 */
namespace Shared
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    #pragma warning disable 693

    public struct DowncastEnumerable<T>
    {
        private readonly IEnumerable collection;

        private DowncastEnumerable(IEnumerable collection)
        {
            this.collection = collection;
        }

        /// <summary>
        /// The TC : T constraint guarantees that every element casts to T.
        /// </summary>
        public static DowncastEnumerable<T> Build<TC>(IEnumerable<TC> collection)
            where TC: T
        {
            return new DowncastEnumerable<T>(collection);
        }

        /// <summary>
        /// Returns the struct directly, which foreach binds to by pattern.
        /// </summary>
        public Enumerator GetEnumerator()
        {
            return new Enumerator(collection.GetEnumerator());
        }
        
        public struct Enumerator : IEnumerator, IDisposable, IEnumerator<T>
        {
            private readonly IEnumerator enumerator;

            public Enumerator(IEnumerator enumerator)
            {
                this.enumerator = enumerator;
            }

            #region Implementation of IEnumerator

            object IEnumerator.Current
            {
                get { return Current; }
            }

            void IEnumerator.Reset()
            {
                enumerator.Reset();
            }

            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                return enumerator.MoveNext();
            }

            public T Current
            {
                get
                {
                    // The cast is applied on every read of Current.
                    return (T)enumerator.Current;
                }
            }

            #endregion
        }
    }

    #pragma warning restore 693
}
