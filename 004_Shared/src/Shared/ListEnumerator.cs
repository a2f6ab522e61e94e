/*
 * A struct enumerator over an IList<T> that walks it by index, where index 0 means before the
 * start and Count + 1 means past the end.
 */
namespace Shared
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    [Serializable]
    public struct ListEnumerator<T> : IEnumerator, IDisposable, IEnumerator<T>
    {
        private readonly IList<T> list;

        private int index;

        private T current;

        public ListEnumerator(IList<T> list)
        {
            this.list = list;
            this.index = 0;
            this.current = default(T);
        }

        object IEnumerator.Current
        {
            get
            {
                // The non-generic Current throws before the first MoveNext and after the end,
                // while the generic Current returns default(T) in those cases.
                if (index == 0 || index == (list.Count + 1))
                {
                    throw new InvalidOperationException();
                }
                return Current;
            }
        }
        
        void IEnumerator.Reset()
        {
            index = 0;
            current = default(T);
        }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            var localList = this.list;
            // The uint cast lets one comparison reject negative indexes too. Example with Count 2:
            // the calls yield list[0] and list[1], then return false with index at 3.
            if (((uint)index) < ((uint)localList.Count))
            {
                this.current = localList[index];
                this.index++;
                return true;
            }
            return this.MoveNextRare();
        }
        
        private bool MoveNextRare()
        {
            // Sets the past-end marker, so the non-generic Current throws from now on.
            index = list.Count + 1;
            current = default(T);            
            return false;
        }

        public T Current
        {
            get
            {
                return current;
            }
        }
    }
}
