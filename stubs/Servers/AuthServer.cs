/*
 * Stand-in game servers: the auth server, HTTP on localhost (the game's config names
 * http://localhost:9000/). It makes guest accounts and logs them in, handing out the meta server's
 * address and a per-login session key; it holds nothing of its own (accounts are in GameState).
 *
 *   GET|POST /create        → 200 {"accountKey": "32 hex", "playerId": long, "sessionId": same key}
 *   GET|POST /create_guest  → the same (its caller reads "sessionId" and "playerId")
 *   POST /login  {"accountKey" (or "sessionId"), "protocol", "resource", "client"}
 *                → 200 {"host": "127.0.0.1", "port": meta TCP port, "srv": meta server name, "key": session key,
 *                       and the account's player info: "playerId", "name", the social ids (SocialBinding.cs)}
 *                → 401 {"error": ..., "code": -2 (the game's AuthorizationErrorSubCode PlayerNotFound)} for an
 *                  unknown key, 400 for a body that is not such JSON
 *   POST /bind, /unbind, /restore: social accounts (SocialBinding.cs)
 *   GET /news/index.json, /news/Images/NAME: the news feed (the game's News reads it), the files of
 *                Data/news beside the program; 404 for a file not there
 *   POST /statistics: a statistics event (ClientServices.cs)
 *   GET /daily_event        → 200 the daily event the game shows once a day (Data/daily_event.json: "id",
 *                             "image", "url"; an image named without a scheme is served here, its URL made absolute)
 *   GET /daily_event.png    → 200 that image (Data/daily_event.png, blank)
 *   GET /special_offer.png  → 200 the banner of the special offers (Data/special_offer.png, blank)
 *   anything else → 404 {"error": ...}
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Servers
{
    public sealed class AuthServer
    {
        private const string Name = "auth";
        // The game's AuthorizationErrorSubCode.PlayerNotFound.
        private const int PlayerNotFound = -2;

        private readonly GameState mState;
        private readonly ServerLog mLog;
        private readonly int mRequestedPort;
        private readonly string mMetaHost;
        private readonly int mMetaPort;
        private readonly string mMetaName;
        private HttpListener mListener;

        public AuthServer(GameState state, ServerLog log, int port, string metaHost, int metaPort, string metaName)
        {
            mState = state;
            mLog = log;
            mRequestedPort = port;
            mMetaHost = metaHost;
            mMetaPort = metaPort;
            mMetaName = metaName;
        }

        /// <summary>The port listened on after Start.</summary>
        public int Port { get; private set; }

        /// <summary>Listens on localhost and 127.0.0.1; port 0 takes a free one. Throws HttpListenerException when the port is taken.</summary>
        public void Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                int port = mRequestedPort != 0 ? mRequestedPort : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://localhost:" + port + "/");
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException)
                {
                    listener.Close();
                    if (mRequestedPort != 0 || attempt >= 5)
                    {
                        throw;
                    }

                    continue;
                }

                mListener = listener;
                Port = port;
                break;
            }

            mLog.Write(Name, "listening on http://localhost:{0}/", Port);
            Task.Run(AcceptLoop);
        }

        public void Stop()
        {
            if (mListener != null && mListener.IsListening)
            {
                mListener.Close();
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await mListener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    // Stopped.
                    return;
                }

                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    mLog.Write(Name, "{0} {1}: failed: {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath, e.Message);
                    Reply(context, 500, new { error = "internal error" });
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath.Trim('/');
            switch (path)
            {
                case "create":
                case "create_guest":
                    Account account;
                    lock (mState.Sync)
                    {
                        account = mState.CreateAccount();
                    }

                    mLog.Write(Name, "/{0}: account created: {1}, balance {2}", path, account, ShopHandlers.Text(account.Balance));
                    Reply(context, 200, new { accountKey = account.AccountKey, playerId = account.PlayerId, sessionId = account.AccountKey });
                    return;
                case "login":
                    Login(context);
                    return;
                case "bind":
                case "unbind":
                case "restore":
                case "statistics":
                    Social(context, path);
                    return;
                case "daily_event":
                    DailyEvent(context);
                    return;
                case "daily_event.png":
                case "special_offer.png":
                    ReplyFile(context, "image/png", Path.Combine(AppContext.BaseDirectory, "Data", path));
                    mLog.Write(Name, "GET /{0}", path);
                    return;
                default:
                    if (path.StartsWith("news/", StringComparison.Ordinal))
                    {
                        News(context, path);
                        return;
                    }
                    mLog.Write(Name, "{0} /{1}: no such endpoint", request.HttpMethod, path);
                    Reply(context, 404, new { error = "no such endpoint: /" + path });
                    return;
            }
        }

        private void News(HttpListenerContext context, string path)
        {
            string file = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "Data", path));
            string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "Data", "news")) + Path.DirectorySeparatorChar;
            if (!file.StartsWith(root, StringComparison.Ordinal) || !File.Exists(file))
            {
                mLog.Write(Name, "GET /{0}: no such news file", path);
                Reply(context, 404, new { error = "no such news file: /" + path });
                return;
            }
            byte[] body = File.ReadAllBytes(file);
            context.Response.StatusCode = 200;
            context.Response.ContentType = file.EndsWith(".json", StringComparison.Ordinal) ? "application/json" : "image/png";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
            mLog.Write(Name, "GET /{0}: {1} bytes", path, body.Length);
        }

        private void Login(HttpListenerContext context)
        {
            string key, protocol, resource, client;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                using (var json = JsonDocument.Parse(body))
                {
                    var root = json.RootElement;
                    key = Text(root, "accountKey") ?? Text(root, "sessionId");
                    protocol = Text(root, "protocol");
                    resource = Text(root, "resource");
                    client = Text(root, "client");
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException)
            {
                mLog.Write(Name, "/login: the body is not a JSON object: 400");
                Reply(context, 400, new { error = "the body must be a JSON object with accountKey" });
                return;
            }

            string sessionKey;
            Account account;
            System.Collections.Generic.Dictionary<string, object> answer = null;
            lock (mState.Sync)
            {
                account = mState.FindByKey(key);
                sessionKey = GameState.NewKey();
                if (account != null)
                {
                    account.SessionKey = sessionKey;
                    answer = SocialBinding.Info(account);
                }
            }

            if (account == null)
            {
                mLog.Write(Name, "/login: unknown accountKey '{0}': 401", key);
                Reply(context, 401, new { error = "unknown accountKey", code = PlayerNotFound });
                return;
            }

            mLog.Write(Name, "/login: {0} (protocol {1}, resource {2}, client {3}) -> {4} {5}:{6}, session key {7}",
                account, protocol, resource, client, mMetaName, mMetaHost, mMetaPort, sessionKey);
            answer["host"] = mMetaHost;
            answer["port"] = mMetaPort;
            answer["srv"] = mMetaName;
            answer["key"] = sessionKey;
            Reply(context, 200, answer);
        }

        private void Social(HttpListenerContext context, string path)
        {
            int status;
            string note;
            object answer;
            try
            {
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                using (var json = JsonDocument.Parse(reader.ReadToEnd()))
                {
                    lock (mState.Sync)
                    {
                        answer = path == "statistics" ? ClientServices.Statistics(mState, json.RootElement, out status, out note)
                            : SocialBinding.Handle(mState, path, json.RootElement, out status, out note);
                    }
                }
            }
            catch (JsonException)
            {
                status = 400;
                note = "the body is not JSON";
                answer = new { code = SocialBinding.IncorrectData };
            }

            mLog.Write(Name, "/{0}: {1}: {2}", path, note, status);
            Reply(context, status, answer);
        }

        private static string Text(JsonElement root, string name)
        {
            JsonElement value;
            return root.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        private void DailyEvent(HttpListenerContext context)
        {
            var data = JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, string>>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "daily_event.json")));
            string image;
            if (data.TryGetValue("image", out image) && !image.Contains("://"))
            {
                data["image"] = new Uri(context.Request.Url, "/" + image).ToString();
            }

            mLog.Write(Name, "/daily_event: {0}", data["id"]);
            Reply(context, 200, data);
        }

        private static void ReplyFile(HttpListenerContext context, string type, string file)
        {
            var bytes = File.ReadAllBytes(file);
            var response = context.Response;
            response.StatusCode = 200;
            response.ContentType = type;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private static void Reply(HttpListenerContext context, int status, object body)
        {
            var bytes = JsonSerializer.SerializeToUtf8Bytes(body);
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
