/*
 * The player's account as the auth server knows it: the account key, the player's id, and the ids
 * of the social accounts bound to it (Facebook, Game Center, Google Play; null when none). Read
 * from the auth server's JSON answers (accountKey, playerId, facebookId, gameCenterId,
 * googlePlayId).
 */
using System;
using System.Collections.Generic;

namespace Client.Auth
{
    public class PlayerInfo
    {
        public string AccountKey;
        public long PlayerId;
        public string FacebookID;
        public string GameCenterID;
        public string GooglePlayID;

        public bool IsValid { get { return !string.IsNullOrEmpty(AccountKey); } }

        public bool IsFacebookConnected { get { return !string.IsNullOrEmpty(FacebookID); } }
        public bool IsGameCenterConnected { get { return !string.IsNullOrEmpty(GameCenterID); } }
        public bool IsGooglePlayConnected { get { return !string.IsNullOrEmpty(GooglePlayID); } }

        public static PlayerInfo FromDictionary(Dictionary<string, object> data)
        {
            var info = new PlayerInfo();
            info.AccountKey = Text(data, "accountKey");
            info.FacebookID = Text(data, "facebookId");
            info.GameCenterID = Text(data, "gameCenterId");
            info.GooglePlayID = Text(data, "googlePlayId");
            object id;
            if (data.TryGetValue("playerId", out id) && id != null)
                info.PlayerId = Convert.ToInt64(id);
            return info;
        }

        private static string Text(Dictionary<string, object> data, string key)
        {
            object value;
            return data.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }

        public override string ToString()
        {
            return string.Format("PlayerInfo(account {0}, player {1}, facebook {2}, game center {3}, google play {4})", AccountKey, PlayerId, FacebookID, GameCenterID, GooglePlayID);
        }
    }
}
