/*
 * The bundles of a player that has no asset bundle files: a bundle is a folder right under Assets/
 * read from disk (see AssetBundlesInfo). Initialize lists every bundle and its files and starts
 * reading the build's startup list (StreamingAssets/ResourcesBuild/StartupResourceFilesInfo.json,
 * empty when absent); the manager is ready once both are known. A bundle ball is a named set of
 * bundles: FULLGAME is every bundle, any other name the bundle of that name. Loading a ball runs a
 * load operation for each of its bundles not loaded yet (a folder is local, so each ends on its
 * first update) and a ball operation that ends after them; the ball is available once all its
 * bundles are loaded. Nothing is downloaded: IsLocal is always true, and the URL given is kept for
 * RemoteItemURL only.
 * An asset or resource file is a file of a bundle by its "Assets/..." path. Assets load from a
 * loaded bundle only: those under Assets/Resources through Resources.Load, a prefab (.prefab)
 * from the bundle's AssetBundle (AssetBundle.LoadFromFile of its folder, once it is loaded), any
 * other as null. The operations run in a queue the director's global scheduler updates every
 * frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AssetBundles.Load;
using AssetBundles.Operations;
using AssetBundles.Runtime;
using AssetBundles.Startup;
using Client;
using Client.Core;
using Client.Utils;
using Services.Statistic;
using UnityEngine;
using WELRITEC.Operations;

namespace AssetBundles
{
    public class AssetBundlesManager : IAssetBundlesOwner
    {
        public const string UnknownBundlesError = "Unknown bundles error";

        private const string FULL_GAME_BALL = "FULLGAME";
        private const string RESOURCES_FOLDER = "Assets/Resources/";
        private const string STARTUP_RESOURCE_FILES_INFO = "StartupResourceFilesInfo.json";
        private const string PREFAB_EXTENSION = ".prefab";

        private readonly OperationQueue<Operation> operationQueue = new OperationQueue<Operation>("AssetBundlesManager");
        private readonly Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();
        private readonly Dictionary<string, Operation> bundleLoads = new Dictionary<string, Operation>();
        private readonly Dictionary<string, ulong> itemsLoadedSize = new Dictionary<string, ulong>();
        private readonly BundlesLoadingProgress loadingProgress = new BundlesLoadingProgress();
        private IAssetStatistic statistics;
        private string url;

        public AssetBundlesManager()
        {
            operationQueue.MaxConcurrentOperations = 4;
        }

        public static string DownloadErrorDescription(string error)
        {
            return string.Format("Download error: {0}", error);
        }

        public void SetURL(string url)
        {
            this.url = url;
        }

        public void Initialize(IAssetStatistic statistics)
        {
            this.statistics = statistics;
            AssetBundlesInfo = AssetBundlesInfo.ReadFolders(Application.dataPath);
            Log.d("AssetBundlesManager: {0} bundles: {1}", AssetBundlesInfo.GetAllAssetBundles().Length, string.Join(", ", AssetBundlesInfo.GetAllAssetBundles()));

            operationQueue.AddOperation(new StartupResourceFilesInfoLoadOperation(this));
            Director.Instance.GlobalScheduler.ScheduleUpdate(Update, 0f);
        }

        public void Destroy()
        {
            Director.Instance.GlobalScheduler.Unschedule(Update, false);
        }

        public bool IsReady { get { return AssetBundlesInfo != null && StartupResourceFilesInfo != null; } }

        public bool IsLocal { get { return true; } }

        public AssetBundlesInfo AssetBundlesInfo { get; private set; }

        /// <summary>
        /// The list of bundles (Unity's AssetBundleManifest): here the bundles info itself.
        /// </summary>
        public AssetBundlesInfo Manifest { get { return AssetBundlesInfo; } }

        public StartupResourceFilesInfo StartupResourceFilesInfo { get; set; }

        public BundlesLoadingProgress LoadingProgress { get { return loadingProgress; } }

        // -------------------------------------------------------------------
        /// <summary>
        /// An unknown ball gives an operation cancelled already.
        /// </summary>
        public Operation LoadBundleBall(string bundleBall)
        {
            Operation ballOperation = new Operation();
            ballOperation.Name = string.Format("BundleBall({0})", bundleBall);

            string[] bundles = BundlesOfBall(bundleBall);
            if (bundles == null)
            {
                Log.e("AssetBundlesManager: unknown bundle ball {0}", bundleBall);
                ballOperation.Cancel();
                return ballOperation;
            }

            foreach (string bundle in bundles)
            {
                if (loadedBundles.ContainsKey(bundle))
                {
                    continue;
                }

                // A bundle already loading is waited for; one whose load failed is loaded again.
                Operation bundleLoad;
                if (!bundleLoads.TryGetValue(bundle, out bundleLoad) || bundleLoad.IsComplete)
                {
                    bundleLoad = ResourceFileLoadOperation.Create(this, bundle, bundleBall, ResourceFileType.AssetBundle);
                    bundleLoads[bundle] = bundleLoad;
                    operationQueue.AddOperation(bundleLoad);
                }
                ballOperation.AddDependency(bundleLoad);
            }

            operationQueue.AddOperation(ballOperation);
            return ballOperation;
        }

        public bool IsBundleBallAvailable(string bundleBall)
        {
            string[] bundles = BundlesOfBall(bundleBall);
            if (bundles == null)
            {
                return false;
            }
            foreach (string bundle in bundles)
            {
                if (!loadedBundles.ContainsKey(bundle))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Null for a name that is no ball.
        /// </summary>
        private string[] BundlesOfBall(string bundleBall)
        {
            if (AssetBundlesInfo == null)
            {
                return null;
            }
            if (bundleBall == FULL_GAME_BALL)
            {
                return AssetBundlesInfo.GetAllAssetBundles();
            }
            if (AssetBundlesInfo.ContainsBundle(bundleBall))
            {
                return new string[] { bundleBall };
            }
            return null;
        }

        // -------------------------------------------------------------------
        public bool AssetExists(string assetName)
        {
            AssetBundleMapping mapping;
            return AssetBundlesInfo != null && AssetBundlesInfo.Index.TryGetMapping(assetName, out mapping);
        }

        public T LoadAsset<T>(string assetName) where T : UnityEngine.Object
        {
            AssetBundleMapping mapping;
            if (AssetBundlesInfo == null || !AssetBundlesInfo.Index.TryGetMapping(assetName, out mapping))
            {
                Log.e("AssetBundlesManager: no asset {0}", assetName);
                return null;
            }
            if (!loadedBundles.ContainsKey(mapping.BundleName))
            {
                Log.e("AssetBundlesManager: asset {0} is in bundle {1}, which is not loaded", assetName, mapping.BundleName);
                return null;
            }
            if (assetName.StartsWith(RESOURCES_FOLDER))
            {
                // Resources paths go without the extension: "Assets/Resources/UI/Icon.png" is
                // "UI/Icon".
                string path = assetName.Substring(RESOURCES_FOLDER.Length);
                int extension = path.LastIndexOf('.');
                if (extension > path.LastIndexOf('/'))
                {
                    path = path.Substring(0, extension);
                }
                return Resources.Load<T>(path);
            }
            if (assetName.EndsWith(PREFAB_EXTENSION, StringComparison.Ordinal))
            {
                return loadedBundles[mapping.BundleName].LoadAsset<T>(assetName);
            }
            return null;
        }

        /// <summary>
        /// Loads at once: the operation is done when it is returned.
        /// </summary>
        public ObjectLoadOperation<T> LoadAssetAsync<T>(string assetName) where T : UnityEngine.Object
        {
            return new LoadedObjectOperation<T>(LoadAsset<T>(assetName));
        }

        private class LoadedObjectOperation<T> : ObjectLoadOperation<T> where T : UnityEngine.Object
        {
            private readonly T loaded;

            public LoadedObjectOperation(T loaded)
            {
                this.loaded = loaded;
            }

            public override bool keepWaiting { get { return false; } }
            public override T Object { get { return loaded; } }
            public override bool isDone { get { return true; } }
            public override float progress { get { return 1f; } }
        }

        /// <summary>
        /// The file on disk of a resource file named by its "Assets/..." path; null when no
        /// bundle holds it.
        /// </summary>
        public string ResourceFilePath(string name)
        {
            AssetBundleMapping mapping;
            if (AssetBundlesInfo == null || !AssetBundlesInfo.Index.TryGetMapping(name, out mapping))
            {
                return null;
            }
            return Path.Combine(Path.GetDirectoryName(Application.dataPath), name);
        }

        // -------------------------------------------------------------------
        /// <summary>
        /// A path in the build's resources folder (StreamingAssets/ResourcesBuild).
        /// </summary>
        public string LocalPath(string relativePath)
        {
            return Paths.RootStreamingPath + "/" + relativePath;
        }

        public string LocalURL(string relativePath)
        {
            return new Uri(Path.GetFullPath(LocalPath(relativePath))).AbsoluteUri;
        }

        /// <summary>
        /// The item's place on the server, laid out as the resources build is (see Paths).
        /// </summary>
        public string RemoteItemURL(string name, ResourceFileType type)
        {
            string folder;
            switch (type)
            {
                case ResourceFileType.AssetBundle:
                    folder = Paths.ASSET_BUNDLES_FOLDER_NAME + "/" + Paths.GetPlatformName();
                    break;
                case ResourceFileType.SoundBank:
                case ResourceFileType.StreamedSound:
                    folder = Paths.SOUNDS_FOLDER_NAME + "/" + Paths.GetPlatformName();
                    break;
                default:
                    folder = Paths.ARCHIVES_FOLDER_NAME;
                    break;
            }
            return url + "/" + folder + "/" + name;
        }

        // -------------------------------------------------------------------
        void IAssetBundlesOwner.AddItemSizeToLoad(string name, ResourceFileType type)
        {
            loadingProgress.SizeToLoad += AssetBundlesInfo.FilesInfo.GetFileSize(name, type);
        }

        void IAssetBundlesOwner.AddItemSizeToDownload(string name, ResourceFileType type)
        {
            loadingProgress.SizeToDownload += AssetBundlesInfo.FilesInfo.GetFileSize(name, type);
        }

        void IAssetBundlesOwner.ItemLoadStarted(string name, ResourceFileType type, bool isDowload)
        {
            if (statistics != null)
            {
                statistics.BeginBundleLoad(isDowload, name, false);
            }
        }

        void IAssetBundlesOwner.ItemLoadFinished(string bundleBallName, string name, ResourceFileType type, bool remote, ulong loadSize)
        {
            Log.d("AssetBundlesManager: {0} {1} of ball {2} loaded", type, name, bundleBallName);
            if (type == ResourceFileType.AssetBundle)
            {
                loadedBundles[name] = AssetBundle.LoadFromFile(Path.Combine(Application.dataPath, name));
                bundleLoads.Remove(name);
            }
            if (statistics != null)
            {
                statistics.EndBundleLoad(true, remote, name, false, loadSize, 1f);
            }
        }

        void IAssetBundlesOwner.ItemLoadFailed(string name, ResourceFileType type, bool isDowload, float progress, ulong loadSize)
        {
            if (statistics != null)
            {
                statistics.EndBundleLoad(false, isDowload, name, false, loadSize, progress);
            }
        }

        void IAssetBundlesOwner.SetProgress(string name, SourceType source, float progress, ulong size, string error)
        {
            itemsLoadedSize[name] = size;
            ulong loaded = 0;
            foreach (ulong itemSize in itemsLoadedSize.Values)
            {
                loaded += itemSize;
            }
            loadingProgress.LoadedSize = loaded;
            if (error != null)
            {
                loadingProgress.Error = error;
            }
        }

        // -------------------------------------------------------------------
        private void Update()
        {
            operationQueue.Update();
        }
    }
}
