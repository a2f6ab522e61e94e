/*
 * A read-only view of an array that can be enumerated without allocating; a null array reads as
 * empty.
 */
namespace Shared
{
    using System.Collections;
    using System.Collections.Generic;

    public struct ArrayEnumerable<T> : IEnumerable<T>
    {
        private readonly T[] array;

        public ArrayEnumerable(T[] array)
        {
            this.array = array;
        }

        public int Count { get { return array == null ? 0 : array.Length; } }

        public T this[int index] { get { return array[index]; } }

        public ListEnumerator<T> GetEnumerator()
        {
            return new ListEnumerator<T>(array ?? new T[0]);
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
