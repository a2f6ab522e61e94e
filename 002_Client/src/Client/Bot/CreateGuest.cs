/*
 * Requests a guest account from the auth host as soon as it is constructed, sending a GET to the
 * "create" path with empty content. On a response without error it parses the JSON body, reads the
 * account key and player id, and passes both with itself as sender to the finish callback. On an
 * HTTP error it logs the status and body and calls the error callback with the status code. Both
 * callbacks must be set before construction.
 */
using System.Collections.Generic;
using Facebook.MiniJSON;
using HttpClient;

namespace Client.Bot
{
  public class CreateGuest
  {
    public delegate void OnCreateGuest(long playerId, string sessionID, object sender);

    public delegate void OnErrorCallback(string error, object sender);


    private readonly OnCreateGuest mFinishCallback;
    private readonly OnErrorCallback mErrorCallback;

    #region AuthServer

    private readonly string mAuthHost;

    #endregion

    public CreateGuest(string authHost, OnCreateGuest finishCallback, OnErrorCallback errorCallback)
    {
      mAuthHost = authHost;
      mFinishCallback = finishCallback;
      mErrorCallback = errorCallback;
      Execute();
    }

    private void Execute()
    {
      var content = new Dictionary<string, object>();
      string url = RequestBase.concatUrl(mAuthHost, "create"); // CreateGuestHostUrl
      global::HttpClient.HttpClient.Instance.sendGET(
         url,
         content, resp =>
         {
           // An empty or null error string marks success.
           if (string.IsNullOrEmpty(resp.getError()))
           {
             string responseContent = resp.getContent();

             var response = Json.Deserialize(responseContent) as Dictionary<string, object>;
             // The body is expected to hold "accountKey" and "playerId"; a missing key or other
             // type throws inside this handler.
             var sessionId = (string) response["accountKey"];
             var playerId = (long) response["playerId"];

             mFinishCallback(playerId, sessionId, this);
             Log.i("pid: {0}", playerId);
           }
           else
           {
             Log.e("HTTP Error occured, {0} - {1}", resp.getStatusCode(), resp.getError());
             if (resp.getContent() != null)
             {
               Log.i(resp.getContent());
             }

            mErrorCallback("Server offline. StatusCode=" + resp.getStatusCode(), this);
          }
         });
    }
  }
}
