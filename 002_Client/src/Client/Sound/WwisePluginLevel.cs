/*
 * Wwise plugin build level: debug, profile or release.
 */
namespace Client.Sound
{
    public enum WwisePluginLevel
    {
        Debug,
        Profile,
        Release
    }
}
