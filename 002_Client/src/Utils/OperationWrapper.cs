/*
 * Wraps an operation and mirrors its IsDone. Every Update made while the wrapped operation reports
 * done calls onDone and returns false.
 */
using System;

namespace Utils
{
    public class OperationWrapper : Operation
    {
        public OperationWrapper(Operation op, Action action)
        {
            operation = op;
            onDone = action;
        }

        public override bool Update()
        {
            if(operation.IsDone && null != onDone)
            {
                onDone();
            }

            return !operation.IsDone;
        }

        public override bool IsDone { get { return operation.IsDone; } }

        private Operation operation;
        private Action onDone;
    }
}
