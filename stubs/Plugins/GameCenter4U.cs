/*
 * Stand-in for the GameCenter4U plugin (Apple Game Center sign-in; not the vendor's code): a plain
 * sign-in of this device's Game Center player, the one the environment variable
 * PLAYER_GAMECENTER_ID names (PLAYER_GAMECENTER_NAME its name, else the id). With it set, Game
 * Center is available and an authentication signs that player in at once and tells the delegate
 * so; the public key URL, signature and salt are empty and the timestamp is now (no server checks
 * them here: the auth server stand-in takes the player id). With no such setting there is no Game
 * Center here: it is not available, no player is signed in, and an authentication is answered at
 * once as disabled.
 */
public static class GameCenter4U
{
	public enum AuthenticationCode
	{
		GameCenter4USuccess,
		GameCenter4UCancelled,
		GameCenter4UDisabled,
		GameCenter4UError,
	}

	public interface IGameCenter4UDelegate
	{
		void OnGameCenterAuthenticationInfoAvailable(PlayerInfo info, AuthenticationCode statusCode, string error);
	}

	/// <summary>The signed-in player and the signature the game's server checks.</summary>
	public class PlayerInfo
	{
		public string PlayerID = string.Empty;
		public string UserName = string.Empty;
		public string PublicKeyURL = string.Empty;
		public string Signature = string.Empty;
		public string Timestamp = string.Empty;
		public string Salt = string.Empty;
	}

	private static readonly PlayerInfo sPlayer = new PlayerInfo();

	public static IGameCenter4UDelegate Delegate { get; set; }

	private static string DevicePlayerId { get { return System.Environment.GetEnvironmentVariable("PLAYER_GAMECENTER_ID"); } }

	public static bool IsAvailable { get { return !string.IsNullOrEmpty(DevicePlayerId); } }

	public static bool IsAuthenticated { get { return IsAvailable && sPlayer.PlayerID == DevicePlayerId; } }

	public static PlayerInfo Player { get { return sPlayer; } }

	public static void Authenticate(bool showUI)
	{
		if (!IsAvailable)
		{
			if (Delegate != null)
				Delegate.OnGameCenterAuthenticationInfoAvailable(sPlayer, AuthenticationCode.GameCenter4UDisabled, "Game Center is not available");
			return;
		}
		sPlayer.PlayerID = DevicePlayerId;
		sPlayer.UserName = System.Environment.GetEnvironmentVariable("PLAYER_GAMECENTER_NAME") ?? DevicePlayerId;
		sPlayer.Timestamp = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
		if (Delegate != null)
			Delegate.OnGameCenterAuthenticationInfoAvailable(sPlayer, AuthenticationCode.GameCenter4USuccess, null);
	}
}
