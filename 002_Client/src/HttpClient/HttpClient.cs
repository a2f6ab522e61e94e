using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;


using UnityEngine;


namespace HttpClient
{
    public class HttpClient : IHttpClient
    {
        private const float TIMEOUT = 30.0f;

        private static HttpClient _instance;
        private static HttpClient _instanceForStatistics;
        private readonly float _waitQuant = 0.2f;
        private readonly Shared.TinyConcurrentQueue<RequestBase> _queue = new Shared.TinyConcurrentQueue<RequestBase>();
        /// <summary>
        /// Holds the request the coroutine is currently processing.
        /// </summary>
        private RequestBase _curr;
        private string _urlRoot;

        private HttpClientHelperBehaviour helper;

        private HttpClient(string name)
        {
            // The helper component hosts the coroutine; DontDestroyOnLoad keeps it running across
            // scene loads.
            GameObject instance = new GameObject(name, typeof(HttpClientHelperBehaviour));
            UnityEngine.Object.DontDestroyOnLoad(instance);       
            helper = instance.GetComponent<HttpClientHelperBehaviour>();
            helper.StartCoroutine(routine());
        }

        public static HttpClient Instance
        {
            get
            {
                // Creation is lazy and unsynchronised; first access must happen on Unity's main
                // thread because it creates a GameObject.
                if (_instance == null)
                {
                    _instance = new HttpClient("HTTPClient");
                }
                return _instance;
            }
        }

        public static HttpClient InstanceForStatistics
        {
            get
            {
                if (_instanceForStatistics == null)
                {
                    _instanceForStatistics = new HttpClient("HTTPClientForStatistics");
                }
                return _instanceForStatistics;
            }
        }

        /// <summary>
        /// Later requests whose url is not absolute are made relative to this root.
        /// </summary>
        public void SetUrlRoot(string urlRoot)
        {
            _urlRoot = urlRoot;
        }

        bool IHttpClient.init(string baseUrl, bool reinit)
        {
            // An existing root is kept and false is returned unless reinit is set; otherwise the
            // root is replaced and true is returned.
            if (!reinit && !string.IsNullOrEmpty(_urlRoot))
                return false;
            SetUrlRoot(baseUrl);
            return true;
        }

        void IHttpClient.sendPOST(string command, string jsonData, Action<IResponse> callback)
        {
            sendPOSTJson(command, jsonData, callback);
        }

        public void sendPOST(string url, byte[] body, Dictionary<string, string> headers, Action<IResponse> callback)
        {
            _queue.Enqueue(new RequestPOST(_url(url), callback, body, headers));
        }

        public void sendPOSTJson(string url, string jsonData, Action<IResponse> callback, IEnumerable<KeyValuePair<string, string>> headers = null)
        {
            _queue.Enqueue(new RequestPOSTJson(_url(url), callback, jsonData, headers));
        }

        public void sendGET(string url, Dictionary<string, object> param, Action<IResponse> callback)
        {
            _queue.Enqueue(new RequestGET(_url(url), callback, param));
        }

        private string _url(string url)
        {
            if (string.IsNullOrEmpty(_urlRoot) || url.Contains("://"))
                return url;
            return RequestBase.concatUrl(_urlRoot, url);
        }

        private IEnumerator routine()
        {
            while (true)
            {
                // Realtime waiting keeps the polling interval independent of Time.timeScale.
                yield return new WaitForSecondsRealtime(_waitQuant);
                // Waiting for current request before start next
                while (_queue.TryDequeue(out _curr))
                {
                    // Creating the WWW through getProvider starts the request.
                    WWW www = _curr.getProvider();
                    float timer = 0;
                    bool failed = false;
                    // waiting 
                    while (!www.isDone)
                    {
                        // The 30 s limit is measured in Time.unscaledDeltaTime, so a paused or
                        // slowed timescale does not stretch it.
                        if (timer > TIMEOUT)
                        {
                            failed = true;
                            break;
                        }
                        timer += Time.unscaledDeltaTime;
                        // waiting until next frame
                        yield return null; 
                    }
                    // Requests without a callback are still awaited and disposed, but no Response
                    // is built.
                    if (_curr.callback != null)
                    {
                        int statusCode = _statusCode(www, failed);
                        Response responce;
                        if (!failed)
                        {
                            responce = new Response(www.text, www.error, statusCode); 
                        }
                        else
                        {
                            // On timeout, the body is null, the error is "timeout" and the status
                            // is -1.
                            responce = new Response(null, "timeout", statusCode); 
                        }
                        _curr.callback(responce);
                    }
                    // Every request is disposed here once it has been handled.
                    www.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the parsed status, or -1 on timeout, missing headers, a missing status header,
        /// or a value that does not parse; each -1 case is logged.
        /// </summary>
        private int _statusCode(WWW www, bool failed)
        {
            const string statusHeaderName1 = "status";
            const string statusHeaderName2 = "status-code";

            if (!failed)
            {
                string responseStatus;
                if (www.responseHeaders == null)
                {
                    Log.e("Null responce headers during request {0}", www.url);
                }
                else if (CollectionUtils.DictionatyTryGetValueNonCaseKey(www.responseHeaders.GetEnumerator(),
                    new string[] { statusHeaderName1, statusHeaderName2 }, out responseStatus))
                {
                    // format is: 
                    //  status: HTTP/1.1 404 Not Found, or
                    //  status-code: 404
                    //  status-code: 200
                    MatchCollection models = Regex.Matches(responseStatus, @"(?:^|\s)\d{3}");
                    // Needs exactly one three-digit group that starts the value or follows whitespace; for example
                    // "HTTP/1.1 404 Not Found" yields " 404". Zero or several matches both give
                    // -1.
                    if (models.Count == 0 || models.Count > 1)
                    {
                        Log.e("Cant find HTTP status code in response headers. Empty or more than 1 code in {0}", responseStatus);
                    }
                    else
                    {
                        // Trim removes the whitespace captured before the digits.
                        responseStatus = models[0].Value.Trim();
                        int statusCode;
                        if (Int32.TryParse(responseStatus, out statusCode))
                        {
                            return statusCode;
                        }
                        else
                        {
                            Log.e("Failed convert to numeric type {0}", responseStatus);
                        }
                    }
                }
                else
                {
                    Log.e("Cant find status header in responce headers in {0}", www.url);
                }
                return -1;
            }
            else
            {
                Log.e("Timeout {0}", www.url);
                return -1;
            }
        }
    }
    class HttpClientHelperBehaviour : MonoBehaviour
    {
        void OnApplicationQuit()
        {
            // Stopping coroutines on quit ends the request loop, which otherwise never exits.
            StopAllCoroutines();
        }
    }
}
