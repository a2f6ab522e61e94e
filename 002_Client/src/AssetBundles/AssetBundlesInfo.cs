/*
 * What the player's bundles hold, read from disk: a bundle is a folder right under Assets/ (the
 * StreamingAssets folder is not one) and holds every file below it; files lying right in Assets/
 * belong to no bundle. Each file is both an asset of its bundle (Index) and a resource file
 * (AllResourceFiles), named by its "Assets/..." path with '/' separators. FilesInfo gives each
 * bundle's size, the sum of its files; no bundle has a hash. Version is "local": the files are the
 * player's own, of no resources build. Names are listed in ordinal order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AssetBundles.Runtime;

namespace AssetBundles
{
    public class AssetBundlesInfo
    {
        private const string LOCAL_VERSION = "local";
        private const string STREAMING_ASSETS_FOLDER_NAME = "StreamingAssets";

        private readonly List<string> bundles = new List<string>();

        public AssetBundlesInfo()
        {
            Version = LOCAL_VERSION;
            FilesInfo = new FilesInfo();
            Index = new AssetBundleIndex();
        }

        public string Version { get; private set; }
        public FilesInfo FilesInfo { get; private set; }
        public AssetBundleIndex Index { get; private set; }

        public IEnumerable<string> AllResourceFiles
        {
            get
            {
                foreach (AssetBundleMapping mapping in Index.AllAssets)
                {
                    yield return mapping.AssetPath;
                }
            }
        }

        /// <summary>
        /// The names of all bundles (as Unity's AssetBundleManifest gives them).
        /// </summary>
        public string[] GetAllAssetBundles()
        {
            return bundles.ToArray();
        }

        public bool ContainsBundle(string bundleName)
        {
            return bundles.Contains(bundleName);
        }

        /// <summary>
        /// Lists the bundles under dataPath (the Assets folder).
        /// </summary>
        public static AssetBundlesInfo ReadFolders(string dataPath)
        {
            AssetBundlesInfo info = new AssetBundlesInfo();
            if (!Directory.Exists(dataPath))
            {
                Log.e("AssetBundlesInfo: no folder {0}", dataPath);
                return info;
            }

            string[] folders = Directory.GetDirectories(dataPath);
            Array.Sort(folders, StringComparer.Ordinal);
            foreach (string folder in folders)
            {
                string bundleName = Path.GetFileName(folder);
                if (bundleName == STREAMING_ASSETS_FOLDER_NAME)
                {
                    continue;
                }

                string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                ulong size = 0;
                foreach (string file in files)
                {
                    string assetPath = "Assets/" + Path.GetRelativePath(dataPath, file).Replace('\\', '/');
                    info.Index.Add(new AssetBundleMapping(assetPath, bundleName));
                    size += (ulong)new System.IO.FileInfo(file).Length;
                }

                info.bundles.Add(bundleName);
                info.FilesInfo.Add(bundleName, ResourceFileType.AssetBundle, size, null);
            }

            return info;
        }
    }
}
