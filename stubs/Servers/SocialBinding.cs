/*
 * Stand-in game servers: the auth server's social account requests, as the game's SocialNetworks
 * sends them (HTTP POST, JSON). A social account is named by its platform prefix (fb, gc, gp) and
 * an id; the stand-in trusts the credentials it is sent: the id is data.data.token for Facebook and
 * Google Play, data.data.pid for Game Center.
 *
 *   /bind    {"accountKey", "data": {"data": {...}, "snPrefix"}, "overwrite"}
 *            → 200 the player info of the account the social account is bound to now: this one, or
 *              with overwrite the account it was bound to before (the player chose that save);
 *            → 200 {"data": "prefix:id"} when it is bound to another account and overwrite is not
 *              set (the text asks the meta server for that account's data, Player/GetPlayerDataForMerge);
 *            → 409 {"code": GameCenterAlreadyBinding -9 | GooglePlayAlreadyBinding -10 |
 *              FacebookAlreadyBinding -11} when this account has another account of that platform.
 *   /unbind  {"accountKey", "snPrefix"} → 200 the player info without that platform's id.
 *   /restore {"data": {...}, "snPrefix"} → 200 the player info of the account it is bound to;
 *            → 404 {"code": PlayerNotFound -2} when none is.
 *   An unknown accountKey → 401 {"code": -2}; a body that is not such JSON → 400 {"code": IncorrectData -3}.
 *   Player info: {"accountKey", "playerId", "name", "facebookId", "gameCenterId", "googlePlayId"} (ids null when
 *   unbound); the auth server's /login answer carries it too.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Servers
{
    public static class SocialBinding
    {
        public const int PlayerNotFound = -2;
        public const int IncorrectData = -3;

        private static readonly Dictionary<string, int> AlreadyBinding = new Dictionary<string, int>
        {
            { "gc", -9 },
            { "gp", -10 },
            { "fb", -11 },
        };

        /// <summary>The answer to the request at path ("bind", "unbind", "restore"): its status and body, and a few words for the log. Call under Sync.</summary>
        public static object Handle(GameState state, string path, JsonElement body, out int status, out string note)
        {
            string prefix;
            string id;
            var account = state.FindByKey(Text(body, "accountKey"));
            switch (path)
            {
                case "bind":
                    JsonElement data;
                    if (!body.TryGetProperty("data", out data) || !Social(data, out prefix, out id))
                    {
                        return Fail(IncorrectData, 400, "no social account", out status, out note);
                    }

                    if (account == null)
                    {
                        return Fail(PlayerNotFound, 401, "unknown accountKey", out status, out note);
                    }

                    JsonElement overwrite;
                    var bound = state.FindBySocialId(prefix, id);
                    string mine;
                    if (bound == null && account.SocialIds.TryGetValue(prefix, out mine) && mine != id)
                    {
                        return Fail(AlreadyBinding[prefix], 409, account + " has another " + prefix + " account", out status, out note);
                    }

                    if (bound != null && bound != account)
                    {
                        if (body.TryGetProperty("overwrite", out overwrite) && overwrite.ValueKind == JsonValueKind.True)
                        {
                            status = 200;
                            note = prefix + ":" + id + " stays with " + bound + ", the save the player chose";
                            return Info(bound);
                        }

                        status = 200;
                        note = prefix + ":" + id + " is bound to " + bound + ": merge";
                        return new Dictionary<string, object> { { "data", prefix + ":" + id } };
                    }

                    account.SocialIds[prefix] = id;
                    status = 200;
                    note = prefix + ":" + id + " bound to " + account;
                    return Info(account);
                case "unbind":
                    prefix = Text(body, "snPrefix");
                    if (account == null)
                    {
                        return Fail(PlayerNotFound, 401, "unknown accountKey", out status, out note);
                    }

                    account.SocialIds.Remove(prefix ?? string.Empty);
                    status = 200;
                    note = prefix + " unbound from " + account;
                    return Info(account);
                default:
                    if (!Social(body, out prefix, out id))
                    {
                        return Fail(IncorrectData, 400, "no social account", out status, out note);
                    }

                    account = state.FindBySocialId(prefix, id);
                    if (account == null)
                    {
                        return Fail(PlayerNotFound, 404, "no account has " + prefix + ":" + id, out status, out note);
                    }

                    status = 200;
                    note = prefix + ":" + id + " restores " + account;
                    return Info(account);
            }
        }

        /// <summary>The account a merge text ("prefix:id") names, or null.</summary>
        public static Account FindForMerge(GameState state, string text)
        {
            int colon = text != null ? text.IndexOf(':') : -1;
            return colon > 0 ? state.FindBySocialId(text.Substring(0, colon), text.Substring(colon + 1)) : null;
        }

        /// <summary>The account's player info. Call under Sync.</summary>
        public static Dictionary<string, object> Info(Account account)
        {
            string fb, gc, gp;
            account.SocialIds.TryGetValue("fb", out fb);
            account.SocialIds.TryGetValue("gc", out gc);
            account.SocialIds.TryGetValue("gp", out gp);
            return new Dictionary<string, object>
            {
                { "accountKey", account.AccountKey },
                { "playerId", account.PlayerId },
                { "name", account.Name },
                { "facebookId", fb },
                { "gameCenterId", gc },
                { "googlePlayId", gp },
            };
        }

        /// <summary>The platform prefix and the id of {"data": {...}, "snPrefix"}.</summary>
        private static bool Social(JsonElement social, out string prefix, out string id)
        {
            prefix = Text(social, "snPrefix");
            id = null;
            JsonElement credentials;
            if (prefix == null || !AlreadyBinding.ContainsKey(prefix) || !social.TryGetProperty("data", out credentials))
            {
                return false;
            }

            id = Text(credentials, prefix == "gc" ? "pid" : "token");
            return !string.IsNullOrEmpty(id);
        }

        private static object Fail(int code, int httpStatus, string text, out int status, out string note)
        {
            status = httpStatus;
            note = text + " (" + code + ")";
            return new Dictionary<string, object> { { "code", code } };
        }

        private static string Text(JsonElement root, string name)
        {
            JsonElement value;
            return root.ValueKind == JsonValueKind.Object && root.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }
    }
}
