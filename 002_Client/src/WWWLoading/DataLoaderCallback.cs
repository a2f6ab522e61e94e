/*
 * Callback for a cancellable load operation, given the original and requested URLs, typed data,
 * user state and an error string.
 */
using UnityEngine;

namespace WWWLoading
{
    public delegate void DataLoaderCallback<T> (CancellableObjectLoadOperation<T> operation, string originalUrl, string url, T data, object userState, string error) where T : UnityEngine.Object;
}
