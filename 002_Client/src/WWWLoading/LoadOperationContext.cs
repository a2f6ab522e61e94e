/*
 * Mutable state of one load, shared by the loader coroutine and every operation that wraps it.
 */
using System;
using UnityEngine;

namespace WWWLoading {
  internal class LoadOperationContext {
    internal bool keepWaiting { get { return !isDone; } }
    internal UnityEngine.Object Object { get; set; }
    internal bool isDone { get; set; }
    internal float progress { get; set; }
    internal string Error { get; set; }
  }
}
