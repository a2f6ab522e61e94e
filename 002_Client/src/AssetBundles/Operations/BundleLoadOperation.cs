/*
 * Loads one bundle of a ball. A bundle here is a folder of the player's own files, so it is always
 * local and nothing is read, downloaded or cached: the load reports the bundle loaded on its first
 * update, with its size, and the owner then counts it available.
 */
using AssetBundles.Load;
using WELRITEC.Operations;

namespace AssetBundles.Operations
{
    internal class BundleLoadOperation : ResourceFileLoadOperation
    {
        public BundleLoadOperation(IAssetBundlesOwner owner, string bundleName, string bundleBallName)
            : base(owner, bundleName, bundleBallName, ResourceFileType.AssetBundle)
        {
        }

        protected override SourceType CalculateSource(bool forceRemote)
        {
            return SourceType.Local;
        }

        protected override void UpdateLocal()
        {
            ulong fileSize = Owner.AssetBundlesInfo.FilesInfo.GetFileSize(Name, type);

            Owner.ItemLoadStarted(Name, type, isDowload: false);
            Owner.ItemLoadFinished(bundleBallName, Name, type, remote: false, loadSize: 0);
            Owner.SetProgress(Name, source, 1.0f, fileSize, null);
            State = OperationState.Finished;
        }
    }
}
