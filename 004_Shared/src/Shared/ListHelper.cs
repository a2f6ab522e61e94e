/*
 * Removes every element equal to a value from a List<T> through List.RemoveAll, using a per-thread
 * helper instance that holds the value being compared.
 */
namespace Shared
{
    using System;
    using System.Collections.Generic;

    public class ListHelper<T> : ThreadSingleton<ListHelper<T>>
        where T : IEquatable<T>
    {
        private T mValue;
        
        public ListHelper()
        {
        }

        protected override void Dispose()
        {
        }

        private bool Compare(T value)
        {
            return mValue.Equals(value);
        }

        public static int RemoveAllThatEqualTo(List<T> list, T value)
        {
            // The value is parked on the instance so that its Compare method can serve as the
            // RemoveAll predicate, with equality from T's IEquatable Equals; the result is the
            // number of elements removed.
            var instance = ThreadSingleton<ListHelper<T>>.Instance;
            instance.mValue = value;
            return list.RemoveAll(instance.Compare);
        }
    }
}
