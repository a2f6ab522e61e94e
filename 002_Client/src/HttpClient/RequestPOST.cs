using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace HttpClient
{
	internal class RequestPOST : RequestBase
	{
		private readonly byte[] _body;
		private readonly Dictionary<string, string> _headers;

		/// <summary>
		/// Internal HTTP POST request
		/// </summary>
		/// <param name="url">URL of a service</param>
		/// <param name="callback">Request callback</param>
		/// <param name="body">Content data</param>
		/// <param name="headers">Request headers</param>
		/// 
		/// <b>Note:</b> please consider to use HttpClient class
		/// <seealso cref="HttpClient.HttpClient.POST(string,System.Action{HttpClient.IResponse},byte[],System.Collections.Generic.Dictionary{string,string})"/>
		/// 
		public RequestPOST(string url, Action<IResponse> callback, byte[] body, Dictionary<string, string> headers) : base(url, callback)
		{
			_body = body;
			_headers = headers;
		}

		public override WWW getProvider()
		{
			// A null body is logged as length 0 and passed to WWW as is.
			Log.d("POST {0}  byte array Length {1}", url, _body == null ? 0 : _body.Length);
			// Headers go to WWW unchanged; null means no extra headers.
			return new WWW(url, _body, _headers);
		}
	}

	internal class RequestPOSTJson : RequestBase
	{
		private readonly string _jsonData;
		private readonly IEnumerable<KeyValuePair<string, string>> _headers;

		/// <summary>
		/// Internal HTTP POST request
		/// </summary>
		/// <param name="url">URL of a service</param>
		/// <param name="callback">Request callback</param>
		/// <param name="jsonData">Content data</param>
		/// <param name="headers">Request headers</param>
		/// 
		/// <b>Note:</b> please consider to use HttpClient class
		/// <seealso cref="HttpClient.HttpClient.POST(string,System.Action{HttpClient.IResponse},byte[],System.Collections.Generic.Dictionary{string,string})"/>
		/// 
		public RequestPOSTJson(string url, Action<IResponse> callback, string jsonData, IEnumerable<KeyValuePair<string, string>> headers = null) : base(url, callback)
		{
			_jsonData = jsonData;
			_headers = headers;
		}

		public override WWW getProvider()
		{
			// UTF-8 encoding keeps every character of the JSON intact.
			var bytes = Encoding.UTF8.GetBytes(_jsonData.ToCharArray());
			// The log is cut to the first 100 characters so large payloads don't flood it.
			Log.d("POST {0}  {1}", url, _jsonData.Length <= 100 ? _jsonData : _jsonData.Substring(0, 100));

			// Content-Type is set first so a caller's header with the same key replaces it.
			var headers = new Dictionary<string, string> {{"Content-Type", "application/json"}};
			if (_headers != null)
			{
				foreach (var pair in _headers)
				{
					// Indexer assignment means a later duplicate key wins instead of throwing.
					headers[pair.Key] = pair.Value;
				}
			}

			return new WWW(url, bytes, headers);
		}
	}
}
