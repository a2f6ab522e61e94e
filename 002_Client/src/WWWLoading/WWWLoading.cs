/*
 * Wraps asset loads in cancellable operations that a coroutine can wait on. LocalLoader lives on
 * its own persistent GameObject and starts an async load of the localized path through the
 * resource system. It waits for the load, passes the result to the caller's callback unless the
 * operation was canceled, and then destroys itself. ObjectLocalLoadOperation forwards to the
 * resource loader and ObjectRemoteLoadOperation to a WWW request. Once canceled, both report done,
 * no further waiting and full progress.
 */
using UnityEngine;
using System;
using System.Collections;
using Client.Utils;
using Object = UnityEngine.Object;

namespace WWWLoading
{

	/// <summary>
	/// Holds a single callback and user state, so a second DownloadObject call on the same loader
	/// replaces the first call's callback.
	/// </summary>
	public class LocalLoader : MonoBehaviour 
	{								
		Delegate _callback;
        object _userState;
		
		public static LocalLoader CreateLoading ()
		{						
			GameObject go = new GameObject("LocalLoader", typeof(LocalLoader)); 
			// Kept across scene loads so a pending callback can still fire; the coroutine destroys
			// the object when it finishes.
			DontDestroyOnLoad(go);
			return go.GetComponent<LocalLoader>();
		}
		
		public CancellableObjectLoadOperation<T> DownloadObject<T>(string url, string localizedURL, DataLoaderCallback<T> callback, object userState) where T : UnityEngine.Object
		{
            _userState = userState;
            _callback = callback;
            var result = new ObjectLocalLoadOperation<T>(Client.ResourceSystem.Instance.LoadAssetAsync<T>(localizedURL));
            StartCoroutine(DownloadCoroutine(url, localizedURL, result));
            return result;
        }

        IEnumerator DownloadCoroutine<T> (string url, string localizedURL, ObjectLocalLoadOperation<T> request) where T : UnityEngine.Object
		{
            if (request != null)
            {
                yield return request;
            }
            
            // The originalCaller argument is always null here, and url is only passed through to
            // the callback.
            if (!request.Canceled && _callback != null)
            {
                ((DataLoaderCallback<T>)_callback).Invoke(request, url, localizedURL, request != null ? request.Object : default(T), _userState, null);
            }

            // Cleared before destruction whether or not it was invoked.
            _callback = null;

            // destroy self.
            MonoBehaviour.Destroy(gameObject);
		}
	}

    class ObjectLocalLoadOperation<T> : CancellableObjectLoadOperation<T> where T : UnityEngine.Object
    {
        Client.Utils.ObjectLoadOperation<T> _loader;

        public ObjectLocalLoadOperation(Client.Utils.ObjectLoadOperation<T> loader)
        {
            _loader = loader;
        }

        public override bool keepWaiting
        {
            get
            {
                if (Canceled) return false;
                return _loader.keepWaiting;
            }
        }

        public override T Object
        {
            get
            {
                if (Canceled) return default(T);
                return _loader.Object;
            }
        }

        public override bool isDone
        {
            get
            {
                return _loader.isDone || Canceled;
            }
        }

        public override float progress
        {
            get 
            {
                if (Canceled) return 1f;
                return _loader.progress;           
            }
        }
    }

    class ObjectRemoteLoadOperation<T> : CancellableObjectLoadOperation<T> where T : UnityEngine.Object
    {
        WWW _request;
        Type _objectType;

        T _object;
        bool _keepWaiting;
        bool _isDone;
        float _progress;
        string _error;
        bool _lockWWWRequest;

		public ObjectRemoteLoadOperation(WWW request)
		{
			_request = request;
			_objectType = typeof(T);
		}

		public override bool keepWaiting 
		{
			get
			{
				if (_lockWWWRequest) return _keepWaiting;
                if (Canceled) return false;
				return !_request.isDone;
			}
		}

		public override T Object
		{
			get
			{
				// After locking, the stored object is returned even if the operation is canceled
				// later.
				if (!_lockWWWRequest && Canceled) return default(T);
				if (_object == null)
				{
					SetObject();
				}

				return _object;
			}
		}

		public override bool isDone
		{
			get
			{
				if (_lockWWWRequest) return _isDone;
				return _request.isDone || Canceled;
			}
		}

		public override float progress
		{
			get 
			{
				if (_lockWWWRequest) return _progress;
                if (Canceled) return 1f;
				return _request.progress;
			}
		}									      

		public string Error
		{
			get
			{
				if (_lockWWWRequest) return _error;   
				return _request.error;										 
			}
		}

        /// <summary>
        /// Converts only once, and only from a finished, error-free, unlocked request. Texture2D is
        /// taken as is, and Sprite is built over the whole texture with a centred pivot, such as
        /// Rect(0,0,256,128) for a 256 by 128 texture. Any other type stays null.
        /// </summary>
        void SetObject()
        {
            if (String.IsNullOrEmpty(Error) && !_lockWWWRequest && _request.isDone && _object == null)
            {
                if (_objectType == typeof(UnityEngine.Texture2D))
                {
                    _object = _request.texture as T;
                }
                else if (_objectType == typeof(UnityEngine.Sprite))
                {
                    var texture2d = _request.texture;
                    _object = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f)) as T;
                }
            }
        }

        /// <summary>
        /// Snapshots state and disposes the WWW; SetObject runs before the lock flag is set because
        /// it refuses to read a locked request.
        /// </summary>
        internal void LockWWWRequest()
        {
            if (!_lockWWWRequest && !Canceled)
            {
                _keepWaiting = false;
                _isDone = true;
                _progress = _request.progress;
                _error = _request.error;
                SetObject();

                _lockWWWRequest = true;
                _request.Dispose();
            }
        }
    }
}
