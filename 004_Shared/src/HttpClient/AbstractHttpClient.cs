/*
 * A callback-based HTTP client. init sets a base URL. POST sends a JSON body and GET sends a
 * parameter dictionary, and each hands its result to a callback as an IResponse with error,
 * content and status code.
 */
using System;
using System.Collections.Generic;

namespace HttpClient {
	public interface IResponse {
		string getError();
		string getContent();
		Int32 getStatusCode();
	}

	public interface IHttpClient {
		bool init(string baseUrl, bool reinit);
		void sendPOST(string command, string jsonData, Action<IResponse> callback);
		void sendGET(string command, Dictionary<string, object> param, Action<IResponse> callback);
	}
}
