/*
 * An asset by its "Assets/..." path and the bundle that holds it.
 */
namespace AssetBundles.Runtime
{
    public struct AssetBundleMapping
    {
        public AssetBundleMapping(string assetPath, string bundleName)
        {
            AssetPath = assetPath;
            BundleName = bundleName;
        }

        public string AssetPath { get; private set; }
        public string BundleName { get; private set; }
    }
}
