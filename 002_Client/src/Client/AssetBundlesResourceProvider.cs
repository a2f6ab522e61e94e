using System;
using AssetBundles;
using UnityEngine;
using UnityEngine.SceneManagement;
using Client.Utils;
using System.Collections.Generic;
using AssetBundles.Runtime; 

namespace Client 
{
	/// <summary>
	/// Serves levels through SceneManager and assets, bundle balls and resource files through one
	/// AssetBundlesManager owned by this provider.
	/// </summary>
	public class AssetBundlesResourceProvider : IBundlesProvider
    {
		AssetBundlesManager assetBundlesManager;
    
		public AssetBundlesResourceProvider(string URL, Services.Statistic.IAssetStatistic statistics)
        {
			assetBundlesManager = new AssetBundlesManager();
			
			//URL used to load remote assetBundles
			assetBundlesManager.SetURL(URL);

			// The URL is set before Initialize so the manager already knows where remote bundles
			// come from when it starts.
			assetBundlesManager.Initialize(statistics);
		}
				
		public string Version { get { return assetBundlesManager.AssetBundlesInfo.Version; } }
		public bool IsReady { get { return  assetBundlesManager.IsReady;} }
		public BundlesLoadingProgress LoadingProgress { get { return assetBundlesManager.LoadingProgress; } } 
		public string[] AllBundleNames { get { return assetBundlesManager.Manifest.GetAllAssetBundles (); } }


		public WELRITEC.Operations.Operation LoadBundleBall(string bundleBall)
		{
			return assetBundlesManager.LoadBundleBall(bundleBall);
		}


		public bool IsBundleBallAvailable(string bundleBall)
		{
			return assetBundlesManager.IsBundleBallAvailable(bundleBall);
		}


		/// <summary>
		/// Without additive the loaded scene replaces every open scene; with it the scene is added
		/// beside them.
		/// </summary>
		public void LoadLevel(string levelName, bool additive = false)
		{
			if (additive == false) {
				SceneManager.LoadScene (levelName);
			} else {
				SceneManager.LoadScene (levelName, LoadSceneMode.Additive);
			}
		}


		public AsyncOperation LoadLevelAsync(string levelName, bool additive = false)
		{
			if (additive == false) {
				return SceneManager.LoadSceneAsync (levelName);
			} else {
				return SceneManager.LoadSceneAsync (levelName, LoadSceneMode.Additive);
			}
		}


		public void UnloadLevel(string levelName)
		{
			SceneManager.UnloadScene(levelName);
		}


		public bool AssetExists(string assetName)
		{
			return assetBundlesManager.AssetExists(assetName); 
		}


		public T LoadAsset<T>(string assetName) where T : UnityEngine.Object
		{
			return assetBundlesManager.LoadAsset<T> (assetName);
		}


		public ObjectLoadOperation<T> LoadAssetAsync<T>(string assetName) where T : UnityEngine.Object
		{
			return assetBundlesManager.LoadAssetAsync<T>(assetName);
		}


		/// <summary>
		/// Lookup order is the persistent cache, then the copy shipped in the build, then the file
		/// of a bundle on disk, then (for bundles that are not local) a web request; a cached
		/// extract shadows the shipped file of the same name. Null when a local player has no such
		/// file.
		/// </summary>
		public IResourceFile LoadResourceFile(string name)
		{
			// Try to load from DataPath cache
			string cachePath = ArchivesCache.ROOT_PATH + "/" + name;
			if (System.IO.File.Exists(cachePath))
			{
				return new ResourceFile(cachePath);
			}

			// Try to load from StreamingAssets
			string localPath = this.assetBundlesManager.LocalPath("Archives/" + name);
			if (System.IO.File.Exists(localPath))
			{
				return new ResourceFile(localPath);
			}

			// Try the file of a bundle on disk; a player of local bundles has nowhere else to look
			string bundleFilePath = this.assetBundlesManager.ResourceFilePath(name);
			if (bundleFilePath != null)
			{
				return new ResourceFile(bundleFilePath);
			}
			if (this.assetBundlesManager.IsLocal)
			{
				return null;
			}
			
			// Try to load from URL
			return new ResourceWebRequest(this.assetBundlesManager.LocalURL("Archives/" + name));
		}
		
		/// <summary>
		/// Matching is a plain prefix test, so "Sounds" also matches "SoundsExtra/..."; an empty
		/// dirPath matches every resource file.
		/// </summary>
		public IResourceFile[] LoadAllResourceFiles(string dirPath)
		{
			List<IResourceFile> resources = new List<IResourceFile>();
			foreach (string assetPath in this.assetBundlesManager.AssetBundlesInfo.AllResourceFiles)
			{
				if (assetPath.StartsWith(dirPath))
				{
					resources.Add(this.LoadResourceFile(assetPath));
				}
			}

			return resources.ToArray();
		}


		/// <summary>
		/// Assets that load as null, including those of another type than T, are left out, so the
		/// result can be shorter than the number of matches.
		/// </summary>
		public T[] LoadAllAssets<T>(string dirPath) where T: UnityEngine.Object
		{
			List<T> assets = new List<T>();
			foreach (AssetBundleMapping assetInfo in this.assetBundlesManager.AssetBundlesInfo.Index.AllAssets)
			{
				if (assetInfo.AssetPath.StartsWith(dirPath))
				{
					T asset = this.LoadAsset<T>(assetInfo.AssetPath);
					if (asset != null)
					{
						assets.Add(asset);
					}
				}
			}

			return assets.ToArray();
		}

		/// <summary>
		/// After this the provider holds no manager, so any further call on it throws.
		/// </summary>
		public void Destroy()
		{
			assetBundlesManager.Destroy();
			assetBundlesManager = null;
		}
  }
}
