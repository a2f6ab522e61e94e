/*
 * Google Play Games sign-in for the social networks: there is no Google Play Games on this host,
 * so it is not supported: initializing reports a failed authorization, and an authentication asked
 * for is answered with no server auth token and the reason.
 */
namespace Client.Social
{
    public class GooglePlayWrapper
    {
        private const string NOT_AVAILABLE = "Google Play Games is not available on this host";

        private readonly IGooglePlayWrapperDelegate _delegate;

        public GooglePlayWrapper(IGooglePlayWrapperDelegate wrapperDelegate, IPlayerData playerData)
        {
            _delegate = wrapperDelegate;
        }

        public bool IsSupported { get { return false; } }

        public bool IsAuthenticated { get { return false; } }

        public string PlayerID { get { return null; } }

        public string Username { get { return null; } }

        public void Init()
        {
            _delegate.OnAuthorizationComplete(false);
        }

        public void Authenticate(bool userInitiated, bool ask)
        {
            _delegate.OnServerAuthTokenReceived(null, NOT_AVAILABLE);
        }
    }
}
