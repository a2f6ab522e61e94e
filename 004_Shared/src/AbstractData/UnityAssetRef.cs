/*
 * Pairs an asset path with an asset GUID string as a value type; UnityAssetValue compares both
 * fields and writes them as "path;guid".
 */
using UnityEngine;

namespace AbstractData
{
    public struct UnityAssetRef
    {
        string mAssetPath;
        string mAssetGuid;

        public UnityAssetRef(string assetPath, string assetGuid)
        {
            mAssetPath = assetPath;
            mAssetGuid = assetGuid;
        }

        public string Path
        {
            get
            {
                return mAssetPath;
            }
        }

        public string Guid
        {
            get
            {
                return mAssetGuid;
            }
        }

        /// <summary>
        /// Because this is a struct, Set changes only the copy it is called on.
        /// </summary>
        public void Set(string assetPath, string assetGuid)
        {
            mAssetPath = assetPath;
            mAssetGuid = assetGuid;
        }
    }
}
