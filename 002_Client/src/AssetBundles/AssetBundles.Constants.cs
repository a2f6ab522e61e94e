/*
 * Lists the kinds of item the asset bundle download code handles.
 */
using AssetBundles.Runtime;

namespace AssetBundles
{
    public enum DownloadItemType
    {
        AssetBundle,
        SoundBank,
        StreamedSound
    }
}
