/*
 * Social platforms, with None as zero, and the reasons a restore can fail.
 */
namespace Client.Social
{
    public enum SocialNetworkPlatform
    {
        None,
        GameCenter,
        GooglePlay,
        Facebook
    }

    public enum RestoreFailureReason
    {
        AccountDoesntExist,
        UnknownError,
        Timeout
    }
}
