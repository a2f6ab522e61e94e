/*
 * Adds cancellation to an object load: Cancel runs the OnCancel hook first, then sets Canceled,
 * which never resets.
 */
using System;
using UnityEngine;
namespace WWWLoading {
  public abstract class CancellableObjectLoadOperation<T> : Client.Utils.ObjectLoadOperation<T> where T : UnityEngine.Object {
    public bool Canceled { get; private set; }
    public void Cancel() {
      OnCancel();
      Canceled = true;
    }
    protected virtual void OnCancel() { }
  }
}
