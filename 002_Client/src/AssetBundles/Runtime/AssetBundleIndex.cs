/*
 * Every asset of the bundles, by its path; AllAssets lists them in the order they were added.
 */
using System.Collections.Generic;

namespace AssetBundles.Runtime
{
    public class AssetBundleIndex
    {
        private readonly List<AssetBundleMapping> assets = new List<AssetBundleMapping>();
        private readonly Dictionary<string, AssetBundleMapping> assetsByPath = new Dictionary<string, AssetBundleMapping>();

        public IEnumerable<AssetBundleMapping> AllAssets { get { return assets; } }

        /// <summary>
        /// A path added again keeps its first mapping.
        /// </summary>
        public void Add(AssetBundleMapping mapping)
        {
            if (!assetsByPath.ContainsKey(mapping.AssetPath))
            {
                assetsByPath.Add(mapping.AssetPath, mapping);
                assets.Add(mapping);
            }
        }

        public bool TryGetMapping(string assetPath, out AssetBundleMapping mapping)
        {
            return assetsByPath.TryGetValue(assetPath, out mapping);
        }
    }
}
