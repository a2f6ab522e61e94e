/*
 * Stand-in for the GameCenter4U plugin (Apple Game Center), not the plugin: Game Center exists only
 * on Apple devices, so here it is not available: nobody is authenticated, and each Authenticate is
 * answered to the delegate, at once, with GameCenter4UDisabled.
 */
public static class GameCenter4U
{
    public enum AuthenticationCode
    {
        GameCenter4USuccess,
        GameCenter4UCancelled,
        GameCenter4UDisabled,
        GameCenter4UFailed,
    }

    public interface IGameCenter4UDelegate
    {
        void OnGameCenterAuthenticationInfoAvailable(PlayerInfo info, AuthenticationCode statusCode, string error);
    }

    /// <summary>The local player and the identity signature Game Center gives a server to check.</summary>
    public class PlayerInfo
    {
        public string PlayerID;
        public string UserName;
        public string PublicKeyURL;
        public string Signature;
        public string Salt;
        public ulong Timestamp;

        public override string ToString()
        {
            return "GameCenter4U.PlayerInfo(" + PlayerID + ", " + UserName + ")";
        }
    }

    private static readonly PlayerInfo sNobody = new PlayerInfo();

    public static IGameCenter4UDelegate Delegate { get; set; }

    public static bool IsAvailable
    {
        get { return false; }
    }

    public static bool IsAuthenticated
    {
        get { return false; }
    }

    public static PlayerInfo Player
    {
        get { return sNobody; }
    }

    public static void Authenticate(bool showUI)
    {
        if (Delegate != null)
            Delegate.OnGameCenterAuthenticationInfoAvailable(sNobody, AuthenticationCode.GameCenter4UDisabled, "Game Center is not available on this device");
    }
}
