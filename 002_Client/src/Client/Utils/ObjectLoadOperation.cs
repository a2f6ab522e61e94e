/*
 * Base for a load that a coroutine can yield on; subclasses also supply keepWaiting, which the
 * coroutine polls.
 */
using UnityEngine;

namespace Client.Utils
{
    public abstract class ObjectLoadOperation<T> : CustomYieldInstruction where T : Object
    {
        public abstract T Object { get; }
        public abstract bool isDone { get; }
        public abstract float progress { get; }
    }
}
