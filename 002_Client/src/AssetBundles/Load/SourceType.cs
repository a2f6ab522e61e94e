/*
 * Where an item loads from: the player's own files, the startup package shipped in the build, the
 * download cache or the server. The value is also the item's load priority: smaller goes first.
 */
namespace AssetBundles.Load
{
    public enum SourceType
    {
        Local,
        Startup,
        Cached,
        Remote
    }
}
