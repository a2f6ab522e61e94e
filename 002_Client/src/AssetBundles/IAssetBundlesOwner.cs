/*
 * What a bundle load operation needs from the manager that runs it: what the bundles hold, where
 * items are, and where to report an item's sizes, progress, start, end and failure (isDowload:
 * the item comes from the server).
 */
using AssetBundles.Load;
using AssetBundles.Startup;

namespace AssetBundles
{
    public interface IAssetBundlesOwner
    {
        /// <summary>
        /// Items are the player's own files: nothing is downloaded or cached.
        /// </summary>
        bool IsLocal { get; }

        AssetBundlesInfo AssetBundlesInfo { get; }

        /// <summary>
        /// Null until the build's startup list has been read.
        /// </summary>
        StartupResourceFilesInfo StartupResourceFilesInfo { get; set; }

        string LocalURL(string relativePath);
        string RemoteItemURL(string name, ResourceFileType type);

        void AddItemSizeToLoad(string name, ResourceFileType type);
        void AddItemSizeToDownload(string name, ResourceFileType type);

        void ItemLoadStarted(string name, ResourceFileType type, bool isDowload);
        void ItemLoadFinished(string bundleBallName, string name, ResourceFileType type, bool remote, ulong loadSize);
        void ItemLoadFailed(string name, ResourceFileType type, bool isDowload, float progress, ulong loadSize);

        /// <summary>
        /// size: the bytes of the item done so far; error: null, or what went wrong.
        /// </summary>
        void SetProgress(string name, SourceType source, float progress, ulong size, string error);
    }
}
