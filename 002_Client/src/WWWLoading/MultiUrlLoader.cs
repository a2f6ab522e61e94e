/*
 * Each loader is a GameObject kept across scene loads that runs one coroutine for one
 * DownloadObject call, with that call's settings stored in fields. The coroutine tries URLs in
 * order until one yields an object: first the cache, then another loader's registered download,
 * then WWW or the resource system. Results go into _context, which the returned operation reads,
 * and into the registered context that waiting loaders poll. At the end it calls the callback
 * unless cancelled, then destroys its GameObject.
 */
using Client;
using Client.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WWWLoading {
  public class MultiUrlLoader : MonoBehaviour {
    Delegate _callback;
    object _userState;
    bool _saveRemoteDataInCache;
    Type _objectType;
    bool _tryLoadSync;
    DataCache _dataCache;
    LoadOperationContext _context;

    public static MultiUrlLoader CreateLoading(DataCache dataCache) {
      var obj = new GameObject("MultiUrlLoader", typeof(MultiUrlLoader));
      DontDestroyOnLoad(obj);

      var multiUrlLoader = obj.GetComponent<MultiUrlLoader>();
      multiUrlLoader._dataCache = dataCache;

      return multiUrlLoader;
    }

    /// <summary>
    /// Each call overwrites the fields and _context that a running coroutine reads, so one loader
    /// serves one call.
    /// </summary>
    public CancellableObjectLoadOperation<T> DownloadObject<T>(IEnumerable<string> urls, DataLoaderCallback<T> callback, object userState, bool saveRemoteDataInCache, bool tryLoadSync) where T : UnityEngine.Object {
      _tryLoadSync = tryLoadSync;
      _userState = userState;
      _callback = callback;
      _saveRemoteDataInCache = saveRemoteDataInCache;
      _objectType = typeof(T);

      _context = new LoadOperationContext();
      var request = new MultiUrlObjecLoadOperation<T>(_context);
      StartCoroutine(DownloadCoroutine(urls, request));
      return request;
    }

    IEnumerator DownloadCoroutine<T>(IEnumerable<string> urls, MultiUrlObjecLoadOperation<T> request) where T : UnityEngine.Object {
      var localizedUrl = string.Empty;
      var dataUrl = string.Empty;
      Type resourceLoadType = typeof(T);

      foreach (var url in urls) {
        // Cancellation is checked only before each URL; a fetch already under way runs to its end.
        if (request.Canceled) {
          break;
        }
        dataUrl = url;
        localizedUrl = DataLoader.GetRuntimeDefinedURL(url);
        // A cache hit marks _context done, and the check at the bottom of the loop then stops the
        // loop.
        _context.Object = _dataCache.Get(localizedUrl, typeof(T));

        if (_context.Object != null) {
          _context.Error = null;
          _context.progress = 1.0f;
          _context.isDone = true;
        } else {
          LoadOperationContext registeredDownloadContext = DataLoader.GetRegisteredDownload(_dataCache, localizedUrl, resourceLoadType);
          if (registeredDownloadContext != null) {
            if (!registeredDownloadContext.isDone) {
              // Waits on a fresh operation over the other loader's context until that loader marks
              // it done.
              yield return new MultiUrlObjecLoadOperation<T>(registeredDownloadContext);
            }

            if (string.IsNullOrEmpty(registeredDownloadContext.Error) && registeredDownloadContext.Object != null) {
              // The object is taken without adding it to the cache or touching a shared context.
              // If the other load failed, the next URL is tried.
              SetObject(registeredDownloadContext.Object, url, localizedUrl, null, false, null);
              break;
            } else {
              continue;
            }
          } else {
            // Registering before fetching lets loaders that start in the meantime wait on this
            // context instead of fetching again.
            registeredDownloadContext = new LoadOperationContext();
            DataLoader.RegisterDownload(_dataCache, localizedUrl, resourceLoadType, registeredDownloadContext);
          }

          switch (DataLoader.GetResourceLocation(url)) {
          case DataLoader.ResourceLocation.WWW: {
            var www = new WWW(localizedUrl);
            yield return www;

            if (string.IsNullOrEmpty(www.error)) {
              var data = www.bytes;
              // Only WWW results go into the cache, and only when saveRemoteDataInCache is set.
              // SetObject marks _context done even if CreateObject returned null, so the loop
              // stops at this URL.
              SetObject(DataCache.CreateObject(data, _objectType), url, localizedUrl, data, _saveRemoteDataInCache, registeredDownloadContext);
            } else {
              SetError(www.error, registeredDownloadContext);
            }
            www.Dispose();
          }
          break;
          case DataLoader.ResourceLocation.ResourceSystem: {
            // With tryLoadSync the asset is loaded without yielding.
            if (_tryLoadSync) {
              var result = ResourceSystem.Instance.LoadAsset<T>(localizedUrl);
              if (result != null) {
                SetObject(result, url, localizedUrl, null, false, registeredDownloadContext);
              } else
                SetError("Not found", registeredDownloadContext);
            } else {
              var tempRequest = ResourceSystem.Instance.LoadAssetAsync<T>(localizedUrl);
              if (tempRequest != null)
                yield return tempRequest;

              if (tempRequest != null && tempRequest.Object != null) {
                SetObject(tempRequest.Object, url, localizedUrl, null, false, registeredDownloadContext);
              } else {
                SetError("Not found", registeredDownloadContext);
              }
            }
          }
          break;
          }

          // The shared context is marked done and unregistered on success and failure alike, so
          // waiting loaders resume. SetError leaves _context unfinished, which lets the loop try
          // the next URL.
          registeredDownloadContext.progress = 1.0f;
          registeredDownloadContext.isDone = true;
          DataLoader.UnRegisterDownload(_dataCache, localizedUrl, resourceLoadType);
        }

        if (_context.isDone) {
          break;
        }

      }

      // When every URL failed, _context.Error and dataUrl hold the last attempt's error and URL,
      // and these go to the log and the callback.
      _context.progress = 1.0f;
      _context.isDone = true;

      if (!request.Canceled) {
        if (!string.IsNullOrEmpty(_context.Error)) {
          Log.e(dataUrl + " " + _context.Error);
        }

        if (_callback != null) {
          (_callback as DataLoaderCallback<T>)(request, dataUrl, localizedUrl, request != null ? request.Object : null, _userState, _context.Error);
        }
      } else if (_context.Object != null) {
        // A load that finished after cancelling is not delivered; the cache is asked to drop an
        // entry under dataUrl and this type.
        _dataCache.RemoveFromCache(dataUrl, typeof(T));
      }

      _callback = null;
      Destroy(gameObject);
    }

    /// <summary>
    /// Copies the result into _context and, when given, into the registered context, so waiting
    /// loaders get the same object.
    /// </summary>
    void SetObject(UnityEngine.Object obj, string originalURL, string localizedUrl, byte[] objectRaw, bool addToCache, LoadOperationContext currentDownloadContext) {
      _context.Object = obj;
      if (addToCache) {
        _dataCache.Add(originalURL, localizedUrl, I2.Loc.LocalizationManager.CurrentLanguage, obj, objectRaw);
      }

      _context.Error = null;
      _context.progress = 1.0f;
      _context.isDone = true;

      if (currentDownloadContext != null) {
        currentDownloadContext.Object = obj;
        currentDownloadContext.Error = null;
        currentDownloadContext.progress = 1.0f;
        currentDownloadContext.isDone = true;
      }
    }

    void SetError(string error, LoadOperationContext virtualDownloadContext) {
      _context.Error = error;
      if (virtualDownloadContext != null) {
        virtualDownloadContext.Error = error;
        virtualDownloadContext.progress = 1.0f;
        virtualDownloadContext.isDone = true;
      }

    }
  }

  /// <summary>
  /// Once cancelled, the operation reports done, no waiting, full progress and a null object,
  /// whatever the context holds. Error is passed through.
  /// </summary>
  internal class MultiUrlObjecLoadOperation<T> : CancellableObjectLoadOperation<T> where T : UnityEngine.Object {
    private LoadOperationContext _context;
    public MultiUrlObjecLoadOperation(LoadOperationContext context) { _context = context; }

    public override bool keepWaiting { get { return Canceled ? false : _context.keepWaiting; } }
    public override T Object { get { return Canceled ? null : _context.Object as T; } }
    public override bool isDone { get { return _context.isDone || Canceled; } }
    public override float progress { get { return Canceled ? 1.0f : _context.progress; } }
    public string Error { get { return _context.Error; } }
  }
}
