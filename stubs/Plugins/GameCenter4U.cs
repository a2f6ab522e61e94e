/*
 * Stand-in for the GameCenter4U plugin (Apple Game Center sign-in; not the vendor's code): there
 * is no Game Center on this host. It is never available, no player is signed in, and an
 * authentication asked for is answered at once, to the delegate, as disabled.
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

	public static bool IsAvailable { get { return false; } }

	public static bool IsAuthenticated { get { return false; } }

	public static PlayerInfo Player { get { return sPlayer; } }

	public static void Authenticate(bool showUI)
	{
		if (Delegate != null)
			Delegate.OnGameCenterAuthenticationInfoAvailable(sPlayer, AuthenticationCode.GameCenter4UDisabled, "Game Center is not available");
	}
}
