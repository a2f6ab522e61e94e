/*
 * Logs a bot in through an HTTP auth step and then the meta front server. The constructor starts
 * the flow at once: execute posts a JSON body with the account key, protocol value, resource hash
 * and build version to the auth host's login path. A successful reply supplies the host, port,
 * server name and key for the front-server connection, and the caller's callback runs from the
 * meta OnConnect event. An HTTP error or a failed connect goes to the error callback instead.
 */
using System.Security.Cryptography;

using Shared.Protocol;

using Meta.Client.Network;

using MetaGame;

using static Log;

namespace Client.Bot
{
    class Login
    {
        public delegate void OnLoginDelegate(object sender);
        private OnLoginDelegate mCallback;
        private CreateGuest.OnErrorCallback mErrorCallback;
        private BotClientContext mContext;


        public Login(BotClientContext ctx, OnLoginDelegate callback, CreateGuest.OnErrorCallback errorCallback)
        {
            GameConfig config = GameConfig.GetInstance();
            mCallback = callback;
            mErrorCallback = errorCallback;
            mContext = ctx;
            // The protocol value is a fixed string passed through unchanged.
            execute("75dff705631341cc35c28e9d5ed306ba", ResourceSystem.Instance.ImportantResourceHash, (string)config.BuildVersion);
        }

        private void execute(string protocol, string resource, string client)
        {
            var dic = new System.Collections.Generic.Dictionary<string, object>();
            dic["accountKey"] = mContext.AccountKey;
            dic["protocol"] = protocol;
            dic["resource"] = resource;
            dic["client"] = client;
            var jsonString = Facebook.MiniJSON.Json.Serialize(dic);

            // Captured so that both callbacks receive this Login as the sender.
            var me = this;
            var url = HttpClient.RequestBase.concatUrl(mContext.StartupData.AuthHost, "login");
            HttpClient.HttpClient.Instance.sendPOSTJson(url, jsonString, (HttpClient.IResponse resp) =>
            {
                if(string.IsNullOrEmpty(resp.getError()))
                {
                    // If no error, than ok...
                    var content = resp.getContent();
                    var respDic = Facebook.MiniJSON.Json.Deserialize(content) as System.Collections.Generic.Dictionary<string, object>;
                    // Each key must be present, because the Dictionary indexer throws
                    // KeyNotFoundException on a missing key.
                    var host = respDic["host"];
                    var port = respDic["port"];
                    var srv = respDic["srv"];
                    var key = respDic["key"];
                    Log.i("Auth srv: {0}", srv);

                    // Connect to meta, Hi, Login
                    var errorStr = string.Empty;
                    // Convert.ToUInt16 throws OverflowException for ports outside 0 to 65535.
                    var server = new ServerInfo { ServerHost = host.ToString(), TcpPort = System.Convert.ToUInt16(port), ServerName = srv.ToString(), ServerKey = key.ToString() };
                    // On a failed connect the error callback fires and OnConnect is never set, so
                    // the success callback cannot run.
                    if(!mContext.Meta.ConnectToFrontServer(server, out errorStr))
                    {
                        Log.e("Error: {0}", errorStr);
                        mErrorCallback("Connect to front server failed: " + errorStr, me);
                        return;
                    }
                    // So, Hi Login is started... Waiting for OK...
                    mContext.Meta.OnConnect = () =>
                    {
                        // here we have an response from server.
                        Log.i("+++ Connect pid={0} to META", client);
                        mCallback(me);
                    };


                }else
                {
                    // Something wrong is happend
                    Log.e("HTTP Error occured, {0} - {1}", resp.getStatusCode(), resp.getError());
                    if (resp.getContent() != null)
                    {
                        Log.w("Resp: {0}", resp.getContent());
                    }
                    // The status code goes into the message; the reply body, if any, was only
                    // logged.
                    mErrorCallback("Server offline. StatusCode=" + resp.getStatusCode(), me);
                }
            });
        }
    }
}
