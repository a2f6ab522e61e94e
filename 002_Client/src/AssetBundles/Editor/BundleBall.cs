/*
 * Serializable editor record that names a ball and lists the asset bundles and sound banks it
 * groups. ContainsBundle does an exact, case-sensitive match over AssetBundles and returns false
 * when that array is null.
 */
using UnityEngine;

namespace AssetBundles.Editor
{
    [System.Serializable]
    public class BundleBall
    {
        public string Name;
        public string[] AssetBundles;
        public string[] SoundBanks;

        public bool ContainsBundle(string bundleName)
        {
            if (AssetBundles != null)
            {
                foreach (string bundle in AssetBundles)
                {
                    if (bundle == bundleName)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }
    }
}
