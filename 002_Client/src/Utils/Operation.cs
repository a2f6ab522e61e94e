/*
 * Base for an operation that can be yielded as an enumerator. Enumeration goes on while the
 * operation is neither cancelled nor done, and each step yields null.
 */
using System.Collections;

namespace Utils
{
    public abstract class Operation : IEnumerator
    {
        private bool _cancel = false;

        public bool IsCancelled
        {
            get { return _cancel; }
            private set { _cancel = value; }
        }

        public abstract bool IsDone { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !IsCancelled && !IsDone;
        }

        /// <summary>
        /// This only raises the flag and does not stop the work itself, but MoveNext returns false
        /// from then on.
        /// </summary>
        public void Cancel()
        {
            IsCancelled = true;
        }

        public void Reset()
        {
            throw new System.Exception("Operation.Reset is not supported");
        }

        public abstract bool Update();
    }
}
