/*
 * Stand-in for the Unity engine (not the engine): WWW and UnityEngine.Networking.UnityWebRequest
 * over real HTTP (System.Net.Http); file:// URLs read the local file. A request starts when it is
 * made (WWW) or sent (UnityWebRequest) and completes on a worker thread, so isDone can be polled
 * from a coroutine (yield return www; yield return request.SendWebRequest()) or from a waiting
 * thread. As in Unity: an HTTP status of 400 or more sets error (and the body is still there);
 * WWW.responseHeaders holds the response headers plus "STATUS" = the status line
 * (e.g. "HTTP/1.1 200 OK"); a WWW with post data sends a POST (Content-Type
 * application/x-www-form-urlencoded unless a header sets it), otherwise a GET.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly CancellationTokenSource mCancel = new CancellationTokenSource();
		private volatile WebTransport.Result mResult;
		private string mText;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			string method = postData != null ? "POST" : "GET";
			WebTransport.Send(method, url, postData, headers, "application/x-www-form-urlencoded", mCancel.Token)
				.ContinueWith(t => mResult = t.Result, TaskContinuationOptions.ExecuteSynchronously);
		}

		public string url { get; private set; }

		public bool isDone { get { return mResult != null; } }

		public float progress { get { return isDone ? 1f : 0f; } }

		/// <summary>Null on success; the failure, or "CODE REASON" for an HTTP status of 400 or more.</summary>
		public string error
		{
			get
			{
				WebTransport.Result r = mResult;
				if (r == null)
					return null;
				if (r.Error != null)
					return r.Error;
				return r.Status >= 400 ? r.Status + " " + r.Reason : null;
			}
		}

		public byte[] bytes
		{
			get
			{
				WebTransport.Result r = mResult;
				return r != null ? r.Data : null;
			}
		}

		/// <summary>The body read as UTF-8.</summary>
		public string text
		{
			get
			{
				WebTransport.Result r = mResult;
				if (r == null)
					return null;
				return mText ?? (mText = WebTransport.Decode(r.Data));
			}
		}

		/// <summary>
		/// The downloaded image as a blank texture of its size (a PNG's, else 1x1): the stand-in
		/// decodes no pixels.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				byte[] data = bytes;
				int width = 1, height = 1;
				if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
				{
					width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
					height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				}
				return new Texture2D(width, height, TextureFormat.ARGB32, false);
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get
			{
				WebTransport.Result r = mResult;
				return r != null ? r.Headers : new Dictionary<string, string>();
			}
		}

		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>Cancels a request still running.</summary>
		public void Dispose()
		{
			if (!isDone)
				mCancel.Cancel();
		}
	}

	/// <summary>The HTTP and file transfers behind WWW and UnityWebRequest.</summary>
	internal static class WebTransport
	{
		internal sealed class Result
		{
			public long Status;
			public string Reason = string.Empty;
			public string Version = "1.1";
			public byte[] Data = new byte[0];
			public string Error;
			public Dictionary<string, string> Headers = new Dictionary<string, string>();
		}

		private static readonly System.Net.Http.HttpClient sClient = new System.Net.Http.HttpClient(
			new SocketsHttpHandler { UseCookies = false, AllowAutoRedirect = true });

		internal static async Task<Result> Send(string method, string url, byte[] body, IEnumerable<KeyValuePair<string, string>> headers, string defaultContentType, CancellationToken cancel)
		{
			var result = new Result();
			try
			{
				var uri = new Uri(url);
				if (uri.IsFile)
				{
					result.Data = await File.ReadAllBytesAsync(uri.LocalPath, cancel).ConfigureAwait(false);
					result.Status = 200;
					return result;
				}
				if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
				{
					result.Error = "Unsupported protocol: " + uri.Scheme;
					return result;
				}
				using (var request = new HttpRequestMessage(new HttpMethod(method), uri))
				{
					if (body != null)
						request.Content = new ByteArrayContent(body);
					bool contentTypeSet = false;
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> header in headers)
						{
							if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
							{
								if (request.Content == null)
									continue;
								request.Content.Headers.Remove("Content-Type");
								contentTypeSet = request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
							}
							else if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
								request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
					if (request.Content != null && !contentTypeSet && defaultContentType != null)
						request.Content.Headers.TryAddWithoutValidation("Content-Type", defaultContentType);
					using (HttpResponseMessage response = await sClient.SendAsync(request, cancel).ConfigureAwait(false))
					{
						result.Status = (long)response.StatusCode;
						result.Reason = response.ReasonPhrase ?? string.Empty;
						result.Version = response.Version.ToString(2);
						result.Data = await response.Content.ReadAsByteArrayAsync(cancel).ConfigureAwait(false);
						foreach (var header in response.Headers)
							result.Headers[header.Key] = string.Join(", ", header.Value);
						foreach (var header in response.Content.Headers)
							result.Headers[header.Key] = string.Join(", ", header.Value);
						result.Headers["STATUS"] = "HTTP/" + result.Version + " " + result.Status + " " + result.Reason;
					}
				}
			}
			catch (OperationCanceledException) when (cancel.IsCancellationRequested)
			{
				result.Error = "Request aborted";
			}
			catch (Exception e)
			{
				result.Error = e.InnerException != null ? e.Message + " (" + e.InnerException.Message + ")" : e.Message;
			}
			return result;
		}

		internal static string Decode(byte[] data)
		{
			if (data == null)
				return null;
			using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
				return reader.ReadToEnd();
		}
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] mData;

		public byte[] data { get { return mData; } }

		/// <summary>The body read as UTF-8.</summary>
		public string text { get { return WebTransport.Decode(mData); } }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest request)
		{
			webRequest = request;
		}

		public UnityWebRequest webRequest { get; private set; }
	}

	public class UnityWebRequest : IDisposable
	{
		private readonly CancellationTokenSource mCancel = new CancellationTokenSource();
		private UnityWebRequestAsyncOperation mOperation;
		private volatile bool mDone;

		private UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
			downloadHandler = new DownloadHandler();
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET");
		}

		public string url { get; set; }

		public string method { get; set; }

		public DownloadHandler downloadHandler { get; set; }

		public bool isDone { get { return mDone; } }

		/// <summary>Null on success; the failure, or the status line for an HTTP status of 400 or more.</summary>
		public string error { get; private set; }

		public long responseCode { get; private set; }

		/// <summary>Starts the request (once); the operation is done when the response is in.</summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (mOperation != null)
				return mOperation;
			mOperation = new UnityWebRequestAsyncOperation(this);
			WebTransport.Send(method, url, null, null, null, mCancel.Token).ContinueWith(t =>
			{
				WebTransport.Result r = t.Result;
				responseCode = r.Status;
				if (r.Error != null)
					error = r.Error;
				else if (r.Status >= 400)
					error = "HTTP/" + r.Version + " " + r.Status + " " + r.Reason;
				if (downloadHandler != null)
					downloadHandler.mData = r.Data;
				mDone = true;
				mOperation.SetDone();
			}, TaskContinuationOptions.ExecuteSynchronously);
			return mOperation;
		}

		/// <summary>The older name of SendWebRequest.</summary>
		public AsyncOperation Send()
		{
			return SendWebRequest();
		}

		public void Dispose()
		{
			if (!mDone)
				mCancel.Cancel();
		}
	}
}
