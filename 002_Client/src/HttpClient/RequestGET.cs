using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace HttpClient
{
	internal class RequestGET : RequestBase
	{
		private readonly Dictionary<string, object> _param;

		/// <summary>
		/// Internal HTTP GET request
		/// </summary>
		/// <param name="url">URL of a service</param>
		/// <param name="callback">Request callback</param>
		/// <param name="param">Optional parameters bundle. Can be null</param>
		/// 
		/// <b>Note:</b> please consider to use HttpClient class
		/// <seealso cref="HttpClient.HttpClient.GET(string,System.Action{HttpClient.IResponse},System.Collections.Generic.Dictionary{string,object})"/>
		/// 
		public RequestGET(string url, Action<IResponse> callback, Dictionary<string, object> param) : base(url, callback)
		{
			_param = param;
		}

		public override WWW getProvider()
		{
			// Keys and values are URL encoded before they are appended to the query.
			var temp = url + _getParams(_param);
			Log.d("GET " + temp);
			return new WWW(temp);
		}

		private static string _getParams(Dictionary<string, object> param)
		{
			// Null or empty params give an empty string, so the URL is used as is.
			if (param != null && param.Count != 0)
			{
				var result = new StringBuilder();
				result.Append('?');
				// Set after the first pair so '&' goes only between pairs, e.g. "?a=1&b=2".
				bool is1 = false;
				foreach (var item in param)
				{
					if (is1)
						result.Append('&');
					result.Append(Uri.EscapeDataString(item.Key));
					result.Append('=');
					// Values are written with ToString(); a null value gives "key=".
					result.Append(Uri.EscapeDataString(Convert.ToString(item.Value)));
					is1 = true;
				}

				return result.ToString();
			}

			return string.Empty;
		}
	}

	public class Response : IResponse
	{
		protected readonly string content;
		protected readonly string error;
		protected readonly int statusCode;

		public Response(string content, string error, int statusCode)
		{
			this.content = content;
			this.error = error;
			this.statusCode = statusCode;
		}

		public string getError()
		{
			return error;
		}

		public string getContent()
		{
			return content;
		}

		public int getStatusCode()
		{
			return statusCode;
		}
	}
}
