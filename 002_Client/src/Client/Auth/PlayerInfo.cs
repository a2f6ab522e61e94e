/*
 * The player's account as the auth server tells it: the account key the game logs in with, the
 * player id, the name, and the ids of the social accounts bound to it (empty when none).
 * FromDictionary reads it from an auth server answer (JSON object); an answer without an account
 * key or player id gives an invalid PlayerInfo.
 */
using System;
using System.Collections.Generic;

namespace Client.Auth
{
	public class PlayerInfo
	{
		public string AccountKey = string.Empty;
		public long PlayerId;
		public string name = string.Empty;
		public string FacebookID = string.Empty;
		public string GameCenterID = string.Empty;
		public string GooglePlayID = string.Empty;

		public bool IsValid
		{
			get { return !string.IsNullOrEmpty(AccountKey) && PlayerId > 0; }
		}

		public bool IsFacebookConnected
		{
			get { return !string.IsNullOrEmpty(FacebookID); }
		}

		public bool IsGameCenterConnected
		{
			get { return !string.IsNullOrEmpty(GameCenterID); }
		}

		public bool IsGooglePlayConnected
		{
			get { return !string.IsNullOrEmpty(GooglePlayID); }
		}

		public static PlayerInfo FromDictionary(Dictionary<string, object> body)
		{
			var info = new PlayerInfo();
			if (body == null)
				return info;
			info.AccountKey = Text(body, "accountKey");
			info.name = Text(body, "name");
			info.FacebookID = Text(body, "facebookId");
			info.GameCenterID = Text(body, "gameCenterId");
			info.GooglePlayID = Text(body, "googlePlayId");
			object id;
			if (body.TryGetValue("playerId", out id) && id != null)
				info.PlayerId = Convert.ToInt64(id);
			return info;
		}

		private static string Text(Dictionary<string, object> body, string key)
		{
			object value;
			return body.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
		}

		public override string ToString()
		{
			return string.Format("player {0} '{1}'", PlayerId, name);
		}
	}
}
