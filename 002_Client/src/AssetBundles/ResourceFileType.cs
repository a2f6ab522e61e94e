/*
 * The kinds of resource items a bundle ball is made of and the caches keep.
 */
namespace AssetBundles
{
    public enum ResourceFileType
    {
        AssetBundle,
        SoundBank,
        StreamedSound,
        Archive
    }
}
