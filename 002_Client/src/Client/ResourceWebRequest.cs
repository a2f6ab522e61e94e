/*
 * Reads a URL as an IResourceFile by sending a fresh GET on each read. The calling thread is
 * blocked, polling every millisecond, until the request is done, and any non-empty error text is
 * thrown as an IOException.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

namespace Client
{
	public class ResourceWebRequest : IResourceFile
	{
		private string url;

		public ResourceWebRequest(string url)
		{
			this.url = url;
			Log.d("ResourceWebRequest {0}", url);
		}

		public string ReadAllText()
		{
			using (var www = UnityWebRequest.Get(this.url))
			{
				www.Send();

				while(!www.isDone)
				{
					Thread.Sleep(1);
				}

				if (!string.IsNullOrEmpty(www.error))
				{
					throw new System.IO.IOException(www.error);
				}

				// Nothing is cached, so repeated reads download the content again.
				return www.downloadHandler.text;
			}
		}

		public byte[] ReadAllBytes()
		{
			using (var www = UnityWebRequest.Get(this.url))
			{
				www.Send();

				while(!www.isDone)
				{
					Thread.Sleep(1);
				}

				if (!string.IsNullOrEmpty(www.error))
				{
					throw new System.IO.IOException(www.error);
				}

				return www.downloadHandler.data;
			}
		}
	}
}
