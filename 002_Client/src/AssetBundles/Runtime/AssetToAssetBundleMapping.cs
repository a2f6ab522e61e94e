/*
 * A serializable pair that links one asset path to the bundle holding it.
 */
using System;

namespace AssetBundles.Runtime
{
    [Serializable]
    public struct AssetToAssetBundleMapping
    {
        public string assetPath;
        public string bundleName;
    }
}
